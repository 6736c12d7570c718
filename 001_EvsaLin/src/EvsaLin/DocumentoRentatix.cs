/*
 * Manages documents in the documentos table together with their stock-out lines, receipts and
 * payments, building raw SQL for Conexao and taking the company, user, open shift and module from
 * Motor. A Criar overload checks the clock and the shift, then inserts an open document. The
 * LancarSaidaStock family adds lines, drawing on stock entries oldest first and keeping
 * stocksaida, the stocksaidaentrada links and the entry and stock quantities in step.
 * FecharDocumento closes the document, numbers it for the year and chains its hash to the previous
 * closed one. Most methods swallow exceptions and return 0, false, an empty table or a blank
 * document.
 */
using Comunicacao;
using Rentatix.Cache;
using Rentatix.comandos;
using EvsaLin.Financeiro;
using EvsaLin.Stock;
using Rentatix.Utilidades;
using EvsaLin;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using static ObteTo.Utilidades.Conversor;
using ObteTo.Definicoes;
using ObteTo.Database;
using EvsaLin.SaftAO;

namespace EvsaLin
{
    /// <summary>
    /// Maps one row of the documents table. The properties mirror its columns, and the nested
    /// related objects hold only a Codigo until Get is called with ciclos above zero. Static
    /// members work on the table through SQL; instance members act on the row identified by Codigo.
    /// </summary>
    public class DocumentoRentatix : ObteTo.Definicoes.BaseRentatix
    {
        /// <summary>
        /// Table name shared by Inserir, Actualizar, Eliminar, Get, GravarHash and the numbering
        /// queries, so all of them read and write the same table.
        /// </summary>
        public static string Tabela = Constante.Tabela.Documentos;
        /// <summary>
        /// Profundidade de Get(ciclos): Resumido lê só a linha; Completo também a entidade, o
        /// estado, o tipo, o turno, o utilizador e a empresa.
        /// </summary>
        public static class Obter
        {
            public const int Resumido = 0;
            /// <summary>
            /// Get decrements ciclos before loading the related objects, so Completo passes 1 to
            /// the objects that take a depth. A value of 1 also loads them, but passes 0 down.
            /// </summary>
            public const int Completo = 2;
        }
        /// <summary>
        /// Column names used in two ways: to build SQL text and to read DataRow columns in Get. A
        /// name that does not match the schema makes Get throw, and Get then returns null.
        /// </summary>
        public static class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string Data = Constante.Campo.Data;
            public static string Hora = Constante.Campo.Hora;
            public static string CodUsuario = Constante.Campo.CodUsuario;
            public static string CodEmpresa = Constante.Campo.CodEmpresa;
            public static string CodEntidade = Constante.Campo.CodEntidade;
            public static string CodTurno = Constante.Campo.CodTurno;
            public static string CodTipoDocumento = Constante.Campo.CodTipoDocumento;
            public static string Total = Constante.Campo.Total;
            public static string CodEstado = Constante.Campo.CodEstado;
            public static string NumDocumento = Constante.Campo.NumDocumento;
            public static string DataVencimento = Constante.Campo.DataVencimento;
            public static string Sigla = Constante.Campo.Sigla;
            public static string Via = Constante.Campo.Via;
            public static string Hash = Constante.Campo.Hash;
            public static string CodModulo = Constante.Campo.CodModulo;
            public static string Nome = Constante.Campo.Nome;
            public static string Morada = Constante.Campo.Morada;
            public static string PorPagar = Constante.Campo.PorPagar;
            public static string LocalEntrega = Constante.Campo.LocalEntrega;
            public static string NumeroVenda = Constante.Campo.NumeroVenda;
            public static string Ano = Constante.Campo.Ano;
            public static string Retificado = Constante.Campo.Retificado;
            public static string Facturado = Constante.Campo.Facturado;
            public static string Foto = Constante.Campo.Foto;
            public static string Observacao = Constante.Campo.Observacao;
            public static string Barra = Constante.Campo.Barra;
            public static string Mesa = Constante.Campo.Mesa;
            public static string Retido = Constante.Campo.Retido;
            public static string Pendente = Constante.Campo.Pendente;
            public static string CodFilial = Constante.Campo.CodFilial;
            public static string ContraMoeda = Constante.Campo.ContraMoeda;
            public static string ContraValor = Constante.Campo.ContraValor;
        }
        /// <summary>
        /// Primary key of the row. A value of 0 means unsaved or not found: Inserir sets it from
        /// the generated key, and Get returns a blank document when it is not positive.
        /// </summary>
        public int Codigo { get; set; }
        public DateTime Data { get; set; }
        public DateTime Hora { get; set; }
        public string ContraMoeda { get; set; }
        /// <summary>
        /// Filled by FecharDocumento as Total divided by the exchange's ValorPretendido. GetCampos
        /// writes it whenever it is zero or more, so the default 0 is also stored.
        /// </summary>
        public double ContraValor { get; set; }
        public double Total { get; set; }
        public string NumDocumento { get; set; }
        public DateTime DataVencimento { get; set; }
        public string Sigla { get; set; }
        /// <summary>
        /// Written only when above zero, so setting it to 0 before Actualizar leaves the stored
        /// value unchanged instead of clearing it.
        /// </summary>
        public int Via { get; set; }
        public string Hash { get; set; }
        public string Nome { get; set; }
        public string Morada { get; set; }
        /// <summary>
        /// Amount still owed on the document. The receipt methods subtract each payment from it,
        /// and the accounts-receivable and accounts-payable queries select rows where it is above
        /// zero.
        /// </summary>
        public double PorPagar { get; set; }
        public string LocalEntrega { get; set; }
        public int NumeroVenda { get; set; }
        public int Ano { get; set; }
        /// <summary>
        /// Retificado and Facturado are used as 0/1 flags. The totals per entity require Retificado
        /// = 0, and the proforma notifications require Facturado = 0.
        /// </summary>
        public int Retificado { get; set; }
        public int Facturado { get; set; }
        public Image Foto { get; set; }
        public string Observacao { get; set; }
        public Image Barra { get; set; }
        public string Mesa { get; set; }
        public double Retido { get; set; }
        public int Pendente { get; set; }
        /// <summary>
        /// The related objects are created up front, so callers can set or read their Codigo
        /// without a null check. GetCampos writes each Codigo only when it is positive, and only
        /// Get with ciclos above zero fills their other fields.
        /// </summary>
        public UsuariosRentatix Usuario = new UsuariosRentatix();
        public EmpresasRentatix Empresas = new EmpresasRentatix();
        public EntidadeRentatix Entidade = new EntidadeRentatix();
        public TurnoVendedorRentatix Turno = new TurnoVendedorRentatix();
        public TipoDocumentoRentatix TipoDocumento = new TipoDocumentoRentatix();
        public ModuloRentatix Modulo = new ModuloRentatix();
        public EstadoRentatix Estado = new EstadoRentatix();

        /// <summary>
        /// Accepts any object and converts it with GetNumero, so a DataRow cell, a string or an int
        /// can be passed. Nothing is read from the database until Get is called.
        /// </summary>
        public DocumentoRentatix(object Codigo)
        {
            this.Codigo = GetNumero(Codigo);
        }
        public DocumentoRentatix() { }

