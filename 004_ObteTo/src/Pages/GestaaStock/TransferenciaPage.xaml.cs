/*
 * Moves stock of non-service products from one warehouse to another through a transfer document.
 * On construction it fills the family and warehouse combos and queries the origin warehouse's
 * products that still have stock in closed-document entries. Typing text or picking a family
 * narrows that table in memory. Double-clicking a product first ensures an open shift, then asks
 * for a quantity, writes a transfer line on the open transfer document (creating the document if
 * none exists) and reduces the source entry at once. Gravar later books every listed line into the
 * destination warehouse and closes the document, while Anular returns the quantities to the source
 * and deletes the lines and the document. The fields Documento, the two warehouse IDs,
 * preenchecombo and stockAumentado carry state between these steps, and Limpar resets them.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using Comunicacao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EvsaLin;
using static ObteTo.Business.Motor;
using TipoDocumentos = ObteTo.Definicoes.Constante.TipoDocumentos;

namespace ObteTo.Pages.GestaaStock
{
    /// <summary>
    /// Lógica interna para TransferenciaPage.xam
    /// </summary>
    
    public partial class TransferenciaPage : Page
    {
        /// <summary>
        /// Last product row selected or double-clicked in GradeProdutos; Limpar sets it back to
        /// null.
        /// </summary>
        private DataRowView DadosRows;
        /// <summary>
        /// Unfiltered product list from LoadProdutoDestinoIni; Querypesquisa sets a RowFilter on
        /// its DefaultView and shows a copy, so the full rows stay here for the next filter.
        /// </summary>
        private DataTable DADOSPRODUTOSDESTINO = new DataTable();
        private DataTable DADOSPRODUTOSDESTINOSERVICO = new DataTable();
        /// <summary>
        /// The open transfer document; Codigo 0 means none yet. InserirProdutos creates it on the
        /// first line, and Gravar_Click and Anular_Click do nothing while it is 0.
        /// </summary>
        private DocumentoRentatix Documento = new DocumentoRentatix();
        private bool quantificador = false;
        /// <summary>
        /// Warehouse codes kept as strings because they are interpolated into SQL and read from
        /// SelectedValue; "0" until a combo selection sets them.
        /// </summary>
        private string IDarmazenDestino ="0";
        private string IDarmazenOrigem = "0";
        /// <summary>
        /// True while the warehouse combos may be refilled or changed; Loadtransferidos sets it
        /// false once open lines exist, which makes both combo handlers return early so the
        /// warehouse IDs stay fixed for the document; Limpar sets it back.
        /// </summary>
        private bool preenchecombo = true;
        /// <summary>
        /// Sum of line totals computed by Loadtransferidos and passed to FecharDocumento when
        /// saving.
        /// </summary>
        private double total =0d;
        /// <summary>
        /// Set by Loadtransferidos to the first row's code, which is the highest because that query
        /// sorts by code descending.
        /// </summary>
        public string CodTransferencia = "0";
        /// <summary>
        /// Codes of transfer lines already booked into the destination during this page's life, so
        /// a second Gravar run does not raise destination stock again for the same line; cleared by
        /// Limpar.
        /// </summary>
        private List<int> stockAumentado = new List<int>();

        /// <summary>
        /// Resolved once per page; used to find the open transfer document and to create a new one.
        /// </summary>
        TipoDocumentoRentatix TipoDocumento = TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.Transferencia);

        public TransferenciaPage()
        {
            InitializeComponent();
            // Combos are loaded first because LoadProdutoDestinoIni builds its query from
            // IDarmazenOrigem, which LoadCombox sets.
            LoadComboPerfil();
            LoadCombox();
            LoadProdutoDestinoIni();

        }
        
        private void LoadComboPerfil()
        {
            try
            {
                // Starts with a "TODAS" row whose Codigo is "0"; Querypesquisa treats "0" as no
                // family filter.
                DataTable dt1 = new DataTable();
                dt1.Columns.Add("Codigo");
                dt1.Columns.Add("Descricao");
                dt1.Rows.Add("0", "TODAS");


                DataTable dtXml = new DataTable();
                string queryData ="SELECT Codigo, Descricao FROM familias order by Codigo asc";
                dtXml = Conexao.Select(queryData);
                // The family rows are loaded into dt1 after the TODAS row, so index 0 remains
                // TODAS.
                dtXml.AsEnumerable().CopyToDataTable(dt1, LoadOption.OverwriteChanges);
                cbFamilia.ItemsSource = dt1.DefaultView;
                cbFamilia.DisplayMemberPath = "Descricao";
                cbFamilia.SelectedValuePath = "Codigo";
                cbFamilia.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
               
            }
        }
        private void LoadCombox()
        {
            try
            {
                if (preenchecombo == true)
                {
                    // Both combos bind to the same DataView of one table; the origin change
                    // handler later gives the destination combo its own filtered table.
                    cbarmazenOrigem.Items.Clear();
                    cbarmazenDestino.Items.Clear();
                    DataTable dt = ArmazemRentatix.MostrarArmazemEmpresa();
                    cbarmazenOrigem.ItemsSource = dt.DefaultView;
                    cbarmazenOrigem.DisplayMemberPath = "Descricao";
                    cbarmazenOrigem.SelectedValuePath = "Codigo";
                    cbarmazenDestino.ItemsSource = dt.DefaultView;
                    cbarmazenDestino.DisplayMemberPath = "Descricao";
                    cbarmazenDestino.SelectedValuePath = "Codigo";
                    cbarmazenOrigem.SelectedIndex = 0;
                    // The first warehouse becomes the origin. If the list is empty, SelectedValue
                    // is null and the exception ends the method in the catch.
                    IDarmazenOrigem = cbarmazenOrigem.SelectedValue.ToString();
                }
            }
            catch
            {           
            }
        }

        private void LoadProdutoDestinoIni()
        {
            // The new list is shown unfiltered, so the family and search controls are reset to
            // match.
            cbFamilia.SelectedIndex = 0;
            txtPesquisa.Text = "";
            // Sums Actual per product over entries of closed documents in the origin warehouse
            // whose Actual is not zero. The grouping is by product and entry Qtdade: two entries
            // of Qtdade 10 with Actual 4 and 6 give one row with Quantidade 10, but entries of
            // Qtdade 10 and 20 give two rows. CodEntrada and CodProdutoUnidade are not aggregated,
            // so they come from one entry of the group.
            string SQL = $@" SELECT produtos.Codigo, produtos.Descricao,sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade, 
                      stockentrada.Codigo as CodEntrada, stockentrada.CodProdutoUnidade, produtos.CodFamilia, produtos.Barra FROM produtos
                    inner join produtounidade on produtounidade.CodProduto = produtos.Codigo
			        inner join stockentrada on stockentrada.CodProdutoUnidade= produtounidade.Codigo
                    inner join stock on stock.Codigo = stockentrada.CodStock
					inner join documentos on documentos.Codigo = stockentrada.CodDocumento
					where produtos.Servico=0 and 

                    stock.CodArmazem={IDarmazenOrigem} and documentos.CodEstado= {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}
                    and stockentrada.Actual!=0.00  group by produtos.Codigo,stockentrada.Qtdade 
					order by produtos.Descricao asc ;";
            // Kept in the field so later filters work on the full result.
            DADOSPRODUTOSDESTINO = Conexao.Select(SQL);
            LoadProdutoDestino(DADOSPRODUTOSDESTINO);
        }
        private void LoadProdutoDestino(DataTable Dados)
        {
            try
            {
                // Handlers are removed before the rebuild and added again at the end, so repeated
                // calls leave each handler attached once.
                GradeProdutos.MouseDoubleClick -= GradeProdutos_MouseDoubleClick;
                GradeProdutos.SelectionChanged -= GradeProdutos_SelectionChanged;
                // Only Descricao and Quantidade are shown; the other columns stay in each
                // DataRowView for Selecionar to read.
                GradeProdutos.Columns.Clear();
                GradeProdutos.ItemsSource = Dados.DefaultView;
                var descricao = new DataGridTextColumn { Header = "DESCRIÇÃO", Binding = new Binding("Descricao") };
                GradeProdutos.Columns.Add(descricao);
                var quantidade = new DataGridTextColumn { Header = "QTDE", Binding = new Binding("Quantidade") };
                GradeProdutos.Columns.Add(quantidade);
                descricao.Width = new DataGridLength(80, DataGridLengthUnitType.Star);
                quantidade.Width= new DataGridLength(20, DataGridLengthUnitType.Star);
                GradeProdutos.MouseDoubleClick += GradeProdutos_MouseDoubleClick;
                GradeProdutos.SelectionChanged += GradeProdutos_SelectionChanged;
            }
            catch
            {
            }
        }
        private void GradeProdutos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    // Selection only records the row; launching needs a double-click.
                    DadosRows = GradeProdutos.SelectedItem as DataRowView;
                   
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"bug:\n{ex}");
            }
        }
        private void GradeProdutos_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    DadosRows = GradeProdutos.SelectedItem as DataRowView;                   
                    LancarProduto(DadosRows);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"bug:\n{ex}");
            }
        }
        private void LancarProduto(DataRowView dt)
        {
            try
            {
                // CodigoTurnoAberto 0 means no open shift. After the user agrees, a shift is
                // opened with a zero amount if Verificar(true) passes.
                if (Motor.CodigoTurnoAberto == 0)
                {

                    if (MessageBox.Show("O turno encontra-se fechado para continuar essa operação. Deseja abrir o turno?", "Abrir turno", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                    {
                        if (Motor.CodigoTurnoAberto == 0)
                        {
                            if (TurnoVendedorRentatix.Verificar(true))
                            {
                                var t = TurnoVendedorRentatix.AberturaCaixa(0d);
                                if (t.Codigo > 0)
                                {
                                    Motor.CodigoTurnoAberto = t.Codigo;
                                }
                            }
                        }


                        // Stops when the check failed or the opening returned no code.
                        if (Motor.CodigoTurnoAberto == 0) return;
                    }else
                        return;
                }

                // The destination is checked by its displayed text, so an empty selection is
                // caught before the dialog.
                if (string.IsNullOrWhiteSpace(cbarmazenDestino.Text))
                {
                    MessageBox.Show("Escolha o armazém de Destino.", "Transferência produto", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                // Selecionar may create the document, so LerTransferencia runs after it to reload
                // the document and lock the destination combo for the following lines.
                Selecionar(dt);
                LerTransferencia();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"bug:\n{ex}");
            }
        }
        private void LerTransferencia()
        {
            try
            {
                // Reloads the open transfer-type document; when there is none, Codigo stays 0 and
                // the destination combo stays enabled.
                Documento = new DocumentoRentatix(DocumentoRentatix.DocumentoAberto(TipoDocumento.Codigo)).Get(1);
                if (Documento.Codigo > 0)
                {                
                    cbarmazenDestino.IsEnabled =false;
                }
            }
            catch (Exception ex)
            {             
            }
        }
        private void Selecionar(DataRowView dt)
        {
            try
            {
                // A double-click with no row gives null here and nothing happens.
                if (dt == null) return;
                if (string.IsNullOrEmpty(cbarmazenDestino.Text))
                {
                    MessageBox.Show("Selecione o armazém de destido!", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }


                // Motor.StockEntrada holds the chosen row's data across the dialog.
                Motor.StockEntrada.Descricao = Conversor.GetString(dt["Descricao"]);
                
                
                // The dialog's static quantity is cleared so a value from an earlier or cancelled
                // dialog is not reused.
                frmTransferirquantificador.Quantidade = 0;
                Motor.StockEntrada.CodEntrada = Conversor.GetNumero(dt["CodEntrada"]);
                Motor.StockEntrada.CodProdutoUnidade = Conversor.GetNumero(dt["CodProdutoUnidade"]);
                
                // Column 0 of the row is produtos.Codigo; the dialog also receives both warehouse
                // codes and the current document.
                frmTransferirquantificador frm = new frmTransferirquantificador(dt[0].ToString(), IDarmazenOrigem, IDarmazenDestino, Documento);
                // A cancelled dialog writes nothing.
                if (frm.ShowDialog() != true)
                {
                    return;
                }
                // The quantity was checked against the entry picked in the dialog, in single
                // units, so the line leaves that entry in the product's UNIDADE unit.
                Motor.StockEntrada.CodEntrada = frmTransferirquantificador.CodStockEntrada;
                Motor.StockEntrada.CodProdutoUnidade = ProdutoUnidadeRentatix.GetByProdutoUnidade(Conversor.GetNumero(dt[0]), BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"));
               
                // After the insert, both lists are reloaded; the product list is queried again so
                // the reduced Actual shows.
                InserirProdutos(Motor.StockEntrada.Descricao, frmTransferirquantificador.Quantidade, Motor.StockEntrada.CodEntrada, Motor.StockEntrada.CodProdutoUnidade);
                Loadtransferidos();
                LoadProdutoDestinoIni();
            }
            catch (Exception ex)
            {

               
            }
        }
        private void InserirProdutos(string Descricao, double Qtdade, int CodEntrada, int CodProdutoUnidade)
        {
            try
            {
                // The document is created only when the first line is added; NomeCliente is filled
                // from the current user's entity beforehand.
                if (Documento.Codigo == 0)
                {
                    Motor.Carrega.NomeCliente = new EntidadeRentatix(Motor.UtilizadorCodEntidade).Get(0).Nome;
                    Documento = DocumentoRentatix.Criar(TipoDocumento.Codigo, Motor.UtilizadorCodEntidade);
                }
                // If creation failed, no line is written and no stock moves.
                if (Documento.Codigo == 0) return;

                TransferenciaProdutoArmazemRentatix t = new TransferenciaProdutoArmazemRentatix();
                t.Entrada.Codigo = CodEntrada;
                t.Documento.Codigo = Documento.Codigo;
                t.ProdutoUnidade.Codigo = CodProdutoUnidade;
                t.ArmazemOrigem.Codigo = Conversor.GetNumero(IDarmazenOrigem);
                t.ArmazemDestino.Codigo = Conversor.GetNumero(IDarmazenDestino);
                t.Qtdade = Qtdade;
                t.Descricao = Descricao;
                // The source entry is reduced only when the line was inserted. This happens now
                // rather than at saving, so the quantity is no longer offered, and Anular must
                // return it.
                if (t.Inserir())
                {
                    DocumentoRentatix.ReduzirStock(CodEntrada, Qtdade);
                    Loadtransferidos();
                }

            }
            catch (Exception ex)
            {

                
            }
        }
        /// <summary>
        /// Reverses each listed line by returning its quantity to the source entry and stock, then
        /// deletes the line. The document is deleted only after all its lines. False when an
        /// error stopped it.
        /// </summary>
        private bool Anular()
        {
            try
            {
                if (Documento.Codigo > 0)
                {
                    // Works from the grid's view, so the lines reversed are those that
                    // Loadtransferidos last listed.
                    DataView dv = (DataView)GradeProdutoTranferidos.ItemsSource;
                    for (int j =0; j < dv.Count;j++)
                    {
                        // Each line is reloaded by its own CodTransferencia to get its entry,
                        // stock and quantity.
                        TransferenciaProdutoArmazemRentatix t = new TransferenciaProdutoArmazemRentatix(dv[j]["CodTransferencia"]).Get(2);
                        StockEntradaRentatix.AumetarEntrada(t.Entrada.Codigo, t.Qtdade);
                        StockRentatix.AumetarStock(t.Entrada.Stock.Codigo, t.Qtdade);
                        t.Eliminar();
                    }
                    // Any exception in the loop skips this and returns false; Anular_Click then
                    // reports the error and keeps the page state.
                    Documento.Eliminar();
                }
                return true;
            }
            catch
            {

                return false;
            }
        } //Anula documento
        private void Loadtransferidos()
        {
            try
            {
                DataTable dt = new DataTable();
                // Lists lines of every open transfer document for the current module and company,
                // not only Documento, newest first. Total is sale price times transferred
                // quantity, and the left joins keep a line even when a warehouse row is missing.
                string Query = $@"
                    SELECT documentos.Codigo as IdDocumento,produtos.Codigo IdProduto,produtos.Descricao, produtounidade.PrecoVenda,
                    transferenciaprodutoarmazem.Qtdade as QtdAtual, (produtounidade.PrecoVenda*transferenciaprodutoarmazem.Qtdade)   as Total, 
                    armazem.Descricao as Origem, destino.Descricao as Destino,
                    armazem.Codigo  as IdOrigem,destino.Codigo as IdDestino, transferenciaprodutoarmazem.Codigo as CodTransferencia  FROM transferenciaprodutoarmazem  
                     inner join documentos on documentos.Codigo= transferenciaprodutoarmazem.CodDocumento  
                     inner join stockentrada on stockentrada.Codigo=transferenciaprodutoarmazem.CodEntrada  
                     inner join produtounidade on produtounidade.Codigo = transferenciaprodutoarmazem.CodProdutoUnidade
                     inner join produtos on produtos.Codigo= produtounidade.CodProduto  
                     left join armazem on armazem.Codigo= transferenciaprodutoarmazem.CodArmazemOrigem  
                     left join armazem as destino on destino.Codigo = transferenciaprodutoarmazem.CodArmazemDestino  
                     where documentos.CodEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO)} and documentos.CodModulo={Motor.Modulo}  and documentos.CodEmpresa = {Motor.Empresa.Codigo} 
                     and documentos.CodTipoDocumento={TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.Transferencia).Codigo} order by transferenciaprodutoarmazem.Codigo desc ";


                dt = Conexao.Select(Query);

                if (dt.Rows.Count > 0)
                {
                    // Adds only positive totals: lines of 2 × 150 and 3 × 0 give 300, shown as
                    // "300.00" with N2.
                    total =Conversor.GetDouble( dt.Compute("sum(Total)", "Total>0"));
                    txtTotal.Text = total.ToString("N2");
                    // With lines present, the warehouse combos stop reacting, and the transferred
                    // grid is disabled.
                    preenchecombo = false;
                    CodTransferencia = dt.Rows[0]["CodTransferencia"].ToString();
                    GradeProdutoTranferidos.IsEnabled = false;
                  
                }
                else
                {
                    // With no lines, the grid is made visible and is still bound below to the
                    // empty view.
                    GradeProdutoTranferidos.Visibility = Visibility.Visible;
                }
                // Columns are rebuilt on every call, so repeated reloads do not add duplicate
                // columns.
                GradeProdutoTranferidos.Columns.Clear();
                GradeProdutoTranferidos.ItemsSource = dt.DefaultView;

                var descricao= new DataGridTextColumn { Header = "DESCRIÇÃO", Binding = new Binding("Descricao") };
                GradeProdutoTranferidos.Columns.Add(descricao);
                var preco = new DataGridTextColumn { Header = "PREÇO", Binding = new Binding( "PrecoVenda") };
                GradeProdutoTranferidos.Columns.Add(preco);
                var qtde = new DataGridTextColumn { Header = "QTDE", Binding = new Binding("QtdAtual") };
                GradeProdutoTranferidos.Columns.Add(qtde);

                descricao.Width = new DataGridLength(60, DataGridLengthUnitType.Star);
                preco.Width = new DataGridLength(20, DataGridLengthUnitType.Star);
                qtde.Width = new DataGridLength(20, DataGridLengthUnitType.Star);

                preco.HeaderStringFormat = string.Format("N2");

              
            }
            catch
            {
               
            }
        }//Lista as transferencia realizados

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // On load, an open transfer document is reloaded, so lines left from an earlier
                // session are shown and the destination combo is locked.
                Documento = new DocumentoRentatix(DocumentoRentatix.DocumentoAberto(TipoDocumento.Codigo)).Get(1);
                LerTransferencia();
                Loadtransferidos();

            }
            catch
            {

                return;
            }
            
        }
        /// <summary>
        /// Exactly one of four branches runs, by family ("0" or not) and by whether text is empty.
        /// For family 3 with text "ab", the filter is Descricao like '%ab%' and CodFamilia=3. Barra
        /// is searched only under TODAS. Filtered results are copied with ToTable; the no-filter
        /// case binds the original table.
        /// </summary>
        private void Querypesquisa()
        {
            try
            {
                // With no selection, TODAS is chosen so SelectedValue is not null in the checks
                // below.
                if (cbFamilia.SelectedIndex == -1)
                {
                    cbFamilia.SelectedIndex = 0;
                }
                if (cbFamilia.SelectedValue.ToString() == "0" && !String.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    DADOSPRODUTOSDESTINO.DefaultView.RowFilter = string.Format("Descricao like'%{0}%' or Barra like'%{1}%'", txtPesquisa.Text, txtPesquisa.Text);
                    LoadProdutoDestino(DADOSPRODUTOSDESTINO.DefaultView.ToTable());
                }
                if (cbFamilia.SelectedValue.ToString() != "0" && String.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    DADOSPRODUTOSDESTINO.DefaultView.RowFilter =string.Format("CodFamilia={0}", cbFamilia.SelectedValue.ToString());
                    LoadProdutoDestino(DADOSPRODUTOSDESTINO.DefaultView.ToTable()); 
                }
                if (cbFamilia.SelectedValue.ToString() != "0" && !String.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    DADOSPRODUTOSDESTINO.DefaultView.RowFilter = string.Format("Descricao like'%{0}%'  and  CodFamilia={1}", txtPesquisa.Text, cbFamilia.SelectedValue.ToString());
                    LoadProdutoDestino(DADOSPRODUTOSDESTINO.DefaultView.ToTable());
                }
                if (cbFamilia.SelectedValue.ToString() == "0" && String.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    DADOSPRODUTOSDESTINO.DefaultView.RowFilter = string.Empty;
                    LoadProdutoDestino(DADOSPRODUTOSDESTINO);

                }

            }
            catch (Exception ex)
            {

                
            }
        }
        
        
        private void Gravar_Click(object sender, RoutedEventArgs e)
        {
            // Without a document there are no lines to save.
            if (Documento.Codigo == 0) return;
            Gravar();
        }
        private void Gravar()
        {
            try
            {
                // Lines are read from the grid, so saving covers the open lines last loaded.
                DataView dv = (DataView)GradeProdutoTranferidos.ItemsSource;
                for (int i = 0; i < dv.Count; i++)
                {
                    // Column 0 of the grid is IdDocumento; each row's own line is CodTransferencia.
                    TransferenciaProdutoArmazemRentatix ts = new TransferenciaProdutoArmazemRentatix(dv[i]["CodTransferencia"]).Get(2);
                    DataTable dtstock = TransferenciaProdutoArmazemRentatix.BuscarTransferencia(Conversor.GetNumero(dv[i][0]));
                    // If the document has no lines, the whole save stops. The document stays open and
                    // earlier lines remain booked into the destination.
                    if (dtstock.Rows.Count <= 0) return;
                    // Lines that were not found or were already booked are skipped.
                    if (ts.Codigo > 0 && !stockAumentado.Contains(ts.Codigo))
                    {
                        // Looks up the destination stock row for the product. After Inserir it is
                        // read again so sok carries the row's code for the entry and the increase.
                        StockRentatix s = new StockRentatix(StockRentatix.GetByProdutoArmazem(ts.Entrada.Stock.Produto.Codigo, ts.ArmazemDestino.Codigo)).Get(0);
                        s.Armazem.Codigo = ts.ArmazemDestino.Codigo;
                        s.Produto.Codigo = ts.Entrada.Stock.Produto.Codigo;
                        if (s.Inserir())
                        {
                            StockRentatix sok = new StockRentatix(StockRentatix.GetByProdutoArmazem(ts.Entrada.Stock.Produto.Codigo, ts.ArmazemDestino.Codigo)).Get(0);
                            // The destination entry keeps the source entry's cost, per the line's
                            // unit. Stock is raised by the quantity converted through the product unit.
                            InserirEntradaProdutos(sok.Codigo, ts.Descricao, StockEntradaRentatix.GetCustoEntrada(ts.Entrada, ts.ProdutoUnidade), ts.Qtdade, ts.ProdutoUnidade.Codigo, ts.Entrada.Codigo);
                            StockRentatix.AumetarStock(sok.Codigo, Motor.AdicionarQuantidadeUnidade(ts.ProdutoUnidade.Codigo, ts.Qtdade));
                            // The line is marked as soon as its stock is raised, before later
                            // lines run.
                            stockAumentado.Add(ts.Codigo);
                        }
                             
                    }
                }
                // The note names the destination from the combo text, and the total is the one
                // computed by the last Loadtransferidos.
                string observacao = "Transfêrencia de produtos para o armazém " + cbarmazenDestino.Text;
                DocumentoRentatix.FecharDocumento(Documento.Codigo, total, "", observacao);
                MessageBox.Show("Transferência efectuada com sucesso!");
                // The report is offered after the document is closed; Limpar then resets the page
                // for a new transfer.
                showRelatorio(Documento.Codigo.ToString());
                Limpar();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }//Gravar transferencia

        private void showRelatorio(string CodDocumento)
        {
            // The print settings dialog comes first; cancelling it skips the report, and
            // DataPrint2 from that dialog is passed to the viewer.
            frmPrintsetting frmp = new frmPrintsetting(Report.DocumentoIdPrint.transferenciaproduto, "TRANSFERÊNCIA DE PRODUTO");
            if (frmp.ShowDialog() != true) return;
            frmRelatorioView frm = new frmRelatorioView(Report.DocumentoIdPrint.transferenciaproduto, CodDocumento, frmPrintsetting.DataPrint2);

            
            frm.ShowDialog();
              
        }
        private void InserirEntradaProdutos(int CodStock, string Descricao, double Custo, double Qtdade, int CodProdutoUnidade, int CodEntradaOrigem)
        {
            try
            {
                // The product unit supplies the abbreviation, the units per package and the
                // conversion for Actual.
                ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(CodProdutoUnidade).Get(1);
                StockEntradaRentatix se = new StockEntradaRentatix();
                se.Documento.Codigo = Documento.Codigo;
                se.ProdutoUnidade.Codigo = CodProdutoUnidade;
                se.Stock.Codigo = CodStock;
                se.Custo = Custo;
                se.Qtdade = Qtdade;
                se.Descricao = Descricao;
                // The entry's total is cost times quantity: a cost of 2.5 and a quantity of 4 give
                // 10.
                se.Total = Custo * Qtdade;
                se.Abreviatura = pu.Unidade.Descricao;
                se.QtdadeUnidade = pu.Qtdade;
                // Actual holds the quantity converted through the product unit, matching the
                // amount added to the destination stock.
                se.Actual = Motor.AdicionarQuantidadeUnidade(pu.Codigo, Qtdade);
                if (se.Inserir())
                {
                    // The source entry's lot goes with the stock, written as EntradaPage writes one.
                    DataTable lote = Conexao.Select("SELECT Codigo FROM " + StockEntradaLoteRentatix.Tabela + " WHERE CodEntrada = @p0", CodEntradaOrigem);
                    if (lote.Rows.Count > 0)
                    {
                        StockEntradaLoteRentatix origem = new StockEntradaLoteRentatix(lote.Rows[0]["Codigo"]).Get(0);
                        new StockEntradaLoteRentatix { Descricao = origem.Descricao, Entrada = { Codigo = se.Codigo }, Dias = origem.Dias, DataExpiracao = origem.DataExpiracao, DataFabrico = origem.DataFabrico }.Inserir();
                    }
                    Loadtransferidos();
                }

            }
            catch (Exception ex)
            {


            }
        }
        /// <summary>
        /// Resets every page field and reloads the combos and the product list. preenchecombo is
        /// set true before LoadCombox so the combos refill and the origin is read again.
        /// </summary>
        private void Limpar()
        {
            try
            {
                DadosRows = null;
                DADOSPRODUTOSDESTINO = new DataTable();
                DADOSPRODUTOSDESTINOSERVICO = new DataTable();
                Documento = new DocumentoRentatix();
                stockAumentado.Clear();
                quantificador = false;
                cbarmazenOrigem.IsEnabled = true;
                cbarmazenDestino.IsEnabled = true;
                preenchecombo = true;
                total = 0;
                CodTransferencia = "0";
                txtTotal.Text = total.ToString("N2");
                LoadComboPerfil();
                LoadCombox();
                LoadProdutoDestinoIni();
                // Unbinds the transferred grid so no lines from the finished document remain
                // listed.
                GradeProdutoTranferidos.ItemsSource = null;

            }
            catch (Exception ex)
            {

               
            }
        }
        private void Anular_Click(object sender, RoutedEventArgs e)
        {
            if (Documento.Codigo == 0) return;
            // Only Yes continues; No leaves the document untouched.
            if (MessageBox.Show("Deseja realmente anular está transferência?", "Anular transferência", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
            if (!Anular())
            {
                MessageBox.Show("Erro ao anular a transferência.", "Anular transferência");
                return;
            }
            MessageBox.Show("Transferência anulado com sucesso!");
            Limpar();

        }
        private void cbarmazenOrigem_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // While the open document has lines, the origin cannot change.
                if (preenchecombo == false) return;
                cbarmazenDestino.ItemsSource = null;
                DataTable dt = ArmazemRentatix.MostrarArmazemEmpresa();
                // The destination list is a fresh table that excludes the origin, so the same
                // warehouse cannot be picked on both sides, and the origin combo's view is
                // unaffected.
                dt.DefaultView.RowFilter = $"Codigo <> '{cbarmazenOrigem.SelectedValue}'";
                cbarmazenDestino.ItemsSource = dt.DefaultView;
                cbarmazenDestino.DisplayMemberPath = "Descricao";
                cbarmazenDestino.SelectedValuePath = "Codigo";
                IDarmazenOrigem = cbarmazenOrigem.SelectedValue.ToString();
                // The product list is queried again for the new origin.
                LoadProdutoDestinoIni();
            }
            catch (Exception ex)
            {

               
            }
        }
        private void cbarmazenDestino_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (preenchecombo == false) return;
                // The destination is recorded only while preenchecombo allows changes.
                IDarmazenDestino = cbarmazenDestino.SelectedValue.ToString();
             
            }
            catch
            {              
            }
        }
        /// <summary>
        /// Family and search text both apply the combined filter through Querypesquisa.
        /// </summary>
        private void cbFamilia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Querypesquisa();
        }
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            Querypesquisa();
        }
    }
}
