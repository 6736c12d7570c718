/*
 * Shows the logged-in user's sales shift in a dialog with three grids: a shift-state grid, a
 * balance grid that nets payments per payment method, and a shared grid that lists the shift's
 * documents, payments or products sold. The constructor and the open/close button both start by
 * deleting payments with no Descricao on the open shift. They then fill the grids with
 * LoadDocumentos, LoadInformacoes and LoadValores, in that order, because LoadInformacoes sets
 * Saldoinicial and LoadValores reads it. The open/close button decides what to do from its own
 * label text and hands off to frmAbrirturno or frmFecharturno. The documents, payments and
 * products buttons each replace the columns and rows of GradeDocumentos.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Inicio;
using ObteTo.Report;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Lógica interna para frmMeuturnoDialog.xaml
    /// </summary>
    public partial class frmMeuturnoDialog
    {
        /// <summary>
        /// Opening balance of the shown shift. LoadInformacoes writes it, from the open shift or
        /// from the user's latest turnovendedor row, and LoadValores adds it into VALOR INICIAL and
        /// SALDO. When neither source gives a value it keeps its previous value, which is 0 at
        /// first.
        /// </summary>
        public double Saldoinicial { get; private set; }
        /// <summary>
        /// Shift code that the document, payment and product queries filter on, as does the
        /// open-shift branch of LoadValores. It is also passed to TurnoVendedorRentatix and is set
        /// once, in the constructor.
        /// </summary>
        private int CodTurno = 0;
        public frmMeuturnoDialog(int CodTurno)
        {
            InitializeComponent();

            // Turns MySQL safe-update mode off for one statement, then deletes payments with a
            // null Descricao on the currently open shift and turns the mode back on. The shift is
            // Motor.CodigoTurnoAberto, passed as @p0, not the constructor argument. This runs
            // before any grid reads payment totals.
            Motor.Conexao.Select(@"set SQL_SAFE_UPDATES = 0;
                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;
                                            set SQL_SAFE_UPDATES = 1;
                                        ", Motor.CodigoTurnoAberto);
            Motor.CarregarTurno();

            this.CodTurno = CodTurno;
            // This label is provisional. LoadInformacoes overwrites it from the shift it finds,
            // and the click handler compares this exact text to choose between closing and
            // opening.
            if (CodTurno == 0)
            {
                btnEstadoTurno.Content = "FECHAR TURNO";
            }
            else
            {
                btnEstadoTurno.Content = "ABRIR TURNO";
            }
            // LoadInformacoes must run before LoadValores because it sets Saldoinicial, which
            // feeds the VALOR INICIAL and SALDO rows.
            LoadDocumentos();
            LoadInformacoes();
            LoadValores(); 
            // Without the TURNO/VISUALIZAR permission, both summary grids are hidden after they
            // have been filled. GradeDocumentos stays visible.
            if (!AcessoRentatix.TemAcesso("TURNO", "VISUALIZAR"))
            {
                gradeTurno.Visibility = Visibility.Hidden;
                gradeTurnoDados.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Builds the balance grid as one form/total table. Rows come in this order: VALOR INICIAL,
        /// the stored closing figures when no shift is open, one net row per payment method, and
        /// SALDO last. Any exception is swallowed, so gradeTurnoDados keeps whatever it was bound
        /// to before.
        /// </summary>
        private void LoadValores()
        {
            try
            {
                // tb starts with the opening-balance row, and every later table is appended to it
                // in display order.
                var tb = new DataTable();
                tb.Columns.Add("form", typeof(string));
                tb.Columns.Add("total", typeof(double));
                tb.Rows.Add("VALOR INICIAL", this.Saldoinicial);


                var result = new DataTable();

                // Computes the net per payment method for the CodTurno field as credits minus
                // debits. Exempt documents and the five listed document types are skipped, and
                // grouping gives one row per method. For example, a method with 500 in credit
                // documents and 50 in debit documents yields total 450.
                string sql = string.Format(@" SELECT formapagamento.Descricao as form , (sum(if(tipodocumento.Financeiro='CREDITO',Valor,0))-sum(if(tipodocumento.Financeiro='DEBITO',Valor,0))) as total  FROM pagamentos
                                 inner join formapagamento on formapagamento.Codigo=pagamentos.CodFormaPagamento
                                 inner join documentos on documentos.Codigo=pagamentos.CodDocumento
                                inner join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento
                                where documentos.CodTurno={0} 
                                and tipodocumento.Descricao!='{1}' 
                                and tipodocumento.Descricao!='{2}' 
                                and tipodocumento.Descricao!='{3}' 
                                and tipodocumento.Descricao!='{4}'
                                and tipodocumento.Descricao!='{5}' 
                                and tipodocumento.Financeiro!='ISENTO'
                                 group by formapagamento.Codigo
                                 order by documentos.Codigo desc ", CodTurno, TipoDocumentos.COMPRA, TipoDocumentos.NOTA_DE_CREDITO, TipoDocumentos.NOTA_DE_PAGAMENTO, TipoDocumentos.FACTURA, TipoDocumentos.TRANSFERENCIADEVALOR);

                result = Motor.Conexao.Select(sql);


                // Every method's net total counts towards SALDO, negative ones included. For
                // example, methods at 500, -50 and 200 with an opening balance of 100 give
                // 500 - 50 + 200 + 100 = 750.
                var total = Conversor.GetDouble(result.Compute("sum(total)", ""));
                total = total + Saldoinicial;

                // With no shift open, the figures come from the user's most recent turnovendedor
                // row instead. total is rebuilt from zero against that row's shift, so the sum
                // just computed for CodTurno is discarded.
                if (Motor.CodigoTurnoAberto <= 0)
                {
                    total = 0;
                    var data1 = new DataTable();

                    // Fetches the user's latest shift row, meaning the highest Codigo.
                    sql = "SELECT * FROM turnovendedor \r\n                                        where CodUsuario =" + Motor.Utilizador.Codigo + "\r\n                                        order by Codigo desc limit 1";

                    data1 = Motor.Conexao.Select(sql);

                    var tb_outros_dados = new DataTable();
                    tb_outros_dados.Columns.Add("form", typeof(string));
                    tb_outros_dados.Columns.Add("total", typeof(double));
                    // Appends the four closing figures stored on that row (informed amount, bank
                    // balance, excess and shortfall) right after VALOR INICIAL. If there is no
                    // row, none are added.
                    if (data1.Rows.Count > 0)
                    {
                        tb_outros_dados.Rows.Add("VALOR INFORMADO", Conversor.GetDouble(data1.Rows[0]["Informado"]));
                        tb_outros_dados.Rows.Add("SALDO BANCO", Conversor.GetDouble(data1.Rows[0]["ValorFinalBank"]));
                        tb_outros_dados.Rows.Add("EXCESSO", Conversor.GetDouble(data1.Rows[0]["Excesso"]));
                        tb_outros_dados.Rows.Add("QUEBRA", Conversor.GetDouble(data1.Rows[0]["Quebra"]));

                        // tb has no primary key, so CopyToDataTable appends these rows rather than
                        // merging them into existing ones.
                        tb_outros_dados.AsEnumerable().CopyToDataTable(tb, LoadOption.OverwriteChanges);
                    }

                    // Same per-method net query, but filtered on the latest shift's Codigo instead
                    // of this.CodTurno.
                    sql = string.Format(@" SELECT formapagamento.Descricao as form , (sum(if(tipodocumento.Financeiro='CREDITO',Valor,0))-sum(if(tipodocumento.Financeiro='DEBITO',Valor,0))) as total  FROM pagamentos
                                 inner join formapagamento on formapagamento.Codigo=pagamentos.CodFormaPagamento
                                 inner join documentos on documentos.Codigo=pagamentos.CodDocumento
                                inner join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento
                                where documentos.CodTurno={0} 
                                and tipodocumento.Descricao!='{1}' 
                                and tipodocumento.Descricao!='{2}' 
                                and tipodocumento.Descricao!='{3}' 
                                and tipodocumento.Descricao!='{4}'
                                and tipodocumento.Descricao!='{5}' 
                                and tipodocumento.Financeiro!='ISENTO'
                                 group by formapagamento.Codigo
                                 order by documentos.Codigo desc ", data1.Rows[0]["Codigo"], TipoDocumentos.COMPRA, TipoDocumentos.NOTA_DE_CREDITO, TipoDocumentos.NOTA_DE_PAGAMENTO, TipoDocumentos.FACTURA, TipoDocumentos.TRANSFERENCIADEVALOR);

                    result = Motor.Conexao.Select(sql);

                    // Example: methods netting 300 and -20 with Saldoinicial 100 give 0 + 280,
                    // plus 100 on the next line, so SALDO is 380.
                    total = total + Conversor.GetDouble(result.Compute("sum(total)", ""));


                    total = total + Saldoinicial;

                }


                // Appends whichever per-method result is current: the CodTurno rows when a shift
                // is open, or the latest shift's rows otherwise.
                result.AsEnumerable().CopyToDataTable(tb, LoadOption.OverwriteChanges);

                var tb0 = new DataTable();
                tb0.Columns.Add("form", typeof(string));
                tb0.Columns.Add("total", typeof(double));
                // SALDO is added last so it sits under the rows it sums. The closing-figure rows
                // such as VALOR INFORMADO are shown but never added into it.
                tb0.Rows.Add("SALDO", total);

                tb0.AsEnumerable().CopyToDataTable(tb, LoadOption.OverwriteChanges);




                gradeTurnoDados.ItemsSource = tb.DefaultView;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills gradeTurno with label/value pairs and sets Saldoinicial and the button label to
        /// match the state it finds. An open shift comes from TurnoVendedorRentatix for
        /// this.CodTurno. Otherwise the user's latest turnovendedor row supplies its stored state,
        /// number and closing time. Errors are swallowed.
        /// </summary>
        private void LoadInformacoes()
        {
            try
            {
                var tb_info = new TurnoVendedorRentatix(this.CodTurno).Get(1);
                var data1 = new DataTable();

                data1.Columns.Add("DADOS", typeof(string));
                data1.Columns.Add("VALUE", typeof(string));

                // A positive Codigo from Get(1) is shown as an open shift: ESTADO is ABERTO, the
                // shift number is suffixed with º, the opening time is listed, and the button
                // offers to close it.
                if (tb_info.Codigo > 0)
                {
                    data1.Clear();
                    btnEstadoTurno.Content = "FECHAR TURNO";
                    data1.Rows.Add("ESTADO:", "ABERTO");
                    data1.Rows.Add("TURNO:", tb_info.Codigo + "º");
                    data1.Rows.Add("ABERTURA:", tb_info.Abertura.ToString());
                    this.Saldoinicial = tb_info.ValorInicial;

                }
                else
                {
                    data1.Clear();
                    btnEstadoTurno.Content = "ABRIR TURNO";
                    // Same latest-row lookup as LoadValores. Fecho is aliased to DataFecho for the
                    // FECHADO row.
                    string sql = "SELECT Codigo, Fecho as DataFecho,ValorInicial, Estado FROM turnovendedor \r\n                                        where CodUsuario =" + Motor.UtilizadorCodigo + "\r\n                                        order by Codigo desc limit 1";

                    var result = Motor.Conexao.Select(sql);

                    // If the user has no shift rows, the grid stays empty and Saldoinicial keeps
                    // its previous value.
                    if (result.Rows.Count > 0)
                    {
                        data1.Rows.Add("ESTADO:", Conversor.GetString(result.Rows[0]["Estado"]));
                        data1.Rows.Add("TURNO:", result.Rows[0]["Codigo"] + "º");
                        // The closing time is shown as day/month/year with a 24-hour clock and
                        // seconds.
                        data1.Rows.Add("FECHADO:", Conversor.GetDateTime(result.Rows[0]["DataFecho"]).ToString("dd/MM/yyyy HH:mm:ss"));

                        this.Saldoinicial = Conversor.GetDouble(result.Rows[0]["ValorInicial"]);
                    }
                }

                gradeTurno.ItemsSource = data1.DefaultView;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lists the shift's closed documents with a positive total, leaving out exempt documents
        /// and NOTA_DE_PAGAMENTO. It then rebuilds the GradeDocumentos columns for them.
        /// </summary>
        private void LoadDocumentos()
        {
            try
            {

                // The left join to pagamentos can repeat a document once per payment, and grouping
                // by documentos.Codigo folds these back into one row each. DESCRICAOG joins type
                // and number, so a type X document numbered 12 reads "X (12)".
                string sql = string.Format(@"SELECT documentos.Codigo as IdDocumento,tipodocumento.Descricao,entidades.Nome,tipodocumento.Financeiro as Financa,documentos.Total,
                 documentos.NumDocumento as Ndoc,documentos.Data as DataAbertura,concat( tipodocumento.Descricao,' (',documentos.NumDocumento,')')as DESCRICAOG  FROM documentos
                 inner join  tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                 left join pagamentos on pagamentos.CodDocumento = documentos.Codigo
                 inner join entidades on entidades.Codigo=documentos.CodEntidade
                 where tipodocumento.Financeiro!='ISENTO'
                 and documentos.CodTurno={0}
                 and documentos.CodEstado={1}
                 and tipodocumento.Descricao!='{2}'
                 and documentos.Total>0.00
                 group by documentos.Codigo order by tipodocumento.Descricao
                    ", CodTurno, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), TipoDocumentos.NOTA_DE_PAGAMENTO);

                var result = Motor.Conexao.Select(sql);
                GradeDocumentos.ItemsSource = result.DefaultView;

                // Columns are cleared and recreated because LoadPagamentos and LoadProdutos put
                // their own columns on this same grid. N2 shows Total with two decimals and group
                // separators.
                GradeDocumentos.Columns.Clear();
                var ColumnDesc = new DataGridTextColumn();
                ColumnDesc.Header = "Descricao";
                ColumnDesc.Binding = new Binding("DESCRICAOG");
                ColumnDesc.Width = DataGridLength.SizeToCells;
                GradeDocumentos.Columns.Add(ColumnDesc);

                var ColumnData = new DataGridTextColumn();
                ColumnData.Header = "Financa";
                ColumnData.Binding = new Binding("Financa");
                ColumnData.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(ColumnData);

                var ColumnTotal = new DataGridTextColumn();
                ColumnTotal.Header = "Total";
                ColumnTotal.Binding = new Binding("Total");
                ColumnTotal.Width = DataGridLength.Auto;
                ColumnTotal.Binding.StringFormat = "N2";
                GradeDocumentos.Columns.Add(ColumnTotal);

                var ColumnNome = new DataGridTextColumn();
                ColumnNome.Header = "Nome";
                ColumnNome.Binding = new Binding("Nome");
                ColumnNome.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(ColumnNome);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes or opens the shift depending on the button text, then reloads the three views.
        /// The finally block resyncs the label with Motor.CodigoTurnoAberto on every exit,
        /// including a cancelled dialog and a swallowed exception.
        /// </summary>
        private void btnEstadoTurno_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                try
                {
                    // Repeats the constructor's cleanup of payments without Descricao on the open
                    // shift before the state changes.
                    Motor.Conexao.Select(@"set SQL_SAFE_UPDATES = 0;
                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;
                                            set SQL_SAFE_UPDATES = 1;
                                        ", Motor.CodigoTurnoAberto);

                    if (btnEstadoTurno.Content.ToString() == "FECHAR TURNO")
                    {
                        // Captured before the close dialog, so the summary report uses the shift
                        // code that was open when the button was pressed.
                        int _code = Motor.CodigoTurnoAberto;

                        var dialo = new frmFecharturno(Motor.CodigoTurnoAberto);
                        // After a confirmed close, this shows a backup dialog owned by this window
                        // and offers the shift summary report. It then empties the documents grid
                        // before the reload.
                        if (dialo.ShowDialog() == true)
                        {
                            new frmFazerBackup(null) { Owner = this }.ShowDialog();

                            if (System.Windows.MessageBox.Show("Deseja emitir o relatorio de resumo do turno?", "Fechar turno", MessageBoxButton.YesNo,
                                MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                var frmdialog = new frmRelatorioView(DocumentoIdPrint.ResumoTurno, _code.ToString());
                                frmdialog.ShowDialog();
                            }

                            GradeDocumentos.ItemsSource = null;
                            GradeDocumentos.Columns.Clear();
                        }
                        else
                        {
                            // Returning skips the reload, but the finally block still sets the
                            // label.
                            return;
                        }
                    }
                    else
                    {
                        var dialo = new frmAbrirturno();
                        if (dialo.ShowDialog() == true)
                        {
                            // After a confirmed open, the label flips to offer closing. The
                            // finally block sets it again from Motor.CodigoTurnoAberto.
                            btnEstadoTurno.Content = "FECHAR TURNO";
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Same order as the constructor: LoadInformacoes comes before LoadValores so
                    // Saldoinicial is current.
                    LoadDocumentos();
                    LoadInformacoes();
                    LoadValores();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // A nonzero CodigoTurnoAberto means a shift is open, so the next click should
                // offer to close it.
                if (Motor.CodigoTurnoAberto != 0)
                {
                    btnEstadoTurno.Content = "FECHAR TURNO";
                }
                else
                {
                    btnEstadoTurno.Content = "ABRIR TURNO";
                }
            }
        }

        private void btnDocumentos_Click(object sender, RoutedEventArgs e)
        {
            LoadDocumentos();
        }

        private void btnPagamentos_Click(object sender, RoutedEventArgs e)
        {
            LoadPagamentos();
        }

        /// <summary>
        /// Lists payments on the shift's closed documents with their method and the document's
        /// financial type. The exclusion list differs from LoadValores: payments on
        /// NOTA_DE_PAGAMENTO documents appear here. Errors are swallowed.
        /// </summary>
        private void LoadPagamentos()
        {
            try
            {
                string sql = string.Format(@"SELECT documentos.Codigo,pagamentos.Codigo as Idpagamento,tipodocumento.Financeiro as Tipo,
                             pagamentos.Valor,estado.Descricao as Estado,pagamentos.Data as Datapagamento,pagamentos.Descricao,formapagamento.Descricao as forma  FROM pagamentos
                             inner join formapagamento on formapagamento.Codigo=pagamentos.CodFormaPagamento
                             inner join documentos on documentos.Codigo=pagamentos.CodDocumento
                             inner join estado on estado.Codigo=documentos.CodEstado
                             inner join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento
                             where documentos.CodTurno={0} 
                             and documentos.codestado = {1}
                             and tipodocumento.Descricao!='{2}' 
                             and tipodocumento.Descricao!='{3}'  
                             and tipodocumento.Descricao!='{4}'
                             and tipodocumento.Descricao!='{5}' 
                             and tipodocumento.Financeiro!='ISENTO'
                             order by documentos.Codigo desc ", CodTurno, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO),
                                 TipoDocumentos.COMPRA, TipoDocumentos.NOTA_DE_CREDITO, TipoDocumentos.FACTURA,
                                 TipoDocumentos.TRANSFERENCIADEVALOR);

                var result = Motor.Conexao.Select(sql);
                // Columns are replaced before ItemsSource is set, so rows bind to Descricao, Tipo,
                // Valor and forma rather than to the previous view's columns.
                GradeDocumentos.Columns.Clear();
                var ColumnDesc = new DataGridTextColumn();
                ColumnDesc.Header = "Descricao";
                ColumnDesc.Binding = new Binding("Descricao");
                ColumnDesc.Width = DataGridLength.SizeToCells;
                GradeDocumentos.Columns.Add(ColumnDesc);

                var ColumnData = new DataGridTextColumn();
                ColumnData.Header = "Tipo";
                ColumnData.Binding = new Binding("Tipo");
                ColumnData.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(ColumnData);

                var ColumnTotal = new DataGridTextColumn();
                ColumnTotal.Header = "Valor";
                ColumnTotal.Binding = new Binding("Valor");
                ColumnTotal.Width = DataGridLength.Auto;
                ColumnTotal.Binding.StringFormat = "N2";
                GradeDocumentos.Columns.Add(ColumnTotal);

                var ColumnForma = new DataGridTextColumn();
                ColumnForma.Header = "forma";
                ColumnForma.Binding = new Binding("forma");
                ColumnForma.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(ColumnForma);

                GradeDocumentos.ItemsSource = result.DefaultView;
            }
            catch
            {
            }
        }

        private void btnProdutos_Click(object sender, RoutedEventArgs e)
        {
            LoadProdutos();
        }

        /// <summary>
        /// Totals products sold per product and warehouse on the shift's closed documents whose
        /// type is a financial credit and a stock debit. Rows are sorted by quantity, highest
        /// first.
        /// </summary>
        private void LoadProdutos()
        {
            try
            {
                // The subquery keeps only the lowest CodStockEntrada for each stocksaida, so each
                // output line joins a single entry, and so a single warehouse, and is counted
                // once. TOTAL sums quantity times price per line. For example, 2 at 50 plus 3 at
                // 40 gives QUANTIDADE 5 and TOTAL 220.
                string sql = string.Format(@"
                            SELECT stocksaida.Descricao,armazem.Descricao as ARMAZEM, sum(stocksaida.Qtdade) as QUANTIDADE, 
                            sum(stocksaida.Qtdade*stocksaida.Preco) AS TOTAL,stocksaida.Preco as PRECO  FROM stocksaida
                            inner join documentos on documentos.Codigo = stocksaida.CodDocumento
                            join (select CodStockSaida, min(CodStockEntrada) as CodStockEntrada from stocksaidaentrada group by CodStockSaida) stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                            join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada 
                            join stock on stock.Codigo = stockentrada.CodStock
                            inner join armazem on armazem.Codigo= stock.CodArmazem
                            inner join tipodocumento on documentos.CodTipoDocumento=tipodocumento.Codigo
                            where documentos.CodTurno={0} 
                            and tipodocumento.Financeiro='CRÉDITO'
                            and tipodocumento.stock='DÉBITO'
                            and documentos.CodEstado={1}
                            group by stock.CodProduto,stock.CodArmazem
                            order by sum(stocksaida.qtdade) DESC
                                        ", CodTurno, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO));

                var result = Motor.Conexao.Select(sql);
                // Replaces the grid's columns with the product layout, with PRECO and TOTAL shown
                // to two decimals.
                GradeDocumentos.Columns.Clear();
                var ColumnDesc = new DataGridTextColumn();
                ColumnDesc.Header = "Descricao";
                ColumnDesc.Binding = new Binding("Descricao");
                ColumnDesc.Width = DataGridLength.SizeToCells;
                GradeDocumentos.Columns.Add(ColumnDesc);

                var ColumnData = new DataGridTextColumn();
                ColumnData.Header = "ARMAZEM";
                ColumnData.Binding = new Binding("ARMAZEM");
                ColumnData.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(ColumnData);

                var ColumnPreco = new DataGridTextColumn();
                ColumnPreco.Header = "PRECO";
                ColumnPreco.Binding = new Binding("PRECO");
                ColumnPreco.Width = DataGridLength.Auto;
                ColumnPreco.Binding.StringFormat = "N2";
                GradeDocumentos.Columns.Add(ColumnPreco);

                var ColumnTotal = new DataGridTextColumn();
                ColumnTotal.Header = "QUANTIDADE";
                ColumnTotal.Binding = new Binding("QUANTIDADE");
                ColumnTotal.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(ColumnTotal);

                var ColumnTT = new DataGridTextColumn();
                ColumnTT.Header = "TOTAL";
                ColumnTT.Binding = new Binding("TOTAL");
                ColumnTT.Width = DataGridLength.Auto;
                ColumnTT.Binding.StringFormat = "N2";
                GradeDocumentos.Columns.Add(ColumnTT);

                GradeDocumentos.ItemsSource = result.DefaultView;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Setting DialogResult to true makes the caller's ShowDialog return true, and Close then
        /// ends the window.
        /// </summary>
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = true;
                this.Close();
            }
            catch
            {
            }
        }

    }
}
