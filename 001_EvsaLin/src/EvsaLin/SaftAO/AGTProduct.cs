/*
 * Builds the product list for the audit file from the products the working company issued on stock
 * movements in a date range. Each distinct product row becomes one AGTProduct. When the period has
 * no such movement, it falls back to the products held in stock and adds only the first one. Any
 * error is rethrown to the caller. Only the five [DataMember] fields are written by the
 * DataContract serializer, so CustomsDetails and UNNumber are never serialized.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Classe que representa um produto
    /// </summary>
    [DataContract]
    public class AGTProduct
    {
        /// <summary>
        /// Identificador do tipo de produto fornecido
        /// </summary>
        [DataMember(Order = 1)]
        public string ProductType = "P";

        /// <summary>
        /// O código de produto adotada pelo fonercedor de software, utilizado à ligação ao registo do produto
        /// No caso de exemplares já certificados caso o o produto esteja em stock e perca a aprovação deverá ser associado um código interno
        /// Os códigos atríbuidos a dois produtos certificados diferentes são sempre diferentes
        /// </summary>
        [DataMember(Order = 2)]
        public string ProductCode = "XXXXX";

        /// <summary>
        /// A categoria do produto (Segundo o PVP)
        /// </summary>
        [DataMember(Order = 3)]
        public string ProductGroup = "XXX";

        /// <summary>
        /// A descrição do produto
        /// </summary>
        [DataMember(Order = 4)]
        public string ProductDescription = "XXX";

        /// <summary>
        /// O código do produto para efeito de codificação SAF-T
        /// </summary>
        [DataMember(Order = 5)]
        public string ProductNumberCode = "XXX";

        /// <summary>
        /// Este campo, que reflecte a aprovação na alfandega, é preenchido em condições específicas
        /// </summary>
        public string CustomsDetails = "-";

        /// <summary>
        /// A unidade de medida
        /// </summary>
        public string UNNumber = "GR";

        /// <summary>
        /// Keeps every field at its declared default, so ProductType stays "P" unless GerarProdutos
        /// changes it.
        /// </summary>
        public AGTProduct()
        {
        }

        /// <summary>
        /// Gerar produtos
        /// </summary>
        public static AGTProduct[] GerarProdutos(DateTime inicio, DateTime fim)
        {
            List<AGTProduct> Lista = new List<AGTProduct>();
            try
            {
                // Starts from stocksaida, so only products that appear on an issue line of a
                // document are listed, each joined to its unit, product, family, document type and
                // state.
                string sql = "select produtos.codigo, Produtos.barra, Produtos.descricao, familias.descricao as familia, produtos.Servico from stocksaida";

                sql+=

                       " \r\n                       join documentos on documentos.Codigo = stocksaida.CodDocumento" +
                       "\r\n\t\t\t\t\t\tjoin produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade" +
                       "\r\n\t\t\t\t\t\tjoin produtos on produtos.Codigo = produtounidade.CodProduto" +
                       "\r\n\t\t\t\t\t\tjoin familias on familias.Codigo = produtos.CodFamilia" +
                       "\r\n\t\t\t\t\t\tjoin Tipodocumento on tipodocumento.codigo = documentos.codtipodocumento  " +
                       "\r\n\t\t\t\t\t\tjoin estado on estado.Codigo = documentos.CodEstado " +
                       "\r\n                    ";

                // Leaves out documents still open or pending and the write-off type. The state ids
                // and the type code are looked up again on every call and concatenated into the
                // text.
                sql += string.Format(" where estado.Codigo <> {0} and  estado.Codigo <> {1}  and Tipodocumento.codigo<> ",
                    EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO),
                    EstadoRentatix.GetIdEstado(EstadoRentatix.Status.PENDENTE)) +

                       TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.BAIXA).Codigo.ToString();

                // The company code goes in as the extra argument to Select for @p0, while the
                // dates are pasted in as text; BETWEEN includes both bounds.
                sql += " and documentos.codempresa = @p0 and documentos.data between '" + Motor.GetDataMysql(inicio) +
                       "' and '" + Motor.GetDataMysql(fim) + "'";

                // Grouping on every selected column gives one row per product, even when it
                // appears on many issue lines or documents.
                sql += " group by produtos.codigo, Produtos.barra, Produtos.descricao, familias.descricao, Produtos.Servico";

                object Resultado = Motor.Conexao.Select(sql, Motor.Empresa.Codigo);
                DataTable dados = (DataTable)Resultado;

                for (int i = 0; i < dados.Rows.Count; i++)
                {
                    AGTProduct n = new AGTProduct();
                    // Only a Servico value of 1 turns the product into a service "S"; any other
                    // value leaves the default "P".
                    if (Conversor.GetNumero(dados.Rows[i]["Servico"]) == 1)
                    {
                        n.ProductType = "S";
                    }
                    n.ProductCode = dados.Rows[i]["codigo"].ToString();
                    string descricao = Motor.RetirarCaracteresEspeciais(dados.Rows[i]["descricao"].ToString());
                    // Strips the unit separator character both as the XML reference "&#x1F;" and
                    // as the raw character followed by a semicolon.
                    descricao = descricao.Replace("&#x1F;", "");
                    descricao = descricao.Replace("\u001F;", "");
                    n.ProductDescription = descricao;
                    n.ProductGroup = dados.Rows[i]["familia"].ToString();
                    // A blank or whitespace-only barcode falls back to the product code: barra "
                    // " with codigo "42" gives "42". A non-blank barcode such as "5601234" is used
                    // untrimmed.
                    n.ProductNumberCode = String.IsNullOrEmpty(dados.Rows[i]["barra"].ToString().Trim()) ? n.ProductCode : dados.Rows[i]["barra"].ToString();
                    n.UNNumber = dados.Rows[i]["barra"].ToString();
                    Lista.Add(n);
                }

                // Runs only when the period has no issued products, so the list is never left
                // empty as long as some product has stock.status = 1.
                if (dados.Rows.Count == 0)
                {
                    sql = @"select produtos.codigo, Produtos.barra, Produtos.descricao, familias.descricao as familia, produtos.Servico from ";
                    // Here the company code is formatted into the text instead of being bound as
                    // @p0, and there is no date filter.
                    sql += string.Format(@" produtos 
						join familias on familias.Codigo = produtos.CodFamilia
                        join stock on stock.CodProduto = produtos.Codigo
                        join armazem on armazem.Codigo = stock.CodArmazem
                        where CodEmpresa = {0} and stock.status = 1
                    ", Motor.Empresa.Codigo);
                    sql = sql ?? "";
                    Resultado = Motor.Conexao.Select(sql);
                    dados = (DataTable)Resultado;
                    if (dados.Rows.Count > 0)
                    {
                        // Only row 0 is read, so at most one product is added, however many rows
                        // the query returns.
                        AGTProduct n = new AGTProduct();
                        if (Conversor.GetNumero(dados.Rows[0]["Servico"]) == 1)
                        {
                            n.ProductType = "S";
                        }
                        n.ProductCode = dados.Rows[0]["codigo"].ToString();
                        string descricao = Motor.RetirarCaracteresEspeciais(dados.Rows[0]["descricao"].ToString());
                        descricao = descricao.Replace("&#x1F;", "");
                        descricao = descricao.Replace("\u001F;", "");
                        n.ProductDescription = descricao;
                        n.ProductGroup = dados.Rows[0]["familia"].ToString();
                        n.ProductNumberCode = String.IsNullOrEmpty(dados.Rows[0]["barra"].ToString().Trim()) ? n.ProductCode : dados.Rows[0]["barra"].ToString();
                        n.UNNumber = dados.Rows[0]["barra"].ToString();
                        Lista.Add(n);
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so a query or conversion failure reaches whoever called
                // GerarProdutos, and the partly built list is discarded.
                throw;
            }
            return Lista.ToArray();
        }
    }
}
