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
    /// Cliente
    /// </summary>
    [DataContract]
    public class AGTCustomer
    {
        /// <summary>
        /// O Identificador do Cliente, único atribuido pelo sistema
        /// </summary>
        [DataMember(Order = 1)]
        public string CustomerID = "ID único do cliente";

        /// <summary>
        /// O código de identificação da conta contabilística associada a clientes
        /// </summary>
        [DataMember(Order = 2)]
        public string AccountID = "Desconhecido";

        /// <summary>
        /// O NIF atribuido pelas finanças
        /// </summary>
        [DataMember(Order = 3)]
        public string CustomerTaxID = "XX";

        /// <summary>
        /// O Nome do Cliente
        /// </summary>
        [DataMember(Order = 4)]
        public string CompanyName = "XX";

        /// <summary>
        /// O nome da pessoa com quem se pode contactar na organização do Cliente
        /// </summary>
        public string Contact = "XX";

        /// <summary>
        /// O endereço do Cliente
        /// </summary>
        [DataMember(Order = 6)]
        public BillingAddress BillingAddress = new BillingAddress();

        /// <summary>
        /// O endereço de entrega
        /// </summary>
        public ShipToAddress ShipToAddress = new ShipToAddress();

        /// <summary>
        /// O número do telephone
        /// </summary>
        public string Telephone = "XX";

        /// <summary>
        /// O número fax do centro do cliente
        /// </summary>
        public string Fax = "XX";

        /// <summary>
        /// O email do cliente
        /// </summary>
        public string Email = "XX";

        /// <summary>
        /// O website do cliente
        /// </summary>
        public string Website = "XX";

        /// <summary>
        /// Indicador de autofaturação
        /// </summary>
        [DataMember(Order = 12)]
        public int SelfBillingIndicator = 0;

        public AGTCustomer()
        {
        }

        /// <summary>
        /// Gerar clientes
        /// </summary>
        public static AGTCustomer[] GerarClientes(DateTime inicio, DateTime fim)
        {
            List<AGTCustomer> Lista = new List<AGTCustomer>();
            try
            {
                // One row per customer that has closed documents in the period; the document count
                // is selected but not read below.
                string sql = "select entidades.codigo, entidades.nome, entidades.Contribuinte, count(Documentos.Codigo) as Documentos from Documentos";

                sql += " join entidades on documentos.codentidade = entidades.codigo " +
                       "join Tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";

                // The three excluded document types are looked up by description on every call; if
                // a lookup finds no type, its code is compared as returned.
                sql += " where Tipodocumento.stock <> 'CREDITO' AND Tipodocumento.Financeiro <> 'DEBITO' and Tipodocumento.codigo<> " +
                       TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.INVENTARIO).Codigo.ToString() + " AND Tipodocumento.codigo <> " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.DEVOLUCAO_AO_FORNECEDOR).Codigo.ToString() + " and Tipodocumento.codigo<> " +
                       TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.BAIXA).Codigo.ToString() + " AND Documentos.Estado = 'FECHADO'";

                sql += " and documentos.data between '" + Motor.GetDataMysql(inicio) +
                       "' and '" + Motor.GetDataMysql(fim) + "'";

                sql += " group by entidades.codigo, entidades.nome, entidades.Contribuinte";

                DataTable Resultado = Motor.Conexao.Select(sql);

                for (int i = 0; i < Resultado.Rows.Count; i++)
                {
                    AGTCustomer n = new AGTCustomer();
                    n.CompanyName = Motor.RetirarCaracteresEspeciais(Resultado.Rows[i]["nome"].ToString());

                    string Morada = "Morada do Cliente";
                    DataTable dataMorada = MoradaRentatix.BuscarMorada(Conversor.GetNumero(Resultado.Rows[i]["codigo"]));
                    if (dataMorada.Rows.Count > 0)
                    {
                        // Only the first address found for the entity is used; with none, the
                        // placeholder text stays.
                        Morada = Motor.RetirarCaracteresEspeciais(dataMorada.Rows[0]["Descricao"].ToString());
                    }
                    // Billing and shipping share the same address text, and the billing city is
                    // then replaced by the company's province.
                    n.BillingAddress = new BillingAddress(Morada);
                    n.ShipToAddress = new ShipToAddress(Morada);

                    n.BillingAddress.City = Motor.Empresa.Provincia;
                    n.CustomerID = Resultado.Rows[i]["codigo"].ToString();
                    n.Contact = Resultado.Rows[i]["nome"].ToString();
                    n.CustomerTaxID = Resultado.Rows[i]["Contribuinte"].ToString();
                    // The generic-consumer label is replaced by the generic tax number before
                    // export.
                    if (n.CustomerTaxID == "CONSUMIDOR FINAL")
                    {
                        n.CustomerTaxID = Motor.NifGenerico;
                    }
                    Lista.Add(n);
                }
            }
            catch (Exception Up)
            {
                // An error shows a message and returns the customers gathered so far, possibly an
                // empty array.
                MessageBox.Show("Erro ao Gerar clientes \n" + Up);
            }
            return Lista.ToArray();
        }
    }
}
