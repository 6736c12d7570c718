/*
 * Maps one row of the StockSaida table, a product line tied to a document, to an object and back,
 * and computes totals over that table and related ones. Get reads a row by Codigo into the
 * instance and, when ciclos is above zero, also loads the linked document and product unit.
 * Inserir and Actualizar write the instance using GetCampos and GetValores, which build a
 * column-name list and a value list that match by position. Most static methods build SQL text,
 * run it through Motor.Conexao and return a DataTable or one summed double, falling back to an
 * empty table or 0 when something throws. ReduzirStock lowers a stock entry's remaining amount
 * first and the stock total after it.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
namespace EvsaLin
{
    public class StockSaidaRentatix
    {
        /// <summary>
        /// Get, Inserir, Actualizar and GetByDocumento use this name, while GetProdutoNotaCredito
        /// and the total queries write stocksaida directly into their SQL.
        /// </summary>
        public static string Tabela = Constante.Tabela.StockSaida;
        /// <summary>
        /// Profundidade de Get(ciclos): Completa lê também o documento (com o seu tipo) e a
        /// unidade do produto.
        /// </summary>
        public static class Obter
        {
            /// <summary>
            /// Any ciclos value above 0 also fetches Documento and ProdutoUnidade, and Get passes
            /// the same number unchanged to their own Get calls.
            /// </summary>
            public const int Completa = 2;
        }
        /// <summary>
        /// Column names for this table, each taken from Constante.Campo, so Get, GetCampos and
        /// GetByDocumento share one spelling of every column.
        /// </summary>
        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string CodDocumento = Constante.Campo.CodDocumento;
            public static string CodEntrada = Constante.Campo.CodEntrada;
            public static string Barra = Constante.Campo.Barra;
            public static string Descricao = Constante.Campo.Descricao;
            public static string Preco = Constante.Campo.Preco;
            public static string Qtdade = Constante.Campo.Qtdade;
            public static string Custo = Constante.Campo.Custo;
            public static string Total = Constante.Campo.Total;
            public static string Multa = Constante.Campo.Multa;
            public static string Taxa = Constante.Campo.Taxa;
            public static string Desconto = Constante.Campo.Desconto;
            public static string Retencao = Constante.Campo.Retencao;
            public static string CodProdutoUnidade = Constante.Campo.CodProdutoUnidade;
            public static string Abreviatura = Constante.Campo.Abreviatura;
            public static string QtdadeNotaCredito = Constante.Campo.QtdadeNotaCredito;
            public static string MotivoIsencao = Constante.Campo.MotivoIsencao;
            public static string Isencao = Constante.Campo.Isencao;
            public static string TaxaSelo = Constante.Campo.TaxaSelo;
            public static string Pedido = Constante.Campo.Pedido;            
            public static string Observacao = Constante.Campo.Observacao;
            public static string TaxaFormacao = Constante.Campo.TaxaFormacao;
            public static string Revendedor = Constante.Campo.Revendedor;
            public static string Internacional = Constante.Campo.Internacional;
            public static string CodContaPrincipal = Constante.Campo.CodContaPrincipal;
            public static string CodPlanoConta = Constante.Campo.CodPlanoConta;
            public static string Percentual = Constante.Campo.Percentual;

        }

        public int Codigo { get; set; }
        public string Barra { get; set; }
        public string Descricao { get; set; }
        public double Preco { get; set; }
        public double Qtdade { get; set; }
        public double Custo { get; set; }
        public double Total { get; set; }
        public double Multa { get; set; }
        public double Taxa { get; set; }
        public double Desconto { get; set; }
        public double Retencao { get; set; }
        public string Abreviatura { get; set; }
        public double QtdadeNotaCredito { get; set; }
        public string MotivoIsencao { get; set; }
        public string Isencao { get; set; }
        public double TaxaSelo { get; set; }
        public int Pedido { get; set; }
        public string Observacao { get; set; }
        public double TaxaFormacao { get; set; }
        public double Revendedor { get; set; }
        public string Internacional { get; set; }
        public int CodContaPrincipal { get; set; }
        public int CodPlanoConta { get; set; }
        public double Percentual { get; set; }
        /// <summary>
        /// Get fills only Documento.Codigo unless ciclos &gt; 0, and its other members stay at
        /// their defaults until then. GetCampos writes it as CodDocumento only when the code is
        /// above 0.
        /// </summary>
        public DocumentoRentatix Documento = new DocumentoRentatix();
        /// <summary>
        /// Filled the same way as Documento, with only Codigo set unless ciclos &gt; 0. GetCampos
        /// writes it as CodProdutoUnidade only when the code is above 0.
        /// </summary>
        public ProdutoUnidadeRentatix ProdutoUnidade = new ProdutoUnidadeRentatix();
        public StockSaidaRentatix() { }
        /// <summary>
        /// Takes any object and converts it with Conversor.GetNumero, so a DataRow cell or a text
        /// code can be passed. Call Get afterwards to load the row.
        /// </summary>
        public StockSaidaRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Returns this, filled from the matching row, or a new empty instance when Codigo is 0, no
        /// row matches or something throws. In those cases this is left as it was, so callers must
        /// use the returned object and not the one they called Get on. Whenever the row is found,
        /// the Documento and ProdutoUnidade codes are set from it, but their full Get runs only
        /// when ciclos &gt; 0.
        /// </summary>
        public StockSaidaRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo == 0) return new StockSaidaRentatix();
                // The criterion is the Codigo column name followed by " =" and the number, so
                // Codigo 15 produces a condition ending in " =15".
                DataTable Selecao = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Selecao.Rows.Count > 0)
                {
                    // Only the first returned row is read.
                    Documento.Codigo = Conversor.GetNumero(Selecao.Rows[0][Campos.CodDocumento]);
                    ProdutoUnidade.Codigo = Conversor.GetNumero(Selecao.Rows[0][Campos.CodProdutoUnidade]);
                    Barra = Selecao.Rows[0][Campos.Barra].ToString();
                    Internacional = Selecao.Rows[0][Campos.Internacional].ToString();
                    Descricao = Selecao.Rows[0][Campos.Descricao].ToString();
                    Preco = Conversor.GetDouble(Selecao.Rows[0][Campos.Preco]);
                    Qtdade = Conversor.GetDouble(Selecao.Rows[0][Campos.Qtdade]);
                    Custo = Conversor.GetDouble(Selecao.Rows[0][Campos.Custo]);
                    Total = Conversor.GetDouble(Selecao.Rows[0][Campos.Total]);
                    Multa = Conversor.GetDouble(Selecao.Rows[0][Campos.Multa]);
                    Taxa = Conversor.GetDouble(Selecao.Rows[0][Campos.Taxa]);
                    Desconto = Conversor.GetDouble(Selecao.Rows[0][Campos.Desconto]);
                    Retencao = Conversor.GetDouble(Selecao.Rows[0][Campos.Retencao]);
                    QtdadeNotaCredito = Conversor.GetDouble(Selecao.Rows[0][Campos.QtdadeNotaCredito]);
                    Abreviatura = Selecao.Rows[0][Campos.Abreviatura].ToString();
                    MotivoIsencao = Selecao.Rows[0][Campos.MotivoIsencao].ToString();
                    Isencao = Selecao.Rows[0][Campos.Isencao].ToString();
                    TaxaSelo = Conversor.GetDouble(Selecao.Rows[0][Campos.TaxaSelo]);
                    Pedido = Conversor.GetNumero(Selecao.Rows[0][Campos.Pedido]);
                    CodPlanoConta = Conversor.GetNumero(Selecao.Rows[0][Campos.CodPlanoConta]);
                    CodContaPrincipal = Conversor.GetNumero(Selecao.Rows[0][Campos.CodContaPrincipal]);
                    Observacao = Selecao.Rows[0][Campos.Observacao].ToString();
                    TaxaFormacao = Conversor.GetDouble(Selecao.Rows[0][Campos.TaxaFormacao]);
                    Revendedor = Conversor.GetDouble(Selecao.Rows[0][Campos.Revendedor]);
                    Percentual = Conversor.GetDouble(Selecao.Rows[0][Campos.Percentual]);
                    // With ciclos 0 the two linked objects keep just their codes. With ciclos 2
                    // (Obter.Completa) each linked Get also receives 2.
                    if (ciclos > 0)
                    {
                        Documento.Get(ciclos);
                        ProdutoUnidade.Get(ciclos);

                    }
                    return this;
                }
                // When no row exists for the code, this instance keeps its Codigo but the caller
                // receives a blank object whose Codigo is 0.
                return new StockSaidaRentatix();
            }
            catch (Exception) { return new StockSaidaRentatix(); }
        }
        /// <summary>
        /// Builds the column list for insert and update and leaves out values treated as not set:
        /// null or empty strings, negative numbers, and linked codes of 0 or less. Codigo is never
        /// included. GetValores must test the same conditions in the same order, because the two
        /// lists are paired by position; adding a field to only one of them shifts every later
        /// value into the wrong column.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (Documento.Codigo > 0) Campos.Add(StockSaidaRentatix.Campos.CodDocumento);
                if (!string.IsNullOrEmpty(Barra)) Campos.Add(StockSaidaRentatix.Campos.Barra);
                if (!string.IsNullOrEmpty(Descricao)) Campos.Add(StockSaidaRentatix.Campos.Descricao);
                if (!string.IsNullOrEmpty(Internacional)) Campos.Add(StockSaidaRentatix.Campos.Internacional);
                // Numbers are tested with >= 0, so a 0 is written and a negative value keeps the
                // column out of the statement. For example, Preco -1 with Qtdade 3 gives a list
                // that has Qtdade but not Preco, and GetValores skips Preco the same way.
                if (Preco >= 0) Campos.Add(StockSaidaRentatix.Campos.Preco);
                if (Qtdade >= 0) Campos.Add(StockSaidaRentatix.Campos.Qtdade);
                if (Custo >= 0) Campos.Add(StockSaidaRentatix.Campos.Custo);
                if (Total >= 0) Campos.Add(StockSaidaRentatix.Campos.Total);
                if (Multa >= 0) Campos.Add(StockSaidaRentatix.Campos.Multa);
                if (Taxa >= 0) Campos.Add(StockSaidaRentatix.Campos.Taxa);
                if (Desconto >= 0) Campos.Add(StockSaidaRentatix.Campos.Desconto);
                if (Retencao >= 0) Campos.Add(StockSaidaRentatix.Campos.Retencao);
                // Linked codes need > 0, so an unset link is left out instead of being stored as
                // 0.
                if (ProdutoUnidade.Codigo > 0) Campos.Add(StockSaidaRentatix.Campos.CodProdutoUnidade);
                if (QtdadeNotaCredito >= 0) Campos.Add(StockSaidaRentatix.Campos.QtdadeNotaCredito);
                if (!string.IsNullOrEmpty(Abreviatura)) Campos.Add(StockSaidaRentatix.Campos.Abreviatura);
                if (!string.IsNullOrEmpty(MotivoIsencao)) Campos.Add(StockSaidaRentatix.Campos.MotivoIsencao);
                if (!string.IsNullOrEmpty(Isencao)) Campos.Add(StockSaidaRentatix.Campos.Isencao);
                if (TaxaSelo >= 0) Campos.Add(StockSaidaRentatix.Campos.TaxaSelo);
                if (Pedido >= 0) Campos.Add(StockSaidaRentatix.Campos.Pedido);               
                // CodPlanoConta and CodContaPrincipal need > 0, while Pedido needs only >= 0, so a
                // Pedido of 0 is stored but account codes of 0 are left out.
                if (CodPlanoConta > 0) Campos.Add(StockSaidaRentatix.Campos.CodPlanoConta);
                if (CodContaPrincipal > 0) Campos.Add(StockSaidaRentatix.Campos.CodContaPrincipal);
                if (!string.IsNullOrEmpty(Observacao)) Campos.Add(StockSaidaRentatix.Campos.Observacao);
                if (TaxaFormacao >= 0) Campos.Add(StockSaidaRentatix.Campos.TaxaFormacao);
                if (Revendedor >= 0) Campos.Add(StockSaidaRentatix.Campos.Revendedor);
                if (Percentual >= 0) Campos.Add(StockSaidaRentatix.Campos.Percentual);

            }catch (Exception) { }
            return Campos;
        }
        /// <summary>
        /// Returns the values in the same order as GetCampos. Documento.Codigo and
        /// ProdutoUnidade.Codigo supply the CodDocumento and CodProdutoUnidade columns.
        /// </summary>
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (Documento.Codigo > 0) Valores.Add(Documento.Codigo);
                if (!string.IsNullOrEmpty(Barra)) Valores.Add(Barra);
                if (!string.IsNullOrEmpty(Descricao)) Valores.Add(Descricao);
                if (!string.IsNullOrEmpty(Internacional)) Valores.Add(Internacional);
                if (Preco >= 0) Valores.Add(Preco);
                if (Qtdade >= 0) Valores.Add(Qtdade);
                if (Custo >= 0) Valores.Add(Custo);
                if (Total >= 0) Valores.Add(Total);
                if (Multa >= 0) Valores.Add(Multa);
                if (Taxa >= 0) Valores.Add(Taxa);
                if (Desconto >= 0) Valores.Add(Desconto);
                if (Retencao >= 0) Valores.Add(Retencao);
                if (ProdutoUnidade.Codigo > 0) Valores.Add(ProdutoUnidade.Codigo);
                if (QtdadeNotaCredito >= 0) Valores.Add(QtdadeNotaCredito);
                if (!string.IsNullOrEmpty(Abreviatura)) Valores.Add(Abreviatura);
                if (!string.IsNullOrEmpty(MotivoIsencao)) Valores.Add(MotivoIsencao);
                if (!string.IsNullOrEmpty(Isencao)) Valores.Add(Isencao);
                if (TaxaSelo >= 0) Valores.Add(TaxaSelo);
                if (Pedido >= 0) Valores.Add(Pedido);
                if (CodPlanoConta > 0) Valores.Add(CodPlanoConta);
                if (CodContaPrincipal > 0) Valores.Add(CodContaPrincipal);
                if (!string.IsNullOrEmpty(Observacao)) Valores.Add(Observacao);
                if (TaxaFormacao >= 0) Valores.Add(TaxaFormacao);
                if (Revendedor >= 0) Valores.Add(Revendedor);
                if (Percentual >= 0) Valores.Add(Percentual);

            }catch (Exception) { }
            return Valores;
        }
        /// <summary>
        /// When Codigo is already above 0 the call becomes Actualizar and Cozinha is ignored.
        /// Otherwise, Cozinha true sets Pedido to 1 before the lists are built, so that value
        /// reaches the inserted row. After a successful insert Codigo holds the key returned by
        /// InsertGetCodigo, so a later Inserir on the same object updates that row instead of
        /// adding another. Returns false when the insert throws or the returned code converts to 0
        /// or less.
        /// </summary>
        public bool Inserir(bool Cozinha)
        {
            bool Insercao = false;
            if (Codigo > 0) return Actualizar();
            else
            {
                if (Cozinha)
                {
                    Pedido = 1;
                }
                try
                {
                    Codigo = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));
                    if (Codigo > 0)
                    {
                        Insercao = true;
                    }
                }
                catch (Exception) { return false; }
                return Insercao;
            }            
        }
        public bool Actualizar()
        {
            bool Actualizacao = false;
            try
            {
                // Updates the row keyed by Codigo with only the columns GetCampos picks, so
                // skipped fields such as empty text or negative numbers keep what the database
                // already holds. Any exception gives false.
                Actualizacao = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception) { return false; }
            return Actualizacao;
        }

        /// <summary>
        /// Returns every column of the lines that belong to one document, or an empty DataTable
        /// when the query fails.
        /// </summary>
        public static DataTable GetByDocumento(int CodDocumento)
        {
            DataTable Dt = new DataTable();
            try
            {
                string Query = "select * from " + Tabela + " where " + StockSaidaRentatix.Campos.CodDocumento + " =" + CodDocumento.ToString();
                Dt = Motor.Conexao.Select(Query);
            }
            catch (Exception) { }
            return Dt;

        }

        public static DataTable GetProdutoNotaCredito(int CodDocumento)
        {
            DataTable Dt = new DataTable();
            try
            {
                // The Taxa column in the result holds the tax amount, not the rate: preco 100,
                // qtdade 2 and Taxa 14 give 100 * 2 * 14 / 100 = 28.
                string Query = "select codigo, descricao, preco, qtdade, abreviatura, desconto, (preco * qtdade * Taxa /100) as Taxa, total  from stocksaida ";
                // Only lines with a positive QtdadeNotaCredito are returned.
                Query += " where coddocumento = " + CodDocumento.ToString() + " and qtdadenotacredito> 0";
                Dt = Motor.Conexao.Select(Query);
            }
            catch (Exception) { }
            return Dt;

        }

        /// <summary>
        /// Reads stockentrada rows, not stocksaida rows, for the document and keeps those whose
        /// Actual is still above 0. Each row comes with the document number, date, type, state and
        /// total, the supplier's entity name and the user's name. The inner joins drop any entry
        /// that has no matching document, type, supplier, entity, user or stock row. A failure
        /// returns an empty table.
        /// </summary>
        public static DataTable GetProdutoDevolucao(int CodDocumento)
        {
            DataTable Dt = new DataTable();
            try
            {
                string Query = string.Format(@"select stockentrada.codigo, documentos.numdocumento, documentos.data as Hora, 
                                tipodocumento.descricao as documento, tipodocumento.financeiro, entidades.nome, 
                                documentos.estado, documentos.Total, usuarios.nome as utilizador,
                                StockEntrada.Qtdade, StockEntrada.Actual
                                from stockentrada
                                join Documentos on StockEntrada.CodDocumento = Documentos.Codigo
                                join TipoDocumento on Documentos.CodTipoDocumento = TipoDocumento.Codigo
                                join Fornecedores on StockEntrada.CodFornecedor = Fornecedores.CodEntidade
                                join Entidades on Entidades.Codigo = Fornecedores.CodEntidade
                                join Usuarios on Usuarios.Codigo = Documentos.CodUsuario
                                join stock on Stock.Codigo = StockEntrada.CodStock
                                where coddocumento = {0} and StockEntrada.Actual > 0", CodDocumento);
                Dt = Motor.Conexao.Select(Query);
            }
            catch (Exception) { }
            return Dt;

        }
        /// <summary>
        /// Sums price times quantity over the lines of closed documents whose type has financeiro
        /// CREDITO, for the current Motor.Empresa, with a document date between the two bounds; SQL
        /// BETWEEN includes both ends. Returns 0 when no row comes back or the query throws.
        /// </summary>
        public static double GetTotalSaida(DateTime Inicio, DateTime Termino)
        {
            double Total = 0;
            try
            {
                string Query = "select sum(stocksaida.preco * stocksaida.qtdade) as Total from stocksaida";
                Query += " join documentos on documentos.codigo = stocksaida.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                // LIKE is used without wildcards, so the filters match the words CREDITO and
                // FECHADO as whole values, under the database's collation.
                Query += " where tipodocumento.financeiro like 'CREDITO' and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " and documentos.estado like 'FECHADO'";
                // Motor.GetDataMysql turns each DateTime into the text that goes between the
                // quotes.
                Query += " AND documentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "'";

                DataTable Dt = Motor.Conexao.Select(Query);
                if (Dt.Rows.Count > 0)
                {
                    Total = Conversor.GetDouble(Dt.Rows[0][0]);

                }
            }
            catch (Exception) { }
            return Total;
        }

        /// <summary>
        /// Sums preco * QtdadeNotaCredito, not preco * qtdade, over closed CREDITO documents of the
        /// current company and leaves out the credit-note document type found by its description.
        /// Rows[0] is read without a row count check; any exception there is caught and 0 is
        /// returned.
        /// </summary>
        public static double GetTotalFacturado()
        {
            double Total = 0;
            try
            {
                string Query = "select sum(preco * QtdadeNotaCredito) as Total from stocksaida join documentos on documentos.codigo = stocksaida.coddocumento";
                Query += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where  tipodocumento.financeiro like 'CREDITO' and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " and documentos.estado like 'FECHADO'";
                // The credit-note type code comes from a separate TipoDocumentoRentatix lookup
                // each time the query is built.
                Query += " and tipodocumento.codigo <>" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_CREDITO).Codigo.ToString();
                DataTable Dt = Motor.Conexao.Select(Query);
                Total = Conversor.GetDouble(Dt.Rows[0][0]);
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Works like the overload without arguments, with the added condition that the document
        /// date lies between dtInicio and dtTermino, both ends included.
        /// </summary>
        public static double GetTotalFacturado(DateTime dtInicio,DateTime dtTermino)
        {
            double Total = 0;
            try
            {
                string Query = "select sum(preco * QtdadeNotaCredito) as Total from stocksaida join documentos on documentos.codigo = stocksaida.coddocumento";
                Query += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where  tipodocumento.financeiro like 'CREDITO' and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " and documentos.estado like 'FECHADO'";
                Query += " and tipodocumento.codigo <>" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_CREDITO).Codigo.ToString();
                Query += " and Documentos.Data between '" + Motor.GetDataMysql(dtInicio) + "' and '" + Motor.GetDataMysql(dtTermino) + "' ;";
                DataTable Dt = Motor.Conexao.Select(Query);
                Total = Conversor.GetDouble(Dt.Rows[0][0]);
            }
            catch (Exception) { }
            return Total;
        }


        /// <summary>
        /// Adds up Documentos.Total for closed documents of the type found under the CREDITO
        /// description. No codempresa condition is applied, so documents of every company count.
        /// Returns 0 when no row comes back or something throws.
        /// </summary>
        public static double GetTotalEntrada()
        {
            double Total = 0;
            try
            {
                string Query = @"select  sum(Documentos.Total) as Total from Documentos 
							   where Documentos.codtipodocumento = " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.CREDITO).Codigo.ToString() + " and Documentos.Estado = 'FECHADO';";
                DataTable Dt = Motor.Conexao.Select(Query);
                if (Dt.Rows.Count > 0)
                {
                    Total = Conversor.GetDouble(Dt.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// The same sum, limited to document dates from dtInicio to dtTermino inclusive.
        /// </summary>
        public static double GetTotalEntrada(DateTime dtInicio, DateTime dtTermino)
        {
            double Total = 0;
            try
            {
                string Query = string.Format(@"select  sum(Documentos.Total) as Total from Documentos 
							   where Documentos.codtipodocumento ={0} and Documentos.Estado = 'FECHADO'
                                and Documentos.Data between '{1}' and '{2}';",
                          TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.CREDITO).Codigo, Motor.GetDataMysql(dtInicio), Motor.GetDataMysql(dtTermino));
                DataTable Dt = Motor.Conexao.Select(Query);
                if (Dt.Rows.Count > 0)
                {
                    Total = Conversor.GetDouble(Dt.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Sums propinas.Total for rows with status 1 on closed CREDITO documents of the current
        /// company, leaving out the credit-note type, and then adds GetTotalFacturado. If the
        /// propinas query or reading its first row throws, the method returns 0 without that
        /// addition.
        /// </summary>
        public static double GetTotalFacturadoEscolar()
        {
            double Total = 0;
            try
            {
                string Query = string.Format(@"select sum(propinas.Total) as Total from propinas 
                                inner join documentos on documentos.Codigo=propinas.CodDocumento
                                inner join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento
                                where  tipodocumento.financeiro like 'CREDITO' and documentos.codempresa={0} and 
                                documentos.estado like 'FECHADO' and 
                                tipodocumento.codigo <>'{1}' 
                                 and Propinas.status = 1 ",
                                 Motor.Empresa.Codigo, TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_CREDITO).Codigo);
                DataTable Dt = Motor.Conexao.Select(Query);
                Total = Conversor.GetDouble(Dt.Rows[0][0]);
                Total += GetTotalFacturado();
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Sums propinas whose MatriculaEscolar has status 1, with no document or company
        /// condition, and then adds GetTotalFacturado. An exception before the addition gives 0.
        /// </summary>
        public static double GetLimiteFaturacaoEscolar()
        {
            double Total = 0;
            try
            {
                string Query = string.Format(@"select sum(propinas.Total) from propinas 
                                inner join MatriculaEscolar on MatriculaEscolar.Codigo=Propinas.CodMatriculaEscolar
                                where MatriculaEscolar.status = 1;");
                DataTable Dt = Motor.Conexao.Select(Query);
                Total = Conversor.GetDouble(Dt.Rows[0][0]);
                Total += GetTotalFacturado();
            }
            catch (Exception) { }
            return Total;
        }

        /// <summary>
        /// The same propinas sum for enrolments with status 0, with nothing added to it.
        /// </summary>
        public static double GetLimiteFaturacaoEscolarPerdido()
        {
            double Total = 0;
            try
            {
                string Query = string.Format(@"select sum(propinas.Total) from propinas 
                                inner join MatriculaEscolar on MatriculaEscolar.Codigo=Propinas.CodMatriculaEscolar
                                where MatriculaEscolar.status = 0;");
                DataTable Dt = Motor.Conexao.Select(Query);
                Total = Conversor.GetDouble(Dt.Rows[0][0]);
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Takes Qtdade off the entry's remaining quantity first. The stock total is reduced only
        /// after that update succeeds, so a failed entry update leaves both values unchanged.
        /// Nothing stops the result from going below zero; Actual alone is written, so a value
        /// below zero is stored too.
        /// </summary>
        public static void ReduzirStock(int CodEntrada, double Qtdade)
        {
            try
            {
                // The entry is loaded first because its Stock.Codigo, read below, names the stock
                // row that must also be reduced.
                StockEntradaRentatix Entrada = new StockEntradaRentatix(CodEntrada).Get(1);
                // For example, Actual 10 and Qtdade 3 leave 7, while Qtdade 12 would leave -2.
                Entrada.Actual = Entrada.Actual - Qtdade;
                if (Motor.Conexao.Update(StockEntradaRentatix.Tabela, new List<String> { StockEntradaRentatix.Campos.Actual }, new List<Object> { Entrada.Actual }, Entrada.Codigo))
                {
                    // Get(0) is enough because only this stock row's own Qtdade changes. With a
                    // stock Qtdade of 50 and Qtdade 3, Actualizar writes 47.
                    StockRentatix Stock = new StockRentatix(Entrada.Stock.Codigo).Get(0);
                    Stock.Qtdade = Stock.Qtdade - Qtdade;
                    Stock.Actualizar();
                }
            }
            catch (Exception e )
            {

                // The error is shown in a message box and not rethrown, so this void method gives
                // callers no sign that it failed.
                System.Windows.Forms.MessageBox.Show("Erro ao reduzir o stock "+e);
            }
    
        }

    }

}
