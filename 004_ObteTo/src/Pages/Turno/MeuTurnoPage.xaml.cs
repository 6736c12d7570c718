/*
 * Shows one seller's shift (turno) on a WPF page. The page has a state grid, a grid of net money
 * per payment method framed by an opening value and a balance, and one shared grid that can list
 * the shift's documents, payments or sold products. The constructor and the open/close button both
 * first delete the shift's payments that have no description, then reload the grids.
 * LoadInformacoes must run before LoadValores, because it sets Saldoinicial, which LoadValores
 * reads. The button picks its action from its own caption, which LoadInformacoes and the button's
 * finally block keep matched to whether a shift is open.
 */
using ObteTo.Business;
using static ObteTo.Business.Motor;
using static ObteTo.Definicoes.Constante;
using ObteTo.Inicio;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using WPFModernVerticalMenu;
using EvsaLin;

namespace ObteTo.Pages.Turno
{
    /// <summary>
    /// Interação lógica para MeuTurnoPage.xam
    /// </summary>
    public partial class MeuTurnoPage : Page

    {
        /// <summary>
        /// Opening value of the shown shift, assigned only by LoadInformacoes and read by
        /// LoadValores for the VALOR INICIAL and SALDO rows; it stays 0 until a shift row is found.
        /// </summary>
        public double Saldoinicial { get; private set; }
  
