/*
 * Builds the audit file for one period out of a header, the master files and the source documents,
 * which are the three members the DataContract serializer writes. The header and master files are
 * always attempted. SourceDocumentsF is created only when at least one of three queries finds a
 * relevant document. Any exception is shown in a message box instead of leaving the constructor,
 * so a caller can receive an object whose later members are still null.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Esta classe modela o ficheiro de auditoria
    /// </summary>
    [DataContract]
    public class AuditFileF
    {
        /// <summary>
        /// O cabeçalho
        /// </summary>
        [DataMember]
        public Header Header = null;

        /// <summary>
        /// A master do ficheiro
        /// </summary>
        [DataMember]
        public MasterFilesF MasterFiles = null;

        /// <summary>
        /// Documento original de faturaçao
        /// </summary>
        [DataMember]
        public SourceDocumentsF SourceDocumentsF = null;

        /// <summary>
        /// Construtor com o período do ficheiro
        /// </summary>
        public AuditFileF(DateTime inicio, DateTime fim)
        {
            try
            {
                // Header is built before MasterFilesF. If either one throws, every member after it
                // stays null and the error goes straight to the message box.
                Header = new Header(inicio, fim);

                MasterFiles = new MasterFilesF(inicio, fim);

                #region Gerar Documentos caso Estes existirem
                // The inner catch passes query errors on to the outer handler, which shows them to
                // the user; SourceDocumentsF then stays null.
                try
                {
                    // Financial documents of the working company, closed or cancelled, excluding purchases and debit
                    // notes, ordered by time.
                    string sql = "select documentos.codigo, documentos.numdocumento, documentos.hash, Documentos.Hora, tipodocumento.descricao, documentos.data,";

                    sql += "  documentos.codusuario, documentos.codentidade, documentos.total, estado.Descricao as Estado, tipodocumento.financeiro from documentos";

                    sql += "  join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento " +
                           " join estado on estado.Codigo = documentos.CodEstado where Tipodocumento.stock <> 'ISENTO' AND Tipodocumento.Financeiro <> 'ISENTO' AND " +
                           " (estado.Descricao = 'FECHADO' or estado.Descricao = 'ANULADO') " +
                           " AND Tipodocumento.codigo <> " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo.ToString() +
                           " AND Tipodocumento.codigo <> " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_DEBITO).Codigo.ToString();

                    // Binds the working company's code as @p0 through the extra argument to
                    // Select, and keeps only documents dated between the two bounds, both
                    // included.
                    sql += " and documentos.codempresa = @p0 and documentos.data between '" + Motor.GetDataMysql(inicio) +
                           "' and '" + Motor.GetDataMysql(fim) + "'";

                    sql += " order by Hora asc";

                    object Resultado = Motor.Conexao.Select(sql, Motor.Empresa.Codigo);
                    DataTable DadosFinanceiros = (DataTable)Resultado;



                    //Os documentos sem relevancia financeira
                    sql = "select documentos.codigo, documentos.numdocumento, documentos.hash, Documentos.Hora, tipodocumento.descricao, documentos.data,";

                    sql += "  documentos.codusuario, documentos.codentidade, documentos.total, estado.Descricao as Estado, tipodocumento.financeiro from documentos";

                    // The second query takes closed documents whose type is exempt for both stock
                    // and finance, other than inventory, delivery notes and salary.
                    sql += "  join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join estado on estado.Codigo = documentos.CodEstado " +
                           "where Tipodocumento.stock = 'ISENTO' AND Tipodocumento.Financeiro = 'ISENTO' and Tipodocumento.codigo <> " +
                           TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.INVENTARIO).Codigo.ToString() + " and Tipodocumento.codigo <> " +
                           TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.GUIA_DE_REMESSA).Codigo.ToString() + " and Tipodocumento.codigo <> " +
                           TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.Salario).Codigo.ToString() +
                           " AND estado.Descricao = 'FECHADO'";

                    sql += " and documentos.codempresa = @p0 and documentos.data between '" + Motor.GetDataMysql(inicio) +
                           "' and '" + Motor.GetDataMysql(fim) + "'";

                    sql += " order by Hora asc";

                    Resultado = Motor.Conexao.Select(sql, Motor.Empresa.Codigo);
                    DataTable DadosNaoFinanceiros = (DataTable)Resultado;

                    // The third query takes closed receipts and adds up their payment values per
                    // document, payment method, date, hour and description, so one receipt paid in
                    // two ways yields two rows.
                    sql = "select documentos.numdocumento, pagamentos.codformapagamento, estado.Descricao as Estado, documentos.codEntidade, pagamentos.data, pagamentos.hora, tipodocumento.Financeiro, Pagamentos.descricao," +
                         "Pagamentos.CodDocumento, sum(Pagamentos.Valor) as Valor, Pagamentos.codFormaPagamento from pagamentos";

                    sql += " join documentos on documentos.codigo = pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.CodtipoDocumento " +
                           " join estado on estado.Codigo = documentos.CodEstado";

                    sql += " where estado.Descricao  like 'FECHADO' and documentos.codempresa = @p0 and documentos.codTipoDocumento=" +
                           TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.RECIBO).Codigo.ToString() + " and documentos.data between '" +
                          Motor.GetDataMysql(inicio) + "' and '" + Motor.GetDataMysql(fim) + "'";

                    // Groups by the Estado alias as well, and sorts by payment hour rather than by
                    // document hour.
                    sql += " group by pagamentos.coddocumento, pagamentos.descricao, Pagamentos.codFormaPagamento, pagamentos.data, documentos.numdocumento, Estado, " +
                           " pagamentos.hora, tipodocumento.Financeiro, documentos.codEntidade ";
                    sql += " order by pagamentos.hora asc";

                    Resultado = Motor.Conexao.Select(sql, Motor.Empresa.Codigo);
                    DataTable DadosTipoRecibo = (DataTable)Resultado;



                    // Only the row counts are used here, and SourceDocumentsF receives just the
                    // dates. Counts of 0, 0 and 2 give 2, which builds it, while 0, 0 and 0 leave
                    // it null.
                    if ((DadosFinanceiros.Rows.Count + DadosNaoFinanceiros.Rows.Count + DadosTipoRecibo.Rows.Count) > 0)
                    {
                        SourceDocumentsF = new SourceDocumentsF(inicio, fim);
                    }
                }
                catch
                {
                    throw;
                }
                #endregion
            }
            catch (Exception Erro)
            {
                // Catches every exception, including ones from the inner block, so the constructor
                // always returns and the user only sees the message text.
                MessageBox.Show($"Erro ao construir o ficheiro \n {Erro}");
            }
        }
    }
}
