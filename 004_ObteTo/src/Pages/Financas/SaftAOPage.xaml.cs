/*
 * Lists a company's closed documents for a chosen date range with their signature hashes, rewrites
 * those hashes as a chain, and exports the range as an SAF-T AO XML file. Either date picker
 * changing reloads the grid through BuscarDadosDocumentos, and both pickers feed the same filtered
 * query. Reassinar walks every document of the working company by time and calls CriarAssinatura
 * for each one. That call hashes the document against the previous hash and saves the result
 * before the next document is read. GerarSaft limits the range to 31 days, asks for a target path,
 * and serializes an AuditFileF built for that range.
 */
using EvsaLin;
using EvsaLin.SaftAO;
using ObteTo.Business;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using Microsoft.Reporting.WinForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using static EvsaLin.SaftAO.AuditFileF;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace ObteTo.Pages.Financas
{
    public partial class SaftAOPage : Page
    {
        /// <summary>
        /// Both pickers start at the current moment, so the initial range is a single instant.
        /// DisplayDateEnd keeps later days out of the calendar.
        /// </summary>
        public SaftAOPage()
        {
            InitializeComponent();
            dtInicio.SelectedDateTime = DateTime.Now;
            dtFim.SelectedDateTime = DateTime.Now;
            dtInicio.DisplayDateEnd = DateTime.Now;
            dtFim.DisplayDateEnd = DateTime.Now;
        }

        /// <summary>
        /// Each change of either date rebuilds the grid from scratch. The query reads both pickers,
        /// so a change to one uses the other's current value.
        /// </summary>
        private void dtInicio_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            BuscarDadosDocumentos();
        }

        private void dtFim_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            BuscarDadosDocumentos();
        }

        /// <summary>
        /// The button only delegates; range checks, prompts and file choice all happen in
        /// GerarSaft.
        /// </summary>
        private void btnGerar_Click(object sender, RoutedEventArgs e)
        {
            GerarSaft();
        }

        private void btnReassinar_Click(object sender, RoutedEventArgs e)
        {
            Reassinar();
        }

        /// <summary>
        /// All failures land in the outer catch and show only the exception message, including a
        /// missing picker value that throws on .Value.
        /// </summary>
        private void Reassinar()
        {
            try
            {
                // The filter keeps closed documents of the current company and module. It drops
                // types marked 'ISENTO' for stock or finance, and the purchase type looked up by
                // description.
                string query = "select documentos.codigo, documentos.numdocumento, documentos.Hora, tipodocumento.descricao as documento, tipodocumento.financeiro, entidades.nome, estado.Descricao as Estado, documentos.total, documentos.Retificado, user.nome as utilizador from documentos ";
                query += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join entidades on entidades.codigo = documentos.codentidade join usuarios on usuarios.codigo = documentos.codusuario  join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario join entidades as user on user.Codigo = funcionarios.CodEntidade  join estado on estado.Codigo = documentos.CodEstado";
                query += " where documentos.codempresa=" + Motor.Empresa.Codigo + " and documentos.codmodulo=" + Motor.Modulo + " and Tipodocumento.stock <> 'ISENTO' AND Tipodocumento.Financeiro <> 'ISENTO' AND estado.Descricao = 'FECHADO'  AND Tipodocumento.codigo <> " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo + " and documentos.data between '" +
                    Motor.GetDataMysql(dtInicio.SelectedDateTime.Value) + "' and '" + Motor.GetDataMysql(dtFim.SelectedDateTime.Value) + "'";
                query += " order by documentos.Hora asc";

                object dados = Motor.Conexao.Select(query);
                DataTable dt = (DataTable)dados;
                // An empty range ends here without a prompt, so nothing is re-signed.
                if (dt.Rows.Count == 0)
                    return;

                if (MessageBox.Show("Deseja realmente Refazer as assinaturas deste documentos?", "Assinatura", System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Every document of the working company is re-signed, since each hash chains
                    // on that company's documents (GetUltimoHash). The filtered query above only
                    // decides whether the prompt is shown.
                    query = "select*from Documentos where codempresa=@p0 order by hora asc";

                    dados = Motor.Conexao.Select(query, Motor.Empresa.Codigo);
                    DataTable x = (DataTable)dados;

                    // Rows come in ascending hora, so when a document is hashed, every earlier one
                    // already carries its new hash.
                    for (int i = 0; i < x.Rows.Count; i++)
                    {
                        // A link that fails stops the chain there, as the later ones would be
                        // built on its old hash.
                        if (!CriarAssinatura(Conversor.GetNumero(x.Rows[i]["Codigo"])))
                        {
                            // Documents before this one keep their new hashes and the rest keep
                            // their old ones, because the loop stops here.
                            MessageBox.Show("Não foi possível refazer a assinatura do documento " + x.Rows[i]["NumDocumento"] + ".", "Assinatura");
                            return;
                        }
                    }

                    // The success message appears only if every row's CriarAssinatura returned
                    // true.
                    MessageBox.Show("As assinaturas foram refeitas com sucesso", "");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Assinatura");

            }
        }


        /// <summary>
        /// Receives the Codigo column value from Reassinar. Returns true only if a hash was made
        /// and GravarHash reported success. Any exception, including a failed load, returns false.
        /// </summary>
        private bool CriarAssinatura(int NumeroDocumento)
        {
            try
            {
                DocumentoRentatix dados = new DocumentoRentatix(NumeroDocumento).Get(1);

                // The previous link is looked up from the document's type, code and time, which
                // ties this hash to the ordering used by the caller.
                string UltimoHash = DocumentoRentatix.GetUltimoHash(dados.TipoDocumento.Codigo, dados.Codigo, dados.Hora);
                // The hash combines the formatted date, the formatted time, the document number,
                // the total and the previous hash. Changing any of these, or their format, changes
                // this hash and every later one built on it.
                dados.Hash = InvoiceF.CriarHash(Conversor.FormatoData(dados.Data), SaftMotor.FormatData(dados.Hora), dados.NumDocumento, dados.Total, UltimoHash);
                // The new hash is written back at once, so a later document in the same loop can
                // read it. A signature that could not be made (null) counts as a failure.
                return dados.Hash != null && DocumentoRentatix.GravarHash(dados.Codigo, dados.Hash);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// A single dialog lives as long as the page. Its filter, title and suggested name are set
        /// again on each export.
        /// </summary>
        private SaveFileDialog saveFileDialog1 = new SaveFileDialog();

        /// <summary>
        /// Exceptions are swallowed. Columns are cleared first, so a failing query leaves the grid
        /// with no columns and no message.
        /// </summary>
        private void BuscarDadosDocumentos()
        {

            try
            {
                GradeDocumentos.Columns.Clear();
                // The aliases Documento and DataFecho and the Hash and total columns are the names
                // the bindings below use. Renaming them in SQL leaves those cells blank.
                string query = "select documentos.codigo, documentos.numdocumento as Documento, documentos.Hora as DataFecho, tipodocumento.descricao as documento, tipodocumento.financeiro, entidades.nome, estado.Descricao as Estado, documentos.total, documentos.Retificado, user.nome as utilizador, \r\n" +
                              "                  documentos.Hash  from documentos";
                query += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join entidades on entidades.codigo = documentos.codentidade join usuarios on usuarios.codigo = documentos.codusuario  join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario join entidades as user on user.Codigo = funcionarios.CodEntidade  join estado on estado.Codigo = documentos.CodEstado";
                query += " where documentos.codempresa=" + Motor.Empresa.Codigo + " and documentos.codmodulo=" + Motor.Modulo + " and Tipodocumento.stock <> 'ISENTO' AND Tipodocumento.Financeiro <> 'ISENTO' AND estado.Descricao = 'FECHADO'  AND Tipodocumento.codigo <> " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo + " and documentos.data between '" +
                                       Motor.GetDataMysql(dtInicio.SelectedDateTime.Value) + "' and '" + Motor.GetDataMysql(dtFim.SelectedDateTime.Value) + "'";
                query += " order by documentos.Hora asc";

                // A range with no matches gives an empty table, so the grid shows only headers.
                DataTable dt = Motor.Conexao.Select(query);

                GradeDocumentos.ItemsSource = dt.DefaultView;
                // Clearing again after the source is set leaves just the four columns added below.
                GradeDocumentos.Columns.Clear();
                DataGridTextColumn colDOCUMENTO = new DataGridTextColumn()
                {
                    Binding = new System.Windows.Data.Binding("Documento"),
                    Header = "NÚMERO",
                    Width = new DataGridLength(15, DataGridLengthUnitType.Star)
                };
                // Star widths 15, 40, 20 and 25 add up to 100, so this column gets 15% of the grid
                // width and the hash column gets 40%.
                GradeDocumentos.Columns.Add(colDOCUMENTO);


                DataGridTextColumn colHASH = new DataGridTextColumn()
                {
                    Binding = new System.Windows.Data.Binding("Hash"),
                    Header = "ASSINATURA",
                    Width = new DataGridLength(40, DataGridLengthUnitType.Star)

                };
                GradeDocumentos.Columns.Add(colHASH);

                DataGridTextColumn colDAta = new DataGridTextColumn()
                {
                    Binding = new System.Windows.Data.Binding("DataFecho") { StringFormat = "dd/MM/yyyy HH:mm:ss" },
                    Header = "EMISSÃO",
                    Width = new DataGridLength(20, DataGridLengthUnitType.Star)
                };
                GradeDocumentos.Columns.Add(colDAta);

                DataGridTextColumn colSubTotal = new DataGridTextColumn()
                {
                    Binding = new System.Windows.Data.Binding("total") { StringFormat = "N2" },
                    Header = "TOTAL",
                    Width = new DataGridLength(25, DataGridLengthUnitType.Star)
                };
                GradeDocumentos.Columns.Add(colSubTotal);
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Any failure, from the range check through serialization, is caught, Motor.Carregando is
        /// set to false, and the full exception is shown.
        /// </summary>
        private void GerarSaft()
        {
            try
            {
                // The limit is on the exact time span, so start 10:00 and end 10:00 thirty-one
                // days later passes, while one second more is rejected. An end before the start
                // gives a negative span and also passes.
                if (dtFim.SelectedDateTime.Value - dtInicio.SelectedDateTime.Value > TimeSpan.FromDays(31))
                {
                    MessageBox.Show("O intervalo deve ser de no máximo um mês.", "Exportar SAFT-AO");
                    return;
                }


                // Only an explicit No stops here. Yes continues to the file choice.
                if (MessageBox.Show("Deseja realmente gerar o ficheiro saft correspondente a este periodo?", "Exportar SAFT-AO", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                    return;

                string fileName = "";

                saveFileDialog1.DefaultExt = ".xml";
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.Filter = "XML Ficheiros|*.xml";
                saveFileDialog1.Title = "Guadar como";
                // The suggested name joins the company NIF, the start month's name in upper case
                // (spelled in the current culture), and the end date's year.
                saveFileDialog1.FileName = "SAFT-AO_" + Rentatix.Cache.CacheEmpresa.Nif + "_" + Convert.ToDateTime(dtInicio.SelectedDateTime.Value).ToString("MMMM").ToUpper() + "_" + Convert.ToDateTime(dtFim.SelectedDateTime.Value).ToString("yyyy") + ".xml";
                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = saveFileDialog1.FileName;
                }
                else
                {
                    // Cancelling the dialog ends the export with no file written and no message.
                    return;
                }


                try
                {
                    Motor.EntradasNulas();
                    // The audit file gets both picker values converted by Conversor.GetDateTime
                    // and is written to the chosen path. No success message follows.
                    AuditFileF ficheiro = new AuditFileF(Conversor.GetDateTime(dtInicio.SelectedDateTime.Value), Conversor.GetDateTime(dtFim.SelectedDateTime.Value));
                    SaftMotor.ObjectParaXML(ficheiro, fileName);
                }
                catch (Exception ex)
                {
                    Motor.Carregando = false;
                    // Concatenating the exception uses its ToString, so the box shows the type,
                    // message and stack trace.
                    MessageBox.Show("Erro ao gerar " + ex);
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers failures before the export itself, such as a missing
                // picker value or an error while preparing the dialog.
                Motor.Carregando = false;
                MessageBox.Show("Erro ao gerar o ficheiro " + ex);
            }
        }
    }
}