        public MeuTurnoPage()
        {

            this.InitializeComponent();

            // Runs a delete through Select, passing the open shift code as @p0; MySQL safe-updates
            // mode is turned off just for this statement and back on after, since that mode
            // rejects a delete whose WHERE does not use a key column.
            Motor.Conexao.Select(@"set SQL_SAFE_UPDATES = 0;
                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;
                                            set SQL_SAFE_UPDATES = 1;
                                        ", Motor.CodigoTurnoAberto);

            // Called before the loaders, which all read Motor.CodigoTurnoAberto or the user's
            // latest shift.
            Motor.CarregarTurno();

            LoadDocumentos();

            // LoadInformacoes precedes LoadValores so Saldoinicial already holds this shift's
            // opening value when the money grid is built.
            LoadInformacoes();

            LoadValores();
        }

        /// <summary>
        /// Builds the form/total table bound to gradeTurnoDados: a VALOR INICIAL row, one net row
        /// per payment method, and a closing SALDO row. When no shift is open, the previous shift's
        /// reported figures and method totals come in between. Any exception leaves the grid
        /// unchanged.
        /// </summary>
        private void LoadValores()
        {
            try
            {
                DataTable data = new();

                // coluna forma
                data.Columns.Add("form", typeof(string));
                // coluna total
                data.Columns.Add("total", typeof(double));

                // First row of the grid, so the opening value is always shown above the method
                // totals.
                data.Rows.Add("VALOR INICIAL", Saldoinicial);

                DataTable p = new();


                // For each payment method, sums CREDITO payments minus DEBITO payments of the open
                // shift's documents, leaving out five document types and ISENTO ones. For example,
                // 600 in CREDITO and 100 in DEBITO under one method give a row total of 500.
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
                                 order by documentos.Codigo desc ", Motor.CodigoTurnoAberto, TipoDocumentos.COMPRA, TipoDocumentos.NOTA_DE_CREDITO,
                                                               TipoDocumentos.NOTA_DE_PAGAMENTO, TipoDocumentos.FACTURA, TipoDocumentos.TRANSFERENCIADEVALOR);

                p = Motor.Conexao.Select(sql);


                // Neither table has a primary key, so CopyToDataTable appends the method rows
                // after VALOR INICIAL instead of merging them.
                p.AsEnumerable().CopyToDataTable(data, LoadOption.OverwriteChanges);

                // Calcular saldo
                double total = p.Compute("sum(total)", "").GetDouble();
                // The sum above counts every method's net total, negative ones included. For
                // example, an opening of 1000, cash 500 and card -120 give a SALDO of 1380.
                total += Saldoinicial;
                // With an open shift the total computed above is kept; otherwise the grid is
                // rebuilt from the user's most recent shift.
                if (Motor.CodigoTurnoAberto > 0)
                {
                }
                else
                {
                    // The open-shift total is discarded, so SALDO comes only from the previous
                    // shift's figures added below.
                    total = 0.0;

                    // Valor anterior
                    DataTable turnoant = new();

                    // Latest turnovendedor row of the current user, by highest Codigo.
                    sql = @"SELECT * FROM turnovendedor 
                                        where CodUsuario =" + Motor.Utilizador.Codigo.ToString() + @"
                                        order by Codigo desc limit 1";

                    turnoant = Motor.Conexao.Select(sql);

                    DataTable informado = new();
                    // coluna forma
                    informado.Columns.Add("form", typeof(string));
                    // coluna total
                    informado.Columns.Add("total", typeof(double));

                    // The reported, bank, excess and shortfall rows are added only when the user
                    // has a previous shift.
                    if (turnoant.Rows.Count > 0)
                    {
                       
                        informado.Rows.Add("VALOR INFORMADO", turnoant.Rows[0]["Informado"].GetDouble());
                        informado.Rows.Add("SALDO BANCÁRIO", turnoant.Rows[0]["ValorFinalBank"].GetDouble());
                        informado.Rows.Add("EXCESSO", turnoant.Rows[0]["Excesso"].GetDouble());
                        informado.Rows.Add( "QUEBRA", turnoant.Rows[0]["Quebra"].GetDouble());

                        informado.AsEnumerable().CopyToDataTable(data, LoadOption.OverwriteChanges);
                    }

                    // Same per-method query as above, but keyed on the previous shift's Codigo
                    // instead of the open shift.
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
                                 order by documentos.Codigo desc ", turnoant.Rows[0]["Codigo"], TipoDocumentos.COMPRA, TipoDocumentos.NOTA_DE_CREDITO,
                                                               TipoDocumentos.NOTA_DE_PAGAMENTO, TipoDocumentos.FACTURA, TipoDocumentos.TRANSFERENCIADEVALOR);

                   p = Motor.Conexao.Select(sql);
                    total += p.Compute("sum(total)", "").GetDouble();
                    // Here SALDO is the previous shift's method totals plus Saldoinicial. For
                    // example, an opening of 1000 with methods at 500 and -120 gives 1380.
                    total += Saldoinicial;
                    p.AsEnumerable().CopyToDataTable(data,LoadOption.OverwriteChanges);

                }

               DataTable saldo = new();

                // coluna forma
                saldo.Columns.Add("form", typeof(string));
                // coluna total
                saldo.Columns.Add("total", typeof(double));

                // SALDO goes in its own one-row table so that appending it puts it last in the
                // grid.
                saldo.Rows.Add("SALDO", total);

                saldo.AsEnumerable().CopyToDataTable(data, LoadOption.OverwriteChanges);
                this.gradeTurnoDados.ItemsSource = data.DefaultView;
            }
            catch
            {
            }
          

        }

