/*
 * Holds one payment-method row and reads, writes and deletes it through Motor. It also runs static
 * SQL reports over payments, documents and bank accounts. Instance methods share the three
 * properties: a Get fills them from a matching row, and Inserir or Actualizar turn them into
 * parallel field and value lists built by GetCampos and GetValores. Each balance method sums
 * payments grouped by the document type's Financeiro column and subtracts every non-CREDITO group
 * from the CREDITO group, with payment-method code 1 as cash and codes above 1 as bank. Every
 * database method catches exceptions and returns an empty, zero or false result instead.
 */
using System;
using System.Collections.Generic;
using ObteTo.Utilidades;
using ObteTo.Business;
using System.Data;
using ObteTo.Definicoes;
namespace EvsaLin
{
    public class FormaPagamentoRentatix
    {
        /// <summary>
        /// Table name used by Get, Inserir, Actualizar, Eliminar and Verificar; the report queries
        /// write their table names directly in the SQL.
        /// </summary>
        public static string Tabela = Constante.Tabela.FormaPagamento;
        /// <summary>
        /// Column names serve both as DataRow indexers when reading and as the field list handed to
        /// Insert and Update.
        /// </summary>
        public class Campos
        {
            public static string Codigo        = Constante.Campo.Codigo;
            public static string Descricao     = Constante.Campo.Descricao;
            public static string Numero        = Constante.Campo.Numero;
        }


        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public int Numero { get; set; }


        public FormaPagamentoRentatix() { }
        /// <summary>
        /// Only sets the key; call Get afterwards to load Descricao and Numero.
        /// </summary>
        public FormaPagamentoRentatix(Object Codigo) 
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a single-quoted SQL
        /// literal, and turns null into an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string Escapar(string valor)
        {
            return (valor ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }
        /// <summary>
        /// Loads Descricao and Numero for the current Codigo. Codigo 0, no matching row or any
        /// exception return a fresh empty instance rather than this, so callers must use the return
        /// value; this object is not reset in those cases.
        /// </summary>
        public FormaPagamentoRentatix Get()
        {
            try
            {
                if (Codigo == 0) return new FormaPagamentoRentatix();
                // Codigo is an int, so it is appended to the criterion without quotes or escaping.
                DataTable DT = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (DT.Rows.Count <= 0) return new FormaPagamentoRentatix();

                // Only the first row is read, and Codigo stays as it is because it is the key that
                // matched.
                Descricao = DT.Rows[0][Campos.Descricao].ToString();
                Numero = Conversor.GetNumero(DT.Rows[0][Campos.Numero]);
                return this;
            }
            catch (Exception) { return new FormaPagamentoRentatix(); }
        }
        /// <summary>
        /// Looks up by exact description instead of by key. On a match it overwrites Codigo as well
        /// as the other two properties on this instance.
        /// </summary>
        public FormaPagamentoRentatix Get(string descricao)
        {
            try
            {
                // Null or empty returns an empty instance. Otherwise the first row that matches
                // wins, and its Codigo is what the caller pays with.
                if (string.IsNullOrEmpty(descricao)) return new FormaPagamentoRentatix();
                // Escapar keeps a quote in the description from ending the SQL literal; example:
                // D'Arc is sent as 'D''Arc'.
                DataTable DT = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Descricao + " ='" +  Escapar(descricao) + "'" );
                
                if (DT.Rows.Count <= 0) return new FormaPagamentoRentatix();

                Codigo = Conversor.GetNumero(DT.Rows[0][Campos.Codigo]);
                Descricao = DT.Rows[0][Campos.Descricao].ToString();
                Numero = Conversor.GetNumero(DT.Rows[0][Campos.Numero]);
                return this;
            }
            catch (Exception) { return new FormaPagamentoRentatix(); }
        }
        /// <summary>
        /// Builds the field list that pairs index by index with GetValores, so both must test the
        /// same conditions in the same order or values land in the wrong columns. Codigo is never
        /// included; Actualizar passes it separately as the key.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();