        /// <summary>
        /// Counts closed proformas and quotations that are not yet invoiced and whose due date has
        /// not passed. It counts the rows of the fetched table rather than using count(*), and
        /// returns 0 on any error.
        /// </summary>
        public static int TotalProformaOrcamentoNotificacoes()
        {
            int Total = 0;
            try
            {

                // now() is inlined as SQL text, so the due-date comparison uses the database
                // server's clock, not getDataActual.
                String hora = "now()";
                string sql = "select documentos.codigo, tipodocumento.descricao from documentos join tipodocumento on tipodocumento.codigo=documentos.codtipodocumento";
                sql += " where facturado=0 and datavencimento>=" + hora + "";
                // The state id and both document-type codes are looked up at every call; the type
                // codes come from their descriptions through GetByDescricao.
                sql += string.Format(" and documentos.CodEstado = {0} and (documentos.CodTipodocumento=", EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO));
                sql += TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.PROFORMA).Codigo.ToString();
                sql += " or documentos.codtipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.ORCAMENTO).Codigo.ToString() + ")";
                DataTable tabela = Conexao.Select(sql);
                Total = tabela.Rows.Count;
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Creates an open document for the current user, company, shift and module, then inserts
        /// it. When a guard fails it returns a fresh document whose Codigo is 0. On an exception it
        /// shows the error and returns the partly filled document, so callers must check Codigo to
        /// know whether a row exists.
        /// </summary>
        public static DocumentoRentatix Criar(int CodOperacao, int CodEntidade)
        {
            DocumentoRentatix Documento = new DocumentoRentatix();
            try
            {
                // validar data
                string sql = "SELECT hora FROM documentos order by codigo desc limit 1";
                // Clock check: the hora of the most recently inserted document (highest Codigo) is
                // compared with the current time. For example, a last document at 10:05 with the
                // clock reading 10:00 blocks creation. An empty table skips the check.
                DataTable dt = Conexao.Select(sql);
                DateTime Now = getDataActual();
                if (dt.Rows.Count > 0)
                {
                    if (GetDateTime(dt.Rows[0][0]) > Now)
                    {
                        MessageBox.Show("Verifique a data do sistema", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return new DocumentoRentatix();
                    }
                }
                // VerificarTurno also copies the matched shift code back into
                // Motor.CodigoTurnoAberto, so the shift stored below comes from the confirmed row.
                if (!VerificarTurno())
                {
                    MessageBox.Show("Turno não encontrado por favor reinicie o sistema", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return new DocumentoRentatix();
                }
                // The entity is read at depth 0, only its row, because only its name is needed
                // here.
                EntidadeRentatix Entidade = new EntidadeRentatix(CodEntidade).Get(0);


                // Motor.Carrega.NomeCliente acts as a one-shot override: a name set before calling
                // Criar wins over the entity's name. It is cleared right after the insert so that
                // the next document does not inherit it.
                if (string.IsNullOrEmpty(Motor.Carrega.NomeCliente))
                {
                    Motor.Carrega.NomeCliente = Entidade.Nome;
                }

                Documento.TipoDocumento.Codigo = CodOperacao;
                Documento.Usuario.Codigo = UtilizadorCodigo;
                Documento.Empresas.Codigo = Empresa.Codigo;
                // Documents start in the open state. DocumentoAberto and GetUltimoHash select on
                // this state, so a document only joins the hash chain once FecharDocumento changes
                // it.
                Documento.Estado.Codigo = EstadoRentatix.GetIdEstado( EstadoRentatix.Status.ABERTO);
                Documento.Turno.Codigo = CodigoTurnoAberto;
                Documento.Data = Now;
                Documento.Hora = Now;
                Documento.Entidade.Codigo = CodEntidade;
                Documento.Nome = Motor.Carrega.NomeCliente;
                // These zeros are stored, not skipped, because GetCampos writes numeric fields
                // whenever they are zero or more.
                Documento.Total = 0;
                Documento.Modulo.Codigo = Motor.Modulo;
                Documento.PorPagar = 0;
                Documento.Sigla = Moeda;
                Documento.Retificado = 0;
                Documento.Facturado = 0;
                Documento.Retido = 0;
                // This overload stores Via 1. The table overload sets 0, which GetCampos leaves
                // out of the insert.
                Documento.Via = 1;

                // When Inserir fails, Codigo stays 0. That Codigo is the only sign of the failure
                // that the returned document carries.
                bool insert = Documento.Inserir();
                Motor.Carrega.NomeCliente = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro a criar Documento \n\n" + ex.Message);
            }
            return Documento;
        }
        /// <summary>
        /// Returns true only when TurnoVendedor has a row for the session user, the session's open
        /// shift code and the open state. Any error or an empty result gives false, and Criar then
        /// refuses to create a document.
        /// </summary>
        public static bool VerificarTurno()
        {
            bool resp = false;
            try
            {
                // The shift's estado column is compared as a quoted string produced by GetString
                // from the status value, not as the numeric state id that documents use.
                string sql = string.Format("select * from TurnoVendedor where codusuario={0} and codigo={1} and estado = '{2}'", Motor.UtilizadorCodigo, Motor.CodigoTurnoAberto, GetString(EstadoRentatix.Status.ABERTO));
                DataTable tabela = Conexao.Select(sql);
                if (tabela.Rows.Count > 0)
                {
                    // Copies the first column of the matched row, selected with select *, into the
                    // session's open-shift code.
                    Motor.CodigoTurnoAberto = GetNumero(tabela.Rows[0][0]);
                    resp = true;
                }
            }
            catch { }
            return resp;
        }
        /// <summary>
        /// Table-service variant with the same clock and shift guards. Here the name always comes
        /// from the entity, since NomeCliente is neither read nor cleared. Mesa is set, which makes
        /// the document visible to DocumentoMesaAberto and hides it from DocumentoAberto.
        /// </summary>
        public static DocumentoRentatix Criar(int CodOperacao, int CodEntidade, int NumeroMesa)
        {
            DocumentoRentatix Documento = new DocumentoRentatix();
            try
            {
                // validar data
                string sql = "SELECT hora FROM documentos order by codigo desc limit 1";
                DataTable dt = Conexao.Select(sql);
                DateTime Now = getDataActual();
                if (dt.Rows.Count > 0)
                {
                    if (GetDateTime(dt.Rows[0][0]) > Now)
                    {
                        MessageBox.Show("Verifique a data do sistema", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return new DocumentoRentatix();
                    }
                }
                if (!VerificarTurno())
                {
                    MessageBox.Show("Turno não encontrado por favor reinicie o sistema", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return new DocumentoRentatix();
                }
                EntidadeRentatix Entidade = new EntidadeRentatix(CodEntidade).Get(0);

                Documento.TipoDocumento.Codigo = CodOperacao;
                Documento.Usuario.Codigo = UtilizadorCodigo;
                Documento.Empresas.Codigo = Empresa.Codigo;
                Documento.Estado.Codigo = EstadoRentatix.GetIdEstado( EstadoRentatix.Status.ABERTO);
                Documento.Turno.Codigo = CodigoTurnoAberto;
                Documento.Data = Now;
                Documento.Hora = Now;
                Documento.Entidade.Codigo = CodEntidade;
                Documento.Nome = Entidade.Nome;
                Documento.Total = 0;
                Documento.Modulo.Codigo = Motor.Modulo;
                Documento.PorPagar = 0;
                Documento.Sigla = Moeda;
                Documento.Retificado = 0;
                Documento.Facturado = 0;
                Documento.Retido = 0;
                // Via 0 fails the positive test in GetCampos, so the column is left out of the
                // insert.
                Documento.Via = 0;
                // For NumeroMesa 7 the stored text is "MESA 7". DocumentoMesaAberto and
                // DocumentoAberto only test this column for null, not its text.
                Documento.Mesa = "MESA " + NumeroMesa.ToString();

                bool insert = Documento.Inserir();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro a criar Documento \n\n" + ex.Message);
            }

            return Documento;
        }
        /// <summary>
        /// Variant that sets neither Nome nor Via and does not load the entity, so both columns are
        /// left out of the insert. The remaining guards and fields match the first overload.
        /// </summary>
        public static DocumentoRentatix Criar(int CodOperacao, int CodEntidade, int CodCambio, bool ProformaFatura)
        {
            DocumentoRentatix Documento = new DocumentoRentatix();
            try
            {
                // validar data
                string sql = "SELECT hora FROM documentos order by codigo desc limit 1";
                DataTable dt = Conexao.Select(sql);
                DateTime Now = getDataActual();
                if (dt.Rows.Count > 0)
                {
                    if (GetDateTime(dt.Rows[0][0]) > Now)
                    {
                        MessageBox.Show("Verifique a data do sistema", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return new DocumentoRentatix();
                    }
                }
                if (!VerificarTurno())
                {
                    MessageBox.Show("Turno não encontrado por favor reinicie o sistema", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return new DocumentoRentatix();
                }

                Documento.TipoDocumento.Codigo = CodOperacao;
                Documento.Usuario.Codigo = UtilizadorCodigo;
                Documento.Empresas.Codigo = Empresa.Codigo;
                Documento.Estado.Codigo = EstadoRentatix.GetIdEstado( EstadoRentatix.Status.ABERTO);
                Documento.Turno.Codigo = CodigoTurnoAberto;
                Documento.Data = Now;
                Documento.Hora = Now;
                Documento.Entidade.Codigo = CodEntidade;
               
                Documento.Total = 0;
                Documento.Modulo.Codigo = Motor.Modulo;
                Documento.PorPagar = 0;
                Documento.Sigla = Moeda;
                Documento.Retificado = 0;
                Documento.Facturado = 0;
                Documento.Retido = 0;

                bool insert = Documento.Inserir();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro a criar Documento \n\n" + ex.Message);
            }
            return Documento;
        }
        /// <summary>
        /// Links a receipt to invoices by inserting one recibo row for each invoice code in the
        /// first column of IdFacturas. It returns true when every insert ran without an exception.
        /// On the first exception it returns false, and rows already inserted stay in place.
        /// </summary>
        public static bool CreateRecibo(DataTable IdFacturas, string IdRecibo)
        {
            try
            {
                // The receipt's paid total, summed from pagamentos, is read once before the loop
                // and compared with each invoice on its own.
                double ValorReciboActual = GetValorReciboActual(IdRecibo);

                for (int a = 0; a < IdFacturas.Rows.Count; a++)
                {
                    // Read before this receipt's row is inserted, so it covers only earlier
                    // receipts for the invoice.
                    double RecueradoActual = Recuperado(GetNumero(IdFacturas.Rows[a][0]));
                    double TotalPorPagarActual = GetTotalporPagar(IdFacturas.Rows[a][0].ToString());
                    double Valor = 0;
                    // The amount applied to an invoice is the smaller of the receipt total and the
                    // invoice's PorPagar. For example, with 500 paid, an invoice owing 300 gets
                    // 300 and one owing 800 gets 500.
                    if (ValorReciboActual > TotalPorPagarActual)
                    {
                        Valor = TotalPorPagarActual;
                    }
                    else
                    {
                        Valor = ValorReciboActual;
                    }

                    // GetTotalizador returns a three-item array in the order tax, discount,
                    // retention, with zeros when the query fails or finds no row.
                    double[] valores = GetTotalizador(IdFacturas.Rows[a][0].ToString());
                    double Desconto = valores[0];
                    double Imposto = valores[1];
                    double Retido = valores[2];
                    double NotaCredito = GetNotaCredito(GetNumero(IdFacturas.Rows[a][0]));

                    List<String> campos = new List<string>();
                    List<Object> vals = new List<object>();

                    campos.Add("CodRecibo");
                    campos.Add("CodFactura");
                    campos.Add("Retido");
                    campos.Add("Recuperado");
                    campos.Add("Recebido");
                    campos.Add("Total");
                    campos.Add("NotaCredito");
                    campos.Add("Desconto");
                    campos.Add("Imposto");

                    vals.Add(IdRecibo);
                    vals.Add(IdFacturas.Rows[a][0].ToString());
                    vals.Add(Retido.ToString());
                    vals.Add(RecueradoActual.ToString());
                    vals.Add(Valor.ToString());
                    vals.Add(TotalPorPagarActual.ToString());
                    vals.Add(NotaCredito.ToString());
                    vals.Add(Imposto.ToString());
                    vals.Add(Desconto.ToString());

                    // Every value is passed as a string produced by ToString, and each column
                    // matches the value at the same position in the two lists.
                    Conexao.Insert("recibo", campos, vals);


                }


                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// Sums the totals of credit-note documents linked to the invoice through the notacredito
        /// table. Any error leaves the result at 0.
        /// </summary>
        private static double GetValoNotaAssociada(string IdFactura)
        {
            double TotalGeral = 0;
            try
            {
                string sql = @"
               SELECT sum(documento.Total) FROM notacredito
               inner join  documentos on documentos.IdDocumento=notacredito.CodDocNotacredito
               where notacredito.CodDocumento=" + GetNumero(IdFactura) + @"
                ";
                DataTable dt = Conexao.Select(sql);
                if (dt.Rows.Count > 0)
                {
                    TotalGeral = GetDouble(dt.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return TotalGeral;
        }
        /// <summary>
        /// Totals the movvendas lines of one document. It returns [IMPOSTO, DESCONTO, RETENCAO],
        /// and only three of the five selected columns are read.
        /// </summary>
        private static double[] GetTotalizador(string IdFactura)
        {
            double[] a = new double[3];
            a[0] = 0;
            a[1] = 0;
            a[2] = 0;
            try
            {
                // Tax is charged on the discounted price. For Precounitario 100, Desconto 10,
                // Imposto 14 and quantity 2: the discount is 100*10*2/100 = 20, and the tax is
                // 90*14*2/100 = 25.2. RETENCAO uses the unit price and the rate without the
                // quantity.
                string sql = @"
              select  sum(movvendas.PrecoOriginal * movvendas.Quantiadade) as TOTAL, 
              (sum(movvendas.PrecoOriginal * movvendas.Quantiadade)-sum((Precounitario-(Precounitario * Desconto /100)) * Imposto * Quantiadade/100) ) as TOTALLIQUIDO, 
              sum(Precounitario* Desconto*Quantiadade/100) as DESCONTO,
              sum((Precounitario-(Precounitario * Desconto /100)) * Imposto * Quantiadade/100) as IMPOSTO,
              sum(movvendas.Precounitario * movvendas.Retencao/100) RETENCAO
              from movvendas
		      inner join documento on movvendas.IdDocumento = documento.IdDocumento 
              where documento.IdDocumento =" + GetNumero(IdFactura) + @"
                 ";

                DataTable dt = Conexao.Select(sql);
                if (dt.Rows.Count > 0)
                {
                    a[0] = GetDouble(dt.Rows[0]["IMPOSTO"]);//iva
                    a[1] = GetDouble(dt.Rows[0]["DESCONTO"]);//desconto
                    a[2] = GetDouble(dt.Rows[0]["RETENCAO"]);//retido
                }

            }
            catch (Exception) { }

            return a;
        }
        /// <summary>
        /// Sums preco*Qtdade over stock lines of closed documents whose type has Financeiro
        /// 'CRÉDITO', limited to the current module and company and to a date range. Returns 0 on
        /// any error, including an empty result.
        /// </summary>
        public static double GetTotalSaida(DateTime Inicio, DateTime Termino)
        {
            double Total = 0;
            try
            {
                DataTable Dados = new DataTable();

                // GetDataTimeMysqlStartAnd is called with true for the start bound and false for
                // the end bound, and the two results are placed in the between clause.
                string Sql = string.Format(@"

                select sum(stocksaida.preco * stocksaida.Qtdade) as Total from stocksaida
                join documentos on documentos.Codigo = stocksaida.CodDocumento 
                join tipodocumento on tipodocumento.Codigo = documentos.CodTipodocumento
                where tipodocumento.Financeiro like 'CRÉDITO' 
                and documentos.CodModulo={0}  and documentos.Codempresa = {1} and documentos.CodEstado={2}
                and documentos.data between '{3}' and '{4}'

                 ", Motor.Modulo, Empresa.Codigo, EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO)
                        , GetDataTimeMysqlStartAnd(Inicio, true), GetDataTimeMysqlStartAnd(Termino, false));
                Dados = Conexao.Select(Sql);
                Total = GetDouble(Dados.Rows[0][0]);

            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Reads PorPagar of one document by code. Returns 0 when the row is missing or on any
        /// error.
        /// </summary>
        private static double GetTotalporPagar(string IdFactura)
        {
            double TotalGeral = 0;
            try
            {
                string sql = "SELECT PorPagar FROM documentos where Codigo=" + GetNumero(IdFactura) + "";
                DataTable dt = Conexao.Select(sql);
                if (dt.Rows.Count > 0)
                {
                    TotalGeral = GetDouble(dt.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return TotalGeral;
        }
        /// <summary>
        /// Sums ValorPago in pagamentos for the receipt document. This is a private copy that only
        /// CreateRecibo uses; the Gravar methods call PagamentoRentatix.GetValorReciboActual
        /// instead.
        /// </summary>
        private static double GetValorReciboActual(string IdRecibo)
        {
            double TotalGeral = 0;
            try
            {
                string sql = "SELECT sum(ValorPago) FROM pagamentos where CodDocumento=" + GetNumero(IdRecibo) + "";
                DataTable dt = Conexao.Select(sql);
                if (dt.Rows.Count > 0)
                {
                    TotalGeral = GetDouble(dt.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return TotalGeral;
        }
        /// <summary>
        /// Closes an open document, numbers it and stamps its hash. It loads the document twice:
        /// documentoRentatix at depth 2, for its type and name, and D at depth 0 as the row that is
        /// changed and saved. Every exception is swallowed, so the caller gets no sign that closing
        /// failed.
        /// </summary>
        public static void FecharDocumento(int NumeroDocumento, double Total, string Morada, string Observacao = "")
        {
            try
            {
                DocumentoRentatix documentoRentatix = new DocumentoRentatix(NumeroDocumento).Get(2);
                DocumentoRentatix D = new DocumentoRentatix(NumeroDocumento).Get(0);
                double Retido = 0;
                CacheFinanc.LoadCache(Empresa.Codigo);
                CachePostodevend.LoadCache(Motor.Modulo, Empresa.Codigo);
                // actualizar documento
                CambioRentatix cambio = new CambioRentatix(CambioRentatix.GetCodigoCambioMoeda( CacheFinanca.Secundaria)).Get(1);
                // Counter value of the exchange. For example, a Total of 10000 with
                // ValorPretendido 500 gives 20. When ValorPretendido is 0 or negative the value
                // stays 0 and no division happens.
                double taxaCambio = 0;
                if (cambio.ValorPretendido > 0)
                {
                    taxaCambio = Total / cambio.ValorPretendido;
                }
                CacheSistemadesempenh.LoadCache(Empresa.Codigo);
                // The date and time are reset to the closing moment, so GetUltimoHash and the
                // daily sale count see the document at the time it closes, not at the time it was
                // created.
                D.Total = Total;
                D.Estado.Codigo = EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO);
                D.Data = getDataActual();
                D.Hora = getDataActual();

                // The due date is the closing date plus CachePostodevenda.Prazo days; a term of 15
                // days closing on the 1st falls on the 16th.
                D.DataVencimento = getDataActual().AddDays(CachePostodevenda.Prazo);
                // Via 0 is left out by GetCampos, so the update keeps whatever Via was stored when
                // the document was created.
                D.Via = 0;
                // Counted before this document becomes closed, so it is one more than the number
                // already closed today for the type. The first sale of the day gets 1.
                D.NumeroVenda = GetNumeroVenda(documentoRentatix.TipoDocumento.Codigo);
                D.Nome = documentoRentatix.Nome;
                D.Morada = Morada;
                D.LocalEntrega = " Os bens/serviços foram colocados a disposição do adquirente na data " + GetFormatoDataDocumentos(D.Data) + "  e local do documento";
                D.Ano = getDataActual().Year;
                D.Observacao = Observacao;
                // Retido 0 passes the zero-or-more test in GetCampos, so any retention stored
                // earlier on the row is overwritten with 0.
                D.Retido = Retido;
                D.ContraMoeda = cambio.MoedaDestino.Sigla;
                D.ContraValor = taxaCambio;

                D.Pendente = 0;
                // BuscarUltimoDocumentoAno gives the next sequence number for the type this year.
                // NumeroOrdemDocumento turns it into text from the type's abbreviation and moves
                // past numbers already used by the company.
                D.NumDocumento = NumeroOrdemDocumento(BuscarUltimoDocumentoAno(documentoRentatix.TipoDocumento.Codigo),new TipoDocumentoRentatix(documentoRentatix.TipoDocumento.Codigo).Get().Abreviatura, documentoRentatix.TipoDocumento.Codigo);
                // The hash is created only after the update succeeds. The reload at depth 1
                // supplies the stored date, time, number and total, so the hash is built from the
                // values as the database kept them.
                if (D.Actualizar())
                {
                    D = new DocumentoRentatix(NumeroDocumento).Get(1);
                    //criar hash do documento
                    string hash = GetUltimoHash(D.TipoDocumento.Codigo, D.Codigo, D.Hora);
                    // The hash input is the formatted date, the time formatted by
                    // SaftMotor.FormatData, the document number, the total and the previous hash,
                    // in that order.
                    D.Hash = InvoiceF.CriarHash(FormatoData(D.Data), SaftMotor.FormatData(D.Hora), D.NumDocumento, D.Total, hash);

                    // Stored with a separate update that touches only the Hash column, leaving the
                    // fields just saved unchanged.
                    GravarHash(D.Codigo, D.Hash);
                }
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Builds a barcode text: the code is left-padded with zeros to 8 characters and the
        /// current four-digit year is put in front. Code "123" becomes the year followed by
        /// 00000123; codes of 8 or more characters are kept as they are.
        /// </summary>
        public static string CodBarraFactura(string CodDocumento)
        {
            string codigo = CodDocumento;
            try
            {
                // A null code makes Length throw inside the try. The exception is swallowed, and
                // the concatenation below then returns the year alone.
                while (codigo.Length < 8)
                {
                    codigo = "0" + codigo;
                }
            }
            catch (Exception) { }
            DateTime Now = getDataActual();
            int Year =Now.Year;
            return Year + codigo;
        }

        /// <summary>
        /// The previous hash excludes open and pending documents, so only closed or annulled
        /// documents of the type form the chain. The previous one is the latest closed up to this
        /// document's time, itself left out, so two documents closed in the same second still
        /// chain. Any failure returns "", which starts a new chain.
        /// </summary>
        public static string GetUltimoHash(object CodTipoDocumento, int CodDocumento, DateTime hora)
        {
            try
            {
                // Only documents dated in the current calendar year of getDataActual count. So the
                // first closed document of a type in a new year finds no previous row and chains
                // to an empty hash.
                string Inicio = "01/01/" + getDataActual().Year.ToString();
                string Termino = "31/12/" + getDataActual().Year.ToString();
                // Open and pending states are excluded by their ids. The order by Hora, then
                // Codigo, both descending, picks the latest row and breaks ties within the same
                // second with the higher code.
                string sql = "select Hash from documentos where Codtipodocumento = " + CodTipoDocumento + "" +
                   " and codEmpresa=" + Empresa.Codigo + "" +
                   string.Format(" and CodEstado <> {0}  and CodEstado <> {1}", EstadoRentatix.GetIdEstado( EstadoRentatix.Status.ABERTO), EstadoRentatix.GetIdEstado( EstadoRentatix.Status.PENDENTE)) +
                   string.Format(" and hora <= '{0}' and Codigo <> {1}", GetDataTimeMysql(hora.ToString()), CodDocumento) +
                   " and data between '" + GetDataMysql(GetDate(Inicio)) + "' and '" + GetDataMysql(GetDate(Termino)) + "'" +
                   " order by Hora desc, Codigo desc limit 1 ";
                DataTable tabela = Conexao.Select(sql);
                if (tabela.Rows.Count > 0)
                {
                    // The Hash column is read by its name from Campos, so the select list only
                    // needs that column.
                    return tabela.Rows[0][DocumentoRentatix.Campos.Hash].ToString();
                }
            }
            catch (Exception) { }
            return "";
        }
        /// <summary>
        /// Writes only the Hash column of the row whose code is given, through Conexao.Update keyed
        /// by the numeric code. Returns false on any exception.
        /// </summary>
        public static bool GravarHash(object CodDocumento, string Hash)
        {
            try
            {
                Criterio[] cri = { new Criterio(DocumentoRentatix.Campos.Codigo, CodDocumento, Criterio.TipoDeCriterio.Inteiro, Criterio.CriterioOperacao.Equal) };
                List<String> campos = new List<string>();
                campos.Add(DocumentoRentatix.Campos.Hash);
                List<Object> vals = new List<object>();
                vals.Add(Hash);
                bool resp = Conexao.Update(Tabela, campos, vals, GetNumero(CodDocumento));
                return resp;
            }
            catch (Exception) { }
            return false;
        }
        /// <summary>
        /// Builds a document number such as "FT Y/5" from the abbreviation, the year of
        /// getDataActual and the sequence. Returns "" on any error; GetCampos then leaves
        /// NumDocumento out, so the stored number is kept.
        /// </summary>
        public static string NumeroOrdemDocumento(int numero, string Abre, int CodOperacao)
        {
            try
            {

                string Numerocalculado = Abre + " " + getDataActual().Year + "/" + numero.ToString();
                int count = 0;
                // When the number is already used in the company, the text switches to a form with
                // Empresa.Identificador before the year. The number is built before numero is
                // incremented, so with "FT Y/5" taken the next try is "FT {Identificador}Y/5",
                // then "/6", until a free one is found.
                while (RetornoNumeroDocumento(Numerocalculado).Rows.Count > 0)
                {
                    Numerocalculado = Abre + " " + Empresa.Identificador + getDataActual().Year + "/" + numero.ToString();//adicionar a empresa 
                    numero++;
                }
                return Numerocalculado;
            }
            catch (Exception) { }
            return "";

        }
        /// <summary>
        /// Returns the company's documents whose NumDocumento matches the text with LIKE. Without %
        /// or _ in the text this is an exact match. Returns an empty table on error.
        /// </summary>
        public static DataTable RetornoNumeroDocumento(string Numero)
        {
            DataTable dt = new DataTable();
            try
            {
                String sql = "select*from " + Tabela + " where " + Campos.NumDocumento + " like '" + Numero + "'"
                    + string.Format(" and {0} = {1}", Campos.CodEmpresa , Motor.Empresa.Codigo);
                object val = Conexao.Select(sql);
                dt = (DataTable)val;
            }
            catch (Exception) { }
            return dt;
        }
        /// <summary>
        /// Gives the next sequence number for a type: the highest-code closed or annulled document
        /// of the year in this company, with the part after the first '/' of its number plus one.
        /// "FT Y/41" gives 42. No document, or a number without a slash, gives 1.
        /// </summary>
        public static int BuscarUltimoDocumentoAno(object CodTipoDocumento)
        {
            try
            {
                string Inicio = "01/01/" + getDataActual().Year.ToString();
                string Termino = "31/12/" + getDataActual().Year.ToString();
                int numero = 1;
                Criterio[] c = new Criterio[0];

                // Annulled documents are counted, so an annulled number is never handed out again.
                // Ordering by Codigo picks the most recently inserted document, not the most
                // recent date.
                String sql = Campos.CodTipoDocumento + "=" + CodTipoDocumento
                   + "  and " + Campos.CodEmpresa + " = " + Empresa.Codigo + " and (" + Campos.CodEstado + " = " +  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO) + " or " + Campos.CodEstado + " = " +  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.ANULADO) + ") and " + Campos.Data + " between '" + GetDataMysql(GetDate(Inicio)) + "' and '" + GetDataMysql(GetDate(Termino)) + "' order by "+ Campos.Codigo+" desc limit 1";

                DataTable dt = BuscarTabela_com_Criterio(Tabela, sql);
                if (dt.Rows.Count > 0 )
                {
                    numero = GetNumero(dt.Rows[0][Campos.NumDocumento].ToString().Split('/')[1]);
                    numero++;
                }
                return numero;
            }
            catch (Exception) { }

            return 1;

        }
        public static int GetNumeroVenda(int CodTipoDocumento)
        {
            int numero = 1;
            try
            {
                // Counts closed documents of the type in this company whose date equals today, and
                // adds one. Three closed today gives 4. On any error the result is 1.
                string sql = "select count(*) as Numero from " + Tabela + " where " + Campos.CodTipoDocumento + " =" + CodTipoDocumento.ToString()
                  + " and codEmpresa=" + Empresa.Codigo + " and " + Campos.Data + " ='" + GetDataMysql(getDataActual()) + "' and " + Campos.CodEstado + " = " +  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO) + ""; object val = Conexao.Select(sql);
                DataTable dt = (DataTable)val;
                numero = GetNumero(dt.Rows[0][0]) + 1;
            }
            catch (Exception) { }

            return numero;
        }

        /// <summary>
        /// Inserts the row with the fields that pass the GetCampos filters, plus CodModulo, and
        /// stores the generated key in Codigo. Returns true only for a positive key; an exception
        /// gives false and leaves Codigo unchanged.
        /// </summary>
        public bool Inserir()
        {
            try
            {

                // GetCampos and GetValores are called with the same flag, because the insert pairs
                // names and values by position.
                string codigo = Conexao.InsertGetCodigo(Tabela, GetCampos(true), GetValores(true));
                Codigo = GetNumero(codigo);
                if (Codigo > 0)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Updates the row by Codigo using the same filters. CodModulo is never in an update, so a
        /// document's module is fixed at insert. Fields that fail the filters, such as empty
        /// strings, zero codes, Via 0 or NumeroVenda 0, cannot be cleared through this method.
        /// </summary>
        public bool Actualizar()
        {
            try
            {
                bool resp = Conexao.Update(Tabela, GetCampos(false), GetValores(false), Codigo);

                return resp;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// For each stock line of this document that is a service sold to an entity with
        /// CodTipoEntidade above 1, sets the retention rate and saves the line. Returns true when
        /// the loop finishes; an exception stops it with false, and lines already saved keep their
        /// new rate.
        /// </summary>
        public bool AtualizarRetencao()
        {
            bool resp = false;
            try
            {
                DataTable Dados = Conexao.Select(string.Format(@"select stocksaida.Codigo from stocksaida 
                                          join Documentos on Documentos.Codigo = stocksaida.CodDocumento
                                          join ProdutoUnidade on ProdutoUnidade.Codigo = StockSaida.CodProdutounidade
                                          join produtos on produtos.Codigo = ProdutoUnidade.CodProduto
                                          join entidades on entidades.Codigo = documentos.CodEntidade
                                          where stocksaida.CodDocumento = {0} and produtos.Servico = 1 and entidades.CodTipoEntidade > 1;", Codigo));


                for (int b = 0; b < Dados.Rows.Count; b++)
                {
                    StockSaidaRentatix Saida = new StockSaidaRentatix(Dados.Rows[b][0]).Get(2);
                    double TaxaRetencao = 0;
                    // The rate depends on the unit price against a threshold. With ValorRetencao
                    // 20000 and TaxaRetencao 6.5, a price of 25000 gets 6.5 and a price of 15000
                    // gets 0, which also clears an earlier rate.
                    if (Saida.Preco >= CacheFinanca.ValorRetencao)
                    {
                        TaxaRetencao = CacheFinanca.TaxaRetencao;
                    }
                    Saida.Retencao = TaxaRetencao;
                    Saida.Actualizar();
                }
                resp = true;
            }
            catch { }
            return resp;
        }
        /// <summary>
        /// Deletes the document row by code and returns the result of Delete. Stock lines, link
        /// rows and entry quantities are left as they are.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool resp = Conexao.Delete(Tabela, DocumentoRentatix.Campos.Codigo + "=" + Codigo);
                return resp;
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// Lists the columns to write. Codes must be above zero, numbers zero or more, strings
        /// non-empty, dates not default and images non-null, and CodModulo is added only on insert.
        /// The order and conditions must stay identical to GetValores, because Conexao pairs names
        /// and values by position.
        /// </summary>
        IList<string> GetCampos(bool Inserir)
        {
            List<string> campos = new List<string>();

            try
            {
                if (Data != default(DateTime))
                    campos.Add(DocumentoRentatix.Campos.Data);
                if (Hora != default(DateTime))
                    campos.Add(DocumentoRentatix.Campos.Hora);
                if (Usuario.Codigo > 0)
                    campos.Add(DocumentoRentatix.Campos.CodUsuario);
                if (Empresas.Codigo > 0)
                    campos.Add(DocumentoRentatix.Campos.CodEmpresa);
                if (Entidade.Codigo > 0)
                    campos.Add(DocumentoRentatix.Campos.CodEntidade);
                if (Turno.Codigo > 0)
                    campos.Add(DocumentoRentatix.Campos.CodTurno);
                if (TipoDocumento.Codigo > 0)
                    campos.Add(DocumentoRentatix.Campos.CodTipoDocumento);
                // Total, ContraValor, PorPagar, Ano, Retificado, Facturado, Retido and Pendente
                // use zero-or-more tests, so their default 0 is always written. Only a negative
                // value is left out.
                if (Total >= 0)
                    campos.Add(DocumentoRentatix.Campos.Total);
                if (ContraValor >= 0)
                    campos.Add(DocumentoRentatix.Campos.ContraValor);
                if (!string.IsNullOrEmpty(ContraMoeda))
                    campos.Add(DocumentoRentatix.Campos.ContraMoeda);
                if (Estado.Codigo > 0)
                    campos.Add(DocumentoRentatix.Campos.CodEstado);
                if (!string.IsNullOrEmpty(NumDocumento))
                    campos.Add(DocumentoRentatix.Campos.NumDocumento);
                if (DataVencimento != default(DateTime))
                    campos.Add(DocumentoRentatix.Campos.DataVencimento);
                if (!string.IsNullOrEmpty(Sigla))
                    campos.Add(DocumentoRentatix.Campos.Sigla);
                // Via and NumeroVenda need a strictly positive value, unlike the other numeric
                // fields.
                if (Via > 0)
                    campos.Add(DocumentoRentatix.Campos.Via);
               
                // Added only for inserts, in the same position as Modulo.Codigo in GetValores.
                if (Inserir)
                    campos.Add(DocumentoRentatix.Campos.CodModulo);
                if (!string.IsNullOrEmpty(Nome))
                    campos.Add(DocumentoRentatix.Campos.Nome);
                if (!string.IsNullOrEmpty(Morada))
                    campos.Add(DocumentoRentatix.Campos.Morada);
                if (PorPagar >= 0)
                    campos.Add(DocumentoRentatix.Campos.PorPagar);
                if (!string.IsNullOrEmpty(LocalEntrega))
                    campos.Add(DocumentoRentatix.Campos.LocalEntrega);
                if (NumeroVenda > 0)
                    campos.Add(DocumentoRentatix.Campos.NumeroVenda);
                if (Ano >= 0)
                    campos.Add(DocumentoRentatix.Campos.Ano);
                if (Retificado >= 0)
                    campos.Add(DocumentoRentatix.Campos.Retificado);
                if (Facturado >= 0)
                    campos.Add(DocumentoRentatix.Campos.Facturado);
                // Foto and Barra are included whenever the objects are non-null, so after a Get
                // that filled them every update rewrites both image columns.
                if (Foto != null)
                    campos.Add(DocumentoRentatix.Campos.Foto);
                if (!string.IsNullOrEmpty(Observacao))
                    campos.Add(DocumentoRentatix.Campos.Observacao);
                if (Barra != null)
                    campos.Add(DocumentoRentatix.Campos.Barra);
                if (Retido >= 0)
                    campos.Add(DocumentoRentatix.Campos.Retido);
                if (!string.IsNullOrEmpty(Mesa))
                    campos.Add(DocumentoRentatix.Campos.Mesa);
                if (Pendente >= 0)
                    campos.Add(DocumentoRentatix.Campos.Pendente);
            }
            catch (Exception e)
            {
                MessageBox.Show("erro em getcampos DocumentoRentatix.\n" + e.Message);
            }
            return campos;

        }
        /// <summary>
        /// Produces the values in exactly the order and under exactly the conditions of GetCampos.
        /// Images are turned into bytes with ImagemParaByte. An exception here is swallowed and
        /// returns the values collected so far.
        /// </summary>
        IList<object> GetValores(bool Inserir)
        {
            List<object> val = new List<object>();
            try
            {
                if (Data != default(DateTime))
                    val.Add(Data);
                if (Hora != default(DateTime))
                    val.Add(Hora);
                if (Usuario.Codigo > 0)
                    val.Add(Usuario.Codigo);
                if (Empresas.Codigo > 0)
                    val.Add(Empresas.Codigo);
                if (Entidade.Codigo > 0)
                    val.Add(Entidade.Codigo);
                if (Turno.Codigo > 0)
                    val.Add(Turno.Codigo);
                if (TipoDocumento.Codigo > 0)
                    val.Add(TipoDocumento.Codigo);
                if (Total >= 0)
                    val.Add(Total);
                if (ContraValor >= 0)
                    val.Add(ContraValor);
                if (!string.IsNullOrEmpty(ContraMoeda))
                    val.Add(ContraMoeda);
                if (Estado.Codigo > 0)
                    val.Add(Estado.Codigo);
                if (!string.IsNullOrEmpty(NumDocumento))
                    val.Add(NumDocumento);
                if (DataVencimento != default(DateTime))
                    val.Add(DataVencimento);
                if (!string.IsNullOrEmpty(Sigla))
                    val.Add(Sigla);
                if (Via > 0)
                    val.Add(Via);
               
                if (Inserir)
                    val.Add(Modulo.Codigo);
                if (!string.IsNullOrEmpty(Nome))
                    val.Add(Nome);
                if (!string.IsNullOrEmpty(Morada))
                    val.Add(Morada);
                if (PorPagar >= 0)
                    val.Add(PorPagar);
                if (!string.IsNullOrEmpty(LocalEntrega))
                    val.Add(LocalEntrega);
                if (NumeroVenda > 0)
                    val.Add(NumeroVenda);
                if (Ano >= 0)
                    val.Add(Ano);
                if (Retificado >= 0)
                    val.Add(Retificado);
                if (Facturado >= 0)
                    val.Add(Facturado);
                if (Foto != null)
                    val.Add(ImagemParaByte(Foto));
                if (!string.IsNullOrEmpty(Observacao))
                    val.Add(Observacao);
                if (Barra != null)
                    val.Add(ImagemParaByte(Barra));
                if (Retido >= 0)
                    val.Add(Retido);
                if (!string.IsNullOrEmpty(Mesa))
                    val.Add(Mesa);
                if (Pendente >= 0)
                    val.Add(Pendente);
            }
            catch (Exception) { }
            return val;
        }
        /// <summary>
        /// Loads the row by Codigo and fills every field. With ciclos above zero it also loads the
        /// related objects, passing ciclos minus one to those that take a depth. Returns this on
        /// success, a new blank document when Codigo is not positive or no row exists, and null on
        /// any exception.
        /// </summary>
        public DocumentoRentatix Get(int ciclos = 1)
        {
            try
            {
                if (Codigo > 0)
                {
                    string sql = Campos.Codigo + " = " + Codigo.ToString() + "";



                    DataTable tabela = BuscarTabela_com_Criterio(Tabela, sql);

                    if (tabela.Rows.Count > 0)
                    {
                        // Every column is read by its Campos name, so a column missing from the
                        // result throws and makes the method return null.
                        Entidade.Codigo = GetNumero(tabela.Rows[0][Campos.CodEntidade]);
                        TipoDocumento.Codigo = GetNumero(tabela.Rows[0][Campos.CodTipoDocumento]);
                        Turno.Codigo = GetNumero(tabela.Rows[0][Campos.CodTurno]);
                        Usuario.Codigo = GetNumero(tabela.Rows[0][Campos.CodUsuario]);
                        Empresas.Codigo = GetNumero(tabela.Rows[0][Campos.CodEmpresa]);
                        Data = GetDateTime(tabela.Rows[0][Campos.Data]);
                        DataVencimento = GetDateTime(tabela.Rows[0][Campos.DataVencimento]);
                        Estado.Codigo = GetNumero(tabela.Rows[0][Campos.CodEstado]);
                        // Hora is converted to text first and then parsed by GetDateTime, while
                        // Data and DataVencimento are converted directly from the cell.
                        Hora = GetDateTime(tabela.Rows[0][Campos.Hora].ToString());
                        NumDocumento = tabela.Rows[0][Campos.NumDocumento].ToString();
                        Sigla = tabela.Rows[0][Campos.Sigla].ToString();
                        Total = GetDouble(tabela.Rows[0][Campos.Total]);
                        ContraValor = GetDouble(tabela.Rows[0][Campos.ContraValor]);
                        ContraMoeda = GetString(tabela.Rows[0][Campos.ContraMoeda]);
                        Retido = GetDouble(tabela.Rows[0][Campos.Retido]);
                        Via = GetNumero(tabela.Rows[0][Campos.Via]);
                        Hash = tabela.Rows[0][Campos.Hash].ToString();
                        Modulo.Codigo = GetNumero(tabela.Rows[0][Campos.CodModulo]);
                        Nome = tabela.Rows[0][Campos.Nome].ToString();
                        Morada = tabela.Rows[0][Campos.Morada].ToString();
                        PorPagar = GetDouble(tabela.Rows[0][Campos.PorPagar]);
                        LocalEntrega = tabela.Rows[0][Campos.LocalEntrega].ToString();
                        NumeroVenda = GetNumero(tabela.Rows[0][Campos.NumeroVenda]);
                        Ano = GetNumero(tabela.Rows[0][Campos.Ano]);
                        Retificado = GetNumero(tabela.Rows[0][Campos.Retificado]);
                        Facturado = GetNumero(tabela.Rows[0][Campos.Facturado]);
                        Pendente = GetNumero(tabela.Rows[0][Campos.Pendente]);
                        Foto = ImageFromBytes(tabela.Rows[0][Campos.Foto]);
                        Observacao = tabela.Rows[0][Campos.Observacao].ToString();
                        Barra = ImageFromBytes(tabela.Rows[0][Campos.Barra]);
                        Mesa = tabela.Rows[0][Campos.Mesa].ToString();

                        // With Get(2), the row is read, ciclos becomes 1, and Entidade, Turno and
                        // Usuario are loaded with 1. Estado, TipoDocumento and Empresas are loaded
                        // with their own defaults.
                        if (ciclos <= 0)
                        {
                            return this;
                        }
                        if (ciclos > 0)
                        {
                            ciclos--;
                            Entidade.Get(ciclos);
                            Estado.Get();
                            TipoDocumento.Get();
                            Turno.Get(ciclos);
                            Usuario.Get(ciclos);
                            Empresas.Get();
                        }


                        return this;
                    }
                }
                // A blank document, with Codigo 0, signals "not found" to callers without being
                // null.
                return new DocumentoRentatix();
            }
            catch (Exception) { return null; }
        }
        /// <summary>
        /// Returns the code of an open document of the type for the current company, user and
        /// module that has no table, or 0. When several match, the first row returned is used.
        /// </summary>
        public static int DocumentoAberto(int CodTipoDocumento)
        {
            int codigo = 0;
            try
            {
                string sql = string.Format("select Codigo from documentos where Codestado = {0} and documentos.codempresa = {1} and documentos.codtipodocumento=",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.ABERTO), Motor.Empresa.Codigo) + CodTipoDocumento.ToString() + " and documentos.codusuario=" + Motor.UtilizadorCodigo + " and documentos.codmodulo=" + Motor.Modulo.ToString() + " and mesa is null";
                DataTable Tabela = Conexao.Select(sql);
                if (Tabela.Rows.Count > 0)
                {
                    codigo = GetNumero(Tabela.Rows[0][0]);
                }
            }
            catch (Exception) { }

            return codigo;
        }
        /// <summary>
        /// Returns the code of an open document for the table that is linked through mesa_conta,
        /// where both the document and the table account are open. It must belong to the current
        /// company, user, module and type, and have Mesa set. Returns 0 when none matches or on
        /// error.
        /// </summary>
        public static int DocumentoMesaAberto(int CodTipoDocumento, int CodMesa)
        {
            int codigo = 0;
            try
            {

                string sql = string.Format(@"select documentos.Codigo from mesa_conta join documentos on documentos.Codigo = mesa_conta.CodDocumento 
                                where documentos.Codestado = {0}
                                and mesa_conta.Codestado = {1}
                                and documentos.codempresa = {2} and mesa_conta.CodMesa = {3}
                                and documentos.codtipodocumento = ", EstadoRentatix.GetIdEstado( EstadoRentatix.Status.ABERTO), EstadoRentatix.GetIdEstado( EstadoRentatix.Status.ABERTO), Motor.Empresa.Codigo, CodMesa)
                    + CodTipoDocumento.ToString() + @" and documentos.codusuario = " + Motor.UtilizadorCodigo + @" and documentos.codmodulo = " + Motor.Modulo.ToString() + @" and documentos.mesa is not null";



                DataTable Tabela = Conexao.Select(sql);
                if (Tabela.Rows.Count > 0)
                {
                    codigo = GetNumero(Tabela.Rows[0][0]);
                }
            }
            catch (Exception) { }

            return codigo;
        }
        /// <summary>
        /// Returns the quantity that this document already draws, through stocksaidaentrada, from
        /// the given entries for the product unit. Only products with Dimensao 0 count. With Pedido
        /// true, only order lines count.
        /// </summary>
        public double QtdadeSaida(int CodStock, List<StockEntradaRentatix> stockEntradas, int CodProdutoUnidade, bool Pedido)
        {

            double Qtdade = 0;
            try
            {
                string EntradaSql = "";
                for (int c = 0; c < stockEntradas.Count; c++)
                {
                    EntradaSql += " stockentrada.Codigo = " + stockEntradas[c].Codigo + "  or";
                }
                // Each term ends in "  or", and cutting the last four characters removes the final
                // one. Entries 5 and 9 give " stockentrada.Codigo = 5  or stockentrada.Codigo =
                // 9". An empty list makes Substring throw, which yields 0.
                EntradaSql = EntradaSql.Substring(0, EntradaSql.Length - 4);
                string sql = @"select sum(stocksaidaentrada.Qtdade) as qtdade from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada ";
                sql += " join Stock on Stock.Codigo=StockEntrada.CodStock join Produtos on Produtos.Codigo=Stock.CodProduto ";
                sql += " where stocksaida.coddocumento = " + Codigo.ToString() + " and Produtos.Dimensao=0 and stockentrada.codstock = " + CodStock.ToString() + " and  (" + EntradaSql + ") and stocksaida.codprodutounidade=" + CodProdutoUnidade + "";
                if (Pedido)
                {
                    sql += " and stocksaida.pedido=1";
                }
                // Grouped per stock line, and only the first group's sum is read. No rows makes
                // Rows[0] throw, which is caught and leaves 0.
                sql += " group by stocksaidaentrada.CodStockSaida";
                DataTable Documento = Conexao.Select(sql);
                Qtdade = GetDouble(Documento.Rows[0][0]);
            }
            catch (Exception) { }

            return Qtdade;
        }
        /// <summary>
        /// Counts closed, non-rectified documents of the entity in this company whose type is
        /// CREDITO for finance and DEBITO for stock. Returns 0 on error.
        /// </summary>
        public static int GetNumeroDocumentos(int CodEntidade)
        {
            int Numero = 0;
            try
            {
                string sql = "select count(*) from documentos join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento ";
                sql += " where codentidade = " + CodEntidade + " and documentos.codempresa=" + Empresa.Codigo + " and documentos.CodEstado = " +  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO) + " and documentos.retificado = 0 and tipodocumento.financeiro like 'CREDITO' AND tipodocumento.stock like 'DEBITO'";
                DataTable Dados = Conexao.Select(sql);
                Numero = GetNumero(Dados.Rows[0][0]);
            }
            catch (Exception) { }
            return Numero;
        }
        /// <summary>
        /// Sums the recebido amounts already recorded in recibo against the invoice. Returns 0 on
        /// error.
        /// </summary>
        public static double Recuperado(int CodFactura)
        {
            double Total = 0;
            try
            {
                string sql = "select sum(recebido) as Total from recibo where coddocumento=" + CodFactura;
                DataTable Dados = Conexao.Select(sql);
                if (Dados.Rows.Count > 0)
                {
                    Total = GetDouble(Dados.Rows[0]["Total"]);
                }
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Supplier counterpart of Recuperado: sums Entregue in PagamentoFornecedor for the
        /// document.
        /// </summary>
        public static double RecuperadoFornecedor(int CodFactura)
        {
            double Total = 0;
            try
            {
                string sql = "select sum(Entregue) as Total from PagamentoFornecedor where coddocumento=" + CodFactura;
                DataTable Dados = Conexao.Select(sql);
                if (Dados.Rows.Count > 0)
                {
                    Total = GetDouble(Dados.Rows[0]["Total"]);
                }
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Total line discount on the document: Preco*Desconto*qtdade/100 summed over stocksaida. A
        /// line of 200 with 5% over 3 units contributes 30.
        /// </summary>
        public static double GetTotalDesconto(int CodDocumento)
        {
            double DescontoTotal = 0;
            try
            {
                string sql = "select sum(Preco* Desconto*qtdade/100) as total from stocksaida where codDocumento=" + CodDocumento;
                DataTable Desconto = Conexao.Select(sql);
                if (Desconto.Rows.Count > 0)
                {
                    DescontoTotal = GetDouble(Desconto.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return DescontoTotal;
        }

        /// <summary>
        /// Room lines have no quantity, so each counts once. A Preco of 5000 with Desconto 10
        /// contributes 500.
        /// </summary>
        public static double GetTotalDescontoHoteleiro(int CodDocumento)
        {
            double DescontoTotal = 0;
            try
            {
                string sql = "select sum(Preco* Desconto*1/100) as total from atendimentoquarto where codDocumento=" + CodDocumento;
                DataTable Desconto = Conexao.Select(sql);
                if (Desconto.Rows.Count > 0)
                {
                    DescontoTotal = GetDouble(Desconto.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return DescontoTotal;
        }
        /// <summary>
        /// Gross value before discount: Preco times qtdade summed over the document's stock lines.
        /// Returns 0 on error.
        /// </summary>
        public static double GetTotalIliquido(int CodDocumento)
        {
            double DescontoTotal = 0;
            try
            {
                string sql = "select sum(Preco* qtdade) as total from stocksaida where codDocumento=" + CodDocumento;
                DataTable Desconto = Conexao.Select(sql);
                if (Desconto.Rows.Count > 0)
                {
                    DescontoTotal = GetDouble(Desconto.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return DescontoTotal;
        }
        /// <summary>
        /// Sum of room prices for the document, with no discount or quantity applied.
        /// </summary>
        public static double GetTotalIliquidoHoteleiro(int CodDocumento)
        {
            double DescontoTotal = 0;
            try
            {
                string sql = "select sum(Preco) as total from atendimentoquarto where codDocumento=" + CodDocumento;
                DataTable Desconto = Conexao.Select(sql);
                if (Desconto.Rows.Count > 0)
                {
                    DescontoTotal = GetDouble(Desconto.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return DescontoTotal;
        }
        /// <summary>
        /// Sum of area prices for the document, with no discount or quantity applied.
        /// </summary>
        public static double GetTotalIliquidoEvento(int CodDocumento)
        {
            double DescontoTotal = 0;
            try
            {
                string sql = "select sum(Preco) as total from AtendimentoArea where codDocumento=" + CodDocumento;
                DataTable Desconto = Conexao.Select(sql);
                if (Desconto.Rows.Count > 0)
                {
                    DescontoTotal = GetDouble(Desconto.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return DescontoTotal;
        }
        public static bool LancarSalario(int codDocumento, int CodFuncionario)
        {
            bool Salario = false;
            try
            {
            }
            catch (Exception)
            {
            }

            return Salario;
        }
        /// <summary>
        /// Loads each stock line of the document and adds VAT plus the training levy, both charged
        /// on the discounted price. If a load fails midway, the exception ends the loop and the
        /// partial sum is returned.
        /// </summary>
        public static double GetTotalImposto(int CodDocumento)
        {
            double ImpostoTotal = 0;
            try
            {
                string sql = "select * from stocksaida where codDocumento=" + CodDocumento;
                DataTable Imposto = Conexao.Select(sql);
                for (int a = 0; a < Imposto.Rows.Count; a++)
                {
                    StockSaidaRentatix res = new StockSaidaRentatix(GetNumero(Imposto.Rows[a][StockSaidaRentatix.Campos.Codigo])).Get(0);
                    // For Preco 100, Desconto 10, Qtdade 2, Taxa 14 and TaxaFormacao 1, the base
                    // is 90*2 = 180. That gives 25.2 of VAT plus 1.8 of levy, so 27 is added.
                    ImpostoTotal += ((res.Preco - ((res.Preco * res.Desconto / 100))) * res.Taxa * res.Qtdade / 100) + ((res.Preco - ((res.Preco * res.Desconto / 100))) * res.TaxaFormacao * res.Qtdade / 100);//imposto
                }
            }
            catch (Exception) { }
            return ImpostoTotal;
        }
        /// <summary>
        /// Only the TaxaFormacao part of GetTotalImposto, computed line by line on the discounted
        /// price.
        /// </summary>
        public static double GetTotalImpostoFormacao(int CodDocumento)
        {
            double ImpostoTotal = 0;
            try
            {
                string sql = "select * from stocksaida where codDocumento=" + CodDocumento;
                DataTable Imposto = Conexao.Select(sql);
                for (int a = 0; a < Imposto.Rows.Count; a++)
                {
                    StockSaidaRentatix res = new StockSaidaRentatix(GetNumero( Imposto.Rows[a][StockSaidaRentatix.Campos.Codigo])).Get(0);
                    ImpostoTotal += ((res.Preco - ((res.Preco * res.Desconto / 100))) * res.TaxaFormacao * res.Qtdade / 100);
                }
            }
            catch (Exception) { }
            return ImpostoTotal;
        }

        /// <summary>
        /// Room tax on the discounted price with a quantity of 1. Preco 5000, Desconto 10 and Taxa
        /// 14 give 4500*14/100 = 630.
        /// </summary>
        public static double GetTotalImpostoHoteleiro(int CodDocumento)
        {
            double ImpostoTotal = 0;
            try
            {
                string sql = "select sum((Preco-(Preco * Desconto /100)) * Taxa * 1/100) as Total from atendimentoquarto where codDocumento=" + CodDocumento;
                DataTable Imposto = Conexao.Select(sql);
                if (Imposto.Rows.Count > 0)
                {
                    ImpostoTotal = GetDouble(Imposto.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return ImpostoTotal;
        }
        /// <summary>
        /// Same formula as the room tax, applied to AtendimentoArea lines.
        /// </summary>
        public static double GetTotalImpostoEvento(int CodDocumento)
        {
            double ImpostoTotal = 0;
            try
            {
                string sql = "select sum((Preco-(Preco * Desconto /100)) * Taxa * 1/100) as Total from AtendimentoArea where codDocumento=" + CodDocumento;
                DataTable Imposto = Conexao.Select(sql);
                if (Imposto.Rows.Count > 0)
                {
                    ImpostoTotal = GetDouble(Imposto.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return ImpostoTotal;
        }
        /// <summary>
        /// This mirrors GravarDocumentoRecibo for suppliers. The amount goes to "Entregue" in
        /// PagamentoFornecedor, and PorPagar is reduced first. The amount is the receipt's paid
        /// total, or Entregue when given (one receipt paying several purchases).
        /// </summary>
        public static double GravarDocumentoPagamentoFornecedor(int codDocumento, int codRecibo, double Entregue = -1)
        {
            double TotalRecebido = 0;
            try
            {
                string tipoPagamento = "parcial";
                // Read before this payment is inserted, so the stored Recuperado covers only
                // earlier supplier payments.
                double Recuperado = RecuperadoFornecedor(codDocumento);
                // The default of -1 marks "not given", so an explicit 0 is still used as the
                // amount.
                double val = Entregue >= 0 ? Entregue : PagamentoRentatix.GetValorReciboActual(codRecibo);
                TotalRecebido = val;
                DocumentoRentatix doc = new DocumentoRentatix(codDocumento).Get(1);
                // PorPagar is reduced without a floor. An amount owed of 1000 paid with 400 is
                // saved as 600. A result below zero is not written, because GetCampos drops a
                // negative PorPagar, so the stored amount then stays as it was.
                doc.PorPagar = doc.PorPagar - val;
                doc.Actualizar();
                double dadosNotaCredido = 0;
                double desconto = 0;
                double impostoVenda = 0;
                double retido = 0;
                impostoVenda = GetTotalImposto(codDocumento);
                desconto = GetTotalDesconto(codDocumento);
                dadosNotaCredido = GetNotaCredito(codDocumento);
                retido = GetTotalRetencao(codDocumento);

                // The description says total only when the amount equals the document total
                // exactly as doubles; any other amount is described as parcial.
                if (val == doc.Total)
                {
                    tipoPagamento = "total";
                }
                string descricao = "Recibo referente ao pagamento " + tipoPagamento + " da seguinte Factura nº " + doc.NumDocumento;
                // Column names and values are paired by position, so the two arrays must keep the
                // same order.
                string[] ca = { "codfactura", "CodRecibo", "descricao", "Retido", "Recuperado", "Entregue", "Total", "NotaCredito", "Desconto", "Imposto" };
                object[] val1 = { codDocumento, codRecibo, descricao, retido, Recuperado, val, doc.Total, dadosNotaCredido, desconto, impostoVenda };

                bool retorno = Conexao.Insert("PagamentoFornecedor", ca, val1);



            }
            catch (Exception) { }
            return TotalRecebido;
        }
        /// <summary>
        /// Customer version of the supplier method: the amount is always the receipt's paid total
        /// from PagamentoRentatix, and the row goes to Recibo with the amount in Recebido.
        /// </summary>
        public static double GravarDocumentoRecibo(int codDocumento, int codRecibo)
        {
            double TotalRecebido = 0;
            try
            {
                string tipoPagamento = "parcial";
                double recuperado = Recuperado(codDocumento);
                double val = PagamentoRentatix.GetValorReciboActual(codRecibo);
                // The return value is set before the update and the insert, so the amount is
                // returned even if those later steps throw.
                TotalRecebido = val;
                DocumentoRentatix doc = new DocumentoRentatix(codDocumento).Get(1);
                doc.PorPagar = doc.PorPagar - val;
                doc.Actualizar();
                double dadosNotaCredido = 0;
                double desconto = 0;
                double impostoVenda = 0;
                double retido = 0;
                impostoVenda = GetTotalImposto(codDocumento);
                desconto = GetTotalDesconto(codDocumento);
                dadosNotaCredido = GetNotaCredito(codDocumento);
                retido = GetTotalRetencao(codDocumento);

                if (val == doc.Total)
                {
                    tipoPagamento = "total";
                }
                string descricao = "Recibo referente ao pagamento " + tipoPagamento + " da seguinte Factura nº " + doc.NumDocumento;
                string[] ca = { "codfactura", "CodRecibo", "descricao", "Retido", "Recuperado", "Recebido", "Total", "NotaCredito", "Desconto", "Imposto" };
                object[] val1 = { codDocumento, codRecibo, descricao, retido, recuperado, val, doc.Total, dadosNotaCredido, desconto, impostoVenda };

                bool retorno = Conexao.Insert("Recibo", ca, val1);

             

            }
            catch (Exception) { }
            return TotalRecebido;
        }
        /// <summary>
        /// Variant for one receipt that pays several invoices: the amount for this invoice is
        /// passed in, and the row keys the invoice in the coddocumento column.
        /// </summary>
        public static double GravarDocumentoReciboMultiplos(int codDocumento, int codRecibo, double Recebido)
        {
            double TotalRecebido = 0;
            try
            {
                double recuperado = Recuperado(codDocumento);
                // Starts empty instead of parcial, so a payment that is not the exact total gets
                // no word at that spot in the description.
                string tipoPagamento = "";

                TotalRecebido = Recebido;
                DocumentoRentatix doc = new DocumentoRentatix(codDocumento).Get(1);
                doc.PorPagar = doc.PorPagar - Recebido;
                doc.Actualizar();
                double dadosNotaCredido = 0;
                double desconto = 0;
                double impostoVenda = 0;
                double retido = 0;
                impostoVenda = GetTotalImposto(codDocumento);
                desconto = GetTotalDesconto(codDocumento);
                dadosNotaCredido = GetNotaCredito(codDocumento);
                retido = GetTotalRetencao(codDocumento);

                if (Recebido == doc.Total)
                {
                    tipoPagamento = "total";
                }
                string descricao = "Recibo referente ao pagamento " + tipoPagamento + " da seguinte Factura nº " + doc.NumDocumento;
                string[] ca = { "coddocumento", "CodRecibo", "descricao", "Retido", "Recuperado", "Recebido", "Total", "NotaCredito", "Desconto", "Imposto" };
                object[] val1 = { codDocumento, codRecibo, descricao, retido, recuperado, Recebido, doc.Total, dadosNotaCredido, desconto, impostoVenda };

                bool retorno = Conexao.Insert("Recibo", ca, val1);

                

            }
            catch (Exception) { }
            return TotalRecebido;
        }

        /// <summary>
        /// Sums the totals of credit-note documents linked to the document through
        /// documentonotacredito. Returns 0 on error.
        /// </summary>
        public static double GetNotaCredito(int CodDocumento)
        {
            double Total = 0;
            try
            {
                string sql = @"select sum(documentos.total) as Total from documentonotacredito join documentos on documentos.codigo=documentonotacredito.codnotacredito
where documentonotacredito.coddocumento=" + CodDocumento;
                DataTable Dados = Conexao.Select(sql);
                if (Dados.Rows.Count > 0)
                {
                    Total = GetDouble(Dados.Rows[0][0]);
                }
            }
            catch (Exception) { }

            return Total;
        }



        /// <summary>
        /// Loads only the row, changes Observacao and saves through Actualizar. An empty text is
        /// left out by GetCampos, so this method cannot clear an existing observation.
        /// </summary>
        public static void AdicionarObservacao(int CodDocumento, string Observacao)
        {
            try
            {
                DocumentoRentatix doc = new DocumentoRentatix(CodDocumento).Get(0);
                doc.Observacao = Observacao;
                doc.Actualizar();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Lists the invoices settled by a receipt, with the retained, recovered and received
        /// amounts, discount, tax and credit note, and each invoice's number, total, date and type.
        /// </summary>
        public static DataTable DetalheRecibo(int Coddocumento)
        {
            DataTable Detalhe = new DataTable();
            try
            {
                string sql = "select recibo.Retido, recibo.recuperado, recibo.recebido, documentos.numdocumento, documentos.total,recibo.desconto, recibo.Imposto, recibo.NotaCredito, Documentos.NumDocumento, Documentos.Data, TipoDocumento.Descricao as Tipo from recibo";
                sql += " join documentos on documentos.codigo = recibo.coddocumento join TipoDocumento on TipoDocumento.Codigo = Documentos.CodTipoDocumento where recibo.codrecibo = " + Coddocumento.ToString();
                object Val = Conexao.Select(sql);
                Detalhe = (DataTable)Val;
            }
            catch (Exception) { }
            return Detalhe;
        }
        /// <summary>
        /// Deletes the document row by code and returns the result of Delete. No stock lines, links
        /// or quantities are restored here.
        /// </summary>
        public static bool AnularDocumentoSaidaStock(int CodDocumento)
        {
            bool resp = false;
            try
            {
                resp = Motor.Conexao.Delete(Tabela, "Codigo=" + CodDocumento);
            }
            catch (Exception) { }
            return resp;
        }
        /// <summary>
        /// Sums totals of closed, non-rectified documents of the entity in this company with
        /// financeiro CREDITO and stock DEBITO. Returns 0 on error.
        /// </summary>
        public static double GetTotalDocumentoEntidade(int CodEntidade)
        {
            double Total = 0;
            try
            {
                string sql = "select sum(documentos.total) from documentos join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                sql += " where codentidade = " + CodEntidade + string.Format(" and documentos.codestado = {0} and documentos.codempresa=",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO)) + Empresa.Codigo + " and documentos.retificado = 0 and tipodocumento.financeiro like 'CREDITO' AND tipodocumento.stock like 'DEBITO'";
                DataTable Dados = Conexao.Select(sql);
                Total = GetDouble(Dados.Rows[0][0]);
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Sums PorPagar across all entities for the same set of closed, non-rectified
        /// credit-and-stock-debit documents in this company.
        /// </summary>
        public static double GetTotalPorPagar()
        {
            double Total = 0;
            try
            {
                string sql = "select sum(documentos.porpagar) from documentos join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                sql += string.Format(" where documentos.codestado = {0} and documentos.retificado = 0 and documentos.codempresa=",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO)) + Empresa.Codigo + " and tipodocumento.financeiro like 'CREDITO' AND tipodocumento.stock like 'DEBITO'";
                DataTable Dados = Conexao.Select(sql);
                Total = GetDouble(Dados.Rows[0][0]);
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Same sum as GetTotalPorPagar, limited to one entity.
        /// </summary>
        public static double GetTotalPorPagarEntidade(int codEntidade)
        {
            double Total = 0;
            try
            {
                string sql = "select sum(documentos.porpagar) from documentos join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                sql += " where codentidade = " + codEntidade + string.Format(" and documentos.codestado = {0} and documentos.codempresa=",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO)) + Empresa.Codigo + " and documentos.retificado = 0 and tipodocumento.financeiro like 'CREDITO' AND tipodocumento.stock like 'DEBITO'";
                DataTable Dados = Conexao.Select(sql);
                Total = GetDouble(Dados.Rows[0][0]);
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Groups the outstanding amount and the number of documents per entity, for entities whose
        /// chosen column contains the text. Only documents with PorPagar above zero are included.
        /// </summary>
        public static DataTable GetTotalPorPagarEntidade(string Nome, string campo)
        {
            DataTable Dados = new DataTable();
            try
            {
                // Backslashes are doubled before quotes are doubled, so a backslash typed in the
                // name stays literal in the MySQL string and cannot pair with the added quote. A
                // null name becomes empty, which between the two % matches every entity.
                string nomeSeguro = (Nome ?? "").Replace("\\", "\\\\").Replace("'", "''");
                // The campo argument is placed between backticks as a column of entidades, with
                // any backtick doubled to keep it inside the identifier. The name is matched as a
                // substring, and % or _ in it still act as wildcards.
                string sql = string.Format(@"select Entidades.Codigo, Entidades.Nome, sum(documentos.porpagar) as Total,
                                count(documentos.Codigo) as Pagamentos
                                from documentos 
                                join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento 
                                join entidades on entidades.Codigo = documentos.CodEntidade
                                where  documentos.codestado = {0} and documentos.codempresa={1} 
                                and documentos.retificado = 0 and tipodocumento.financeiro like 'CREDITO' 
                                AND tipodocumento.stock like 'DEBITO' and documentos.porpagar > 0 and entidades.`{2}` like '%{3}%'
                                group by Entidades.Codigo, Entidades.Nome;",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO), Empresa.Codigo, (campo ?? "").Replace("`", "``"), nomeSeguro);
                sql += " ";
                object val = Conexao.Select(sql);
                Dados = (DataTable)val;
            }
            catch (Exception) { }
            return Dados;
        }
        /// <summary>
        /// True when any invoice or microcredit document still has PorPagar above zero. Returns
        /// false on error.
        /// </summary>
        public static bool TemFacturas()
        {
            bool existe = false;
            try
            {
                string sql = "select*from documentos where (codtipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.FACTURA).Codigo.ToString() + " or codtipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.Microcredito).Codigo.ToString() + ") and porpagar>0";
                DataTable Recibo = Conexao.Select(sql);
                if (Recibo.Rows.Count > 0)
                {
                    existe = true;
                }
            }
            catch (Exception) { }
            return existe;
        }
        /// <summary>
        /// Records one payment against this document. Troco is Recebido minus Valor. Returns true
        /// once the payment row is inserted, whether or not the optional link to a payment-account
        /// row succeeds.
        /// </summary>
        public bool EfectuarPagamento(int CodFormaPagamento, string Descricao, double Valor, double Recebido, int CodFormaConta, double Taxa, string Moeda, bool parcial = false)
        {
            bool resp = false;
            try
            {
                double Troco = Recebido - Valor;
                // In partial mode an underpayment becomes the payment. Valor 1000 with Recebido
                // 600 stores Valor 600 and Troco 0. Outside partial mode the same input stores
                // Troco -400.
                if (parcial)
                {
                    if (Troco < 0)
                    {
                        Valor = Recebido;
                        Troco = 0;
                    }
                }
                DateTime Now = getDataActual();
                PagamentoRentatix pagamento = new PagamentoRentatix();
                pagamento.Documento.Codigo = Codigo;
                pagamento.FormaPagamento.Codigo = CodFormaPagamento;
                pagamento.Descricao = Descricao;
                pagamento.Valor = Valor;
                pagamento.Recebido = Recebido;
                pagamento.Troco = Troco;
                pagamento.Data = Now;
                pagamento.Hora = Now;
                pagamento.Moeda = Moeda;
                pagamento.Taxa = Taxa;//currency rate

                if (pagamento.Inserir())
                {
                    // Only a positive account code creates the PagamentoFormaConta link to the new
                    // payment's code.
                    if (CodFormaConta > 0)
                    {
                        PagamentoFormaContaRentatix pagFormaConta = new PagamentoFormaContaRentatix();
                        pagFormaConta.Pagamento.Codigo = pagamento.Codigo;
                        pagFormaConta.FormaPagamentoConta.Codigo = CodFormaConta;
                        pagFormaConta.Inserir();
                    }
                    resp = true;
                }
            }
            catch (Exception) { }
            return resp;
        }
        /// <summary>
        /// Balance of the customer account: the positive deposits minus the positive payments made
        /// with the account form. Deposits of 5000 and drawings of 1200 give 3800. There is no try
        /// block, so a null from Extrato throws to the caller.
        /// </summary>
        public static double SaldoDisponivel(string CodEntidade)
        {
            DataTable Documento = new DataTable();
            DataTable Pagamento = new DataTable();

            object[] Dados = Extrato(CodEntidade);
            Documento = (DataTable)Dados[0];
            Pagamento = (DataTable)Dados[1];
            // Index 0 of Extrato holds the deposits and index 1 the drawings. The local names are
            // the reverse of Extrato's, but the subtraction still takes drawings from deposits.
            double Transferencia = GetDouble(Documento.Compute("sum(VALOR)", "VALOR>0"));
            double creditoConta = GetDouble(Pagamento.Compute("sum(VALOR)", "VALOR>0"));
            double Total = Transferencia - creditoConta;
            return Total;
        }
        /// <summary>
        /// Builds two statements for the entity from payments on closed documents: those made with
        /// the customer-account payment form, and those on deposit-to-current-account documents.
        /// Returns [deposits, account payments], an order that SaldoDisponivel relies on, or null
        /// on error.
        /// </summary>
        public static object[] Extrato(string CodEntidade)
        {
            try
            {
                DataTable transferencia = new DataTable();
                DataTable creditoConta = new DataTable();

                string sql = "";
                sql = string.Format(@"
    select pagamentos.Data,
pagamentos.Descricao as DESCRICAO, 
pagamentos.Descricao AS TIPO, 
pagamentos.Valor AS VALOR,
tipodocumento.Descricao as OPERACAO, 
Usuarios.username as USUARIO  from pagamentos 
join documentos on documentos.Codigo = pagamentos.CodDocumento
join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
join formapagamento on formapagamento.Codigo = pagamentos.CodFormaPagamento
join usuarios on  usuarios.Codigo = documentos.CodUsuario
where documentos.CodEstado = {0} and 
formapagamento.Descricao = '{1}' and
documentos.CodEntidade = {2} order by pagamentos.Data  desc
                     ",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO), Constante.FormaPagemento.CONTA_CLIENTE, GetNumero(CodEntidade));
                transferencia = Conexao.Select(sql);

                sql = string.Format(@"
                        select pagamentos.Data,
                        pagamentos.Descricao as DESCRICAO, 
                        pagamentos.Descricao AS TIPO, 
                        pagamentos.Valor AS VALOR,
                        tipodocumento.Descricao as OPERACAO, 
                        Usuarios.username as USUARIO  from pagamentos 
                        join documentos on documentos.Codigo = pagamentos.CodDocumento
                        join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                        join formapagamento on formapagamento.Codigo = pagamentos.CodFormaPagamento
                        join usuarios on  usuarios.Codigo = documentos.CodUsuario
                        where documentos.CodEstado = {0} and 
                        tipodocumento.Codigo = {1} and 
                        documentos.CodEntidade = {2} order by pagamentos.Data  desc
                      ",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO), TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.DEPOSITO_CONTA_CORRENTE).Codigo, GetNumero(CodEntidade));
                creditoConta = Conexao.Select(sql);


                object[] retorn = new object[2];
                retorn[0] = creditoConta;
                retorn[1] = transferencia;
                return retorn;
            }
            catch (Exception) { return null; }
        }
        /// <summary>
        /// Simpler payment overload. It never adjusts for a partial payment, so Troco can be
        /// negative. It does not create an account link.
        /// </summary>
        public bool EfectuarPagamento(int CodFormaPagamento, string Descricao, double Valor, double Recebido, double ContraValor, double Taxa, string Moeda)
        {
            bool resp = false;
            try
            {
                double a = Recebido - Valor;
                DateTime Now = getDataActual();
                PagamentoRentatix pagamento = new PagamentoRentatix();
                pagamento.Documento.Codigo = Codigo;
                pagamento.FormaPagamento.Codigo = CodFormaPagamento;
                pagamento.Descricao = Descricao;
                pagamento.Valor = Valor;
                pagamento.Recebido = Recebido;
                pagamento.Troco = a;
                pagamento.Data = Now;
                pagamento.Hora = Now;
                pagamento.Moeda = Moeda;
                pagamento.Taxa = Taxa;//currency rate

                if (pagamento.Inserir())
                {
                    resp = true;
                }
            }
            catch (Exception) { }
            return resp;
        }
        /// <summary>
        /// Sums payments on closed documents of DEBITO financial types in this company, leaving out
        /// the debit transfer type. Errors are shown to the user and 0 is returned.
        /// </summary>
        public static double GetTotalCustoGeral()
        {
            double Total = 0;
            try
            {
                string sql = "select sum(pagamentos.Valor) as Total from pagamentos join documentos on pagamentos.coddocumento=documentos.codigo join tipodocumento on tipodocumento.codigo = documentos.codTipoDocumento";
                sql += string.Format(" where documentos.codestado = {0} AND tipodocumento.financeiro like 'DEBITO' and tipodocumento.codigo<> ",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO)) + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.TransferenciaDebito).Codigo.ToString() + " and documentos.codempresa =" + Empresa.Codigo;
                DataTable Dados = Conexao.Select(sql);
                if (Dados.Rows.Count > 0)
                {
                    Total = GetDouble(Dados.Rows[0][0]);
                }
            }
            catch (Exception er) { MessageBox.Show(er.Message); }
            return Total;
        }
        /// <summary>
        /// Date-bounded version of the cost total, filtering Documentos.Data between the two dates
        /// formatted by GetDataMysql.
        /// </summary>
        public static double GetTotalCustoGeral(DateTime dtInicio, DateTime dtTermino)
        {
            double Total = 0;
            try
            {
                string sql = string.Format(@"select sum(pagamentos.Valor) as Total from pagamentos join documentos on pagamentos.coddocumento=documentos.codigo join tipodocumento on tipodocumento.codigo = documentos.codTipoDocumento
                    where documentos.codestado like {0} AND tipodocumento.financeiro like 'DEBITO' and tipodocumento.codigo<>{1} and documentos.codempresa = {2} and Documentos.Data between '{3}' and '{4}'", EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO), TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.TransferenciaDebito).Codigo, Empresa.Codigo, GetDataMysql(dtInicio), GetDataMysql(dtTermino));
                DataTable Dados = Conexao.Select(sql);
                if (Dados.Rows.Count > 0)
                {
                    Total = GetDouble(Dados.Rows[0][0]);
                }
            }
            catch (Exception er) { MessageBox.Show(er.Message); }
            return Total;
        }

        /// <summary>
        /// Returns the rate of the first document-level promotion (codtipopromocao 2) whose
        /// threshold is at or below Total and that has not ended by now(). The query has no order,
        /// so when several qualify the database row order decides which one wins. No match gives 0.
        /// </summary>
        public static double DescontoGeralPromocao(double Total)
        {
            double Qtdade = 0;
            double desconto = 0;
            try
            {
                string sql = "select promocao.descricao, promocao.qtdade, promocao.taxa from promocao where codtipopromocao=2 and qtdade<=" + Total + " and promocao.datatermino >= now()";
                DataTable tabela = Conexao.Select(sql);
                if (tabela.Rows.Count > 0)
                {
                    for (int a = 0; a < tabela.Rows.Count; a++)
                    {
                        Qtdade = GetDouble(tabela.Rows[a]["qtdade"]);
                        desconto = GetDouble(tabela.Rows[a]["taxa"]);

                        if (Qtdade <= Total)
                        {
                            return desconto;
                        }
                    }
                }
            }
            catch (Exception) { }
            return desconto;
        }
        /// <summary>
        /// True when an active (status 1) document-level promotion with threshold at or below Total
        /// is still valid today. Unlike DescontoGeralPromocao, this query filters on status and
        /// compares against current_date().
        /// </summary>
        public static bool TemDescontoTotal(double Total)
        {
            bool tem = false;
            try
            {
                string sql = "select promocao.descricao, promocao.qtdade, promocao.taxa from promocao where codtipopromocao=2 and qtdade<=" + Total + " and promocao.status=1 and promocao.datatermino >= current_date()";
                DataTable tabela = Conexao.Select(sql);
                if (tabela.Rows.Count > 0)
                {
                    tem = true;
                }
            }
            catch (Exception) { }
            return tem;
        }
        /// <summary>
        /// Picks the product's active promotion tier with the largest threshold not above the
        /// quantity, since rows come ordered by qtdade descending. With tiers 10→5% and 50→12%, 30
        /// units get 5, 60 get 12 and 5 get 0.
        /// </summary>
        public static double GetDesconto(StockRentatix stock, double Qtdade)
        {
            double desconto = 0;
            try
            {
                string sql = "select promocao.descricao, promocao.qtdade, promocao.taxa from promocao join promocaoproduto on promocaoproduto.codpromocao = promocao.codigo";
                sql += " where promocao.datatermino >= current_date() and promocao.status=1 and promocaoproduto.codproduto = " + stock.Produto.Codigo + " order by qtdade desc";
                DataTable tabela = Conexao.Select(sql);
                if (tabela.Rows.Count > 0)
                {
                    double qtddeprom = 0;
                    double taxaprom = 0;
                    for (int a = 0; a < tabela.Rows.Count; a++)
                    {
                        qtddeprom = GetDouble(tabela.Rows[a]["qtdade"]);
                        taxaprom = GetDouble(tabela.Rows[a]["taxa"]);

                        if (qtddeprom <= Qtdade)
                        {
                            return taxaprom;
                        }
                    }
                }
            }
            catch (Exception) { }
            return desconto;
        }

        /// <summary>
        /// Copies a stock line onto this document with a new quantity, keeping its price, cost,
        /// discount, tax and retention. No entry quantity or link row is changed.
        /// </summary>
        public bool LancarSaidaStockNotaCredito(StockSaidaRentatix stockSaidaNota, double Qtdade)
        {
            bool resp = false;
            try
            {

                double ValorDescontoTotalAplica = ((stockSaidaNota.Preco * stockSaidaNota.Desconto * Qtdade) / 100);
                // The value is stored in the document's own Total property. Price 100, 10% and 3
                // units give 300 - 30 = 270.
                Total = ((stockSaidaNota.Preco * Qtdade) - ValorDescontoTotalAplica);

                StockSaidaRentatix stockSaida = new StockSaidaRentatix();
                stockSaida.Codigo = 0;
                stockSaida.Documento.Codigo = Codigo;
                stockSaida.ProdutoUnidade.Codigo = stockSaidaNota.ProdutoUnidade.Codigo;
                stockSaida.Barra = stockSaidaNota.Barra;
                stockSaida.Descricao = stockSaidaNota.Descricao;
                stockSaida.Preco = stockSaidaNota.Preco;
                stockSaida.Qtdade = Qtdade;
                stockSaida.Custo = stockSaidaNota.Custo;
                stockSaida.Total = Total;
                stockSaida.Desconto = stockSaidaNota.Desconto;
                stockSaida.Taxa = stockSaidaNota.Taxa;
                stockSaida.Retencao = stockSaidaNota.Retencao;
                stockSaida.Abreviatura = stockSaidaNota.ProdutoUnidade.Unidade.Unidade;
                stockSaida.QtdadeNotaCredito = Qtdade;
                stockSaida.TaxaSelo = 1;

                // The exemption reason and code are read by position, columns 1 and 2, from the
                // motivoisensao row. A missing row makes Rows[0] throw, and the error is shown.
                if (stockSaida.ProdutoUnidade.Produto.CodIsencaoIva > 0)
                {
                    DataTable Motivoisensao = BuscarTabela_com_Criterio(Constante.Tabela.Motivoisensao, "codigo=" + stockSaidaNota.ProdutoUnidade.Produto.CodIsencaoIva);
                    stockSaida.MotivoIsencao = Motivoisensao.Rows[0][1].ToString();
                    stockSaida.Isencao = Motivoisensao.Rows[0][2].ToString();
                }


                if (stockSaida.Inserir(GetBooleano(stockSaida.ProdutoUnidade.Produto.Cozinha)))
                {

                }
            }
            catch (Exception er) { MessageBox.Show("Erro ao lançar " + er); }
            return resp;
        }
        /// <summary>
        /// Adds or enlarges this document's line for a product unit. The VAT-inclusive price is
        /// made net, the quantity is spread over stock entries, an existing line is merged, the
        /// line is saved, and entry and stock quantities are adjusted. The line's code is then left
        /// in Motor.Carrega.Codigo.
        /// </summary>
        public bool LancarSaidaStock(StockRentatix stock, ProdutoUnidadeRentatix produtoUnidade, double Qtdade, double Desconto, bool StockIsento, bool TemRetencao, double Preco, bool Pedido, string Observacao, int CodEntrada = 0)
        {
            CacheFinanc.LoadCache(Empresa.Codigo);
            // Reset to "0" first, so after any early return callers reading Motor.Carrega.Codigo
            // see 0 rather than an earlier line's code.
            Motor.Carrega.Codigo = "0";
            bool resp = false;
            try
            {
                double quantidadeSaida = 0;
                // Strips VAT from a gross price: Preco - Preco*t/(100+t). A price of 114 at 14%
                // becomes 114 - 1596/114 = 100.
                Preco = Preco - ((Preco * stock.Produto.Taxa.Taxa) / (100 + stock.Produto.Taxa.Taxa));
                bool Lancar = true;
                List<StockEntradaRentatix> stockEntradas = new List<StockEntradaRentatix>();
                List<double> Qtdades = new List<double>();
                List<double> QtdadesSaidas = new List<double>();
                do
                {
                    // StockEntrada excludes entries already in the list, so each pass takes the
                    // next oldest entry. A positive CodEntrada replaces it with that fixed entry.
                    StockEntradaRentatix Entrada = StockEntrada(stock.Codigo, StockIsento, stockEntradas);
                    if (CodEntrada > 0)
                    {
                        Entrada = new StockEntradaRentatix(CodEntrada).Get(2);
                    }
                    stockEntradas.Add(Entrada);

                    if (Entrada.Codigo == 0)
                    {
                        MessageBox.Show("Não foi encontrada entrada para este produto", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    // The quantity this document already draws from these entries is added, so the
                    // line ends up holding the old and new quantities together.
                    quantidadeSaida = QtdadeSaida(stock.Codigo, stockEntradas, produtoUnidade.Codigo, Pedido);
                    Qtdade += quantidadeSaida;
                    Lancar = false;
                    if ((Entrada.Actual + quantidadeSaida) < Qtdade && stock.Produto.Servico == 0
                        && !StockIsento && stock.Produto.Kit == 0)//se for excedente
                    {

                        Lancar = true;
                        Qtdade = Entrada.Actual;
                    }
                    // Qtdades and QtdadesSaidas get one value per entry, in the same order as
                    // stockEntradas; the per-entry stock loop below pairs them by index.
                    Qtdades.Add(Qtdade);
                    QtdadesSaidas.Add(quantidadeSaida);
                } while (Lancar);
                // A caller discount of 0 means no manual discount, so the product's promotion tier
                // for the quantity is used.
                if (Desconto == 0)
                {
                    Desconto = GetDesconto(stock, Qtdade);
                }
                double Retido = 0;
                int CodSaida = 0;
                double Total = 0;
                int Pedidos = 0;
                // Promotion value over the whole quantity: a net price of 100 at 5% over 4 units
                // gives 20.
                double ValorPromo = ((Preco * Desconto * Qtdade) / 100);
                double Retencao = ((Preco * Retido * Qtdade) / 100);

                string EntradaSql = "";

                for (int a = 0; a < stockEntradas.Count; a++)
                {
                    EntradaSql += " stockentrada.Codigo = " + stockEntradas[a].Codigo + "  or";
                }
                EntradaSql = EntradaSql.Substring(0, EntradaSql.Length - 4);
                // Looks for this document's existing line for the same product unit linked to
                // these entries. A match gives its code, so the save targets that line and keeps
                // its pedido flag and any non-zero discount.
                string sql = @" select stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada";
                sql += " join Stock on Stock.Codigo=StockEntrada.CodStock join Produtos on Produtos.Codigo=Stock.CodProduto";
                sql += "  where stockentrada.codstock = " + stock.Codigo.ToString() + " and (" + EntradaSql + ") and stocksaida.Coddocumento = " + Codigo.ToString();

                sql += " and Produtos.Dimensao=0 and stocksaida.codprodutounidade=" + produtoUnidade.Codigo + "";
                if (Pedido)
                {
                    sql += " and stocksaida.pedido=1";
                }
                sql += " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido ";
                object val = Conexao.Select(sql);
                DataTable dt = (DataTable)val;
                if (dt.Rows.Count > 0)
                {
                    CodSaida = GetNumero(dt.Rows[0][0]);
                    Pedidos = GetNumero(dt.Rows[0][2]);
                    Desconto = GetDouble(dt.Rows[0][1]);
                    if (Desconto == 0)
                    {
                        Desconto = GetDesconto(stock, Qtdade);
                    }
                    ValorPromo = ((Preco * Qtdade * Desconto) / 100);
                }
                EntradaSql = "";
                for (int a = 0; a < stockEntradas.Count; a++)
                {
                    EntradaSql += " stockentrada.Codigo != " + stockEntradas[a].Codigo + "  or";
                }
                EntradaSql = EntradaSql.Substring(0, EntradaSql.Length - 4);
                // Second lookup over lines linked to other entries of the same stock. A match adds
                // its linked quantity to Qtdade and takes that line's code, flag and discount
                // instead.
                sql = @" select stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido, sum(stocksaidaentrada.Qtdade) as Qtdade from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada";
                sql += " join Stock on Stock.Codigo=StockEntrada.CodStock join Produtos on Produtos.Codigo=Stock.CodProduto";
                sql += "  where stockentrada.codstock = " + stock.Codigo.ToString() + " and (" + EntradaSql + ") and stocksaida.Coddocumento = " + Codigo.ToString();
                sql += " and Produtos.Dimensao=0 and stocksaida.codprodutounidade=" + produtoUnidade.Codigo + "";
                if (Pedido)
                {
                    sql += " and stocksaida.pedido=1";
                }
                sql += " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido ";
                val = Conexao.Select(sql);
                dt = (DataTable)val;
                if (dt.Rows.Count > 0)
                {
                    Qtdade += GetDouble(dt.Rows[0]["Qtdade"]);//quantidade vindo do outro
                    CodSaida = GetNumero(dt.Rows[0][0]);
                    Pedidos = GetNumero(dt.Rows[0][2]);
                    Desconto = GetDouble(dt.Rows[0][1]);
                    if (Desconto == 0)
                    {
                        Desconto = GetDesconto(stock, Qtdade);
                    }
                    ValorPromo = ((Preco * Qtdade * Desconto) / 100);
                }

                // Net line value after the promotion: 100*4 - 20 = 380.
                double ValorDescontoTotalAplica = ((Preco * Qtdade) - ValorPromo);
                // Retention applies only to services when the caller enables it and the net unit
                // price reaches the cached threshold.
                if (stock.Produto.Servico > 0 & TemRetencao)
                {
                    if (Preco >= CacheFinanca.ValorRetencao)
                    {
                        Retido = CacheFinanca.TaxaRetencao;
                    }
                }
                // The stamp tax rate applies only to products without VAT; any product with a VAT
                // rate gets 0.
                double Selo = CacheFinanca.SeloImposto;
                if (stock.Produto.Taxa.Taxa > 0)
                {
                    Selo = 0;
                }
                StockSaidaRentatix stockSaida = new StockSaidaRentatix();
                stockSaida.Codigo = CodSaida;
                stockSaida.Documento.Codigo = Codigo;
                stockSaida.ProdutoUnidade.Codigo = produtoUnidade.Codigo;
                stockSaida.Barra = stock.Produto.Barra;
                stockSaida.Internacional = stock.Produto.Internacional;
                stockSaida.Descricao = stock.Produto.Descricao;
                // Price and total are each rounded to two decimals on their own, so the stored
                // total is not recomputed from the rounded price.
                stockSaida.Preco = Math.Round(Preco, 2);
                stockSaida.Qtdade = Qtdade;
                // The cost comes from the first entry only, even when the quantity spans several
                // entries.
                stockSaida.Custo = StockEntradaRentatix.GetCustoEntrada(stockEntradas[0], produtoUnidade);
                stockSaida.Total = Math.Round(ValorDescontoTotalAplica, 2);
                stockSaida.Desconto = Desconto;
                stockSaida.Taxa = stock.Produto.Taxa.Taxa;
                stockSaida.Retencao = Retido;
                stockSaida.Abreviatura = produtoUnidade.Unidade.Descricao;
                stockSaida.QtdadeNotaCredito = Qtdade;
                stockSaida.TaxaSelo = Selo;
                stockSaida.Pedido = Pedidos;
                stockSaida.Observacao = Observacao;


                if (stock.Produto.CodIsencaoIva > 0)
                {
                    DataTable Motivoisensao = BuscarTabela_com_Criterio(Constante.Tabela.Motivoisensao, "codigo=" + stock.Produto.CodIsencaoIva);
                    stockSaida.MotivoIsencao = Motivoisensao.Rows[0][1].ToString();
                    stockSaida.Isencao = Motivoisensao.Rows[0][2].ToString();
                }

                // Entry and stock quantities change only when the line is saved and the product is
                // not stock-exempt.
                if (stockSaida.Inserir(false) && !StockIsento)
                {
                    try
                    {
                        StockStockSaida.StockSauda = stockSaida;
                        if (stock.Produto.Servico == 0)
                        {
                            // Only the link to the first entry is removed first. Each entry then
                            // has its previous draw put back and the new total taken. A line
                            // holding 2 that gains 3 restores 2, reduces 5 and relinks 5, a net
                            // draw of 3.
                            Conexao.Delete(StockSaidaEntradaRentatix.Tabela, StockSaidaEntradaRentatix.Campos.CodStockEntrada + " = " + stockEntradas[0].Codigo + " and " + StockSaidaEntradaRentatix.Campos.CodStockSaida + " = " + stockSaida.Codigo);

                            for (int a = 0; a < stockEntradas.Count; a++)
                            {
                                double qtdReduzida = AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, QtdadesSaidas[a]);

                                StockEntradaRentatix.AumetarEntrada(stockEntradas[a].Codigo, qtdReduzida);
                                StockRentatix.AumetarStock(stockEntradas[a].Stock.Codigo, qtdReduzida);
                                StockSaidaRentatix.ReduzirStock(stockEntradas[a].Codigo, AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, Qtdades[a]));
                                Conexao.Insert(Constante.Tabela.StockSaidaEntrada, new List<string> { "CodStockSaida", "CodStockEntrada", "Qtdade" }, new List<object> { stockSaida.Codigo, stockEntradas[a].Codigo, Qtdades[a] });
                            }
                        }
                        else
                        {
                            // Services keep the stock quantities unchanged and only get their link
                            // rows rebuilt.
                            Conexao.Delete(StockSaidaEntradaRentatix.Tabela, StockSaidaEntradaRentatix.Campos.CodStockEntrada + " = " + stockEntradas[0].Codigo + " and " + StockSaidaEntradaRentatix.Campos.CodStockSaida + " = " + stockSaida.Codigo);

                            for (int a = 0; a < stockEntradas.Count; a++)
                            {
                                Conexao.Insert(Constante.Tabela.StockSaidaEntrada, new List<string> { "CodStockSaida", "CodStockEntrada", "Qtdade" }, new List<object> { stockSaida.Codigo, stockEntradas[a].Codigo, Qtdades[a] });
                            }
                        }
                    }
                    catch { }
                }
                Motor.Carrega.Codigo = GetString(stockSaida.Codigo);
            }
            catch (Exception er)
            {
                MessageBox.Show("Erro ao lançar " + er);
            }
            return resp;
        }

        /// <summary>
        /// Single-entry variant. It uses only the oldest available entry, asks the user before
        /// capping the quantity to that entry, replaces the Desconto argument with the promotion
        /// rate, and adds training levy, reseller, plan account and percentage to the line.
        /// </summary>
        public bool LancarSaidaStockQtd(StockRentatix stock, string Descricao, ProdutoUnidadeRentatix produtoUnidade, double Qtdade, double Desconto, bool StockIsento, bool TemRetencao, double Preco, bool Pedido, int CodPlanoConta, double Percencual)
        {
            CacheFinanc.LoadCache(Empresa.Codigo);
            bool resp = false;
            try
            {
                double quantidadeSaida = 0;
                Preco = Preco - ((Preco * stock.Produto.Taxa.Taxa) / (100 + stock.Produto.Taxa.Taxa));
                StockEntradaRentatix Entrada = StockEntrada(stock.Codigo, StockIsento, new List<StockEntradaRentatix>());
                if (Entrada.Codigo == 0)
                {
                    MessageBox.Show("Não foi encontrada entrada para este produto", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                if ((Entrada.Actual + quantidadeSaida) < Qtdade && stock.Produto.Servico == 0
                        && !StockIsento && stock.Produto.Kit == 0)
                {
                    // With an entry holding 7 and 10 requested, the message offers 7 now and 3 in
                    // a later entry. No cancels with false; Yes continues with 7.
                    if (MessageBox.Show("Só é possivel adicionar numa primeira fase a quantidade " + Entrada.Actual + " + Posteriomente lançar novamento o produto para tirar a quantidade " + (Qtdade - Entrada.Actual) + " \n Deseja continuar?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                    {
                        return false;
                    }
                    Qtdade = Entrada.Actual;
                }
                Desconto = GetDesconto(stock, Qtdade);
                double Retido = 0;
                int CodSaida = 0;
                double Total = 0;
                int Pedidos = 0;
                double ValorPromo = ((Preco * Desconto * Qtdade) / 100);
                double Retencao = ((Preco * Retido * Qtdade) / 100);
                // The existing line is matched through stocksaida.codentrada, not through the
                // stocksaidaentrada links used by the other variants.
                string sql = @" select stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido from stocksaida join stockentrada on stockentrada.codigo = stocksaida.codentrada";
                sql += " join Stock on Stock.Codigo=StockEntrada.CodStock join Produtos on Produtos.Codigo=Stock.CodProduto";
                sql += "  where stockentrada.codstock = " + stock.Codigo.ToString() + " and codentrada = " + Entrada.Codigo.ToString() + " and stocksaida.Coddocumento = " + Codigo.ToString();
                sql += " and Produtos.Dimensao=0 and stocksaida.codprodutounidade=" + produtoUnidade.Codigo + "";
                if (Pedido)
                {
                    sql += " and stocksaida.pedido=1";
                }
                DataTable dt = Conexao.Select(sql);
                if (dt.Rows.Count > 0)
                {
                    CodSaida = GetNumero(dt.Rows[0][0]);
                    Pedidos = GetNumero(dt.Rows[0][2]);
                    Desconto = GetDouble(dt.Rows[0][1]);
                    if (Desconto == 0)
                    {
                        Desconto = GetDesconto(stock, Qtdade);
                    }
                    ValorPromo = ((Preco * Qtdade * Desconto) / 100);
                }
                double ValorDescontoTotalAplica = ((Preco * Qtdade) - ValorPromo);
                if (stock.Produto.Servico > 0 & TemRetencao)
                {
                    if (Preco >= CacheFinanca.ValorRetencao)
                    {
                        Retido = CacheFinanca.TaxaRetencao;
                    }
                }
                double Selo = CacheFinanca.SeloImposto;
                if (stock.Produto.Taxa.Taxa > 0)
                {
                    Selo = 0;
                }
                // The cached training-levy rate applies only when the product has a non-zero
                // TaxaFormacao.
                double formacao = CacheFinanca.TaxaFormacao;
                if (stock.Produto.TaxaFormacao == 0)
                {
                    formacao = 0;
                }
                StockSaidaRentatix stockSaida = new StockSaidaRentatix();
                stockSaida.Codigo = CodSaida;
                stockSaida.Documento.Codigo = Codigo;
                stockSaida.ProdutoUnidade.Codigo = produtoUnidade.Codigo;
                stockSaida.Barra = stock.Produto.Barra;
                stockSaida.Internacional = stock.Produto.Internacional;
                stockSaida.Descricao = stock.Produto.Descricao;
                stockSaida.Observacao = Descricao;
                stockSaida.Preco = Preco;
                stockSaida.Qtdade = Qtdade;
                stockSaida.Custo = StockEntradaRentatix.GetCustoEntrada(Entrada, produtoUnidade);
                stockSaida.Total = ValorDescontoTotalAplica;
                stockSaida.Desconto = Desconto;
                stockSaida.Taxa = stock.Produto.Taxa.Taxa;
                stockSaida.Retencao = Retido;
                stockSaida.Abreviatura = produtoUnidade.Unidade.Unidade;
                stockSaida.QtdadeNotaCredito = Qtdade;
                stockSaida.TaxaSelo = Selo;
                stockSaida.Pedido = Pedidos;
                stockSaida.TaxaFormacao = formacao;
                stockSaida.Revendedor = Entrada.Revendedor;
                stockSaida.CodPlanoConta = CodPlanoConta;
                stockSaida.Percentual = Percencual;

                if (stock.Produto.CodIsencaoIva > 0)
                {
                    DataTable Motivoisensao = BuscarTabela_com_Criterio(Constante.Tabela.Motivoisensao, "codigo=" + stock.Produto.CodIsencaoIva);
                    stockSaida.MotivoIsencao = Motivoisensao.Rows[0][1].ToString();
                    stockSaida.Isencao = Motivoisensao.Rows[0][2].ToString();
                }


                if (stockSaida.Inserir(GetBooleano(stock.Produto.Cozinha)) && !StockIsento)
                {
                    // quantidadeSaida stays 0 in this variant, so nothing is put back and the full
                    // quantity is taken from the entry and the stock.
                    if (stock.Produto.Servico == 0 && stock.Produto.Kit == 0)
                    {
                        double qtdReduzida = AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, quantidadeSaida);
                        StockEntradaRentatix.AumetarEntrada(Entrada.Codigo, qtdReduzida);
                        StockRentatix.AumetarStock(Entrada.Stock.Codigo, qtdReduzida);
                        StockSaidaRentatix.ReduzirStock(Entrada.Codigo, AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, Qtdade));
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("Erro ao lançar " + er);
            }
            return resp;
        }
        /// <summary>
        /// Reverses the entry links of one stock line. Each linked quantity is added back to its
        /// entry's Actual, and the link row is deleted. The stock total and the line itself are not
        /// changed.
        /// </summary>
        public bool LancarSaidaStockQtd2(StockRentatix stock, string Descricao, ProdutoUnidadeRentatix produtoUnidade, double Qtdade, double Desconto, bool StockIsento, bool TemRetencao, double Preco, bool Pedido, int CodPlanoConta, double Percencual, int CodStockSaida)
        {
            bool resp = false;

            try
            {
                DataTable dados = StockSaidaEntradaRentatix.GetPorSaida(CodStockSaida);
                for (int a = 0; a < dados.Rows.Count; a++)
                {
                    StockSaidaEntradaRentatix stockEntrada = new StockSaidaEntradaRentatix(dados.Rows[a][StockSaidaEntradaRentatix.Campos.Codigo]).Get(2);
                    stockEntrada.StockEntrada.Actual = stockEntrada.StockEntrada.Actual + stockEntrada.Qtdade;
                    stockEntrada.StockEntrada.Actualizar();
                    Conexao.Delete(StockSaidaEntradaRentatix.Tabela, StockSaidaEntradaRentatix.Campos.Codigo + " = " + stockEntrada.Codigo);
                }


            }
            catch { }
            return resp;
        }
        /// <summary>
        /// Plan-account variant of adding a line. It carries the quantity an entry cannot cover on
        /// to the next one, then sums the per-entry amounts. The Desconto argument is replaced by
        /// the promotion rate for the total.
        /// </summary>
        public bool LancarSaidaStock(StockRentatix stock, string Descricao, ProdutoUnidadeRentatix produtoUnidade, double Qtdade, double Desconto, bool StockIsento, bool TemRetencao, double Preco, bool Pedido, int CodPlanoConta, double Percencual)
        {
            bool resp = false;
            try
            {
                CacheFinanc.LoadCache(Empresa.Codigo);

                double quantidadeSaida = 0;
                Preco = Preco - ((Preco * stock.Produto.Taxa.Taxa) / (100 + stock.Produto.Taxa.Taxa));
                bool Lancar = true;
                List<StockEntradaRentatix> stockEntradas = new List<StockEntradaRentatix>();
                List<double> Qtdades = new List<double>();
                List<double> QtdadesSaidas = new List<double>();
                double Restante = 0;
                do
                {
                    // With 10 needed, entry A holding 4 and entry B holding 8, the first pass
                    // records 4 and carries 6, and the second records 6. Qtdades becomes [4, 6]
                    // and the total is 10.
                    StockEntradaRentatix Entrada = StockEntrada(stock.Codigo, StockIsento, stockEntradas);
                    stockEntradas.Add(Entrada);

                    if (Entrada.Codigo == 0)
                    {
                        MessageBox.Show("Não foi encontrada entrada para este produto: "+ stock.Produto.Descricao, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    quantidadeSaida = QtdadeSaida(stock.Codigo, stockEntradas, produtoUnidade.Codigo, Pedido);
                    Qtdade += quantidadeSaida;
                    Lancar = false;
                    if ((Entrada.Actual + quantidadeSaida) < Qtdade && stock.Produto.Servico == 0
                        && !StockIsento && stock.Produto.Kit == 0)//se for excedente
                    {

                        Lancar = true;
                        // What this entry cannot cover is carried to the next one.
                        Restante = Qtdade - Entrada.Actual;
                        Qtdade = Entrada.Actual;
                    }
                    Qtdades.Add(Qtdade);
                    QtdadesSaidas.Add(quantidadeSaida);
                    Qtdade = Restante;
                } while (Lancar);
                // The line quantity is the sum of the per-entry amounts, not the last value left
                // in Qtdade.
                Qtdade = Qtdades.Sum();
                Desconto = GetDesconto(stock, Qtdade);
                double Retido = 0;
                int CodSaida = 0;
                double Total = 0;
                int Pedidos = 0;
                double ValorPromo = ((Preco * Desconto * Qtdade) / 100);
                double Retencao = ((Preco * Retido * Qtdade) / 100);

                string EntradaSql = "";

                for (int a = 0; a < stockEntradas.Count; a++)
                {
                    EntradaSql += " stockentrada.Codigo = " + stockEntradas[a].Codigo + "  or";
                }
                EntradaSql = EntradaSql.Substring(0, EntradaSql.Length - 4);
                string sql = @" select stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada";
                sql += " join Stock on Stock.Codigo=StockEntrada.CodStock join Produtos on Produtos.Codigo=Stock.CodProduto";
                sql += "  where stockentrada.codstock = " + stock.Codigo.ToString() + " and (" + EntradaSql + ") and stocksaida.Coddocumento = " + Codigo.ToString();
                sql += " and Produtos.Dimensao=0 and stocksaida.codprodutounidade=" + produtoUnidade.Codigo + "";
                if (Pedido)
                {
                    sql += " and stocksaida.pedido=1";
                }
                sql += " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido ";
                object val = Conexao.Select(sql);
                DataTable dt = (DataTable)val;
                if (dt.Rows.Count > 0)
                {
                    CodSaida = GetNumero(dt.Rows[0][0]);
                    Pedidos = GetNumero(dt.Rows[0][2]);
                    Desconto = GetDouble(dt.Rows[0][1]);
                    if (Desconto == 0)
                    {
                        Desconto = GetDesconto(stock, Qtdade);
                    }
                    ValorPromo = ((Preco * Qtdade * Desconto) / 100);
                }
                EntradaSql = "";
                for (int a = 0; a < stockEntradas.Count; a++)
                {
                    EntradaSql += " stockentrada.Codigo != " + stockEntradas[a].Codigo + "  or";
                }
                EntradaSql = EntradaSql.Substring(0, EntradaSql.Length - 4);
                sql = @" select stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido, sum(stocksaidaentrada.Qtdade) as Qtdade from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada";
                sql += " join Stock on Stock.Codigo=StockEntrada.CodStock join Produtos on Produtos.Codigo=Stock.CodProduto";
                sql += "  where stockentrada.codstock = " + stock.Codigo.ToString() + " and (" + EntradaSql + ") and stocksaida.Coddocumento = " + Codigo.ToString();
                sql += " and Produtos.Dimensao=0 and stocksaida.codprodutounidade=" + produtoUnidade.Codigo + "";
                if (Pedido)
                {
                    sql += " and stocksaida.pedido=1";
                }
                sql += " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido ";
                val = Conexao.Select(sql);
                dt = (DataTable)val;
                if (dt.Rows.Count > 0)
                {
                    Qtdade += GetDouble(dt.Rows[0]["Qtdade"]);//quantidade vindo do outro
                    CodSaida = GetNumero(dt.Rows[0][0]);
                    Pedidos = GetNumero(dt.Rows[0][2]);
                    Desconto = GetDouble(dt.Rows[0][1]);
                    if (Desconto == 0)
                    {
                        Desconto = GetDesconto(stock, Qtdade);
                    }
                    ValorPromo = ((Preco * Qtdade * Desconto) / 100);
                }
                // Stock-exempt lines never get link rows, so their existing line is looked up
                // directly in stocksaida by product unit, and its quantity is added.
                if (StockIsento)
                {
                    sql = @" select stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido, stocksaida.Qtdade from stocksaida 
                            join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade
                            join Produtos on Produtos.Codigo = produtounidade.CodProduto";
                    sql += "  where stocksaida.Coddocumento = " + Codigo.ToString();
                    sql += " and Produtos.Dimensao=0 and stocksaida.codprodutounidade=" + produtoUnidade.Codigo + "";
                    if (Pedido)
                    {
                        sql += " and stocksaida.pedido=1";
                    }
                    sql += " group by stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido ";
                    val = Conexao.Select(sql);
                    dt = (DataTable)val;
                    if (dt.Rows.Count > 0)
                    {
                        Qtdade += GetDouble(dt.Rows[0]["Qtdade"]);//quantidade vindo do outro
                        CodSaida = GetNumero(dt.Rows[0][0]);
                        Pedidos = GetNumero(dt.Rows[0][2]);
                        Desconto = GetDouble(dt.Rows[0][1]);
                        if (Desconto == 0)
                        {
                            Desconto = GetDesconto(stock, Qtdade);
                        }
                        ValorPromo = ((Preco * Qtdade * Desconto) / 100);
                    }
                }
                double ValorDescontoTotalAplica = ((Preco * Qtdade) - ValorPromo);
                if (stock.Produto.Servico > 0 & TemRetencao)
                {
                    if (Preco >= CacheFinanca.ValorRetencao)
                    {
                        Retido = CacheFinanca.TaxaRetencao;
                    }
                }
                double Selo = CacheFinanca.SeloImposto;
                if (stock.Produto.Taxa.Taxa > 0)
                {
                    Selo = 0;
                }
                double formacao = CacheFinanca.TaxaFormacao;
                if (stock.Produto.TaxaFormacao == 0)
                {
                    formacao = 0;
                }
                StockSaidaRentatix stockSaida = new StockSaidaRentatix();
                stockSaida.Codigo = CodSaida;
                stockSaida.Documento.Codigo = Codigo;
                stockSaida.ProdutoUnidade.Codigo = produtoUnidade.Codigo;
                stockSaida.Barra = stock.Produto.Barra;
                stockSaida.Internacional = stock.Produto.Internacional;
                stockSaida.Descricao = stock.Produto.Descricao;
                stockSaida.Observacao = Descricao;
                // Price and total are rounded to two decimals through the N2 string format and
                // read back with GetDouble.
                stockSaida.Preco = GetDouble(Preco.ToString("N2"));
                stockSaida.Qtdade = Qtdade;
                stockSaida.Custo = StockEntradaRentatix.GetCustoEntrada(stockEntradas[0], produtoUnidade);
                stockSaida.Total = GetDouble( ValorDescontoTotalAplica.ToString("N2"));
                stockSaida.Desconto = Desconto;
                stockSaida.Taxa = stock.Produto.Taxa.Taxa;
                stockSaida.Retencao = Retido;
                stockSaida.Abreviatura = produtoUnidade.Unidade.Unidade;
                stockSaida.QtdadeNotaCredito = Qtdade;
                stockSaida.TaxaSelo = Selo;
                stockSaida.Pedido = Pedidos;
                stockSaida.TaxaFormacao = formacao;
                stockSaida.CodPlanoConta = CodPlanoConta;
                stockSaida.Percentual = Percencual;
                if (stock.Produto.CodIsencaoIva > 0)
                {
                    DataTable Motivoisensao = BuscarTabela_com_Criterio(Constante.Tabela.Motivoisensao, "codigo=" + stock.Produto.CodIsencaoIva);
                    stockSaida.MotivoIsencao = Motivoisensao.Rows[0][1].ToString();
                    stockSaida.Isencao = Motivoisensao.Rows[0][2].ToString();
                }


                if (stockSaida.Inserir(GetBooleano(stock.Produto.Cozinha)) && !StockIsento)
                {
                    StockStockSaida.StockSauda = stockSaida;
                    // A service's link for the first entry is replaced by one carrying the whole
                    // quantity. Only this branch sets resp, so the method returns true only for a
                    // linked service line.
                    if (stock.Produto.Servico == 1)
                    {

                        resp = Conexao.Delete(StockSaidaEntradaRentatix.Tabela, StockSaidaEntradaRentatix.Campos.CodStockEntrada + " = " + stockEntradas[0].Codigo + " and " + StockSaidaEntradaRentatix.Campos.CodStockSaida + " = " + stockSaida.Codigo);
                        resp = Conexao.Insert(Constante.Tabela.StockSaidaEntrada, new List<string> { "CodStockSaida", "CodStockEntrada", "Qtdade" }, new List<object> { stockSaida.Codigo, stockEntradas[0].Codigo, Qtdade });
                    }
                    // Stock products, not services or kits, get the same put-back, take and relink
                    // per entry as in the other LancarSaidaStock overloads.
                    if (stock.Produto.Servico == 0 && stock.Produto.Kit == 0)
                    {
                        Conexao.Delete(StockSaidaEntradaRentatix.Tabela, StockSaidaEntradaRentatix.Campos.CodStockEntrada + " = " + stockEntradas[0].Codigo + " and " + StockSaidaEntradaRentatix.Campos.CodStockSaida + " = " + stockSaida.Codigo);

                        for (int a = 0; a < stockEntradas.Count; a++)
                        {
                            double qtdReduzida = AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, QtdadesSaidas[a]);

                            StockEntradaRentatix.AumetarEntrada(stockEntradas[a].Codigo, qtdReduzida);
                            StockRentatix.AumetarStock(stockEntradas[a].Stock.Codigo, qtdReduzida);
                            StockSaidaRentatix.ReduzirStock(stockEntradas[a].Codigo, AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, Qtdades[a]));
                            Conexao.Insert(Constante.Tabela.StockSaidaEntrada, new List<string> { "CodStockSaida", "CodStockEntrada", "Qtdade" }, new List<object> { stockSaida.Codigo, stockEntradas[a].Codigo, Qtdades[a] });
                        }
                        try
                        {
                            // Recomputes the stock total as the sum of Actual over its entries on
                            // closed documents where Actual is non-zero. Overwriting Qtdade with
                            // that sum makes the stored total match the entries whatever the
                            // changes above did.
                            string sqlStock = string.Format(@" SELECT produtos.codigo as CodProduto, produtos.Descricao,
			                    sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,
                                 stock.Codigo as CodStock
                                -- stockentrada.CodProdutoUnidade, stockentrada.codigo as Codstockentrada
                                FROM produtos
			                    join produtounidade on produtounidade.CodProduto = produtos.Codigo
			                    join stock on stock.CodProduto = produtos.Codigo
			                    inner join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo    
			                    inner join documentos on documentos.Codigo=stockentrada.CodDocumento   
			                    where produtos.Servico=0 and  
			                    stock.Codigo={0} and documentos.CodEstado= {1}
			                    and stockentrada.Actual!=0.00 ", stockEntradas[0].Stock.Codigo, EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO));
                            sqlStock += @"  group by produtos.Codigo, stock.Codigo
			                    order by produtos.Descricao asc  ";
                            DataTable stockAtualizado = Conexao.Select(sqlStock);
                            if (stockAtualizado.Rows.Count > 0)
                            {
                                // The stock is reloaded at depth 2 before its quantity is
                                // overwritten, so Actualizar saves current field values. With no
                                // qualifying entries nothing is written.
                                stockEntradas[0].Stock = stockEntradas[0].Stock.Get(2);
                                stockEntradas[0].Stock.Qtdade = GetDouble(stockAtualizado.Rows[0]["Quantidade"]);
                                stockEntradas[0].Stock.Actualizar();
                            }
                        }
                        catch { }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("Erro ao lançar " + er);
            }
            return resp;
        }
        /// <summary>
        /// Adds a new line that carries a fine. CodSaida stays 0 and no existing line is looked up,
        /// so every call inserts its own line. The promotion rate replaces the Desconto argument.
        /// </summary>
        public bool LancarSaidaStockMulta(StockRentatix stock, string Descricao, ProdutoUnidadeRentatix produtoUnidade, double Qtdade, double Desconto, bool StockIsento, bool TemRetencao, double Preco, bool Pedido, int CodPlanoConta, double Percencual, double Multa)
        {
            bool resp = false;
            try
            {
                CacheFinanc.LoadCache(Empresa.Codigo);
               
                double quantidadeSaida = 0;
                Preco = Preco - ((Preco * stock.Produto.Taxa.Taxa) / (100 + stock.Produto.Taxa.Taxa));
                bool Lancar = true;
                List<StockEntradaRentatix> stockEntradas = new List<StockEntradaRentatix>();
                List<double> Qtdades = new List<double>();
                List<double> QtdadesSaidas = new List<double>();
                // Same oldest-first batch walk. The index alignment of stockEntradas, Qtdades and
                // QtdadesSaidas is relied on by the per-entry loop that adjusts stock further
                // down. Each call inserts a new line, so the quantity already on the document is
                // not added (quantidadeSaida stays 0).
                do
                {
                    StockEntradaRentatix Entrada = StockEntrada(stock.Codigo, StockIsento, stockEntradas);
                    stockEntradas.Add(Entrada);

                    if (Entrada.Codigo == 0)
                    {
                        MessageBox.Show("Não foi encontrada entrada para este produto", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    Lancar = false;
                    if ((Entrada.Actual + quantidadeSaida) < Qtdade && stock.Produto.Servico == 0
                        && !StockIsento && stock.Produto.Kit == 0)//se for excedente
                    {

                        Lancar = true;
                        Qtdade = Entrada.Actual;
                    }
                    Qtdades.Add(Qtdade);
                    QtdadesSaidas.Add(quantidadeSaida);
                } while (Lancar);
                Qtdade = Qtdades.Sum();
                Desconto = GetDesconto(stock, Qtdade);
                double Retido = 0;
                int CodSaida = 0;
                double Total = 0;
                int Pedidos = 0;
                double ValorPromo = ((Preco * Desconto * Qtdade) / 100);
                double Retencao = ((Preco * Retido * Qtdade) / 100);
                double ValorDescontoTotalAplica = ((Preco * Qtdade) - ValorPromo);
                if (stock.Produto.Servico > 0 & TemRetencao)
                {
                    if (Preco >= CacheFinanca.ValorRetencao)
                    {
                        Retido = CacheFinanca.TaxaRetencao;
                    }
                }
                double Selo = CacheFinanca.SeloImposto;
                if (stock.Produto.Taxa.Taxa > 0)
                {
                    Selo = 0;
                }
                double formacao = CacheFinanca.TaxaFormacao;
                if (stock.Produto.TaxaFormacao == 0)
                {
                    formacao = 0;
                }
                StockSaidaRentatix stockSaida = new StockSaidaRentatix();
                stockSaida.Codigo = CodSaida;
                stockSaida.Documento.Codigo = Codigo;
                stockSaida.ProdutoUnidade.Codigo = produtoUnidade.Codigo;
                stockSaida.Barra = stock.Produto.Barra;
                stockSaida.Internacional = stock.Produto.Internacional;
                stockSaida.Descricao = stock.Produto.Descricao;
                stockSaida.Observacao = Descricao;
                stockSaida.Preco = Math.Round(Preco, 2);
                stockSaida.Qtdade = Qtdade;
                stockSaida.Custo = StockEntradaRentatix.GetCustoEntrada(stockEntradas[0], produtoUnidade);
                stockSaida.Total = Math.Round(ValorDescontoTotalAplica, 2);
                stockSaida.Desconto = Desconto;
                stockSaida.Taxa = stock.Produto.Taxa.Taxa;
                // The fine is stored only on the line and does not enter the computed total.
                stockSaida.Multa = Multa;
                stockSaida.Retencao = Retido;
                stockSaida.Abreviatura = produtoUnidade.Unidade.Unidade;
                stockSaida.QtdadeNotaCredito = Qtdade;
                stockSaida.TaxaSelo = Selo;
                stockSaida.Pedido = Pedidos;
                stockSaida.TaxaFormacao = formacao;
                stockSaida.CodPlanoConta = CodPlanoConta;
                stockSaida.Percentual = Percencual;
                if (stock.Produto.CodIsencaoIva > 0)
                {
                    DataTable Motivoisensao = BuscarTabela_com_Criterio(Constante.Tabela.Motivoisensao, "codigo=" + stock.Produto.CodIsencaoIva);
                    stockSaida.MotivoIsencao = Motivoisensao.Rows[0][1].ToString();
                    stockSaida.Isencao = Motivoisensao.Rows[0][2].ToString();
                }


                if (stockSaida.Inserir(GetBooleano(stock.Produto.Cozinha)) && !StockIsento)
                {
                    StockStockSaida.StockSauda = stockSaida;
                    if (stock.Produto.Servico == 1)
                    {

                        resp = Conexao.Delete(StockSaidaEntradaRentatix.Tabela, StockSaidaEntradaRentatix.Campos.CodStockEntrada + " = " + stockEntradas[0].Codigo + " and " + StockSaidaEntradaRentatix.Campos.CodStockSaida + " = " + stockSaida.Codigo);
                        resp = Conexao.Insert(Constante.Tabela.StockSaidaEntrada, new List<string> { "CodStockSaida", "CodStockEntrada", "Qtdade" }, new List<object> { stockSaida.Codigo, stockEntradas[0].Codigo, Qtdade });
                    }
                    if (stock.Produto.Servico == 0 && stock.Produto.Kit == 0)
                    {
                        Conexao.Delete(StockSaidaEntradaRentatix.Tabela, StockSaidaEntradaRentatix.Campos.CodStockEntrada + " = " + stockEntradas[0].Codigo + " and " + StockSaidaEntradaRentatix.Campos.CodStockSaida + " = " + stockSaida.Codigo);

                        for (int a = 0; a < stockEntradas.Count; a++)
                        {
                            double qtdReduzida = AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, QtdadesSaidas[a]);

                            StockEntradaRentatix.AumetarEntrada(stockEntradas[a].Codigo, qtdReduzida);
                            StockRentatix.AumetarStock(stockEntradas[a].Stock.Codigo, qtdReduzida);
                            StockSaidaRentatix.ReduzirStock(stockEntradas[a].Codigo, AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, Qtdades[a]));
                            Conexao.Insert(Constante.Tabela.StockSaidaEntrada, new List<string> { "CodStockSaida", "CodStockEntrada", "Qtdade" }, new List<object> { stockSaida.Codigo, stockEntradas[a].Codigo, Qtdades[a] });
                        }
                        try
                        {
                            string sqlStock = string.Format(@" SELECT produtos.codigo as CodProduto, produtos.Descricao,
			                    sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,
                                 stock.Codigo as CodStock
                                -- stockentrada.CodProdutoUnidade, stockentrada.codigo as Codstockentrada
                                FROM produtos
			                    join produtounidade on produtounidade.CodProduto = produtos.Codigo
			                    join stock on stock.CodProduto = produtos.Codigo
			                    inner join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo    
			                    inner join documentos on documentos.Codigo=stockentrada.CodDocumento   
			                    where produtos.Servico=0 and  
			                    stock.Codigo={0} and documentos.CodEstado= {1}
			                    and stockentrada.Actual!=0.00 "  , stockEntradas[0].Stock.Codigo, EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO));
                            sqlStock += @"  group by produtos.Codigo, stock.Codigo
			                    order by produtos.Descricao asc  ";
                            DataTable stockAtualizado = Conexao.Select(sqlStock);
                            if (stockAtualizado.Rows.Count > 0)
                            {
                                stockEntradas[0].Stock = stockEntradas[0].Stock.Get(2);
                                stockEntradas[0].Stock.Qtdade = GetDouble(stockAtualizado.Rows[0]["Quantidade"]);
                                stockEntradas[0].Stock.Actualizar();
                            }
                        }
                        catch { }
                    }
                }

            }
            catch (Exception er)
            {
                MessageBox.Show("Erro ao lançar " + er);
            }


            return resp;


        }
        /// <summary>
        /// Percentage variant. Untaxed products get a fixed stamp value of 1 instead of the cached
        /// rate. No retention is applied, price and total are not rounded, and stock is adjusted
        /// for every non-service product, kits included.
        /// </summary>
        public bool LancarSaidaStock(StockRentatix stock, ProdutoUnidadeRentatix produtoUnidade, double Qtdade, double Desconto, bool StockIsento, bool TemRetencao, double Preco, bool Pedido, string Observacao, double Percentual)
        {
            bool resp = false;
            try
            {

                double quantidadeSaida = 0;
                Preco = Preco - ((Preco * stock.Produto.Taxa.Taxa) / (100 + stock.Produto.Taxa.Taxa));
                bool Lancar = true;

                List<StockEntradaRentatix> stockEntradas = new List<StockEntradaRentatix>();
                List<double> Qtdades = new List<double>();
                List<double> QtdadesSaidas = new List<double>();
                do
                {
                    StockEntradaRentatix Entrada = StockEntrada(stock.Codigo, StockIsento, stockEntradas);
                    stockEntradas.Add(Entrada);

                    if (Entrada.Codigo == 0)
                    {
                        MessageBox.Show("Não foi encontrada entrada para este produto", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    quantidadeSaida = QtdadeSaida(stock.Codigo, stockEntradas, produtoUnidade.Codigo, Pedido);
                    Qtdade += quantidadeSaida;
                    Lancar = false;
                    if ((Entrada.Actual + quantidadeSaida) < Qtdade && stock.Produto.Servico == 0
                        && !StockIsento && stock.Produto.Kit == 0)//se for excedente
                    {

                        Lancar = true;
                        Qtdade = Entrada.Actual;
                    }
                    Qtdades.Add(Qtdade);
                    QtdadesSaidas.Add(quantidadeSaida);
                } while (Lancar);
                Desconto = GetDesconto(stock, Qtdade);
                double Retido = 0;
                int CodSaida = 0;
                double Total = 0;
                int Pedidos = 0;
                double ValorPromo = ((Preco * Desconto * Qtdade) / 100);
                double Retencao = ((Preco * Retido * Qtdade) / 100);

                string EntradaSql = "";

                for (int a = 0; a < stockEntradas.Count; a++)
                {
                    EntradaSql += " stockentrada.Codigo = " + stockEntradas[a].Codigo + "  or";
                }
                EntradaSql = EntradaSql.Substring(0, EntradaSql.Length - 4);
                string sql = @" select stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada";
                sql += " join Stock on Stock.Codigo=StockEntrada.CodStock join Produtos on Produtos.Codigo=Stock.CodProduto";
                sql += "  where stockentrada.codstock = " + stock.Codigo.ToString() + " and (" + EntradaSql + ") and stocksaida.Coddocumento = " + Codigo.ToString();

                sql += " and Produtos.Dimensao=0 and stocksaida.codprodutounidade=" + produtoUnidade.Codigo + "";
                if (Pedido)
                {
                    sql += " and stocksaida.pedido=1";
                }
                sql += " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido ";
                object val = Conexao.Select(sql);
                DataTable dt = (DataTable)val;
                if (dt.Rows.Count > 0)
                {
                    CodSaida = GetNumero(dt.Rows[0][0]);
                    Pedidos = GetNumero(dt.Rows[0][2]);
                    Desconto = GetDouble(dt.Rows[0][1]);
                    if (Desconto == 0)
                    {
                        Desconto = GetDesconto(stock, Qtdade);
                    }
                    ValorPromo = ((Preco * Qtdade * Desconto) / 100);
                }
                EntradaSql = "";
                for (int a = 0; a < stockEntradas.Count; a++)
                {
                    EntradaSql += " stockentrada.Codigo != " + stockEntradas[a].Codigo + "  or";
                }
                EntradaSql = EntradaSql.Substring(0, EntradaSql.Length - 4);
                sql = @" select stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido, sum(stocksaidaentrada.Qtdade) as Qtdade from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada";
                sql += " join Stock on Stock.Codigo=StockEntrada.CodStock join Produtos on Produtos.Codigo=Stock.CodProduto";
                sql += "  where stockentrada.codstock = " + stock.Codigo.ToString() + " and (" + EntradaSql + ") and stocksaida.Coddocumento = " + Codigo.ToString();
                sql += " and Produtos.Dimensao=0 and stocksaida.codprodutounidade=" + produtoUnidade.Codigo + "";
                if (Pedido)
                {
                    sql += " and stocksaida.pedido=1";
                }
                sql += " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Desconto, stocksaida.pedido ";
                val = Conexao.Select(sql);
                dt = (DataTable)val;
                if (dt.Rows.Count > 0)
                {
                    Qtdade += GetDouble(dt.Rows[0]["Qtdade"]);//quantidade vindo do outro
                    CodSaida = GetNumero(dt.Rows[0][0]);
                    Pedidos = GetNumero(dt.Rows[0][2]);
                    Desconto = GetDouble(dt.Rows[0][1]);
                    if (Desconto == 0)
                    {
                        Desconto = GetDesconto(stock, Qtdade);
                    }
                    ValorPromo = ((Preco * Qtdade * Desconto) / 100);
                }

                double ValorDescontoTotalAplica = ((Preco * Qtdade) - ValorPromo);
                double Selo = 1;
                if (stock.Produto.Taxa.Taxa > 0)
                {
                    Selo = 0;
                }

                StockSaidaRentatix stockSaida = new StockSaidaRentatix();
                stockSaida.Codigo = CodSaida;
                stockSaida.Documento.Codigo = Codigo;
                stockSaida.ProdutoUnidade.Codigo = produtoUnidade.Codigo;
                stockSaida.Barra = stock.Produto.Barra;
                stockSaida.Internacional = stock.Produto.Internacional;
                stockSaida.Descricao = stock.Produto.Descricao;
                stockSaida.Preco = Preco;
                stockSaida.Qtdade = Qtdade;
                stockSaida.Custo = StockEntradaRentatix.GetCustoEntrada(stockEntradas[0], produtoUnidade);
                stockSaida.Total = ValorDescontoTotalAplica;
                stockSaida.Desconto = Desconto;
                stockSaida.Taxa = stock.Produto.Taxa.Taxa;
                stockSaida.Retencao = Retido;
                stockSaida.Abreviatura = produtoUnidade.Unidade.Unidade;
                stockSaida.QtdadeNotaCredito = Qtdade;
                stockSaida.TaxaSelo = Selo;
                stockSaida.Pedido = Pedidos;
                stockSaida.Observacao = Observacao;
                stockSaida.Percentual = Percentual;

                if (stock.Produto.CodIsencaoIva > 0)
                {
                    DataTable Motivoisensao = BuscarTabela_com_Criterio(Constante.Tabela.Motivoisensao, "codigo=" + stock.Produto.CodIsencaoIva);
                    stockSaida.MotivoIsencao = Motivoisensao.Rows[0][1].ToString();
                    stockSaida.Isencao = Motivoisensao.Rows[0][2].ToString();
                }


                if (stockSaida.Inserir(GetBooleano(stock.Produto.Cozinha)) && !StockIsento)
                {
                    StockStockSaida.StockSauda = stockSaida;
                    if (stock.Produto.Servico == 0)
                    {
                        Conexao.Delete(StockSaidaEntradaRentatix.Tabela, StockSaidaEntradaRentatix.Campos.CodStockEntrada + " = " + stockEntradas[0].Codigo + " and " + StockSaidaEntradaRentatix.Campos.CodStockSaida + " = " + stockSaida.Codigo);

                        for (int a = 0; a < stockEntradas.Count; a++)
                        {
                            double qtdReduzida = AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, QtdadesSaidas[a]);

                            StockEntradaRentatix.AumetarEntrada(stockEntradas[a].Codigo, qtdReduzida);
                            StockRentatix.AumetarStock(stockEntradas[a].Stock.Codigo, qtdReduzida);
                            StockSaidaRentatix.ReduzirStock(stockEntradas[a].Codigo, AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, Qtdades[a]));
                            Conexao.Insert(Constante.Tabela.StockSaidaEntrada, new List<string> { "CodStockSaida", "CodStockEntrada", "Qtdade" }, new List<object> { stockSaida.Codigo, stockEntradas[a].Codigo, Qtdades[a] });
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("Erro ao lançar " + er);
            }
            return resp;
        }
        /// <summary>
        /// Total of service lines on the document, joined through the entry links. Rows are grouped
        /// per stock line, and only the first row is read.
        /// </summary>
        public double TotalValorAplicarRetencaoDocumento(int CodDocumento)
        {
            double Total = 0;
            try
            {
                string sql = @"select sum(stocksaida.total) as Total from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockEntrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada "
                        + " join stock on stock.codigo = stockentrada.codstock join produtos on produtos.codigo = stock.codproduto"
                        + " where produtos.servico = 1 and stocksaida.codDocumento = " + CodDocumento
                        + " group by stocksaidaentrada.CodStockSaida ";
                DataTable dt = Conexao.Select(sql);
                if (dt.Rows.Count > 0)
                {
                    Total = GetDouble(dt.Rows[0]["Total"]);
                }
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Retention owed on the document: total*Retencao/100 summed over service lines. A line of
        /// 50000 at 6.5% gives 3250. Left joins keep lines without entry links, such as
        /// stock-exempt ones, in the sum.
        /// </summary>
        public static double GetTotalRetencao(int CodDocumento)
        {
            double Total = 0;
            try
            {
                string sql = @"select sum(stocksaida.total * stockSaida.Retencao/100) as Total from stocksaida
                    left   join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                left join stockEntrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada 
                left join stock on stock.codigo = stockentrada.codstock
                join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade
                join produtos on produtos.codigo = produtounidade.codproduto "
                        + " where produtos.servico = 1 and stocksaida.codDocumento = " + CodDocumento;
                DataTable dt = Conexao.Select(sql);
                if (dt.Rows.Count > 0)
                {
                    Total = GetDouble(dt.Rows[0]["Total"]);
                }
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Copies a line from another document onto this one, drawing on the product's oldest
        /// entry. After the insert it always reduces that entry and the stock and writes a link
        /// row. Isento only affects which entry is chosen.
        /// </summary>
        public bool LancarSaidaStockDocumento(StockSaidaRentatix stock, bool Isento)
        {
            bool resp = false;
            try
            {
                StockRentatix stk = new StockRentatix();
                // The product's first stock row is read two levels deep, and the line's unit cost
                // is the entry cost divided by the unit's quantity per entry unit.
                stk = stk.GetFromCodProduto(2, stock.ProdutoUnidade.Produto.Codigo);
                StockEntradaRentatix Entrada = StockEntrada(stk.Codigo, Isento, new List<StockEntradaRentatix>());
                StockSaidaRentatix stockSaida = new StockSaidaRentatix();
                stockSaida.Codigo = 0;
                stockSaida.Documento.Codigo = Codigo;
                stockSaida.ProdutoUnidade.Codigo = stock.ProdutoUnidade.Codigo;
                stockSaida.Barra = stock.Barra;
                stockSaida.Descricao = stock.Descricao;
                stockSaida.Preco = stock.Preco;
                stockSaida.Qtdade = stock.Qtdade;
                stockSaida.Custo = Entrada.Custo / Entrada.ProdutoUnidade.Qtdade;
                stockSaida.Total = stock.Total;
                stockSaida.Desconto = stock.Desconto;
                stockSaida.Taxa = stock.Taxa;
                stockSaida.Retencao = stock.Retencao;
                stockSaida.Abreviatura = stock.Abreviatura;
                stockSaida.QtdadeNotaCredito = stock.Qtdade;
                if (stockSaida.Inserir(GetBooleano(Entrada.Stock.Produto.Cozinha)))
                {
                    StockSaidaRentatix.ReduzirStock(Entrada.Codigo, AdicionarQuantidadeUnidadeSaida(stock.ProdutoUnidade.Codigo, stock.Qtdade));
                    Conexao.Insert(Constante.Tabela.StockSaidaEntrada, new List<string> { "CodStockSaida", "CodStockEntrada", "Qtdade" }, new List<object> { stockSaida.Codigo, Entrada.Codigo, stock.Qtdade });
                }
            }
            catch (Exception er) { MessageBox.Show("Erro ao lançar " + er); }
            return resp;
        }
        /// <summary>
        /// Returns the oldest entry (lowest code) of the stock with Actual above zero, skipping the
        /// listed entries. For exempt items, services and kits the Actual test is dropped. When
        /// none is found, Rows[0] throws and a blank entry with Codigo 0 is returned, which the
        /// callers treat as "no entry".
        /// </summary>
        public StockEntradaRentatix StockEntrada(int CodStock, bool Isento, List<StockEntradaRentatix> stockEntradas)
        {
            StockEntradaRentatix entrada = new StockEntradaRentatix();
            StockRentatix stock = new StockRentatix(CodStock).Get(1);
            try
            {
                string entrada1 = "";
                for (int a = 0; a < stockEntradas.Count; a++)
                {
                    entrada1 += " and stockentrada.Codigo != " + stockEntradas[a].Codigo;
                }
                string sql = "select *from stockentrada where codstock=" + CodStock.ToString() + " and actual>0 " + entrada1 + " order by codigo asc limit 1";
                if (Isento == true || stock.Produto.Servico == 1 || stock.Produto.Kit == 1)
                {
                    sql = "select *from stockentrada where codstock=" + CodStock.ToString() + " " + entrada1 + " order by codigo asc limit 1";
                }
                DataTable Documento = Conexao.Select(sql);
                entrada = new StockEntradaRentatix(GetNumero(Documento.Rows[0][0])).Get(1);
            }
            catch (Exception) { }

            return entrada;
        }
        /// <summary>
        /// Same search without an exclusion list, so it always returns the oldest qualifying entry.
        /// </summary>
        public StockEntradaRentatix StockEntrada(int CodStock, bool Isento)
        {
            StockEntradaRentatix entrada = new StockEntradaRentatix();
            StockRentatix stock = new StockRentatix(CodStock).Get(1);
            try
            {
                string sql = "select *from stockentrada where codstock=" + CodStock.ToString() + " and actual>0 order by codigo asc limit 1";
                if (Isento == true || stock.Produto.Servico == 1 || stock.Produto.Kit == 1)
                {
                    sql = "select *from stockentrada where codstock=" + CodStock.ToString() + " order by codigo asc limit 1";
                }
                DataTable Documento = Conexao.Select(sql);
                entrada = new StockEntradaRentatix(GetNumero(Documento.Rows[0][0])).Get(1);
            }
            catch (Exception) { }
            return entrada;
        }
        /// <summary>
        /// Rewrites a stock line's quantity, discount and total, with the total set to (Preco -
        /// Preco*Desconto/100)*Qtdade. Preco 100, Desconto 10 and Qtdade 3 give 270. The price
        /// passed in is not stored.
        /// </summary>
        public static void ActualizaStockSaida(int Codigo, double Qtdade, double Preco, double Desconto, double Imposto)
        {
            try
            {
                StockSaidaRentatix saida = new StockSaidaRentatix(Codigo).Get(0);
                double Promocao = ((Desconto * Preco) / 100);
                double Retencao = ((Preco - Promocao) * Imposto / 100);
                double CustoGeral = (Preco - Promocao) * Qtdade;
                saida.Qtdade = Qtdade;
                saida.Total = CustoGeral;
                saida.Desconto = Desconto;

                saida.Actualizar();
            }
            catch (Exception) { }
        }
        public static void ActualizaQuartos(int Codigo, double Qtdade, double Preco, double Desconto, double Imposto)
        {
        }
        /// <summary>
        /// Counts closed proformas and quotations in this company. Returns 0 on any error.
        /// </summary>
        public static int GetTotalDocumentosProformaOrcamento()
        {
            int Total = 0;
            try
            {
                string sql = string.Format("select count (*) as Total from documentos  where codestado = {0} and documentos.codempresa=",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO)) + Empresa.Codigo + " AND (CodTipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.PROFORMA).Codigo.ToString() + " or codtipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.ORCAMENTO).Codigo.ToString() + ")";
                DataTable Facturas = Conexao.Select(sql);
                Total = GetNumero(Facturas.Rows[0][0]);
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Same count as GetTotalDocumentosProformaOrcamento, limited to documents whose Facturado
        /// flag equals the converted boolean.
        /// </summary>
        public static int GetTotalDocumentosProformaOrcamentoFacturado(bool Facturado)
        {
            int Total = 0;
            try
            {
                string sql = string.Format("select count (*) as Total from documentos where codestado = {0} and documentos.codempresa=",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO)) + Empresa.Codigo + " and Facturado =" + GetNumero(Facturado) + " AND (CodTipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.PROFORMA).Codigo.ToString() + " or codtipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.ORCAMENTO).Codigo.ToString() + ")";
                DataTable Facturas = Conexao.Select(sql);
                Total = GetNumero(Facturas.Rows[0][0]);
            }
            catch (Exception) { }
            return Total;
        }
        /// <summary>
        /// Lists this company's closed proformas and quotations that are not invoiced and whose due
        /// date is after now(). Returns an empty table on error.
        /// </summary>
        public static DataTable MostrarProformaOrcamentoNotificacao()
        {
            DataTable dt = new DataTable();
            try
            {
                string sql = string.Format("select*from documentos where datavencimento>now() and codestado = {0} and documentos.codempresa=",  EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO)) + Empresa.Codigo + " and facturado=0 AND (documentos.CodTipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.PROFORMA).Codigo.ToString() + " or documentos.codtipodocumento=" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.ORCAMENTO).Codigo.ToString() + ")";
                object val = Conexao.Select(sql);
                dt = (DataTable)val;
            }
            catch (Exception) { }
            return dt;
        }

        /// <summary>
        /// The stock is reduced only if the entry update succeeds, so a failed entry write leaves
        /// both untouched. Actual alone is written, so a value below zero is stored too.
        /// </summary>
        public static void ReduzirStock(int CodEntrada, double Qtdade)
        {
            try
            {
                StockEntradaRentatix stockEntrad = new StockEntradaRentatix(CodEntrada).Get(1);
                stockEntrad.Actual = stockEntrad.Actual - Qtdade;
                if (Conexao.Update(StockEntradaRentatix.Tabela, new List<String> { StockEntradaRentatix.Campos.Actual }, new List<Object> { stockEntrad.Actual }, stockEntrad.Codigo))
                {
                    StockRentatix stock = new StockRentatix(stockEntrad.Stock.Codigo).Get(0);
                    stock.Qtdade = stock.Qtdade - Qtdade;
                    stock.Actualizar();
                }
            }
            catch (Exception er) { MessageBox.Show("Erro ao reduzir o stock " + er); }
        }
        /// <summary>
        /// Counts this company's purchase documents with PorPagar above zero, in any state. Returns
        /// 0 on error.
        /// </summary>
        public static int TotalContaPagar()
        {
            int total = 0;
            string sql = "select count(*) as Total from documentos";
            sql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
            sql += " where documentos.codtipodocumento =" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo + " and documentos.codempresa=" + Empresa.Codigo + " and documentos.PorPagar>0";
            try
            {
                DataTable dados = Conexao.Select(sql);
                if (dados.Rows.Count > 0)
                {
                    total = GetNumero(dados.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return total;
        }
        /// <summary>
        /// Returns those same purchase rows, joined with their document type. The result is an
        /// empty table on error.
        /// </summary>
        public static DataTable ContaPagar()
        {
            DataTable dados = new DataTable();
            string sql = "select * from documentos";
            sql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
            sql += " where documentos.codtipodocumento =" + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo + " and documentos.codempresa=" + Empresa.Codigo + " and documentos.PorPagar>0";
            try
            {
                object val = Conexao.Select(sql);
                dados = (DataTable)val;
            }
            catch (Exception) { }
            return dados;
        }
        /// <summary>
        /// Counts closed documents of CREDITO financial types with porpagar above zero. Returns 0
        /// on error.
        /// </summary>
        public static int TotalContaReceber()
        {
            int total = 0;

            string sql = string.Format("select count(*) as Total from documentos join tipodocumento on tipodocumento.codigo=documentos.codtipodocumento where porpagar>0 and documentos.codestado = {0} and tipodocumento.financeiro like 'CREDITO'", EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO));
            try
            {
                DataTable dados = Conexao.Select(sql);
                if (dados.Rows.Count > 0)
                {
                    total = GetNumero(dados.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return total;
        }
        /// <summary>
        /// Returns the rows counted by TotalContaReceber, joined with their type. The count read
        /// from the first cell is not returned.
        /// </summary>
        public static DataTable ContaReceber()
        {
            int total = 0;
            DataTable dados = new DataTable();
            string sql = string.Format("select * from documentos join tipodocumento on tipodocumento.codigo=documentos.codtipodocumento where porpagar>0 and documentos.codestado = {0} and tipodocumento.financeiro like 'CREDITO'", EstadoRentatix.GetIdEstado( EstadoRentatix.Status.FECHADO));
            try
            {
                object val = Conexao.Select(sql);
                dados = (DataTable)val;
                if (dados.Rows.Count > 0)
                {
                    total = GetNumero(dados.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return dados;
        }
    }
}