        /// <summary>
        /// Fills gradeTurno with label/value rows describing the shift, sets the button caption,
        /// and sets Saldoinicial. Any exception leaves the grid and caption as they were.
        /// </summary>
        private void LoadInformacoes()
        {
            try
            {
                
                // The Codigo of the returned object decides which branch runs: above 0 means the
                // shift is treated as open.
                TurnoVendedorRentatix turnoabert =new TurnoVendedorRentatix(Motor.CodigoTurnoAberto).Get(1);

                var dataframe = new DataTable();
                dataframe.Columns.Add("DADOS", typeof(string));
                dataframe.Columns.Add("VALUE", typeof(string));

                if (turnoabert.Codigo>0)
                {
                    dataframe.Clear();
                    btnEstadoTurno.Content = "FECHAR TURNO";
                    dataframe.Rows.Add("ESTADO:", "ABERTO");
                    // The shift number is shown with an ordinal sign, e.g. 42 becomes "42º".
                    dataframe.Rows.Add("TURNO:", turnoabert.Codigo.ToString()+"º");
                    dataframe.Rows.Add("ABERTURA:", turnoabert.Abertura.ToString());
                    // For an open shift the opening value comes from the shift object itself.
                    Saldoinicial = turnoabert.ValorInicial;

                }
                else
                {
                    dataframe.Clear();

                    // No open shift, so the caption offers opening one, and the latest shift of
                    // the user is shown instead.
                    btnEstadoTurno.Content = "ABRIR TURNO";

                    DataTable turnoant = new();
                    string sql = @"SELECT Codigo, Fecho as DataFecho,ValorInicial, Estado FROM turnovendedor 
                                        where CodUsuario =" + Motor.UtilizadorCodigo.ToString() + @"
                                        order by Codigo desc limit 1";

                    turnoant = Motor.Conexao.Select(sql);

                    // If the user has no shift rows, the grid stays empty and Saldoinicial keeps
                    // its previous value.
                    if(turnoant.Rows.Count>0)
                    {
                        dataframe.Rows.Add("ESTADO:", turnoant.Rows[0]["Estado"].GetString());
                        dataframe.Rows.Add("TURNO:", turnoant.Rows[0]["Codigo"].ToString() + "º");
                        // The closing time is formatted as day/month/year with 24-hour time.
                        dataframe.Rows.Add("FECHADO:", turnoant.Rows[0]["DataFecho"].GetDateTime().ToString("dd/MM/yyyy HH:mm:ss"));
                        Saldoinicial = turnoant.Rows[0]["ValorInicial"].GetDouble();
                    }


                  


                }


                this.gradeTurno.ItemsSource = dataframe.DefaultView;
            }
            catch
            {
            }
           
        }

        /// <summary>
        /// Shows the open shift's documents in GradeDocumentos, one row per document, with its own
        /// column set. Any exception is swallowed.
        /// </summary>
        private void LoadDocumentos()
        {
            try
            {
                // Keeps documents in the FECHADO state with a total above 0.00, leaving out ISENTO
                // types and NOTA_DE_PAGAMENTO. The payments left join can repeat a document, and
                // the group by documentos.Codigo folds those repeats back into one row.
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
                    ", Motor.CodigoTurnoAberto, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), TipoDocumentos.NOTA_DE_PAGAMENTO);

                DataTable dt = Motor.Conexao.Select(sql);

                this.GradeDocumentos.ItemsSource = dt.DefaultView;

                // GradeDocumentos is shared with LoadPagamentos and LoadProdutos, so the previous
                // view's columns are removed before this view's columns are added.
                this.GradeDocumentos.Columns.Clear();

                DataGridTextColumn Descricao = new DataGridTextColumn();
                Descricao.Header = "Descricao";
                // DESCRICAOG joins type and number; a type "X" with number 12 reads "X (12)".
                Descricao.Binding = new System.Windows.Data.Binding("DESCRICAOG");
                Descricao.Width = DataGridLength.SizeToCells;
                GradeDocumentos.Columns.Add(Descricao);

                DataGridTextColumn Financeiro = new DataGridTextColumn();
                Financeiro.Header = "Financa";
                Financeiro.Binding = new System.Windows.Data.Binding("Financa");
                Financeiro.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(Financeiro);

                DataGridTextColumn Total = new DataGridTextColumn();
                Total.Header = "Total";
                Total.Binding =  new System.Windows.Data.Binding("Total");
                Total.Width = DataGridLength.Auto;
                // N2 shows the total with thousands separators and two decimals.
                Total.Binding.StringFormat = "N2";
                GradeDocumentos.Columns.Add(Total);

                DataGridTextColumn Nome = new DataGridTextColumn();
                Nome.Header = "Nome";
                Nome.Binding = new System.Windows.Data.Binding("Nome");
                Nome.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(Nome);



            }
            catch 
            {
            }

        }