            try
            {
                if (!string.IsNullOrEmpty(this.Descricao)) Campos.Add(FormaPagamentoRentatix.Campos.Descricao);
                // Numero is written whenever it is zero or positive, so a default 0 is stored;
                // only a negative Numero is left out. Descricao is left out when null or empty.
                if (this.Numero >= 0) Campos.Add(FormaPagamentoRentatix.Campos.Numero);
            }
            catch (Exception) { }
            return Campos;
        }

        /// <summary>
        /// Values in the same order and under the same tests as GetCampos: Descricao first, then
        /// Numero.
        /// </summary>
        private List<object> GetValores()
        {
            var Valores = new List<object>();

            try
            {
                if (!string.IsNullOrEmpty(this.Descricao)) Valores.Add(Descricao);
                if (this.Numero >= 0) Valores.Add(Numero);
            }
            catch (Exception) { }
            return Valores;
        }
        /// <summary>
        /// A positive Codigo means the row already exists, so the call goes to Actualizar.
        /// Otherwise a new row is inserted. Example: Codigo 0 with Descricao CARTAO and Numero 2
        /// inserts both fields, while Codigo 5 updates row 5 instead.
        /// </summary>
        public bool Inserir()
        {
            bool Inseriu = false;

            if (this.Codigo > 0) return Actualizar();
            try
            {
                Inseriu = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception) { return false; }

            return Inseriu; ;
        }
        /// <summary>
        /// Updates the row keyed by Codigo with the same field and value lists as Inserir; any
        /// exception returns false.
        /// </summary>
        public bool Actualizar()
        {
            bool Actualizou = false;

            try
            {
                Actualizou = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception) { return false; }

            return Actualizou;
        }