        /// <summary>
        /// Opens or closes the shift depending on the button caption, then reloads the three views.
        /// Cancelling either dialog returns early, but the finally block still resets the caption
        /// from Motor.CodigoTurnoAberto.
        /// </summary>
        private void btnEstadoTurno_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same cleanup as in the constructor: payments of the open shift with no
                // description are deleted first.
                Motor.Conexao.Select(@"set SQL_SAFE_UPDATES = 0;
                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;
                                            set SQL_SAFE_UPDATES = 1;
                                        ", Motor.CodigoTurnoAberto);

                // The caption is the only state that chooses between closing and opening.
                if (btnEstadoTurno.Content.ToString() == "FECHAR TURNO")
                {

                    
                    // The shift code is captured before the closing dialog, so the summary report
                    // asks for that shift whatever the dialog does to Motor.CodigoTurnoAberto.
                    int idturno = Motor.CodigoTurnoAberto;

                    frmFecharturno frm = new frmFecharturno(Motor.CodigoTurnoAberto);
                  
                    // Only a true dialog result goes on to backup and report; false or null
                    // returns without reloading.
                    if (frm.ShowDialog() == true)
                    {
                        // Fazer backup`
                        frmFazerBackup frmback = new frmFazerBackup(null);
                        // The backup dialog is owned by the main window and runs modally before
                        // the report question.
                        frmback.Owner = MainWindow.Instance;
                        frmback.ShowDialog();

                        // The user chooses whether the shift summary report opens, for the saved
                        // shift code.
                        if (System.Windows.Forms.MessageBox.Show("Deseja emitir o relatorio de resumo do turno?", "Fechar turno", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            frmRelatorioView pdf = new frmRelatorioView(DocumentoIdPrint.ResumoTurno, idturno.ToString());
                            pdf.ShowDialog();
                        }

                        // Detaching the source and clearing the columns empties the shared grid
                        // before it is reloaded below.
                        GradeDocumentos.ItemsSource = null;
                        this.GradeDocumentos.Columns.Clear();

                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    frmAbrirturno frm = new frmAbrirturno();

                    // GetValueOrDefault turns a null dialog result into false, so only an explicit
                    // confirmation continues.
                    if (frm.ShowDialog().GetValueOrDefault())
                    {
                       
                        
                    }
                    else
                    {
                        return;
                    }

                }

                // The grids are reloaded in the same order as the constructor, keeping
                // LoadInformacoes before LoadValores.
                LoadDocumentos();
                LoadInformacoes();
                LoadValores();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // Runs on every path, including early returns and exceptions, so the caption
                // always follows Motor.CodigoTurnoAberto: nonzero means a shift is open.
                if (Motor.CodigoTurnoAberto!=0)
                {
                    btnEstadoTurno.Content = "FECHAR TURNO";


                }else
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
        /// Shows one row per payment of the open shift's FECHADO documents in the shared grid, so a
        /// document paid in two parts gives two rows. Any exception is swallowed.
        /// </summary>
        private void LoadPagamentos()
        {
           
            try
            {
                // Leaves out COMPRA, NOTA_DE_CREDITO, FACTURA and TRANSFERENCIADEVALOR, plus
                // ISENTO types. Unlike the document view, NOTA_DE_PAGAMENTO payments are kept
                // here.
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
                             order by documentos.Codigo desc ", Motor.CodigoTurnoAberto, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), TipoDocumentos.COMPRA, TipoDocumentos.NOTA_DE_CREDITO,
                                                                TipoDocumentos.FACTURA, TipoDocumentos.TRANSFERENCIADEVALOR);

                DataTable dt = Motor.Conexao.Select(sql);

                // The old columns are cleared and this view's four columns are defined before the
                // new source is bound.
                this.GradeDocumentos.Columns.Clear();

                DataGridTextColumn Descricao = new DataGridTextColumn();
                Descricao.Header = "Descricao";
                Descricao.Binding = new System.Windows.Data.Binding("Descricao");
                Descricao.Width = DataGridLength.SizeToCells;
                GradeDocumentos.Columns.Add(Descricao);

                DataGridTextColumn Financeiro = new DataGridTextColumn();
                Financeiro.Header = "Tipo";
                Financeiro.Binding = new System.Windows.Data.Binding("Tipo");
                Financeiro.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(Financeiro);

                DataGridTextColumn Total = new DataGridTextColumn();
                Total.Header = "Valor";
                Total.Binding = new System.Windows.Data.Binding("Valor");
                Total.Width = DataGridLength.Auto;
                Total.Binding.StringFormat = "N2";
                GradeDocumentos.Columns.Add(Total);


                // The column variable name is unrelated to its content; it shows the payment
                // method.
                DataGridTextColumn SistemaTicket = new DataGridTextColumn();
                SistemaTicket.Header = "forma";
                SistemaTicket.Binding = new System.Windows.Data.Binding("forma");
                SistemaTicket.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(SistemaTicket);

              

              
                this.GradeDocumentos.ItemsSource = dt.DefaultView;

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
        /// Shows product sales of the open shift, grouped by product and warehouse, in the shared
        /// grid. Any exception is swallowed.
        /// </summary>
        private void LoadProdutos()
        {
           
            try
            {
                // The subquery keeps only the lowest CodStockEntrada for each stock output, so
                // each output joins exactly one stock entry and warehouse and its quantity is
                // counted once. Only FECHADO documents whose type has Financeiro 'CRÉDITO' and
                // stock 'DÉBITO' are included, and the rows are sorted by quantity sold, largest
                // first.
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
                                        ", Motor.CodigoTurnoAberto, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO));

                DataTable dt = Motor.Conexao.Select(sql);

                this.GradeDocumentos.Columns.Clear();

                DataGridTextColumn Descricao = new DataGridTextColumn();
                Descricao.Header = "Descricao";
                Descricao.Binding = new System.Windows.Data.Binding("Descricao");
                Descricao.Width = DataGridLength.SizeToCells;
                GradeDocumentos.Columns.Add(Descricao);

                DataGridTextColumn Financeiro = new DataGridTextColumn();
                Financeiro.Header = "ARMAZEM";
                Financeiro.Binding = new System.Windows.Data.Binding("ARMAZEM");
                Financeiro.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(Financeiro);

                // PRECO is not aggregated, so each group shows one row's price, while TOTAL sums
                // every row at its own price. For example, 2 sold at 10 and 3 at 12 give
                // QUANTIDADE 5 and TOTAL 56.
                DataGridTextColumn PreÇo = new DataGridTextColumn();
                PreÇo.Header = "PRECO";
                PreÇo.Binding = new System.Windows.Data.Binding("PRECO");
                PreÇo.Width = DataGridLength.Auto;
                PreÇo.Binding.StringFormat = "N2";
                GradeDocumentos.Columns.Add(PreÇo);


                DataGridTextColumn Quantidade = new DataGridTextColumn();
                Quantidade.Header = "QUANTIDADE";
                Quantidade.Binding = new System.Windows.Data.Binding("QUANTIDADE");
                Quantidade.Width = DataGridLength.Auto;
                GradeDocumentos.Columns.Add(Quantidade);

                DataGridTextColumn Total = new DataGridTextColumn();
                Total.Header = "TOTAL";
                Total.Binding = new System.Windows.Data.Binding("TOTAL");
                Total.Width = DataGridLength.Auto;
                Total.Binding.StringFormat = "N2";
                GradeDocumentos.Columns.Add(Total);


                // The source is bound after the columns so the grid shows only the five columns
                // defined above.
                this.GradeDocumentos.ItemsSource = dt.DefaultView;

            }
            catch 
            {
            }
        }
    }
}