        /// <summary>
        /// The criterion uses Codigo alone, so only the key must be set; a prior Get is not needed.
        /// </summary>
        public bool Eliminar()
        {
            bool Eliminou = false;
            try
            {
                Eliminou = Motor.Conexao.Delete(Tabela, Campos.Codigo + "=" + Codigo.ToString());
            }
            catch (Exception) { return false; }
            return Eliminou;
        }
        /// <summary>
        /// Returns true when some other row already has this description. The row whose codigo
        /// equals Codigo is ignored, so editing a row does not clash with itself. With the default
        /// Codigo 0, only a row with codigo 0 is excluded. No match and any exception both return
        /// false.
        /// </summary>
        public static bool Verificar(string descricao, int Codigo = 0)
        {
            DataTable dados = new DataTable();
            try
            {
                // The description is escaped and quoted; Codigo is an int and goes in as a bare
                // number.
                string query = string.Format(@"select * from {0} where Descricao = '{1}' and codigo != {2};", Tabela, Escapar(descricao), Codigo);
                dados = (DataTable)(Motor.Conexao.Select(query));
                if (dados.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }
        /// <summary>
        /// Cash balance for the current company, counting only payments with payment-method code 1
        /// on closed and annulled documents (an annulled one's refunds count too). Each document
        /// type's Financeiro value puts its total on one side.
        /// Example: CREDITO 500 and any other value 120 give 380.
        /// </summary>
        public static double BuscarSaldoNumerario()
        {
            double Saldo = 0;
            try
            {
                // Sums payment values per Financeiro value of the document type. The inner join to
                // turnovendedor keeps only payments whose codturno matches a shift row.
                string query = @"select sum(valor) as Total, tipodocumento.Financeiro from pagamentos";
                query += " join documentos on documentos.codigo = pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                query += " join turnovendedor on turnovendedor.codigo=pagamentos.codturno ";
                // The closed and annulled status ids are fetched from EstadoRentatix at call time,
                // and the company comes from Motor.Empresa, so the result follows whichever
                // company is current.
                query += string.Format(" where documentos.CodEstado in ({0}, {1}) and pagamentos.codformapagamento = 1 and documentos.codempresa=", EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ANULADO)) + Motor.Empresa.Codigo.ToString();
                query += " group by tipodocumento.Financeiro";
                DataTable DT = Motor.Conexao.Select(query);
                double Credito = 0, Debito = 0;
                // Each grouped row adds to Credito when Financeiro is exactly the text CREDITO
                // (ordinal, case-sensitive compare) and to Debito otherwise. This includes a null
                // Financeiro, whose ToString is empty.
                for (int i = 0; i < DT.Rows.Count; i++)
                {
                    if (DT.Rows[i]["Financeiro"].ToString().Equals("CREDITO"))
                    {
                        Credito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                    else
                    {
                        Debito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                }
                Saldo = Credito - Debito;
            }
            catch
            {
                // Any exception gives 0, which cannot be told apart from a real zero balance.
                Saldo = 0;
            }

            return Saldo;
        }
        /// <summary>
        /// Same cash balance as above (closed and annulled documents), limited to one seller shift.
        /// </summary>
        public static double BuscarSaldoNumerario(int CodTurno)
        {
            double Saldo = 0;
            try
            {
                string query = @"select sum(valor) as Total, tipodocumento.Financeiro from pagamentos";
                query += " join documentos on documentos.codigo = pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                query += " join turnovendedor on turnovendedor.codigo=pagamentos.codturno ";
                // The placeholders follow the argument order: {0} is the closed id, {1} the shift
                // code and {2} the annulled id.
                query += string.Format(" where documentos.CodEstado in ({0}, {2}) and turnovendedor.Codigo = {1} and pagamentos.codformapagamento = 1 and documentos.codempresa=", EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), CodTurno, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ANULADO)) + Motor.Empresa.Codigo.ToString();
                query += " group by tipodocumento.Financeiro";
                DataTable DT = Motor.Conexao.Select(query);
                double Credito = 0, Debito = 0;
                for (int i = 0; i < DT.Rows.Count; i++)
                {
                    if (DT.Rows[i]["Financeiro"].ToString().Equals("CREDITO"))
                    {
                        Credito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                    else
                    {
                        Debito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                }
                Saldo = Credito - Debito;
            }
            catch
            {
                Saldo = 0;
            }

            return Saldo;
        }
        /// <summary>
        /// Non-cash balance for one account-bound payment form. It counts payments with method code
        /// above 1 that have a pagamentoconta row pointing at codformaConta. Documents are filtered
        /// by the estado text column rather than by status id, and the like pattern has no
        /// wildcard, so only the text FECHADO matches.
        /// </summary>
        public static double BuscarSaldoBancarioFormaConta(int codformaConta)
        {
            double Saldo = 0;
            try
            {
                string query = @"select sum(valor) as Total, tipodocumento.Financeiro from pagamentos";
                query += " join documentos on documentos.codigo = pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                query += " join pagamentoconta on pagamentoconta.codpagamento=pagamentos.codigo";
                query += " where documentos.estado like 'FECHADO' and pagamentoconta.codFormaconta=" + codformaConta.ToString() + " and pagamentos.codformapagamento > 1 and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " group by tipodocumento.Financeiro";
                DataTable DT = Motor.Conexao.Select(query);
                double Credito = 0, Debito = 0;
                for (int i = 0; i < DT.Rows.Count; i++)
                {
                    if (DT.Rows[i]["Financeiro"].ToString().Equals("CREDITO"))
                    {
                        Credito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                    else
                    {
                        Debito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                }
                Saldo = Credito - Debito;
            }
            catch
            {
                Saldo = 0;
            }

            return Saldo;
        }
        /// <summary>
        /// Non-cash balance for one bank account, reached through pagamentoconta and
        /// formapagamentocontabancaria. There is no document-state filter, so documents in every
        /// status are counted.
        /// </summary>
        public static double BuscarSaldoBancarioConta(int codConta)
        {
            double Saldo = 0;
            try
            {
                string query = @"select sum(valor) as Total, tipodocumento.Financeiro from pagamentos";
                query += " join documentos on documentos.codigo = pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                query += " join pagamentoconta on pagamentoconta.codpagamento=pagamentos.codigo";
                query += " join formapagamentocontabancaria on formapagamentocontabancaria.codigo = pagamentoconta.codformaconta ";
                query += " where formapagamentocontabancaria.codconta =" + codConta.ToString() + " and pagamentos.codformapagamento > 1 and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " group by tipodocumento.Financeiro";
                DataTable DT = Motor.Conexao.Select(query);
                double Credito = 0, Debito = 0;
                for (int i = 0; i < DT.Rows.Count; i++)
                {
                    if (DT.Rows[i]["Financeiro"].ToString().Equals("CREDITO"))
                    {
                        Credito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                    else
                    {
                        Debito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                }
                Saldo = Credito - Debito;
            }
            catch
            {
                Saldo = 0;
            }

            return Saldo;
        }
        /// <summary>
        /// Lists, per entity, the sum of PorPagar on the current company's closed documents that
        /// still owe a positive amount. It leaves out the type code that
        /// Motor.BuscarCodigoPelaDescricao returns for the COMPRA constant. Grouping is by entity
        /// code, so each entity yields one row with its Nome and TipoEntidade. Any exception
        /// returns a new DataTable with no columns.
        /// </summary>
        public static DataTable BuscarDivida()
        {
            try
            {
                string query = String.Format(@"select entidades.Nome, tipoentidades.Descricao as TipoEntidade, sum(porpagar) as Saldo from documentos 
                                  join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento
                                  join entidades on entidades.Codigo = documentos.CodEntidade
                                  join tipoentidades on tipoentidades.Codigo = entidades.CodTipoEntidade
                                  where documentos.PorPagar > 0 and documentos.CodEmpresa = {0} and tipodocumento.codigo != {1}
                                    and documentos.CodEstado = {2} 
                                    group by entidades.Codigo", Motor.Empresa.Codigo, Motor.BuscarCodigoPelaDescricao(Constante.Tabela.TipoDocumento, Constante.TipoDocumentos.COMPRA), EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO));
                return Motor.Conexao.Select(query);
            }
            catch { return new DataTable(); }
        }
        /// <summary>
        /// Non-cash balance across all of the current company's payments with method code above 1,
        /// on documents whose estado text is FECHADO, without any account join.
        /// </summary>
        public static double BuscarSaldoBancario()
        {
            double Saldo = 0;
            try
            {
                string query = @"select sum(valor) as Total, tipodocumento.Financeiro from pagamentos";
                query += " join documentos on documentos.codigo = pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                query += " where documentos.estado like 'FECHADO' and pagamentos.codformapagamento > 1 and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " group by tipodocumento.Financeiro";
                DataTable DT = Motor.Conexao.Select(query);
                double Credito = 0, Debito = 0;
                for (int i = 0; i < DT.Rows.Count; i++)
                {
                    if (DT.Rows[i]["Financeiro"].ToString().Equals("CREDITO"))
                    {
                        Credito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                    else
                    {
                        Debito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                }
                Saldo = Credito - Debito;
            }
            catch
            {
                Saldo = 0;
            }

            return Saldo;
        }
        /// <summary>
        /// Same as BuscarSaldoBancarioConta, but only on closed and annulled documents (an annulled
        /// one's refunds count too), by status id. CodConta is
        /// converted with Conversor.GetNumero before it goes into the SQL.
        /// </summary>
        public static double BuscarSaldoBancario(object CodConta)
        {
            double Saldo = 0;
            try
            {
                string query = @"select sum(valor) as Total, tipodocumento.Financeiro from pagamentos";
                query += " join documentos on documentos.codigo = pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                query += " join pagamentoconta on pagamentoconta.CodPagamento = pagamentos.Codigo join formapagamentocontabancaria on formapagamentocontabancaria.Codigo = pagamentoconta.CodFormaConta";
                // {1} is the account code after Conversor.GetNumero, placed between the two status
                // ids; it goes in unquoted.
                query += string.Format(" where documentos.CodEstado in ({0}, {2}) and pagamentos.codformapagamento > 1 and formapagamentocontabancaria.CodConta={1} ", EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), Conversor.GetNumero(CodConta), EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ANULADO));
                query += " and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " group by tipodocumento.Financeiro";
                System.Data.DataTable DT = (System.Data.DataTable)Motor.Conexao.Select(query);
                double Credito = 0, Debito = 0;
                for (int i = 0; i < DT.Rows.Count; i++)
                {
                    if (DT.Rows[i]["Financeiro"].ToString().Equals("CREDITO"))
                    {
                        Credito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                    else
                    {
                        Debito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                }
                Saldo = Credito - Debito;
            }
            catch
            {
                Saldo = 0;
            }

            return Saldo;
        }
        /// <summary>
        /// Non-cash balance for one seller shift, on closed and annulled documents. The account
        /// joins sit behind SQL line comments, and the line break in the verbatim string ends them,
        /// so the turnovendedor join still takes effect.
        /// </summary>
        public static double BuscarSaldoBancarioTurno(object CodTurno)
        {
            double Saldo = 0;
            try
            {
                string query = @"select sum(valor) as Total, tipodocumento.Financeiro from pagamentos";
                query += " join documentos on documentos.codigo = pagamentos.coddocumento  join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                query += @" -- join pagamentoconta on pagamentoconta.CodPagamento = pagamentos.Codigo 
                           -- join formapagamentocontabancaria on formapagamentocontabancaria.Codigo = pagamentoconta.CodFormaConta 
                           join turnovendedor on turnovendedor.codigo=pagamentos.codturno ";
                // Same placeholder order as the cash shift query: {1} is the shift code after
                // Conversor.GetNumero.
                query += string.Format(" where documentos.CodEstado in ({0}, {2}) and pagamentos.codformapagamento > 1 and turnovendedor.Codigo={1} ", EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), Conversor.GetNumero(CodTurno), EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ANULADO));
                query += " and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " group by tipodocumento.Financeiro";
                System.Data.DataTable DT = (System.Data.DataTable)Motor.Conexao.Select(query);
                double Credito = 0, Debito = 0;
                for (int i = 0; i < DT.Rows.Count; i++)
                {
                    if (DT.Rows[i]["Financeiro"].ToString().Equals("CREDITO"))
                    {
                        Credito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                    else
                    {
                        Debito += Conversor.GetDouble(DT.Rows[i]["Total"]);
                    }
                }
                Saldo = Credito - Debito;
            }
            catch
            {
                Saldo = 0;
            }

            return Saldo;
        }

        /// <summary>
        /// Every payment method except the one described as NUMERARIO, read straight from
        /// formapagamento; a failed query gives an empty table.
        /// </summary>
        public static DataTable Buscar()
        {
            DataTable DT = new DataTable();
            try
            {
                string query = "select * from formapagamento where descricao != 'NUMERARIO';";
                DT = (DataTable)(Motor.Conexao.Select(query));
            }
            catch
            {
            }
            return DT;
        }
        /// <summary>
        /// Payment methods linked to one bank account through formapagamentocontabancaria,
        /// excluding method code 1. The select * returns the columns of both joined tables.
        /// </summary>
        public static DataTable Buscar(int CodConta)
        {
            DataTable DT = new DataTable();
            try
            {
                string query = string.Format(@"select * from formapagamentocontabancaria 
                                join formapagamento on formapagamento.Codigo = formapagamentocontabancaria.CodFormaPagamento
                                where formapagamento.Codigo != 1 and CodConta = {0};", CodConta);
                DT = (DataTable)(Motor.Conexao.Select(query));
            }
            catch
            { }
            return DT;
        }
        /// <summary>
        /// Methods offered for entry: the NUMERARIO row plus any method with an active link (status
        /// 1) to a bank account of the current company, always excluding CONTA CLIENTE. Grouping by
        /// formapagamento.Codigo folds a method linked to several accounts into one row. Each row
        /// carries a Valor column fixed at 0.00.
        /// </summary>
        public static DataTable BuscarValida()
        {
            DataTable DT = new DataTable();
            try
            {
                // The quotes are part of the value, so {0} lands in the SQL as a string literal.
                string NUMERARIO = "'NUMERARIO'";
                string query = string.Format(@"select formapagamento.Codigo, formapagamento.Descricao, 0.00 as Valor from formapagamento
                                left join formapagamentocontabancaria on formapagamentocontabancaria.CodFormaPagamento = formapagamento.Codigo
                                left join contabancaria on contabancaria.Codigo = formapagamentocontabancaria.CodConta
                                where (formapagamento.Descricao={0} OR (
                                formapagamentocontabancaria.CodFormaPagamento IS NOT NULL AND  formapagamentocontabancaria.status = 1 and contabancaria.CodEmpresa = {1})) and formapagamento.descricao != 'CONTA CLIENTE' group by formapagamento.Codigo ;", NUMERARIO, Motor.Empresa.Codigo);
                DT = (DataTable)(Motor.Conexao.Select(query));
            }
            catch
            { }
            return DT;
        }
        /// <summary>
        /// Same filter as BuscarValida but with no grouping, so it yields one row per
        /// method-account link. Codigo is the link's code, and linked methods get the account IBAN
        /// after ' - '. Example: CARTAO linked to two active accounts gives two rows, one per IBAN.
        /// NUMERARIO with no link gives one row with its plain description and a null Codigo.
        /// </summary>
        public static DataTable BuscarValidaPorConta()
        {
            DataTable DT = new DataTable();
            try
            {
                string NUMERARIO = "'NUMERARIO'";
                string query = string.Format(@"  select formapagamentocontabancaria.Codigo, 
                                    if( formapagamentocontabancaria.CodFormaPagamento IS NOT NULL, 
			                        concat(formapagamento.Descricao, ' - ',contabancaria.IBAN), formapagamento.Descricao) as Descricao , 0.00 as Valor
                                    from formapagamento
                                left join formapagamentocontabancaria on formapagamentocontabancaria.CodFormaPagamento = formapagamento.Codigo
                                left join contabancaria on contabancaria.Codigo = formapagamentocontabancaria.CodConta
                                left join bancos on bancos.Codigo = contabancaria.CodBanco
                                where (formapagamento.Descricao={0} OR (
                                formapagamentocontabancaria.CodFormaPagamento IS NOT NULL AND formapagamentocontabancaria.status = 1  and contabancaria.CodEmpresa = {1})) and formapagamento.descricao != 'CONTA CLIENTE';", NUMERARIO, Motor.Empresa.Codigo);
                DT = (DataTable)(Motor.Conexao.Select(query));
            }
            catch
            { }
            return DT;
        }
        /// <summary>
        /// Returns the raw result table, or an empty table with no columns when the query throws.
        /// </summary>
        public static DataTable BuscarPagamentoConta(int CodConta)
        {
            DataTable DT = new DataTable();
            try
            {
                // Reads Codformapagamento and CodConta from pagamentoconta, while the field
                // constants in PagamentoFormaContaRentatix name CodPagamento and CodFormaConta.
                string query = "select Codformapagamento from pagamentoconta where CodConta = " + CodConta.ToString();
                DT = (DataTable)(Motor.Conexao.Select(query));
            }
            catch
            { }
            return DT;
        }
        /// <summary>
        /// Codes of the payment methods linked to one bank account, one row per link, with no
        /// filter on link status or method code.
        /// </summary>
        public static DataTable BuscarFormaPagamentoConta(int CodConta)
        {
            DataTable DT = new DataTable();
            try
            {
                string query = "SELECT CodFormaPagamento FROM formapagamentocontabancaria where CodConta =" + CodConta.ToString();
                DT = (DataTable)(Motor.Conexao.Select(query));
            }
            catch 
            { }
            return DT;
        }
    }
}
