/*
 * Runs a touch point-of-sale screen for restaurant sales. It lists families, tables and warehouse
 * products, and clicking a product tile posts a stock exit line onto an open sales document; the
 * screen then finalizes, cancels, parks or prints that document. Product tiles come from one full
 * query per load, turned into Produto objects 50 rows at a time. After each change the cart lines
 * are re-read from the database into CartItems, and Calcular derives the totals. The Documento
 * field and the static Business.Motor.Carrega fields, which the dialogs fill in, carry state
 * between steps. Window_Loaded must run before products can load, because CarregarProdutos returns
 * at once while carrega is false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Rentatix.Cache;
using ObteTo.Business;
using ObteTo.Business.Restaurante;
using ObteTo.Definicoes;
using ObteTo.Pages.Cadastros;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;
using static ObteTo.Definicoes.Constante;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for POSRestauranteWindows.xaml
    /// </summary>
    public partial class POSRestauranteWindows : Window
    {
        public static string NomeMesa = "0";
        public static string Idconvesaorascunho = "0";

        #region ATRIBUTOS

        private string IdMesa = "1";
        /// <summary>
        /// String copy of Documento.Codigo. LancarProduto sets it once a document exists, and
        /// finalizing sets it before printing. It is the id passed to showRelatorio and
        /// Atualizardisplay.
        /// </summary>
        private string IdDocumento = "0";
        /// <summary>
        /// Entity used when a new document is created. NovaVenda puts it back to 2 together with
        /// the label "CONSUMIDOR FINAL". LancarProduto refuses to open a FACTURA while it is below
        /// 4. LerVenda, ChamarCliente, NotaDebito selection and duplication overwrite it.
        /// </summary>
        private int CodEntidade = 2;
        /// <summary>
        /// Filled from the warehouse combo's initial selection in LoadPermiscoesarmazem. Product
        /// queries read cmbArmazens.SelectedValue directly instead.
        /// </summary>
        private string Idarmazemuso = "0";

        /// <summary>
        /// Derived from TipoDocumento.Descricao in Window_Loaded and TrocarDocumento. It selects
        /// the permission branch, the report printed, the guide vehicle rules and the consumer-name
        /// prompt. A type that matches none of the branches leaves the previous value in place,
        /// which starts as FACTURARECIBO.
        /// </summary>
        private POSTYPE POS = POSTYPE.FACTURARECIBO;

        /// <summary>
        /// Code of the source proforma or quote chosen in ConverterDocumento. When it is above
        /// zero, finalizing marks that source document with Facturado = 1.
        /// </summary>
        public int NumeroProformaOrcamento = 0;
        private string IdPartilha = "0";
        /// <summary>
        /// "0" means no vehicle is attached to the current guide. VeiculoData sets it from the
        /// vehicle list, and NovaVenda resets it.
        /// </summary>
        private string Idveiculo = "0";

        private int PosicaoProdutos = 0;
        private int Rowindex = -1;
        private int ProdutosTotal = 0;

        public bool checktotal = false;
        private double Precovariado = 0;
        private double Quantidadelancamento = 0;
        private int PosicaoFamilia = 0;
        private int ProdutosFamilia = 0;
        public bool checkFamilia = false;

        private List<string> listforma = new List<string>();

        private Dictionary<string, double> Valoresforma = new Dictionary<string, double>();

        private DataTable _dtProduto;
        /// <summary>
        /// Rows per page. Each CarregarProdutos call turns at most this many rows of dtProduto into
        /// Produto objects.
        /// </summary>
        private const int _tamanhoPagina = 50;

        /// <summary>
        /// Full result of the last product query, with no paging. CarregarProdutos and
        /// AtualizarQtds replace it, and ScrollViewer_ScrollChanged compares its row count with the
        /// pages already shown.
        /// </summary>
        private DataTable dtProduto = new DataTable();
        /// <summary>
        /// Lines of the current document as read by the last LerVenda, LerVenda2 or LerVendaQtd.
        /// btnQtd_Click walks it after a quantity change.
        /// </summary>
        private DataTable dtVenda = new DataTable();

        private EvsaLin.TipoDocumentoRentatix TipoDocumento = new EvsaLin.TipoDocumentoRentatix();
        /// <summary>
        /// True when the document type's Stock is "ISENTO". It drops the in-stock filter from
        /// product queries and switches the cart joins to left joins. It also skips the
        /// insufficient-stock checks and the stock reversals when lines change.
        /// </summary>
        private bool StockIsento = false;
        /// <summary>
        /// Gate for CarregarProdutos and AtualizarQtds, which return at once while it is false. It
        /// stays false through the constructor, so the combo selections made there load nothing.
        /// TrocarDocumento clears it while it resets the screen and sets it again before the final
        /// reload.
        /// </summary>
        private bool carrega = false;

        private Dictionary<string, Button> DicionarioFamilia = new Dictionary<string, Button>();
        private Dictionary<KeyValuePair<string, string>, string> ProdutosCheck =
            new Dictionary<KeyValuePair<string, string>, string>();

        private KeyValuePair<string, string> Value;

        private DataTable DtDadosprincipal = new DataTable();

        /// <summary>
        /// Keyboard hook created in Window_Loaded. Every modal dialog in LancarProduto and the
        /// other handlers turns it off first and back on afterwards.
        /// </summary>
        private MouseKeyEventProvider Atalho;

        DataTable Dtfamilia = new DataTable();
        DataTable DtMesa = new DataTable();

        /// <summary>
        /// Currently highlighted family button. A fresh Button with a null Tag means no family is
        /// chosen. LoadFamilia and FamiliaButton_Click compare its Tag by reference with other
        /// buttons' Tags.
        /// </summary>
        private Button botao2 = new Button();

        /// <summary>
        /// Occupancy by button text: a table's Numero or "Take Away". Opening a document sets the
        /// entry for Carrega.Mesa to true; finalizing, cancelling, parking or joining sets it to
        /// false. AtualizarVisualDasMesas turns it into bold text.
        /// </summary>
        private Dictionary<string, bool> mesasOcupadas = new Dictionary<string, bool>();

        #endregion

        /// <summary>
        /// Builds the screen for one document type. It loads user info, POS settings, locations,
        /// warehouses and families. Products are not loaded yet, because carrega is still false;
        /// Window_Loaded loads the open sale and the products.
        /// </summary>
        public POSRestauranteWindows(EvsaLin.TipoDocumentoRentatix _TipoDocumento)
        {
            InitializeComponent();
            try
            {
                // POS is not derived here; Window_Loaded maps TipoDocumento.Descricao to it once
                // the window is shown.
                TipoDocumento = _TipoDocumento;

                lbtituloPO.Text = TipoDocumento.Descricao;

                if (TipoDocumento.Stock == "ISENTO")
                {
                    StockIsento = true;
                }
                else
                {
                    StockIsento = false;
                }

                LoadUserData();
                ModeComercial();

                // The POS cache for the current module and company is loaded before the lists that
                // depend on its settings.
                ObteTo.Business.Motor.CachePostodevend.LoadCache(ObteTo.Business.Motor.Modulo, ObteTo.Business.Motor.Empresa.Codigo);
                LoadLocal();
                // Setting the warehouse combo's selection here raises SelectionChanged.
                // cmbArmazens_SelectionChanged calls CarregarProdutos, which returns early because
                // carrega is still false.
                LoadPermiscoesarmazem();
                LoadFamilia();

                CarregarPermissoes();

                // The window is its own binding source, so the XAML can bind to Produtos,
                // CartItems, ToggleDetailsCommand, NomeUsuario and RoleUsuario.
                this.DataContext = this;
                ToggleDetailsCommand = new RelayCommand<CartItem>(ToggleDetails);

                NomeUsuario = ObteTo.Business.Motor.Utilizador.Username;
                RoleUsuario = ObteTo.Business.Motor.Utilizador.Perfil.Descricao;

                // Users limited to the POS get a logout button. For them btnClose_Click shuts the
                // whole application down instead of returning to the owner window.
                if (Conversor.GetStringToBool(ObteTo.Business.Motor.Utilizador.SomentePOS))
                {
                    BtnTerminarSessao.Visibility = Visibility.Visible;
                }
                else
                {
                    BtnTerminarSessao.Visibility = Visibility.Collapsed;
                }

            }
            catch (Exception)
            { }
        }

        private void CarregarPermissoes()
        {
            try
            {
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Escapes text for the string-built SQL below: null becomes empty, each backslash is
        /// doubled and each single quote is doubled. Example: O'Neil\x becomes O''Neil\\x, which
        /// stays one literal inside the quotes.
        /// </summary>
        private static string TextoSql(string valor)
        {
            return (valor ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        #region FAMILIAS

        /// <summary>
        /// Family filter text. btnPesquisa_Click sets it from frmPesquisar. When it is empty the
        /// LIKE pattern is '%%', which matches every family with a non-null description.
        /// </summary>
        public string TextoFamilia { get; private set; } = "";

        /// <summary>
        /// Rebuilds the family bar. A "Geral" button with no Tag comes first, then one button per
        /// matching family row with Tag = Codigo. Each button is routed to FamiliaButton_Click,
        /// which sets the shared Carrega.CodigoFamilia filter and reloads the products.
        /// </summary>
        private void LoadFamilia()
        {
            try
            {
                string query = $"SELECT * FROM familias where descricao like '%{TextoSql(TextoFamilia)}%';";
                Dtfamilia = ObteTo.Business.Motor.Conexao.Select(query);

                PanelFamilia.Children.Clear();

                Button buttonFAMILIA = new Button()
                {
                    Content = "Geral",
                    Margin = new Thickness(5),
                    Padding = new Thickness(5),
                    Background = new SolidColorBrush(Colors.LightGray),
                    Foreground = new SolidColorBrush(Colors.Black)
                };

                // Geral's Tag is null, so it matches botao2.Tag only while no family is chosen (a
                // fresh Button) or while Geral is already botao2. In that case it is drawn
                // highlighted.
                if (buttonFAMILIA.Tag == botao2.Tag)
                {
                    buttonFAMILIA.Background = new SolidColorBrush(Colors.LightBlue);
                    buttonFAMILIA.Foreground = new SolidColorBrush(Colors.White);
                }
                buttonFAMILIA.Click += FamiliaButton_Click;

                // Geral becomes the reference button. A later click on it then takes the "same
                // button" branch of FamiliaButton_Click, which clears the family filter.
                botao2 = buttonFAMILIA;

                PanelFamilia.Children.Add(buttonFAMILIA);

                foreach (DataRow item in Dtfamilia.Rows)
                {
                    buttonFAMILIA = new Button()
                    {
                        Content = string.Format("{0}", item["Descricao"]),
                        Tag = item["Codigo"],
                        Margin = new Thickness(5),
                        Padding = new Thickness(5),
                        Background = new SolidColorBrush(Colors.LightGray),
                        Foreground = new SolidColorBrush(Colors.Black)
                    };


                    // Tags are boxed values read from a new query, so they are compared as object
                    // references. A rebuilt family button is not the same object as the previous
                    // botao2's Tag.
                    if (buttonFAMILIA.Tag == botao2.Tag)
                    {
                        buttonFAMILIA.Background = new SolidColorBrush(Colors.LightBlue);
                        buttonFAMILIA.Foreground = new SolidColorBrush(Colors.White);
                    }
                    buttonFAMILIA.Click += FamiliaButton_Click;
                    PanelFamilia.Children.Add(buttonFAMILIA);
                }
            }
            catch (Exception dt)
            {

            }
        }

        /// <summary>
        /// Toggles the family filter. Clicking the chosen button again greys it out, sets
        /// Carrega.CodigoFamilia to 0 and forgets it. Clicking another button greys the old one,
        /// highlights the new one and stores its numeric Tag as the family code.
        /// </summary>
        private void FamiliaButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button botaod = sender as Button;

                if (botao2.Tag == botaod.Tag)
                {
                    botaod.Background = new SolidColorBrush(Colors.LightGray);
                    botaod.Foreground = new SolidColorBrush(Colors.Black);
                    Business.Motor.Carrega.CodigoFamilia = 0;
                    botao2 = new Button();
                }
                else
                {
                    botao2.Background = new SolidColorBrush(Colors.LightGray);
                    botao2.Foreground = new SolidColorBrush(Colors.Black);
                    botaod.Background = new SolidColorBrush(Colors.LightBlue);
                    botaod.Foreground = new SolidColorBrush(Colors.White);
                    Business.Motor.Carrega.CodigoFamilia = Conversor.GetNumero(botaod.Tag);
                    botao2 = botaod;
                }

                // Restarts from page 0: the family filter changes the product set, so the pages
                // already shown must be discarded.
                CarregarProdutos(true);
            }
            catch
            {

            }
        }

        #endregion

        #region LOADDADOS

        public string NomeUsuario { get; set; } = "Usuário";
        public string RoleUsuario { get; set; } = "Administrador";
        /// <summary>
        /// Fills the location combo with a "TODAS" row (id "0") followed by every row of the local
        /// table, ordered by code, and selects TODAS.
        /// </summary>
        private void LoadLocal()
        {
            try
            {
                DataTable dtDefoult = new DataTable();

                dtDefoult.Columns.Add("id", typeof(string));
                dtDefoult.Columns.Add("Descricao", typeof(string));

                dtDefoult.Rows.Add("0", "TODAS");

                DataTable dt = new DataTable();
                string query = "SELECT Codigo as id, Descricao FROM local   order by Codigo asc";

                dt = ObteTo.Business.Motor.Conexao.Select(query);

                // The query aliases Codigo as id, so its rows have the same two columns as
                // dtDefoult and are appended after the TODAS row.
                System.Data.DataTableExtensions.CopyToDataTable(dt.AsEnumerable(), dtDefoult, LoadOption.OverwriteChanges);

                cmbLocal.ItemsSource = dtDefoult.DefaultView;
                cmbLocal.DisplayMemberPath = "Descricao";
                cmbLocal.SelectedValuePath = "id";
                cmbLocal.SelectedIndex = 0;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Fills the warehouse combo. Profile code 1 sees every warehouse of the current company;
        /// other users see only the warehouses linked to them in usuarioarmazem. Both branches
        /// preselect the default warehouse, and product loading filters on that selection.
        /// </summary>
        private void LoadPermiscoesarmazem()
        {
            try
            {
                DataTable dt = new DataTable();
                string query = string.Empty;

                cmbArmazens.Items.Clear();

                if (Business.Motor.UtizadorCodPerfil == 1)
                {
                    query = "SELECT Codigo, Descricao FROM  armazem where CodEmpresa = " + Business.Motor.Empresa.Codigo.ToString();

                    dt = ObteTo.Business.Motor.Conexao.Select(query);

                    cmbArmazens.ItemsSource = dt.DefaultView;
                    cmbArmazens.Tag = false;
                    cmbArmazens.DisplayMemberPath = "Descricao";
                    cmbArmazens.SelectedValuePath = "Codigo";

                    cmbArmazens.SelectedValue = EvsaLin.ArmazemRentatix.GetArmazemPadrao();
                    // When the default warehouse is not in the list, SelectedValue stays null and
                    // ToString throws into the empty catch, so Idarmazemuso keeps its previous
                    // value.
                    Idarmazemuso = cmbArmazens.SelectedValue.ToString();
                }
                else
                {
                    // The user record is read again here only to get the code used in the
                    // usuarioarmazem filter.
                    EvsaLin.UsuariosRentatix usuariosRentatix = new EvsaLin.UsuariosRentatix(Business.Motor.UtilizadorCodigo).Get(2);
                    query = " SELECT armazem.Codigo,Descricao FROM usuarioarmazem " +
                        " inner join armazem on armazem.Codigo=usuarioarmazem.Codarmazem " +
                        string.Format(" where usuarioarmazem.CodUsuario={0}", usuariosRentatix.Codigo);

                    dt = ObteTo.Business.Motor.Conexao.Select(query);

                    cmbArmazens.ItemsSource = dt.DefaultView;
                    cmbArmazens.Tag = false;
                    cmbArmazens.DisplayMemberPath = "Descricao";
                    cmbArmazens.SelectedValuePath = "Codigo";
                    cmbArmazens.SelectedValue = EvsaLin.ArmazemRentatix.GetArmazemPadrao();
                    Idarmazemuso = cmbArmazens.SelectedValue.ToString();
                }
            }
            catch
            {

            }
        }

        private void ModeComercial(bool balcao = false)
        {
            if ((1 == Business.Motor.Modulo) | balcao)
            {
            }
        }

        #region CARREGAR DADOS

        /// <summary>
        /// Shows the logged-in user's photo, name and profile in named XAML elements. FindName
        /// lookups that fail are skipped, so a layout without one of these elements still loads.
        /// </summary>
        private void LoadUserData()
        {
            try
            {
                // Atualizar imagem do ellipse
                if (FindName("EllipseImagem") is System.Windows.Shapes.Ellipse ellipse)
                {
                    // Converter byte[] para ImageSource
                    BitmapImage imageSource = new BitmapImage();

                    try
                    {
                        // The user photo goes through ConversorImagens.ImagemParaByte and is
                        // decoded from an in-memory stream.
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(ConversorImagens.ImagemParaByte(Business.Motor.UtilizadorFoto)))
                        {
                            imageSource.BeginInit();
                            imageSource.StreamSource = ms;
                            // OnLoad makes EndInit decode the whole image at once. The bitmap
                            // therefore no longer needs the MemoryStream, which the using block
                            // disposes right after.
                            imageSource.CacheOption = BitmapCacheOption.OnLoad;
                            imageSource.EndInit();
                        }

                        // Set only when decoding succeeded. A bad photo falls into the inner catch
                        // and leaves the ellipse unfilled, while the name and role below are still
                        // filled in.
                        ellipse.Fill = new ImageBrush(imageSource);
                    }
                    catch { }
                }

                // Atualizar nome do usuário
                if (FindName("TextNomeUsuario") is TextBlock textBlockNome)
                {
                    textBlockNome.Text = Business.Motor.UtilizadorNome;
                }

                // Atualizar função do usuário
                if (FindName("TextRoleUsuario") is TextBlock textBlockFuncao)
                {
                    textBlockFuncao.Text = Business.Motor.UtilizadorPerfil;
                }
            }
            catch
            {

            }
        }
        #endregion

        #endregion

        #region PROPRIEDADES

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tiles shown on screen. The list grows by one page of up to 50 each time the scroll
        /// reaches the bottom, and it is cleared when CarregarProdutos runs with reiniciar = true.
        /// </summary>
        public ObservableCollection<Produto> Produtos { get; set; } = new ObservableCollection<Produto>();

        public DataTemplate LayoutTemplate { get; set; }

        public ICommand ToggleDetailsCommand { get; }

        /// <summary>
        /// Flips the expanded state of one cart line. The XAML calls it through
        /// ToggleDetailsCommand with the bound CartItem.
        /// </summary>
        private void ToggleDetails(CartItem item)
        {
            item.IsExpanded = !item.IsExpanded;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region EVENTOS

        /// <summary>
        /// A POS-only user is asked for confirmation and the whole application shuts down. Any
        /// other user gets the owner window shown again and this window closed. Imprimir also calls
        /// this with null arguments after printing a converted draft.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (Conversor.GetStringToBool(ObteTo.Business.Motor.Utilizador.SomentePOS))
            {
                if (MessageBox.Show("Deseja realmente encerrar o aplicativo?", "Encerrar",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown();
                }
            }
            else
            {
                Owner.Show();
                this.Close();
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Normal)
                WindowState = WindowState.Maximized;
            else
                WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Finishes start-up in a fixed order. It installs the key hook, opens the carrega gate,
        /// derives POS from the document type, then loads any open document and the first product
        /// page.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CreateControlAtalho();
                // Must be set before CarregarProdutos below; otherwise that call returns without
                // loading anything.
                carrega = true;
                // Only these seven types are mapped here. A debit-note type is mapped only in
                // TrocarDocumento, so here it keeps POS at FACTURARECIBO.
                if (TipoDocumento.Descricao == Constante.TipoDocumentos.Factura_Recibo)
                {
                    POS = POSTYPE.FACTURARECIBO;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.FACTURA)
                {
                    POS = POSTYPE.FACTURA;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA)
                {
                    POS = POSTYPE.PROFORMA;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.ORCAMENTO)
                {
                    POS = POSTYPE.ORCAMENTO;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA)
                {
                    POS = POSTYPE.GUIADEREMESSA;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    POS = POSTYPE.GUIATRANSPORTE;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_CREDITO)
                {
                    POS = POSTYPE.NOTADECREDITO;
                }

                // The open sale is read before the products are listed, so the cart and totals
                // reflect it when the screen appears.
                LerVendaAberta();
                CarregarProdutos();
            }
            catch
            {
            }
        }

        // Página inicial
        private int _paginaAtual = 0;

        // Função que carrega 50 produtos por vez
        private bool _carregando = false;
        /// <summary>
        /// Each call runs the full product query into dtProduto, then turns only rows [page×50,
        /// min(page×50+50, count)) into Produto tiles and advances the page. Example with 120 rows:
        /// the first call adds rows 0–49 (page becomes 1), the second adds 50–99, the third adds
        /// 100–119 (page becomes 3). After that, ScrollViewer_ScrollChanged sees 3×50 = 150 ≥ 120
        /// and stops calling.
        /// </summary>
        private void CarregarProdutos(bool reiniciar = false)
        {
            try
            {
                // Returns before the reset below, so a reiniciar call made while the gate is
                // closed leaves the current tiles and page number untouched.
                if (!carrega)
                    return;
                // Without this reset a filter change would append new rows after the old tiles and
                // start from a page offset that no longer fits the new result.
                if (reiniciar)
                {
                    _paginaAtual = 0;
                    Produtos.Clear();
                }

                // SQL Base
                string query = @"
            select 
                stock.codigo, 
                produtos.codigo as CodProduto, 
                produtos.Servico, 
                produtos.descricao,
                stock.qtdade, 
                produtounidade.preco, 
                produtounidade.precovenda, 
                produtos.Foto, 
                stock.codarmazem, 
                produtos.Dimensao, 
                produtos.orcamento, 
                produtos.balanca 
            from produtos 
            join stock on stock.codproduto = produtos.codigo 
            join produtounidade on produtounidade.codproduto = produtos.codigo
            where produtounidade.codunidade=1 
              and produtos.interno=0";

                // Adiciona filtro de pesquisa se houver texto
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    // The description is matched as an upper-cased substring. The barcode is
                    // compared with LIKE without wildcards, so it matches only the whole code, in
                    // its original case.
                    query += $" and (produtos.descricao like '%{TextoSql(txtPesquisa.Text.ToUpper())}%' or produtos.barra like '{TextoSql(txtPesquisa.Text)}')";
                }

                // Filtros de Permissão e Negócio
                if (!StockIsento)
                {
                    // Documents that move stock list only products with stock above zero, plus
                    // services and kits.
                    query += " and (stock.qtdade > 0 OR produtos.servico = 1 OR produtos.kit = 1)";
                }
                // Proformas and both kinds of guide list physical products only; services are left
                // out.
                if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA ||
                    TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA ||
                    TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    query += " and produtos.servico = 0";
                }
                // Shared family filter set by FamiliaButton_Click and reset by NovaVenda; 0 lists
                // every family.
                if (Business.Motor.Carrega.CodigoFamilia > 0)
                {
                    query += $" and produtos.codfamilia = {ObteTo.Business.Motor.Carrega.CodigoFamilia}";
                }

                // Only stock rows of the selected warehouse with status 1 are listed.
                query += $" and stock.codarmazem = {ObteTo.Utilidades.Conversor.GetNumero(cmbArmazens.SelectedValue)} and stock.status = 1";

                // Setting for alphabetical order. Without it the query gives no ORDER BY, so row
                // order is whatever the database returns.
                if (CachePostodevenda.Ordenarporalfabeto)
                {
                    query += " order by produtos.descricao";
                }

                // 1. Executa a busca geral sem LIMIT
                object resultado = ObteTo.Business.Motor.Conexao.Select(query);
                dtProduto = (DataTable)resultado;

                // Example: on the third call _paginaAtual is 2, so offset = 100, and fim stops at
                // the row count when fewer than 150 rows exist.
                int offset = _paginaAtual * _tamanhoPagina;
                int fim = Math.Min(offset + _tamanhoPagina, dtProduto.Rows.Count);

                // 2. Cria apenas os 50 objetos do C# que serão exibidos na tela
                for (int i = offset; i < fim; i++)
                {
                    DataRow item = dtProduto.Rows[i];

                    // The tile's Codigo is the stock row code, not the product code.
                    // Produto_LeftButtonClick passes it to LancarProduto as CodStock.
                    Produtos.Add(new Produto
                    {
                        Codigo = ObteTo.Utilidades.Conversor.GetNumero(item["codigo"]),
                        CodProduto = item["CodProduto"].ToString(),
                        Servico = Convert.ToBoolean(item["Servico"]),
                        Descricao = item["descricao"].ToString(),
                        Quantidade = Convert.ToDouble(item["qtdade"]),
                        Preco = Convert.ToDouble(item["preco"]),
                        PrecoVenda = Convert.ToDouble(item["precovenda"]),
                        Foto = item["Foto"].ToString(),
                        CodArmazem = Convert.ToInt32(item["codarmazem"]),
                        Dimensao = item["Dimensao"].ToString(),
                        Orcamento = Convert.ToBoolean(item["orcamento"]),
                        Balanca = Convert.ToBoolean(item["balanca"])
                    });
                }

                // Advances even when no rows were added, so a later scroll check compares against
                // a page that lies past the data.
                _paginaAtual++;
            }
            catch (Exception ex)
            {
                // Failures here are shown to the user, unlike most handlers in this window, which
                // swallow them.
                MessageBox.Show("Erro ao carregar produtos: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // Botão Próximo (Scroll para o final)
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Loads the next page when the list is scrolled to its bottom and dtProduto still has
            // rows beyond the pages shown. When the content is shorter than the viewport,
            // VerticalOffset and ScrollableHeight are both 0, so any scroll-changed event asks for
            // the next page.
            try
            {
                // Encontra o ScrollViewer
                var scrollViewer = sender as ScrollViewer;

                // Verifica se chegou ao fundo
                if (scrollViewer != null && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
                {
                    // Chegou ao fundo - carrega mais itens
                    if ((_paginaAtual) * _tamanhoPagina < dtProduto.Rows.Count)
                    {
                        // CarregarProdutos runs the whole query again and appends the next slice
                        // of the fresh result.
                        CarregarProdutos();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Loads the open document of the current type: DocumentoAberto gives its code and Get(1)
        /// reads it into Documento. For a debit note it also loads the referenced document into
        /// NotaDebito. The cart is read only when a document exists.
        /// </summary>
        private void LerVendaAberta()
        {
            try
            {
                // Documento is replaced even when no document is open, so a previous in-memory
                // document is dropped.
                Documento = new EvsaLin.DocumentoRentatix(EvsaLin.DocumentoRentatix.DocumentoAberto(TipoDocumento.Codigo)).Get(1);

                if (Documento.TipoDocumento.Codigo == EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_DEBITO).Codigo)
                {
                    DocumentoNotaDebitoRentatix documentoNotaDebito = new DocumentoNotaDebitoRentatix();
                    documentoNotaDebito.NotaDebito.Codigo = Documento.Codigo;
                    NotaDebito = documentoNotaDebito.GetPorNotaDebito().Documento;
                }

                if (Documento.Codigo > 0)
                {
                    LerVenda();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The hook covers the program, so it sees keys even when this window has no focus. That is
        /// why it is turned off around every modal dialog.
        /// </summary>
        private void CreateControlAtalho()
        {
            Atalho = new MouseKeyEventProvider();
            Atalho.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            Atalho.Enabled = true;
            Atalho.KeyUp += Atalho_KeyUp;
        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }

        /// <summary>
        /// Resolves the clicked tile to its bound Produto and posts it to the current document. It
        /// then refreshes the quantities shown on the tiles, since posting a line lowers stock.
        /// </summary>
        private void Produto_LeftButtonClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // 1. O que exatamente foi clicado na tela?
                if (sender is Border clickedBorder)
                {
                    // 2. Pegamos o objeto 'Produto' que XAML vinculou a este Border
                    if (clickedBorder.DataContext is Produto produto)
                    {
                        // 3. Agora podemos usar seus campos
                        LancarProduto(produto.Codigo);
                        // Runs even when LancarProduto returned early without posting anything;
                        // the quantities are simply re-read.
                        AtualizarQtds();
                    }
                }
            }
            catch
            {
                // Evita quebrar o POS por falha ao descobrir o produto
            }
        }

        /// <summary>
        /// Re-runs the product query and copies fresh stock quantities onto tiles that are already
        /// on screen, matched by stock code. It neither adds nor removes tiles.
        /// </summary>
        private void AtualizarQtds()
        {
            try
            {
                if (!carrega)
                    return;

                string query = @"select stock.codigo, produtos.codigo as CodProduto, produtos.Servico, produtos.descricao,stock.qtdade, produtounidade.preco, produtounidade.precovenda, produtos.Foto, stock.codarmazem, produtos.Dimensao, produtos.orcamento, produtos.balanca from produtos ";
                query += " join stock on stock.codproduto = produtos.codigo join produtounidade on produtounidade.codproduto = produtos.codigo";
                // Unlike CarregarProdutos, the search clause is always added. With empty text it
                // becomes LIKE '%%', which matches any non-null description.
                query += $" where produtounidade.codunidade=1 and produtos.interno=0 and (produtos.descricao like '%{TextoSql(txtPesquisa.Text.ToUpper())}%' or produtos.barra like '{TextoSql(txtPesquisa.Text)}')";


                if (!StockIsento)
                {
                    query += " and (stock.qtdade>0 OR produtos.servico=1 OR produtos.kit=1) ";
                }

                if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA || TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA ||
                    TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    query += " and produtos.servico = 0 ";
                }

                if (ObteTo.Business.Motor.Carrega.CodigoFamilia > 0)
                {
                    query = query + " and produtos.codfamilia=" + Business.Motor.Carrega.CodigoFamilia;
                }

                query = query + " and stock.codarmazem = " + Conversor.GetNumero(cmbArmazens.SelectedValue) + " and stock.status = 1";

                if (CachePostodevenda.Ordenarporalfabeto)
                    query = query + " order by produtos.descricao";

                // 1. Executa a busca geral sem LIMIT
                object resultado = ObteTo.Business.Motor.Conexao.Select(query);
                // dtProduto is replaced with this result, so the next scroll check counts the
                // fresh rows.
                dtProduto = (DataTable)resultado;

                // With no rows at all, the tiles keep their previous quantities.
                if (dtProduto.Rows.Count == 0)
                {
                    return;
                }
                try
                {
                    // _paginaAtual was already advanced past the shown pages. With one page shown
                    // it is 1, so fim = min(100, count) and the loop scans up to one page beyond
                    // the visible tiles.
                    int offset = _paginaAtual * _tamanhoPagina;
                    int fim = Math.Min(offset + _tamanhoPagina, dtProduto.Rows.Count);

                    for (int i = 0; i < fim; i++)
                    {
                        DataRow item = dtProduto.Rows[i];

                        int codigoProduto = Conversor.GetNumero(item["codigo"]);
                        double novaQtd = Convert.ToDouble(item["qtdade"]);

                        // Busca o objeto na lista visível atual pelo código atrelado à UI
                        var produtoUI = Produtos.FirstOrDefault(p => p.Codigo == codigoProduto);

                        // Rows whose stock code has no tile are skipped.
                        if (produtoUI != null)
                        {
                            produtoUI.Quantidade = novaQtd;
                        }
                    }
                }
                catch (Exception dt)
                {
                    MessageBox.Show(dt.Message);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds one product line to the current document. It ensures an open shift and a document,
        /// checks the product's state and rules, and gets the unit, price and quantity, which may
        /// come from dialogs. It then checks stock, posts the exit through
        /// Documento.LancarSaidaStock and refreshes that cart line. Any failed check or cancelled
        /// dialog returns without posting anything.
        /// </summary>
        private void LancarProduto(int CodStock)
        {
            try
            {
                // Clears the note shared through Carrega, so a value left by an earlier dialog is
                // not carried into this line.
                Business.Motor.Carrega.Obs = null;
                int CodProdutoUnidade = 0;

                // No sale without a shift. When none is open, Verificar(true) decides whether to
                // open one, and AberturaCaixa(0) opens it.
                if (Business.Motor.CodigoTurnoAberto == 0)
                {
                    if (EvsaLin.TurnoVendedorRentatix.Verificar(true))
                    {
                        EvsaLin.TurnoVendedorRentatix turnoVendedor = EvsaLin.TurnoVendedorRentatix.AberturaCaixa(0);
                        if (turnoVendedor.Codigo > 0)
                        {
                            Business.Motor.CodigoTurnoAberto = turnoVendedor.Codigo;
                        }
                    }
                }

                // Still no shift, either because opening was declined or because it failed, so the
                // product is not posted.
                if (Business.Motor.CodigoTurnoAberto == 0) return;

                // The checks in this block apply only when the line would create a new document.
                // Once a document exists, its entity and name stay as they are.
                if (Documento.Codigo == 0)
                {
                    // A FACTURA may not be issued to an entity code below 4. The client picker is
                    // offered first, and the line is refused if the entity is still below 4
                    // afterwards.
                    if (Conversor.GetNumero(CodEntidade) < 4 && TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.FACTURA))
                    {
                        ChamarCliente();
                        if (Conversor.GetNumero(CodEntidade) < 4)
                        {
                            MessageBox.Show("Não é permitido emitir " + TipoDocumento.Descricao + " a Consumidor Final");
                            return;
                        }
                    }

                    // With the alternative-consumer setting on, a receipt-invoice for the default
                    // consumer asks for a name or number through frmDescricaoforma. That text
                    // replaces the label and becomes the client name on the new document.
                    if (CachePostodevenda.ConsumidorAltenativo && CodEntidade == 2 && lblEntidade.Text == "CONSUMIDOR FINAL" && POS == POSTYPE.FACTURARECIBO)
                    {
                        // The key hook is turned off while a modal dialog is open and
                        // turned back on at every exit, including cancel. The dialogs below follow
                        // the same pattern.
                        Atalho.Enabled = false;
                        frmDescricaoforma frmDescricaoforma = new frmDescricaoforma();
                        if (frmDescricaoforma.ShowDialog() == false)
                        {
                            Atalho.Enabled = true;
                            LeitorFocus();
                            return;
                        }

                        lblEntidade.Text = frmDescricaoforma.numero;
                        Business.Motor.Carrega.NomeCliente = frmDescricaoforma.numero;
                        Atalho.Enabled = true;
                    }

                    // The document created below takes its name from Carrega.NomeCliente, so the
                    // label's current text is copied there first.
                    Business.Motor.Carrega.NomeCliente = lblEntidade.Text;
                }

                // Guides cannot take lines while no vehicle is registered; CheckVeiculoGuias
                // offers to register one.
                if (!CheckVeiculoGuias())
                {
                    return;
                }

                // CodStock is a stock row code (the tile's Codigo). Get(2) loads it together with
                // its product flags, which the checks below read.
                EvsaLin.StockRentatix stockD = new EvsaLin.StockRentatix(CodStock).Get(2);

                // Starts from the document's stored observation. A dimension product appends its
                // measurement note to it before posting.
                string OBS = Documento.Observacao;

                // Stock under inventory cannot be sold.
                if (stockD.Inventario == 1)
                {
                    MessageBox.Show("Este produto encontra-se em inventário");
                    return;
                }

                // Any product with Servico > 0 is refused on a proforma.
                if (stockD.Produto.Servico > 0 && TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.PROFORMA))
                {
                    MessageBox.Show("Numa Proforma não poder haver serviços. Adicione simplesmente produtos");
                    return;
                }

                Business.Motor.Carrega.CodigoUnidade = 0;

                // A product with no units returns silently. With one unit its code (first column)
                // is used. With several, frmUnidadeSelectDialog asks, and cancelling leaves the
                // code at 0, which returns.
                DataTable dtUnidades = EvsaLin.ProdutoUnidadeRentatix.GetByProduto(stockD.Produto.Codigo);

                if (dtUnidades.Rows.Count == 0) return;

                if (dtUnidades.Rows.Count == 1)
                {
                    CodProdutoUnidade = Conversor.GetNumero(dtUnidades.Rows[0][0]);
                }
                else
                {
                    frmUnidadeSelectDialog frmUnidadeSelectDialog = new frmUnidadeSelectDialog(dtUnidades);

                    if (frmUnidadeSelectDialog.ShowDialog() == true)
                    {
                        CodProdutoUnidade = frmUnidadeSelectDialog.CodProdutoUnidade;
                    }

                    if (CodProdutoUnidade == 0)
                    {
                        return;
                    }
                }

                // Reached only when the single unit row's first column reads as 0.
                if (CodProdutoUnidade == 0)
                {
                    MessageBox.Show("Deve escolher uma unidade");
                    return;
                }

                // The sale price starts from the chosen unit's PrecoVenda. Quote-type products can
                // replace it with a typed price below.
                EvsaLin.ProdutoUnidadeRentatix produtoUnidade = new EvsaLin.ProdutoUnidadeRentatix(CodProdutoUnidade).Get(1);
                double Preco = produtoUnidade.PrecoVenda;

                // A technical service needs at least one employee with tecnico = 1, because
                // Tecnico() later asks to pick one.
                if (stockD.Produto.ServicoTecnico == 1)
                {
                    DataTable dtsevicotecnico = Business.Motor.Conexao.Select("select * from funcionarios where tecnico = 1");
                    if (dtsevicotecnico.Rows.Count == 0)
                    {
                        MessageBox.Show("Deve Cadastrar pelo menos um funcionario como técnico");
                        return;
                    }
                }

                //Confirmar se o produto e orçamento
                frmPrecovariadoTouch.preco = 0;
                // Products flagged Orcamento take a typed price. The static preco was reset just
                // above, so a value from an earlier dialog is not reused.
                if (stockD.Produto.Orcamento > 0)
                {
                    Atalho.Enabled = false;
                    frmPrecovariadoTouch frmPrecovariado = new frmPrecovariadoTouch();
                    if (frmPrecovariado.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }
                    Preco = frmPrecovariadoTouch.preco;
                }

                // One unit by default. The branches below may replace it with a typed quantity, a
                // weight or a length.
                double QtdN = 1;
                // A quantity prompt appears for plain items (no scale, dimension or serial) when
                // the quantity-on-entry setting is on, and always for variable and technical
                // services.
                if (
                (stockD.Produto.Balanca == 0 && stockD.Produto.Dimensao == 0 &&
                 stockD.Produto.Serie == 0 && CachePostodevenda.QuantidadeLancamento == true)
                || (stockD.Produto.ServicoVariavel == 1)
                || (stockD.Produto.ServicoTecnico == 1)
                )
                {
                    Atalho.Enabled = false;
                    frmPrecovariadoTouch.preco = 0;
                    // The price pad is reused as a numeric keypad, and its static preco holds the
                    // typed quantity. Cancelling or a value of 0 or less aborts the line.
                    if (new frmPrecovariadoTouch(false, 0).ShowDialog() == false || frmPrecovariadoTouch.preco <= 0)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }

                    QtdN = frmPrecovariadoTouch.preco;
                    Atalho.Enabled = true;
                }

                //Confirmar se o produto e escalavel
                frmPesoTouch.Qtde = 0;
                // Scale products take their quantity from frmPesoTouch, which returns the weight
                // in the static Qtde. Its result replaces any quantity typed above.
                if (stockD.Produto.Balanca > 0)
                {
                    Atalho.Enabled = false;
                    // The dialog gets the current price, the description and the stock row, and is
                    // owned by this window.
                    frmPesoTouch frmPeso = new frmPesoTouch(Conversor.GetDouble(Preco), stockD.Produto.Descricao, stockD);
                    frmPeso.Owner = this;

                    if (frmPeso.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }

                    QtdN = frmPesoTouch.Qtde;
                    Atalho.Enabled = true;
                }

                //Confirmar se o produto e comprimento
                if (stockD.Produto.Dimensao > 0)
                {
                    // Dimension products take their quantity from frmMetros. The length is also
                    // left in Carrega.Numerario and frmPesoTouch.Qtde.
                    Business.Motor.Carrega.Numerario = 0;
                    Atalho.Enabled = false;
                    frmMetros frmMetros = new frmMetros(stockD.Produto.Descricao, produtoUnidade);

                    if (frmMetros.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }

                    frmPesoTouch.Qtde = frmMetros.Qtd;
                    Business.Motor.Carrega.Numerario = frmMetros.Qtd;
                    QtdN = Business.Motor.Carrega.Numerario;

                    // The measurement note is added on a new line after the document's observation
                    // and is posted with this line.
                    OBS = OBS + "\n" + frmMetros.OBS;
                }

                // Selling below the unit's last cost needs confirmation. A cost of 0 skips the
                // question.
                if (produtoUnidade.Custo > 0 && produtoUnidade.Custo > Preco)
                {
                    if (MessageBox.Show("Preço de venda actual é inferior ao último custo. Deseja continuar?", "",
                             MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.No)
                    {
                        return;
                    }

                    Business.Motor.Carrega.Alterou = false;
                }

                // QtdUse is what AdicionarQuantidadeUnidadeSaida returns for this unit and
                // quantity. It is compared with the stock row's quantity. Services and
                // stock-exempt documents skip this check.
                double QtdActual = stockD.Qtdade;
                double QtdUse = Business.Motor.AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, QtdN);

                if (QtdActual < QtdUse && stockD.Produto.Servico == 0 && !StockIsento)
                {
                    MessageBox.Show("Produto com stock insuficiente \n Consulta o stock do mesmo produto");
                    return;
                }

                // Checked after the price prompt, since a typed price can be 0.
                if (Preco == 0)
                {
                    MessageBox.Show("O preço deve ser superior a zero");
                    return;
                }

                double DescontoCompra = 0;

                // Creates the document on the first line. A debit note first needs its reference
                // document. With no table chosen a plain document is created. With a table the
                // document is tied to it, and AbrirMesa's result is kept as the table account.
                if (Documento.Codigo == 0)
                {
                    // For a debit note the picked document's code comes back through
                    // Carrega.Codigo. The new document takes that document's entity.
                    if (TipoDocumento.Codigo == EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_DEBITO).Codigo)
                    {
                        Business.Motor.Carrega.Codigo = null;
                        frmSelectDocumento frmSelectDocumento = new frmSelectDocumento();
                        frmSelectDocumento.ShowDialog();
                        if (string.IsNullOrEmpty(Business.Motor.Carrega.Codigo))
                        {
                            MessageBox.Show("Deve selecionar o documento de referência para emissão da nota de debito");
                            return;
                        }

                        NotaDebito = new EvsaLin.DocumentoRentatix(Business.Motor.Carrega.Codigo).Get(1);
                        CodEntidade = NotaDebito.Entidade.Codigo;
                    }
                    if (Business.Motor.Carrega.CodigoMesa == 0)
                    {
                        Documento = EvsaLin.DocumentoRentatix.Criar(TipoDocumento.Codigo, Conversor.GetNumero(CodEntidade));
                    }
                    else
                    {
                        Documento = EvsaLin.DocumentoRentatix.Criar(TipoDocumento.Codigo, Conversor.GetNumero(CodEntidade), Business.Motor.Carrega.CodigoMesa);
                        // The account code returned here is what FecharMesa, AnularMesa and
                        // PendenteMesa receive later.
                        Business.Motor.Carrega.CodigoMesaConta = MesasRentatix.AbrirMesa(Business.Motor.Carrega.CodigoMesa, Documento.Codigo, Documento.Entidade.Nome);
                    }

                    // Marks the active button's text (the table Numero or "Take Away") as occupied
                    // and redraws the bold state.
                    mesasOcupadas[Business.Motor.Carrega.Mesa] = true;
                    AtualizarVisualDasMesas();

                    // Links the new debit note to its reference document. The link is stored with
                    // NotaDebito holding the new document's code and Documento holding the
                    // reference's code.
                    if (Documento.Codigo > 0 && NotaDebito.Codigo > 0)
                    {
                        DocumentoNotaDebitoRentatix documentoNotaDebito = new DocumentoNotaDebitoRentatix();
                        documentoNotaDebito.NotaDebito.Codigo = Documento.Codigo;
                        documentoNotaDebito.Documento.Codigo = NotaDebito.Codigo;
                        documentoNotaDebito.Inserir();
                    }
                }
                // Creation failed, so there is nothing to post onto.
                if (Documento.Codigo == 0) return;

                // Kept in string form for Atualizardisplay and printing.
                IdDocumento = Documento.Codigo.ToString();


                // Guides require a vehicle. VeiculoData is tried when none is set. If there is
                // still none, the guide rows are deleted, the document is annulled and the screen
                // starts a new sale.
                if (POS == POSTYPE.GUIADEREMESSA || POS == POSTYPE.GUIATRANSPORTE)
                {
                    if (Idveiculo == "0")//Verificar se já tem veiculo
                    {
                        VeiculoData();
                    }

                    if (Idveiculo == "0")
                    {
                        DataTable dtStocksaids = EvsaLin.StockSaidaRentatix.GetByDocumento(Documento.Codigo);
                        Business.Motor.Conexao.Delete(Constante.Tabela.guiaremessa, "CodDocumento=" + Documento.Codigo.ToString());
                        EvsaLin.DocumentoRentatix.AnularDocumentoSaidaStock(Documento.Codigo);
                        MessageBox.Show("Documento anulado com sucesso");
                        NovaVenda();
                        return;
                    }
                }

                // Posts the exit line with the resolved stock, unit, quantity, price and
                // observation. TemRetencao() decides whether retention applies for the current
                // entity.
                Documento.LancarSaidaStock(stockD, OBS, produtoUnidade, QtdN, 0, StockIsento, TemRetencao(), Preco, false, 0, DescontoCompra);

                Tecnico(produtoUnidade);

                // Updates just the cart line for this stock and unit instead of reloading the
                // whole cart.
                LerVenda2(CodStock, produtoUnidade.Codigo);

                // When TemDescontoTotal reports true for the new total, the line and totals are
                // read a second time.
                if (EvsaLin.DocumentoRentatix.TemDescontoTotal(TotalVenda))
                {
                    LerVenda2(CodStock, produtoUnidade.Codigo);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For technical services, opens the technician picker for the posted unit. Its result does
        /// not change what this method does next.
        /// </summary>
        private void Tecnico(EvsaLin.ProdutoUnidadeRentatix produtoUnidade)
        {
            try
            {
                if (produtoUnidade.Produto.ServicoTecnico == 1)
                {
                    if (new frmSelecionarTecnico(produtoUnidade).ShowDialog() == true)
                    {
                        return;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Retention applies when the current entity's TipoEntidade code is above 1. A failed
        /// lookup counts as no retention.
        /// </summary>
        private bool TemRetencao()
        {
            bool retencao = false;
            try
            {
                Comunicacao.EntidadeRentatix entidadeD = new Comunicacao.EntidadeRentatix(Conversor.GetNumero(CodEntidade)).Get(1);
                if (entidadeD.TipoEntidade.Codigo > 1)
                {
                    retencao = true;
                }

            }
            catch (Exception)
            {
            }
            return retencao;
        }

        /// <summary>
        /// Resets the screen for a new sale: it clears the family filter, document, debit-note
        /// link, note, search text and totals. It then reloads the products and cart and restores
        /// the default consumer.
        /// </summary>
        private void NovaVenda()
        {
            try
            {
                Business.Motor.Carrega.CodigoFamilia = 0;
                Business.Motor.GerarEtiquetaTroco = false;
                // With a document code of 0, the LerVenda call below finds no lines and empties
                // the cart.
                Documento = new EvsaLin.DocumentoRentatix();
                NotaDebito = new EvsaLin.DocumentoRentatix();
                Obs = "";
                Business.Motor.CacheFinanc.LoadCache(Business.Motor.Empresa.Codigo);
                txtPesquisa.Text = "";
                TotalVenda = 0;
                Desconto = 0;
                Imposto = 0;
                SubTotal = 0;
                // Family 0 and empty search were set above, so the product list restarts
                // unfiltered, provided the carrega gate is open.
                CarregarProdutos(true);
                LerVenda();
                // Set after LerVenda because LerVenda overwrites the entity and label from the
                // (empty) document it reads.
                CodEntidade = 2;
                lblEntidade.Text = "CONSUMIDOR FINAL";
                Business.Motor.Carrega.NomeCliente = "CONSUMIDOR FINAL";
                MoradaCliente = "";
                Idveiculo = "0";
                txtPesquisa.Focus();
            }
            catch
            {
            }
        }

        string MoradaCliente = "";
        string Obs = "";

        private EvsaLin.DocumentoRentatix Documento = new EvsaLin.DocumentoRentatix();
        private EvsaLin.DocumentoRentatix NotaDebito = new EvsaLin.DocumentoRentatix();

        private void LerVenda()
        {
            try
            {
                // The document is re-read so the entity code, label and client name follow what is
                // stored for it.
                EvsaLin.DocumentoRentatix documentoD = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(1);
                CodEntidade = documentoD.Entidade.Codigo;
                lblEntidade.Text = documentoD.Nome;
                Business.Motor.Carrega.NomeCliente = documentoD.Nome;

                // Stock-exempt documents may have exit lines with no stock-entry link. Left joins
                // keep those lines, while inner joins drop lines without a link.
                string armazens = StockIsento ? " left " : " inner ";

                string query = string.Format("select stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\n" +
                            "stocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stock.Codigo as CodStock, stocksaida.CodProdutoUnidade\r\n" +

                            "                            from stocksaida \r\n" +
                            "                            {0} join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\n" +
                            "                            {1} join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada \r\n" +
                            "                            join ProdutoUnidade on  stocksaida.CodProdutoUnidade = ProdutoUnidade.Codigo\r\n" +
                            "                            join Produtos on Produtos.Codigo = ProdutoUnidade.CodProduto\r\n" +
                            "                            join stock on stock.CodProduto = Produtos.Codigo\r\n" +
                            "                            where stocksaida.CodDocumento={2} ", armazens, armazens, Documento.Codigo);

                // A line linked to several stock entries would otherwise appear once per link. The
                // GROUP BY folds each line back into one row, and the newest lines come first.
                query = query + " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\n" +
                            "stocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stockentrada.CodStock   order by stocksaida.codigo desc";

                object DataBase = Business.Motor.Conexao.Select(query);
                dtVenda = (DataTable)DataBase;

                // Cleared before refilling so that deleted lines disappear.
                CartItems.Clear();

                TotalVenda = 0;
                SubTotal = 0;

                for (int i = 0; i < dtVenda.Rows.Count; i++)
                {
                    try
                    {
                        DataRow row = dtVenda.Rows[i];

                        // Id holds the stock row code and CodSaida the exit line code. The line
                        // buttons carry CodSaida in their Tag for the delete and quantity
                        // handlers.
                        CartItems.Add(new CartItem
                        {
                            Id = Conversor.GetNumero(row["CodStock"]),
                            CodProdutoUnidade = Conversor.GetNumero(row["CodProdutoUnidade"].ToString()),
                            CodSaida = Conversor.GetNumero(row["Codigo"]),
                            ProductName = row["Descricao"].ToString(),
                            Unidade = row["Abreviatura"].ToString(),
                            Discount = Conversor.GetDouble(row["Desconto"]),
                            IsExpanded = false,
                            Price = CachePostodevenda.Monstraimposto ? Conversor.GetDouble(row["Preco"].ToString()).ToString("N2") : Conversor.GetDouble(row["Preco"].ToString()).ToString("N2"),
                            Quantity = double.Parse(row["Qtdade"].ToString()),
                            Unity = row["Abreviatura"].ToString()
                        });
                    }
                    catch
                    {

                    }

                    // These sums sit outside the per-row try, so a row that failed to become a
                    // CartItem still counts in the totals.
                    SubTotal += Conversor.GetDouble(dtVenda.Rows[i]["Preco"]) * Conversor.GetDouble(dtVenda.Rows[i]["Qtdade"]);
                    TotalVenda += Conversor.GetDouble(dtVenda.Rows[i]["Total"]);
                }

                // Calcular changes TotalVenda in place, so it must run once after every fresh sum.
                // Each caller resets the totals before summing.
                Calcular();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refreshes one cart line after a post. It re-reads the document's lines, takes the newest
        /// row for the given stock code and unit, and updates the cart item with that unit, or
        /// appends a new item. Totals come from SUM over the whole result, rounded to 2 decimals.
        /// </summary>
        private void LerVenda2(int CodStock, int codigo)
        {
            try
            {
                try
                {
                    EvsaLin.DocumentoRentatix documentoD = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(1);
                    CodEntidade = documentoD.Entidade.Codigo;
                    lblEntidade.Text = documentoD.Nome;
                    Business.Motor.Carrega.NomeCliente = documentoD.Nome;

                    // Same left/inner choice as LerVenda. This query also returns SubTotal =
                    // Preco×Qtdade per row for the Compute below.
                    string armazens = StockIsento ? " left " : " inner ";
                    string query = string.Format("select stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\n                        stocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, \r\n                        stocksaida.retencao, servico, Dimensao, balanca, stock.Codigo as CodStock, stocksaida.CodProdutoUnidade, stocksaida.Preco * stocksaida.Qtdade as SubTotal, Unidades.Unidade\r\n                        from stocksaida \r\n                        {0} join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\n                        {1} join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada \r\n                        join ProdutoUnidade on stocksaida.CodProdutoUnidade = ProdutoUnidade.Codigo\r\n                        join unidades on unidades.Codigo = produtounidade.CodUnidade\r\n                        join Produtos on Produtos.Codigo = ProdutoUnidade.CodProduto\r\n                        join stock on stock.CodProduto = Produtos.Codigo\r\n                        where stocksaida.CodDocumento={2} ", armazens, armazens, Documento.Codigo);

                    query = query + " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, \r\n                   stocksaida.Abreviatura, stocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, \r\n                   stocksaida.retencao, servico, Dimensao, balanca, stockentrada.CodStock order by stocksaida.codigo desc";

                    object DataBase = Business.Motor.Conexao.Select(query);
                    dtVenda = (DataTable)DataBase;
                    TotalVenda = 0;
                    SubTotal = 0;
                    // Rows come newest first, so rows[0] is the most recent exit line for this
                    // stock and unit. If nothing matches, rows[0] throws and the inner catch only
                    // writes the message to the console.
                    DataRow[] rows = dtVenda.Select(" CodStock = " + CodStock + " and CodProdutoUnidade = " + codigo + "  ");
                    int codprod = Conversor.GetNumero(rows[0]["CodStock"]);
                    int ProdutoUnidade = Conversor.GetNumero(rows[0]["CodProdutoUnidade"]);

                    // The cart is matched by unit alone, so one cart item stands for every line
                    // posted with that unit.
                    var item = CartItems.FirstOrDefault(ci => ci.CodProdutoUnidade == ProdutoUnidade);
                    if (item != null)
                    {
                        item.CodSaida = Conversor.GetNumero(rows[0]["Codigo"].ToString());
                        item.CodProdutoUnidade = Conversor.GetNumero(rows[0]["CodProdutoUnidade"].ToString());
                        item.Quantity = double.Parse(rows[0]["Qtdade"].ToString());
                        item.Discount = Conversor.GetDouble(rows[0]["Desconto"]);
                        item.Price = CachePostodevenda.Monstraimposto ? Conversor.GetDouble(rows[0]["Preco"].ToString()).ToString("N2") : Conversor.GetDouble(rows[0]["Preco"].ToString()).ToString("N2");
                    }
                    else
                    {
                        CartItems.Add(new CartItem
                        {
                            Id = CodStock,
                            CodProdutoUnidade = codigo,
                            CodSaida = Conversor.GetNumero(rows[0]["Codigo"]),
                            ProductName = rows[0]["Descricao"].ToString(),
                            Unidade = rows[0]["Abreviatura"].ToString(),
                            Discount = Conversor.GetDouble(rows[0]["Desconto"]),
                            IsExpanded = false,
                            Price = CachePostodevenda.Monstraimposto ? Conversor.GetDouble(rows[0]["Preco"].ToString()).ToString("N2") : Conversor.GetDouble(rows[0]["Preco"].ToString()).ToString("N2"),
                            Quantity = double.Parse(rows[0]["Qtdade"].ToString()),
                            Unity = rows[0]["Abreviatura"].ToString()
                        });
                    }


                    TotalVenda = 0;
                    SubTotal = 0;
                    // Example: rows with SubTotal 1 000 and 300 give 1 300; Compute returns the
                    // sum and it is rounded to 2 places.
                    SubTotal = Math.Round(Conversor.GetDouble(dtVenda.Compute("SUM(SubTotal)", "")), 2);
                    TotalVenda = Math.Round(Conversor.GetDouble(dtVenda.Compute("SUM(Total)", "")), 2);

                    Calcular();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro ao ler a venda: " + ex.Message);
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loops on the vehicle dialog until it reports something other than Retry. No returns
        /// false and Yes returns true. Retry opens the active-vehicle list, stores the picked code
        /// in Idveiculo and shows the dialog again with it. LancarProduto checks Idveiculo
        /// afterwards rather than this result.
        /// </summary>
        private bool VeiculoData()
        {
            // Seeded with Retry so that a result left by an earlier use of the dialog does not end
            // the loop early.
            frmVeiculoGuia.Result = System.Windows.Forms.DialogResult.Retry;
            do
            {
                Atalho.Enabled = false;
                frmVeiculoGuia frmVeiculo = new frmVeiculoGuia(Idveiculo, IdDocumento);
                frmVeiculo.ShowDialog();
                if (frmVeiculoGuia.Result == System.Windows.Forms.DialogResult.No)
                {
                    Atalho.Enabled = true;
                    return false;
                }
                else if (frmVeiculoGuia.Result == System.Windows.Forms.DialogResult.Yes)
                {
                    Atalho.Enabled = true;
                    return true;
                }
                else if (frmVeiculoGuia.Result == System.Windows.Forms.DialogResult.Retry)
                {
                    // frmListfill is set up through static fields: the title, the base query of
                    // active vehicles, the search clause and the columns shown.
                    frmListfill.Titulo = "Veiculos";
                    frmListfill.Titulopesquisa = "Procurar em veiculos";
                    frmListfill.Query = $"SELECT Codigo,Descricao,Matricula FROM veiculos  where codEstado={EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.ATIVO)} ";
                    frmListfill.campos.Clear();
                    frmListfill.QueryPesquisa = " and Descricao like'%****%'";
                    frmListfill.campos.Add("Descricao");
                    frmListfill.campos.Add("Matricula");

                    frmListfill frmLista = new frmListfill(frmListfill.ListaTipo.None);

                    if (frmLista.ShowDialog() == true)
                    {
                        // The first column of the chosen row is the vehicle Codigo.
                        Idveiculo = frmListfill.DadosRows[0].ToString();
                    }
                }
                Atalho.Enabled = true;

            } while (frmVeiculoGuia.Result == System.Windows.Forms.DialogResult.Retry);

            // Also reached when the dialog leaves any result other than Yes, No or Retry.
            return true;
        }

        /// <summary>
        /// Only guides are checked. A guide passes when at least one vehicle exists, or when the
        /// user registers one in VeiculosAdd. Cancelling registration shows an error and refuses
        /// the line.
        /// </summary>
        private bool CheckVeiculoGuias()
        {
            string query = string.Empty;
            bool result = true;
            if (POS == POSTYPE.GUIADEREMESSA || POS == POSTYPE.GUIATRANSPORTE)
            {
                DataTable dt = new DataTable();
                query = "SELECT codigo FROM veiculos  limit 1";

                dt = Business.Motor.Conexao.Select(query);

                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    string title = (POS == POSTYPE.GUIADEREMESSA) ? "Guia de remessa" : "Guia de transporte";
                    Pages.Cadastros.VeiculosAdd frmVeiculos = new Pages.Cadastros.VeiculosAdd("0");
                    if (frmVeiculos.ShowDialog() == false)
                    {
                        MessageBox.Show($"Não é possível selecionar o produto porque não existe nenhum veículo para {title.ToLower()} por favor cadastro um veículo.",
                          title, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lets the user pick a client after a permission check. The picker returns its choice
        /// through Carrega.Codigo and Carrega.Descricao, which are cleared first. A choice becomes
        /// the entity, the label and the client name. An open document is then updated, and its
        /// retention and totals are recomputed.
        /// </summary>
        private void ChamarCliente()
        {
            try
            {
                if (!CheckPermicao("REFERÊNCIA DE ENTIDADE"))
                {
                    return;
                }

                Business.Motor.Carrega.Codigo = null;
                Business.Motor.Carrega.Descricao = null;

                frmReferenciacliente frmReferencia = new frmReferenciacliente(1);
                frmReferencia.ShowDialog();

                if (!String.IsNullOrEmpty(Business.Motor.Carrega.Codigo))
                {
                    CodEntidade = Conversor.GetNumero(Business.Motor.Carrega.Codigo);
                    lblEntidade.Text = Business.Motor.Carrega.Descricao;
                    Business.Motor.Carrega.NomeCliente = Business.Motor.Carrega.Descricao;
                    LeitorFocus();
                    // Writes the new entity and name onto an open document; does nothing when none
                    // is open.
                    TrocarCliente();

                    if (Documento.Codigo > 0)
                    {
                        // Retention depends on the entity, so it is recomputed before the totals
                        // are read again.
                        Documento.AtualizarRetencao();
                        LerVendaQtd();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recomputes only SubTotal and TotalVenda from the document's lines, using left joins
        /// whatever StockIsento is. It does not touch CartItems, so callers update the visible
        /// lines themselves when needed.
        /// </summary>
        private void LerVendaQtd()
        {
            try
            {
                EvsaLin.DocumentoRentatix documentoD = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(1);
                CodEntidade = documentoD.Entidade.Codigo;
                lblEntidade.Text = documentoD.Nome;
                Business.Motor.Carrega.NomeCliente = documentoD.Nome;

                string query = string.Format("select stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\n" +
                                             "stocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stock.Codigo as CodStock, stocksaida.CodProdutoUnidade \r\n" +

                                             "                            from stocksaida \r\n" +
                                             "                            left join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\n" +
                                             "                             left join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada \r\n" +
                                             "                            join ProdutoUnidade on  stocksaida.CodProdutoUnidade = ProdutoUnidade.Codigo\r\n" +
                                             "                            join Produtos on Produtos.Codigo = ProdutoUnidade.CodProduto\r\n" +
                                             "                            join stock on stock.CodProduto = Produtos.Codigo\r\n" +
                                             "                            where stocksaida.CodDocumento={0} ", Documento.Codigo);

                query = query + " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\n" +
                                "stocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stockentrada.CodStock   order by stocksaida.codigo desc";

                object DataBase = Business.Motor.Conexao.Select(query);
                dtVenda = (DataTable)DataBase;

                TotalVenda = 0;
                SubTotal = 0;
                for (int i = 0; i < dtVenda.Rows.Count; i++)
                {
                    SubTotal += Conversor.GetDouble(dtVenda.Rows[i]["Preco"]) * Conversor.GetDouble(dtVenda.Rows[i]["Qtdade"]);
                    TotalVenda += Conversor.GetDouble(dtVenda.Rows[i]["Total"]);
                }

                Calcular();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Running totals for the current document. Calcular and the LerVenda methods reset and
        /// refill them, and NovaVenda zeroes them.
        /// </summary>
        private double TotalVenda = 0;
        private double Desconto = 0;
        private double Imposto = 0;
        private double TotalIliquido = 0;
        private double SubTotal = 0;

        private void Calcular()
        {
            try
            {
                Desconto = EvsaLin.DocumentoRentatix.GetTotalDesconto(Documento.Codigo);

                Imposto = EvsaLin.DocumentoRentatix.GetTotalImposto(Documento.Codigo);

                TotalIliquido = EvsaLin.DocumentoRentatix.GetTotalIliquido(Documento.Codigo);

                double TotalRetencao = EvsaLin.DocumentoRentatix.GetTotalRetencao(Documento.Codigo);
                // With the setting off, the amount due is reduced by the retention.
                TotalVenda -= TotalRetencao;

                if (CacheFinanca.Retencaoinfo)
                {
                    TotalVenda += TotalRetencao;
                }

                // Tax is added on top of the line totals.
                TotalVenda += Imposto;

                // The unrounded number is kept in the label's Tag. The text is formatted with two
                // decimals.
                lblTotalpagar.Tag = TotalVenda;
                lblSubTotal.Text = "Kz " + Math.Round(SubTotal, 2).ToString("N2");
                lblImposto.Text = "Kz " + Math.Round(Imposto, 2).ToString("N2");
                lblDesconto.Text = "Kz " + Math.Round(Desconto, 2).ToString("N2");
                lblRetencao.Text = "Kz " + Math.Round(TotalRetencao, 2).ToString("N2");
                lblTotalpagar.Text = "Kz " + (TotalVenda).ToString("N2");

                Atualizardisplay(IdDocumento);
            }
            catch (Exception)
            {

            }
        }
        private void Atualizardisplay(string IdDocumento)
        {

        }

        /// <summary>
        /// Writes CodEntidade and Carrega.NomeCliente onto the open document. Nothing happens while
        /// no document exists.
        /// </summary>
        private void TrocarCliente()
        {
            try
            {
                if (Documento.Codigo > 0)
                {
                    Documento.Entidade.Codigo = CodEntidade;
                    Documento.Nome = Business.Motor.Carrega.NomeCliente;
                    Documento.Actualizar();
                }
            }
            catch
            {
            }
        }
        #region PESQUISAR EVENTO

        /// <summary>
        /// With the barcode-reader setting on, focus goes back to the search box so the next scan
        /// lands there.
        /// </summary>
        private void LeitorFocus()
        {
            if (CachePostodevenda.Leitorbarra)
            {
                txtPesquisa.Focus();
            }
        }

        private bool CheckPermicaoReferencia()
        {
            try
            {
                bool Check = false;

                if (POS == POSTYPE.FACTURA)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURA.REFERENCIADEENTIDADE == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.FACTURARECIBO)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURARECIBO.REFERENCIADEENTIDADE == false)
                    {
                        Check = true;
                    }
                }
                if (POS == POSTYPE.FACTURARASCUNHO)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURARASCUNHO.REFERENCIADEENTIDADE == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.ORCAMENTO)
                {
                    if (CachePermicaoSoft.VENDAS.ORCAMENTO.REFERENCIADEENTIDADE == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.PROFORMA)
                {
                    if (CachePermicaoSoft.VENDAS.PROFORMA.REFERENCIADEENTIDADE == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.GUIADEREMESSA)
                {
                    if (CachePermicaoSoft.VENDAS.GUIADEREMESSA.REFERENCIADEENTIDADE == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.CONVERSAORASCUNHOFACTURA)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURARASCUNHO.REFERENCIADEENTIDADE == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.CONVERSAORASCUNHOFACTURARECIBO)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURARASCUNHO.REFERENCIADEENTIDADE == false)
                    {
                        Check = true;
                    }
                }

                if (Check && MessageBox.Show("O seu perfil não tem permição para realizar está operação.\nDeseja adicionar uma conta supervisora?", "Acesso negado",
                    MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    frmAutenticaruser frmAutenticaruser = new frmAutenticaruser(POS, Tipopermicao.REFERENCIADEENTIDADE);
                    if (frmAutenticaruser.ShowDialog() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {

            }

            return true;
        }

        /// <summary>
        /// Lines of the current document shown in the cart. LerVenda rebuilds it; LerVenda2 and the
        /// quantity handler change single items.
        /// </summary>
        public ObservableCollection<CartItem> CartItems { get; set; } = new ObservableCollection<CartItem>();

        /// <summary>
        /// Every change to the search text restarts the product list from page 0 with the new
        /// filter.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            CarregarProdutos(true);
        }

        private void cmbArmazens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CarregarProdutos(true);
        }

        /// <summary>
        /// Edits the family filter text in frmPesquisar, stores it, clears the dialog's static text
        /// and rebuilds the family bar with it.
        /// </summary>
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmPesquisar frmPesquisar = new frmPesquisar(TextoFamilia);
                frmPesquisar.ShowDialog();
                TextoFamilia = frmPesquisar.texto;
                frmPesquisar.texto = "";
                LoadFamilia();
            }
            catch
            {

            }
        }

        #endregion

        /// <summary>
        /// Removes one line from the cart. If it is the only line, the whole document is cancelled
        /// through btnCancelar_Click instead.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // An empty document is not kept; cancelling it also annuls it and frees its table.
                if (CartItems.Count == 1)
                {
                    btnCancelar_Click(null, null);

                    LeitorFocus();
                    return;
                }

                Button button = sender as Button;

                // The button's Tag holds the exit line code. Get(3) loads it with its unit and
                // product.
                EvsaLin.StockSaidaRentatix stockSaidaD = new EvsaLin.StockSaidaRentatix(button.Tag).Get(3);
                if (MessageBox.Show("Deseja realmente eliminar da venda este produto\n " + stockSaidaD.ProdutoUnidade.Produto.Descricao, "Eliminar do carrinho",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    //    REVERTER O STOCK
                    if (stockSaidaD.ProdutoUnidade.Produto.Servico == 0)
                    {
                        // For physical products, each stock-entry link of the line gives its
                        // quantity back. The quantity is converted by AdicionarQuantidadeUnidade
                        // and added to the entry and to the stock row, and then the link is
                        // deleted.
                        DataTable dtStockSaidaEntrada = Business.Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + stockSaidaD.Codigo);

                        for (int i = 0; i < dtStockSaidaEntrada.Rows.Count; i++)
                        {
                            EvsaLin.Stock.StockSaidaEntradaRentatix stockSaidaEntrada = new EvsaLin.Stock.StockSaidaEntradaRentatix(dtStockSaidaEntrada.Rows[i]["Codigo"]).Get(2);

                            double QtdAdd = Business.Motor.AdicionarQuantidadeUnidade(stockSaidaD.ProdutoUnidade.Codigo, stockSaidaEntrada.Qtdade);
                            EvsaLin.StockEntradaRentatix.AumetarEntrada(stockSaidaEntrada.StockEntrada.Codigo, QtdAdd);
                            EvsaLin.StockRentatix.AumetarStock(stockSaidaEntrada.StockEntrada.Stock.Codigo, QtdAdd);

                            Business.Motor.Conexao.Delete(EvsaLin.Stock.StockSaidaEntradaRentatix.Tabela, "Codigo=" + stockSaidaEntrada.Codigo);
                        }
                    }

                    // The exit line is deleted after its links, and the cart is then reloaded in
                    // full.
                    bool result = Business.Motor.Conexao.Delete(EvsaLin.StockSaidaRentatix.Tabela, "Codigo=" + stockSaidaD.Codigo);
                    LerVenda();
                }
            }
            catch
            {
            }
        }

        private bool CheckConvsersaorascunho()
        {
            if (POS == POSTYPE.CONVERSAORASCUNHOFACTURA || POS == POSTYPE.CONVERSAORASCUNHOFACTURARECIBO)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Changes a line's quantity. The keypad value replaces the old quantity. The stock check
        /// counts the old quantity as given back. The line is rebuilt by Qdade when stock-entry
        /// links exist, or by Qdade2 when none do, and the visible item is then updated.
        /// </summary>
        private void btnQtd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;

                // The price keypad is used for the new quantity; its static preco is reset so a
                // stale value cannot be taken as input.
                frmPrecovariadoTouch.preco = 0;
                frmPrecovariadoTouch frmPrecovariado = new frmPrecovariadoTouch(false, 0);
                frmPrecovariado.ShowDialog();

                // The button's Tag is the exit line code, stored in CartItem.CodSaida.
                var itemParaAtualizar = CartItems.FirstOrDefault(ci => ci.CodSaida == Conversor.GetNumero(btn.Tag));

                // A value of 0 or less, including a cancelled keypad, leaves the line unchanged.
                double preco = frmPrecovariadoTouch.preco;

                if (preco > 0 && itemParaAtualizar != null)
                {
                    Business.Motor.Carrega.Numerario = preco;

                    EvsaLin.StockSaidaRentatix stockSaidaD = new EvsaLin.StockSaidaRentatix(itemParaAtualizar.CodSaida).Get(4);
                    double QtdAdd = Business.Motor.AdicionarQuantidadeUnidade(stockSaidaD.ProdutoUnidade.Codigo, stockSaidaD.Qtdade);

                    DataTable dtStockSaidaEntrada = Business.Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + stockSaidaD.Codigo);

                    EvsaLin.StockEntradaRentatix stockEntrada;

                    // With links, the entry comes from the first link. Without links, the first
                    // stock entry of that unit is used, and the links table is re-read (still
                    // empty) so Qdade2 is chosen below.
                    if (dtStockSaidaEntrada.Rows.Count > 0)
                    {
                        stockEntrada = new EvsaLin.StockEntradaRentatix(dtStockSaidaEntrada.Rows[0]["CodStockEntrada"]).Get(2);
                    }
                    else
                    {
                        dtStockSaidaEntrada = Business.Motor.Conexao.Select("select * from stockentrada where CodProdutounidade = " + stockSaidaD.ProdutoUnidade.Codigo);
                        stockEntrada = new EvsaLin.StockEntradaRentatix(dtStockSaidaEntrada.Rows[0]["Codigo"]).Get(2);
                        dtStockSaidaEntrada = Business.Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + stockSaidaD.Codigo);
                    }

                    // Example: stock 3, old quantity 2, new 6. If QtdAdd and the converted new
                    // quantity equal the raw values, 3 + 2 = 5 < 6, so the change is refused and
                    // the old quantity is shown again. This check runs only when links exist.
                    if (((stockEntrada.Stock.Qtdade + QtdAdd) < Business.Motor.AdicionarQuantidadeUnidadeSaida(stockSaidaD.ProdutoUnidade.Codigo, Business.Motor.Carrega.Numerario)) && stockEntrada.Stock.Produto.Servico == 0 && dtStockSaidaEntrada.Rows.Count > 0)
                    {
                        MessageBox.Show("Produto com stock insuficiente \n Consulta o stock do mesmo produto", "Quantidade");

                        itemParaAtualizar.Quantity = Conversor.GetDouble(stockSaidaD.Qtdade);
                        return;
                    }

                    if (dtStockSaidaEntrada.Rows.Count > 0)
                    {
                        Qdade(itemParaAtualizar.CodSaida, preco, stockEntrada, dtStockSaidaEntrada);
                    }
                    else
                    {
                        Qdade2(itemParaAtualizar.CodSaida, preco, stockEntrada);
                    }

                    // Qdade and Qdade2 delete the old exit line, so the item takes its new code
                    // from whatever value is in Carrega.Codigo.
                    itemParaAtualizar.CodSaida = Conversor.GetNumero(Business.Motor.Carrega.Codigo);

                    // Copies the stored quantity back onto the item from every dtVenda row with
                    // the same unit. dtVenda was refreshed inside Qdade or Qdade2, and with
                    // several such rows the last one in its order wins.
                    for (int i = 0; i < dtVenda.Rows.Count; i++)
                    {
                        int Codigo = Conversor.GetNumero(dtVenda.Rows[i]["codigo"]);
                        EvsaLin.StockSaidaRentatix stockS = new EvsaLin.StockSaidaRentatix(Codigo).Get(0);

                        if (stockS.ProdutoUnidade.Codigo == stockSaidaD.ProdutoUnidade.Codigo)
                        {
                            itemParaAtualizar.Quantity = Conversor.GetDouble(dtVenda.Rows[i]["Qtdade"]);
                        }
                    }
                    // The tiles' stock quantities change with the line, so they are refreshed.
                    AtualizarQtds();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds a linked exit line with a new quantity. For non-exempt physical products, each
        /// link's quantity goes back to its entry and the link is deleted, and QtdAdd goes back to
        /// the stock row. The old line is then deleted, and the new quantity is posted in slices
        /// across stock entries.
        /// </summary>
        private void Qdade(int Codstock, double qtd, EvsaLin.StockEntradaRentatix stockEntrada, DataTable dt)
        {
            try
            {
                //Resetar para não acrescentar
                Business.Motor.Carrega.Numerario = qtd;

                // The line is loaded before anything is deleted, because its unit, price, discount
                // and observation are reused for the new posting.
                EvsaLin.StockSaidaRentatix stockSaidaD = new EvsaLin.StockSaidaRentatix(Codstock).Get(4);

                double QtdAdd;

                // QtdAdd is the old quantity as AdicionarQuantidadeUnidade returns it for this
                // unit; it is what goes back to the stock row.
                QtdAdd = Business.Motor.AdicionarQuantidadeUnidade(stockSaidaD.ProdutoUnidade.Codigo, stockSaidaD.Qtdade);
                if (!StockIsento)
                {
                    // Same check as btnQtd_Click, repeated here because this method restores stock
                    // right after it.
                    if (((stockEntrada.Stock.Qtdade + QtdAdd) < Business.Motor.AdicionarQuantidadeUnidadeSaida(stockSaidaD.ProdutoUnidade.Codigo, Business.Motor.Carrega.Numerario)) && stockEntrada.Stock.Produto.Servico == 0)
                    {
                        MessageBox.Show("Produto com stock insuficiente \n Consulta o stock do mesmo produto", "Quantidade");
                        return;
                    }

                    if (stockEntrada.Stock.Produto.Servico == 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EvsaLin.Stock.StockSaidaEntradaRentatix stockSaidaEntrada = new EvsaLin.Stock.StockSaidaEntradaRentatix(dt.Rows[i]["codigo"]).Get(2);

                            EvsaLin.StockEntradaRentatix.AumetarEntrada(stockSaidaEntrada.StockEntrada.Codigo, stockSaidaEntrada.Qtdade);

                            Business.Motor.Conexao.Delete(EvsaLin.Stock.StockSaidaEntradaRentatix.Tabela, "Codigo=" + stockSaidaEntrada.Codigo);
                        }

                        EvsaLin.StockRentatix.AumetarStock(stockEntrada.Stock.Codigo, QtdAdd);
                    }
                }

                // Quote-type products keep the price typed on the old line; other products take
                // the unit's current sale price.
                double Preco = stockSaidaD.ProdutoUnidade.PrecoVenda;

                if (stockEntrada.Stock.Produto.Orcamento > 0)
                {
                    Preco = stockSaidaD.Preco;
                }

                // The line's discount is carried over to every slice posted below.
                double DescontoCompra = stockSaidaD.Desconto;

                // Deleted before reposting, so the document never holds both the old and the new
                // quantity.
                bool result = Business.Motor.Conexao.Delete(EvsaLin.StockSaidaRentatix.Tabela, "Codigo=" + stockSaidaD.Codigo);

                double rede;
                // Posts the remaining quantity (Carrega.Numerario) entry by entry. If StockEntrada
                // gives an entry with Actual 4 and the remainder is 10, then rede = 6: 4 are
                // posted and 6 remain. If it then gives an entry with Actual 8, rede = −2, so the
                // 6 are posted and the loop ends.
                do
                {
                    List<EvsaLin.StockEntradaRentatix> stockEntradaListLocal = new List<EvsaLin.StockEntradaRentatix>();

                    EvsaLin.StockEntradaRentatix mgx = Documento.StockEntrada(stockEntrada.Stock.Codigo, StockIsento, stockEntradaListLocal);

                    // rede is the remainder minus what the entry StockEntrada returned still
                    // holds.
                    rede = Business.Motor.Carrega.Numerario - mgx.Actual;

                    // Services have no stock entries to exhaust, so the whole quantity is posted
                    // once and the loop ends.
                    if (stockEntrada.Stock.Produto.Servico == 1)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, stockSaidaD.ProdutoUnidade, Business.Motor.Carrega.Numerario, DescontoCompra, StockIsento, TemRetencao(), Preco, false, stockSaidaD.Observacao, 0);
                        rede = 0;
                    }
                    else if (rede <= 0)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, stockSaidaD.ProdutoUnidade, Business.Motor.Carrega.Numerario, DescontoCompra, StockIsento, TemRetencao(), Preco, false, stockSaidaD.Observacao, 0);
                    }
                    else if (rede > 0)
                    {
                        // The entry covers only part of the remainder, so the remainder is reduced
                        // by what was posted.
                        Documento.LancarSaidaStock(stockEntrada.Stock, stockSaidaD.ProdutoUnidade, mgx.Actual, DescontoCompra, StockIsento, TemRetencao(), Preco, false, stockSaidaD.Observacao, 0);
                        Business.Motor.Carrega.Numerario -= mgx.Actual;
                    }

                } while (rede > 0);

                // Refreshes dtVenda and the totals; btnQtd_Click reads dtVenda right after this
                // returns.
                LerVendaQtd();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds an exit line that has no stock-entry links. For non-exempt physical products,
        /// the old quantity goes back to the given entry and QtdAdd to the stock row. The old line
        /// is deleted and the new quantity is posted in slices like Qdade, with the discount
        /// recomputed by GetDesconto for each slice.
        /// </summary>
        private void Qdade2(int Codstock, double qtd, EvsaLin.StockEntradaRentatix stockEntrada)
        {
            try
            {
                //Resetar para não acrescentar
                Business.Motor.Carrega.Numerario = qtd;

                EvsaLin.StockSaidaRentatix stockSaidaD = new EvsaLin.StockSaidaRentatix(Codstock).Get(4);

                double QtdAdd;

                // QtdAdd is what goes back to the stock row; the entry below gets the line's raw
                // quantity.
                QtdAdd = Business.Motor.AdicionarQuantidadeUnidade(stockSaidaD.ProdutoUnidade.Codigo, stockSaidaD.Qtdade);
                if (!StockIsento)
                {
                    if (((stockEntrada.Stock.Qtdade + QtdAdd) < Business.Motor.AdicionarQuantidadeUnidadeSaida(stockSaidaD.ProdutoUnidade.Codigo, Business.Motor.Carrega.Numerario)) && stockEntrada.Stock.Produto.Servico == 0)
                    {
                        MessageBox.Show("Produto com stock insuficiente \n Consulta o stock do mesmo produto", "Quantidade");
                        return;
                    }

                    if (stockEntrada.Stock.Produto.Servico == 0)
                    {
                        EvsaLin.StockEntradaRentatix.AumetarEntrada(stockEntrada.Codigo, stockSaidaD.Qtdade);
                        EvsaLin.StockRentatix.AumetarStock(stockEntrada.Stock.Codigo, QtdAdd);
                    }
                }

                double Preco = stockSaidaD.ProdutoUnidade.PrecoVenda;

                if (stockEntrada.Stock.Produto.Orcamento > 0)
                {
                    Preco = stockSaidaD.Preco;
                }

                bool result = Business.Motor.Conexao.Delete(EvsaLin.StockSaidaRentatix.Tabela, "Codigo=" + stockSaidaD.Codigo);

                // Same slicing as Qdade: rede is the remainder minus the Actual of the entry that
                // StockEntrada returns.
                double rede = 0;
                do
                {
                    List<EvsaLin.StockEntradaRentatix> stockEntradaListLocal = new List<EvsaLin.StockEntradaRentatix>();

                    EvsaLin.StockEntradaRentatix mgx = Documento.StockEntrada(stockEntrada.Stock.Codigo, StockIsento, stockEntradaListLocal);


                    rede = Business.Motor.Carrega.Numerario - mgx.Actual;

                    if (stockEntrada.Stock.Produto.Servico == 1)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, stockSaidaD.ProdutoUnidade, Business.Motor.Carrega.Numerario, EvsaLin.DocumentoRentatix.GetDesconto(stockEntrada.Stock, Business.Motor.Carrega.Numerario), StockIsento, TemRetencao(), Preco, false, stockSaidaD.Observacao, 0);
                        rede = 0;
                    }
                    else if ((rede <= 0) || StockIsento)
                    {
                        // A stock-exempt document posts the whole remainder in one pass, whatever
                        // the entry holds.
                        Documento.LancarSaidaStock(stockEntrada.Stock, stockSaidaD.ProdutoUnidade, Business.Motor.Carrega.Numerario, EvsaLin.DocumentoRentatix.GetDesconto(stockEntrada.Stock, Business.Motor.Carrega.Numerario), StockIsento, TemRetencao(), Preco, false, stockSaidaD.Observacao, 0);
                    }
                    else if (rede > 0)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, stockSaidaD.ProdutoUnidade, mgx.Actual, EvsaLin.DocumentoRentatix.GetDesconto(stockEntrada.Stock, mgx.Actual), StockIsento, TemRetencao(), Preco, false, stockSaidaD.Observacao, 0);
                        Business.Motor.Carrega.Numerario -= mgx.Actual;
                    }

                    // Proformas and quotes end after the first pass. A partial slice there leaves
                    // the rest unposted.
                    if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA || TipoDocumento.Descricao == Constante.TipoDocumentos.ORCAMENTO)
                    {
                        rede = 0;
                    }

                } while (rede > 0);

                LerVendaQtd();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies a discount to one line after the DESCONTO permission check. The button's Tag
        /// identifies the line for the discount dialog, and the cart is reloaded afterwards.
        /// </summary>
        private void btnSale_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = sender as Button;

                if (!CheckPermicao("DESCONTO"))
                {
                    return;
                }

                Atalho.Enabled = false;
                frmDescontoprodutosTouch frmDescontoprodutosTouch = new frmDescontoprodutosTouch(Conversor.GetString(button.Tag), false);
                if (frmDescontoprodutosTouch.ShowDialog() == false)
                {
                    Atalho.Enabled = true;
                    LeitorFocus();
                    return;
                }
                LerVenda();
            }
            catch
            {
            }
        }

        //Desconto
        private bool CheckPermicaoDesconto()
        {
            // Same pattern as the permission checks: it flags a missing DESCONTO permission for
            // the current type, and the draft-conversion types use the draft-invoice permission. A
            // supervisor login through frmAutenticaruser decides the result when the prompt is
            // accepted.
            try
            {
                bool Check = false;

                if (POS == POSTYPE.FACTURA)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURA.DESCONTO == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.FACTURARECIBO)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURARECIBO.DESCONTO == false)
                    {
                        Check = true;
                    }
                }
                if (POS == POSTYPE.FACTURARASCUNHO)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURARASCUNHO.DESCONTO == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.ORCAMENTO)
                {
                    if (CachePermicaoSoft.VENDAS.ORCAMENTO.DESCONTO == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.PROFORMA)
                {
                    if (CachePermicaoSoft.VENDAS.PROFORMA.DESCONTO == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.GUIADEREMESSA)
                {
                    if (CachePermicaoSoft.VENDAS.GUIADEREMESSA.DESCONTO == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.CONVERSAORASCUNHOFACTURA)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURARASCUNHO.DESCONTO == false)
                    {
                        Check = true;
                    }
                }

                if (POS == POSTYPE.CONVERSAORASCUNHOFACTURARECIBO)
                {
                    if (CachePermicaoSoft.VENDAS.FACTURARASCUNHO.DESCONTO == false)
                    {
                        Check = true;
                    }
                }

                if (Check && MessageBox.Show("O seu perfil não tem permição para realizar está operação.\nDeseja adicionar uma conta supervisora?", "Acesso negado",
                    MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    frmAutenticaruser frmAutenticaruser = new frmAutenticaruser(POS, Tipopermicao.DESCONTO);
                    if (frmAutenticaruser.ShowDialog() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Annuls the open document after a permission check and confirmation. Each exit line gives
        /// its stock back through its entry links, and the links and lines are deleted. Guide rows
        /// go, the document and its table are annulled, the table is freed and a new sale starts.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicao("CANCELAR"))
                {
                    return;
                }
                EvsaLin.Stock.StockSaidaEntradaRentatix stockSaidaEntradaD = new EvsaLin.Stock.StockSaidaEntradaRentatix();

                // Checked after the permission dialog, so a user may authenticate a supervisor
                // before learning there is nothing to cancel.
                if (Documento.Codigo == 0)
                {
                    MessageBox.Show("Nenhum Documento para ser anulado");
                    return;
                }

                Business.Motor.Carrega.Alterou = false;
                if (MessageBox.Show("Deseja realmente cancelar este documento?", "Cancelar", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }

                // Every exit line of the document is undone one by one.
                DataTable dtSaidas = EvsaLin.StockSaidaRentatix.GetByDocumento(Documento.Codigo);

                for (int i = 0; i < dtSaidas.Rows.Count; i++)
                {
                    EvsaLin.StockSaidaRentatix stockSaida = new EvsaLin.StockSaidaRentatix(Conversor.GetNumero(dtSaidas.Rows[i]["Codigo"])).Get(4);
                    DataTable dt = Business.Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + dtSaidas.Rows[i]["Codigo"]);

                    for (int x = 0; x < dt.Rows.Count; x++)
                    {
                        stockSaidaEntradaD = new EvsaLin.Stock.StockSaidaEntradaRentatix(dt.Rows[x]["Codigo"]).Get(2);
                        // Stock returns only for physical products that are not kits, and only on
                        // documents that move stock.
                        if (stockSaidaEntradaD.StockEntrada.Stock.Produto.Servico == 0 && !StockIsento && stockSaidaEntradaD.StockEntrada.Stock.Produto.Kit == 0)
                        {
                            double Qtd = Business.Motor.AdicionarQuantidadeUnidade(stockSaida.ProdutoUnidade.Codigo, stockSaidaEntradaD.Qtdade);
                            EvsaLin.StockEntradaRentatix.AumetarEntrada(stockSaidaEntradaD.StockEntrada.Codigo, Qtd);
                            EvsaLin.StockRentatix.AumetarStock(stockSaidaEntradaD.StockEntrada.Stock.Codigo, Qtd);

                        }
                    }

                    // The links go first and then the exit line itself, whether or not stock was
                    // returned.
                    bool resultado = Business.Motor.Conexao.Delete(Constante.Tabela.StockSaidaEntrada, "CodStockSaida=" + stockSaida.Codigo);
                    resultado = Business.Motor.Conexao.Delete(EvsaLin.StockSaidaRentatix.Tabela, "Codigo=" + stockSaida.Codigo);

                }

                // Guide rows of this document, if any.
                bool resultado22 = Business.Motor.Conexao.Delete(Constante.Tabela.guiaremessa, "CodDocumento=" + Documento.Codigo);

                // stockSaidaEntradaD is the last link read in the loop above, or the empty object
                // from before the loop when no link existed. The query sums the Actual of that
                // stock's entries belonging to annulled documents.
                string query = $" SELECT produtos.codigo as CodProduto, produtos.Descricao,\r\n\t\t\t                    sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,\r\n                                 stock.Codigo as CodStock\r\n                                -- stockentrada.CodProdutoUnidade, stockentrada.codigo as Codstockentrada\r\n                                FROM produtos\r\n\t\t\t                    join produtounidade on produtounidade.CodProduto = produtos.Codigo\r\n\t\t\t                    join stock on stock.CodProduto = produtos.Codigo\r\n\t\t\t                    inner join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo    \r\n\t\t\t                    inner join documentos on documentos.Codigo=stockentrada.CodDocumento   \r\n\t\t\t                    where produtos.Servico=0 and  \r\n\t\t\t                    stock.Codigo={stockSaidaEntradaD.StockEntrada.Stock.Codigo} and documentos.CodEstado= {EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.ANULADO)}\r\n\t\t\t                    and stockentrada.Actual!=0.00 ";
                query += @"  group by produtos.Codigo, stock.Codigo
			                    order by produtos.Descricao asc  ";

                DataTable dtRecuperar = Business.Motor.Conexao.Select(query);

                try
                {
                    // The stock row is reloaded and its quantity is set to the first row's summed
                    // quantity. With no rows, Rows[0] throws into the empty catch and the stock is
                    // left as it is.
                    stockSaidaEntradaD.StockEntrada.Stock = stockSaidaEntradaD.StockEntrada.Stock.Get(2);
                    stockSaidaEntradaD.StockEntrada.Stock.Qtdade = Conversor.GetDouble(dtRecuperar.Rows[0]["Quantidade"]);
                    stockSaidaEntradaD.StockEntrada.Stock.Actualizar();
                }
                catch
                {
                }

                // The document is annulled only after its lines and links are gone.
                EvsaLin.DocumentoRentatix.AnularDocumentoSaidaStock(Documento.Codigo);
                Business.Restaurante.MesasRentatix.AnularMesa(Business.Motor.Carrega.CodigoMesaConta, Business.Motor.Carrega.CodigoMesa, Documento.Codigo);
                // Frees the active button's occupancy entry before the screen resets.
                mesasOcupadas[Business.Motor.Carrega.Mesa] = false;
                AtualizarVisualDasMesas();

                MessageBox.Show("Documento anulado com sucesso");
                NovaVenda();
            }
            catch (Exception)
            {
            }
        }

        private void btnFinalizar_Click(object sender, RoutedEventArgs e)
        {
            FecharVendaDinheiroCartao();
        }

        /// <summary>
        /// Finalizes the sale. Quotes need a service, the client's address is settled, and
        /// Finalizar handles payment or the amount due. The document and its table are then closed
        /// and the payments are tidied. The document is printed, a converted source is marked
        /// invoiced and the screen resets.
        /// </summary>
        private void FecharVendaDinheiroCartao()
        {
            if (CartItems.Count == 0)
            {
                MessageBox.Show("Não existe documento a ser finalizado");
            }
            else
            {
                Business.Motor.Carrega.Alterou = false;
                try
                {
                    // A quote cannot be finalized with physical products only; at least one
                    // service line is required.
                    if (TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.ORCAMENTO))
                    {
                        if (TemServico() == false)
                        {
                            MessageBox.Show("Num Orçamento deve conter pelo menos um serviço");
                            return;
                        }
                    }

                    // A cancelled address prompt stops finalization before anything is closed.
                    if (Morada() == false) return;

                    // False covers a closed payment dialog without payment and any exception
                    // inside Finalizar.
                    if (Finalizar())
                    {
                        if (NotaDebito.Codigo > 0)
                        {
                            Obs = "Documento emitido com base no documento nº " + NotaDebito.NumDocumento + " (" +
                               NotaDebito.TipoDocumento.Descricao + ")";
                        }

                        // Closes the document with the amount due from Calcular, the address and
                        // the note. For debit notes and conversions the note names the source
                        // document.
                        EvsaLin.DocumentoRentatix.FecharDocumento(Documento.Codigo, TotalVenda, MoradaCliente, Obs);
                        // The table account opened with the document is closed with it.
                        MesasRentatix.FecharMesa(Business.Motor.Carrega.CodigoMesaConta, Business.Motor.Carrega.CodigoMesa, Documento.Codigo);
                        mesasOcupadas[Business.Motor.Carrega.Mesa] = false;
                        AtualizarVisualDasMesas();

                        EvsaLin.DocumentoRentatix documento1 = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(1);
                        DataTable dt = EvsaLin.PagamentoRentatix.GetByDocumento(documento1.Codigo);

                        // Every payment of the document is renamed to show its payment form and
                        // the document number.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EvsaLin.PagamentoRentatix pagamento = new EvsaLin.PagamentoRentatix(dt.Rows[i][EvsaLin.PagamentoRentatix.Campos.Codigo]).Get(1);

                            pagamento.Descricao = "Pagamento " + pagamento.FormaPagamento.Descricao + " referente ao documento " +
                                documento1.TipoDocumento.Descricao + " - " + documento1.NumDocumento;

                            pagamento.Actualizar();
                        }

                        // MySQL safe update mode refuses a DELETE whose WHERE uses no key, so it
                        // is turned off around this statement. The statement matches payment rows
                        // with no description in this shift's documents.
                        Business.Motor.Conexao.Select(@"set SQL_SAFE_UPDATES = 0;
                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;
                                            set SQL_SAFE_UPDATES = 1;
                                        ", Business.Motor.CodigoTurnoAberto);

                        // Keeps one payment per document and payment form. For duplicates
                        // p1.Codigo > p2.Codigo holds for all but the lowest code; with codes 10
                        // and 12 for the same form, 12 is deleted.
                        Business.Motor.Conexao.Select(string.Format(@"DELETE p1
                                            FROM pagamentos p1
                                            JOIN pagamentos p2
                                              ON p1.CodDocumento = p2.CodDocumento
                                             AND p1.CodFormaPagamento = p2.CodFormaPagamento
                                             AND p1.Codigo > p2.Codigo
                                             where p1.CodDocumento = {0};
                                        ", Documento.Codigo));

                        IdDocumento = Documento.Codigo.ToString();
                        // Imprimir also starts a new sale, or closes the window for draft
                        // conversions, before the lines below run.
                        Imprimir();

                        // The source proforma or quote of a conversion is marked invoiced once the
                        // new document is closed.
                        if (NumeroProformaOrcamento > 0)
                        {
                            EvsaLin.DocumentoRentatix documento = new EvsaLin.DocumentoRentatix(NumeroProformaOrcamento).Get(0);
                            documento.Facturado = 1;
                            documento.Actualizar();
                        }
                        NovaVenda();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Checks a named operation for the current document type. Only FACTURA, FACTURA RECIBO,
        /// ORÇAMENTO, PROFORMA and GUIA DE REMESSA are looked up, so other types pass only for
        /// administrators or after a supervisor login. Administrators pass regardless of the
        /// lookup.
        /// </summary>
        private bool CheckPermicao(string acesso)
        {
            bool Check = false;

            if (POS == POSTYPE.FACTURA && AcessoRentatix.TemAcesso("FACTURA", acesso))
            {
                Check = true;
            }

            if (POS == POSTYPE.FACTURARECIBO && AcessoRentatix.TemAcesso("FACTURA RECIBO", acesso))
            {
                Check = true;
            }

            if (POS == POSTYPE.ORCAMENTO && AcessoRentatix.TemAcesso("ORÇAMENTO", acesso))
            {
                Check = true;
            }

            if (POS == POSTYPE.PROFORMA && AcessoRentatix.TemAcesso("PROFORMA", acesso))
            {
                Check = true;
            }

            if (POS == POSTYPE.GUIADEREMESSA && AcessoRentatix.TemAcesso("GUIA DE REMESSA", acesso))
            {
                Check = true;
            }

            // The administrator profile overrides the lookup above.
            if (Business.Motor.Utilizador.Perfil.Descricao == Constante.Perfil.ADMINISTRADOR)
            {
                return true;
            }
            else if (Check == false)
            {
                // Without access, the user may log a supervisor in through frmAutenticaruser.
                // Declining the prompt refuses the operation.
                if (MessageBox.Show("O seu perfil não tem permição para realizar está operação.\nDeseja adicionar uma conta supervisora?",
                    "Acesso negado",
                    MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    frmAutenticaruser frmAutenticaruser = new frmAutenticaruser(POS, Tipopermicao.REFERENCIADEENTIDADE);
                    if (frmAutenticaruser.ShowDialog() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                    return false;

            }
            else
                return Check;
        }

        /// <summary>
        /// Same decision as CheckPermicao, but looks the operation up under the POS module,
        /// whatever the document type.
        /// </summary>
        private bool CheckPermicaoPOS(string acesso)
        {
            bool Check = false;

            if (AcessoRentatix.TemAcesso("POS", acesso))
            {
                Check = true;
            }

            if (Business.Motor.Utilizador.Perfil.Descricao == Constante.Perfil.ADMINISTRADOR)
            {
                return true;
            }
            else if (Check == false)
            {
                if (MessageBox.Show("O seu perfil não tem permição para realizar está operação.\nDeseja adicionar uma conta supervisora?", "Acesso negado",
                    MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    frmAutenticaruser frmAutenticaruser = new frmAutenticaruser(POS, Tipopermicao.REFERENCIADEENTIDADE);
                    if (frmAutenticaruser.ShowDialog() == true)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                    return false;

            }
            else
                return Check;
        }

        /// <summary>
        /// Prints the finished document with the report that matches POS. Draft conversions print
        /// as an invoice or a receipt-invoice and then close the window. Other types print and
        /// start a new sale. NOTADECREDITO has no report branch and only resets.
        /// </summary>
        private void Imprimir()
        {
            try
            {
                // Conversion types are handled first because they leave the screen instead of
                // resetting it.
                if (POS == POSTYPE.CONVERSAORASCUNHOFACTURA || POS == POSTYPE.CONVERSAORASCUNHOFACTURARECIBO)
                {
                    if (POS == POSTYPE.CONVERSAORASCUNHOFACTURA)
                    {
                        showRelatorio(DocumentoIdPrint.Factura, IdDocumento, lbtituloPO.Text.ToUpper());
                    }
                    else
                    {
                        showRelatorio(DocumentoIdPrint.FacturaRecibo, IdDocumento, lbtituloPO.Text.ToUpper());
                    }

                    btnClose_Click(null, null);
                    return;
                }

                if (POS == POSTYPE.PROFORMA)
                {
                    showRelatorio(DocumentoIdPrint.Proforma, IdDocumento, lbtituloPO.Text.ToUpper());
                }

                if (POS == POSTYPE.FACTURA)
                {
                    showRelatorio(DocumentoIdPrint.Factura, IdDocumento, lbtituloPO.Text.ToUpper());
                }
                if (POS == POSTYPE.NOTADEDEBITO)
                {
                    showRelatorio(DocumentoIdPrint.NotaDebito, IdDocumento, lbtituloPO.Text.ToUpper());
                }

                if (POS == POSTYPE.FACTURARECIBO)
                {
                    showRelatorio(DocumentoIdPrint.FacturaRecibo, IdDocumento, lbtituloPO.Text.ToUpper());
                }
                if (POS == POSTYPE.ORCAMENTO)
                {
                    showRelatorio(DocumentoIdPrint.Orcamento, IdDocumento, lbtituloPO.Text.ToUpper());
                }

                if (POS == POSTYPE.GUIADEREMESSA)
                {
                    showRelatorio(DocumentoIdPrint.GuiaRemessa, IdDocumento, lbtituloPO.Text.ToUpper());
                }

                if (POS == POSTYPE.GUIATRANSPORTE)
                {
                    showRelatorio(DocumentoIdPrint.GuiaTransporte, IdDocumento, lbtituloPO.Text.ToUpper());
                }

                if (POS == POSTYPE.FACTURARASCUNHO)
                {
                    showRelatorio(DocumentoIdPrint.FacturaRascunho, IdDocumento, lbtituloPO.Text.ToUpper());
                }

                // Resets the screen here. FecharVendaDinheiroCartao resets again after marking a
                // converted source.
                NovaVenda();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the print settings for the report. Cancelling skips printing. Otherwise the report
        /// viewer opens with the chosen settings, read back from frmPrintsetting.DataPrint2.
        /// </summary>
        private void showRelatorio(DocumentoIdPrint Documento, string IdDocumento, string name)
        {
            try
            {
                var frmPriners = new frmPrintsetting(Documento, name);

                if (frmPriners.ShowDialog() == false)
                {
                    return;
                }

                var frmRelatorioView = new frmRelatorioView(Documento, IdDocumento, frmPrintsetting.DataPrint2);
                {
                    if (frmPrintsetting.DataPrint2.VISUALIZAR)
                    {
                        // In preview mode this window hides while the viewer is open and reappears
                        // when it closes.
                        this.Hide();
                    }

                    frmRelatorioView.ShowDialog();

                    if (frmPrintsetting.DataPrint2.VISUALIZAR)
                    {
                        this.Show();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True when the document has at least one line whose product is a service. A failed query
        /// counts as false.
        /// </summary>
        private bool TemServico()
        {
            bool temServico = false;
            try
            {
                string query = "select*from stocksaida ";
                query += " join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade join produtos on produtos.Codigo = produtounidade.CodProduto ";
                query += " where produtos.servico = 1 and stocksaida.coddocumento = " + Documento.Codigo;

                DataTable dt = Business.Motor.Conexao.Select(query);

                if (dt.Rows.Count > 0)
                {
                    temServico = true;
                }
            }
            catch (Exception)
            {
            }

            return temServico;
        }

        /// <summary>
        /// Settles the delivery address before closing. Entity codes below 4 need none. An existing
        /// address is taken from the entity's first address row. Otherwise one is typed in
        /// frmObsTouch and saved to the entity. Cancelling the prompt returns false and stops
        /// finalization.
        /// </summary>
        private bool Morada()
        {
            bool evetar = false;

            try
            {
                Comunicacao.EntidadeRentatix entidadeD = new Comunicacao.EntidadeRentatix(CodEntidade).Get(0);
                if (entidadeD.Codigo < 4)
                {
                    return true;
                }

                MoradaCliente = "";
                Business.Motor.Carrega.Descricao = null;
                // Carrega.Descricao is cleared so a stale value from another dialog is not taken
                // as the address.
                DataTable dt = EvsaLin.MoradaRentatix.BuscarMorada(entidadeD.Codigo);
                if (dt.Rows.Count == 0)
                {
                    Business.Motor.Carrega.Descricao = null;

                    frmObsTouch frmObsTouch = new frmObsTouch("Morada");
                    if (frmObsTouch.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return false;
                    }

                    MoradaCliente = frmObsTouch.Obs;
                    EvsaLin.MoradaRentatix moradaRentatix = new EvsaLin.MoradaRentatix();
                    moradaRentatix.Descricao = frmObsTouch.Obs;
                    moradaRentatix.Entidade.Codigo = CodEntidade;
                    moradaRentatix.Inserir();
                    evetar = true;
                }
                else
                {
                    // Only the first stored address is used.
                    MoradaCliente = dt.Rows[0][EvsaLin.MoradaRentatix.Campos.Descricao].ToString();
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return evetar;
        }

        /// <summary>
        /// Settles payment according to the document type. Receipt-invoices go through
        /// frmPagamentopos. Debit notes on a receipt-invoice need nothing, and other debit notes
        /// and invoices get their amount due set to TotalVenda. Every other type passes. False
        /// stops finalization.
        /// </summary>
        private bool Finalizar()
        {
            bool evetar = false;

            try
            {

                // The payment dialog reports success by setting Carrega.Alterou to true, so it is
                // cleared before the dialog opens.
                Business.Motor.Carrega.Alterou = false;

                if (TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.Factura_Recibo))
                {
                    // The dialog gets the amount due after retention and tax, as computed by
                    // Calcular.
                    frmPagamentopos frmPagamento = new frmPagamentopos(TotalVenda, Documento);
                    frmPagamento.ShowDialog();
                    evetar = Business.Motor.Carrega.Alterou;

                }
                else if (NotaDebito.Codigo > 0)
                {
                    // A debit note on a receipt-invoice is closed without payment and without an
                    // amount due.
                    if (NotaDebito.TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.Factura_Recibo))
                    {
                        evetar = true;
                    }
                    else
                    {
                        EvsaLin.DocumentoRentatix documentoD = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(0);
                        documentoD.PorPagar = TotalVenda;
                        documentoD.Actualizar();
                        evetar = true;
                    }
                }
                else if (TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.FACTURA))
                {
                    EvsaLin.DocumentoRentatix documentoD = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(0);
                    documentoD.PorPagar = TotalVenda;
                    documentoD.Actualizar();
                    evetar = true;
                }
                else
                {
                    // Proformas, quotes and guides close without payment.
                    evetar = true;
                }
            }
            catch (Exception)
            {

            }

            return evetar;

        }

        private void btnCliente_Click(object sender, RoutedEventArgs e)
        {
            ChamarCliente();
        }

        /// <summary>
        /// Applies a discount to the whole document after a permission check. The document code and
        /// current total go to the discount dialog, and the cart is reloaded afterwards to show the
        /// new figures.
        /// </summary>
        private void btnDesconto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicao("DESCONTO"))
                {
                    return;
                }

                if (Documento.Codigo == 0)
                {
                    MessageBox.Show("Selecione antes pelo menos um produto ou serviço", "Documento vazio", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                Atalho.Enabled = false;
                frmDescontoprodutosTouch frmDescontoprodutosTouch = new frmDescontoprodutosTouch(Documento.Codigo.ToString(), TotalVenda, true);
                if (frmDescontoprodutosTouch.ShowDialog() == true)
                {
                    Atalho.Enabled = true;
                    LeitorFocus();
                }
                LerVenda();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Edits the document's observation. The stored text is read from the documents table into
        /// frmObsTouch's static Obs, edited, written back through Actualizar, and the static text
        /// is cleared afterwards.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Documento.Codigo != 0)
                {
                    DataTable dtobs = new DataTable();
                    string query1 = string.Format("SELECT Observacao FROM documentos where Codigo={0}", Documento.Codigo);

                    dtobs = Business.Motor.Conexao.Select(query1);
                    // checknow tells the dialog to start from the static Obs set on the next line.
                    frmObsTouch.checknow = true;
                    frmObsTouch.Obs = !string.IsNullOrWhiteSpace(dtobs.Rows[0][0].ToString()) ? dtobs.Rows[0][0].ToString() : string.Empty;

                    Atalho.Enabled = false;
                    frmObsTouch frmObservacao = new frmObsTouch("OBSERVAÇÃO");

                    if (frmObservacao.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }

                    Documento.Observacao = frmObsTouch.Obs;
                    Documento.Actualizar();

                    Atalho.Enabled = true;
                    frmObsTouch.Obs = string.Empty;
                }
                else
                {
                    MessageBox.Show("Selecione antes pelo menos um produto ou serviço", "Documento vazio", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each menu item switches the screen to a document type looked up by its description.
        /// </summary>
        private void tsmFaturaRecibo_Click(object sender, RoutedEventArgs e)
        {
            TrocarDocumento(EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.Factura_Recibo));
        }

        private void tsmFatura_Click(object sender, RoutedEventArgs e)
        {
            TrocarDocumento(EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.FACTURA));
        }

        private void stmGuiaRemessa_Click(object sender, RoutedEventArgs e)
        {
            TrocarDocumento(EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.GUIA_DE_REMESSA));
        }

        private void tsmGuiaTansporte_Click(object sender, RoutedEventArgs e)
        {
            TrocarDocumento(EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.GUIA_DE_TRANSPORTE));
        }

        private void tsmProforma_Click(object sender, RoutedEventArgs e)
        {
            TrocarDocumento(EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.PROFORMA));
        }

        private void tsmOrcamento_Click(object sender, RoutedEventArgs e)
        {
            TrocarDocumento(EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.ORCAMENTO));
        }

        /// <summary>
        /// Switches the screen to another document type. It closes the carrega gate, starts a new
        /// sale, and applies the type's title, stock mode and warehouses. It then reopens the gate,
        /// derives POS, loads any open document of the new type and rebuilds the families and
        /// products.
        /// </summary>
        private void TrocarDocumento(EvsaLin.TipoDocumentoRentatix tipoDocumento)
        {
            try
            {
                // Closed first so the product reloads fired by NovaVenda and the warehouse combo
                // do nothing while the type is half switched.
                carrega = false;
                TipoDocumento = tipoDocumento;
                // Runs before the new type's settings, so the document held for the old type is
                // dropped first.
                NovaVenda();
                // The title gets " ..." appended here, unlike the constructor, which shows the
                // plain description.
                lbtituloPO.Text = TipoDocumento.Descricao + " ...";

                if (TipoDocumento.Stock == "ISENTO")
                {
                    StockIsento = true;
                }
                else
                {
                    StockIsento = false;
                }

                LoadUserData();
                ModeComercial();
                // StockIsento and the warehouse list are settled before the gate reopens, so the
                // product load below uses them.
                LoadPermiscoesarmazem();
                carrega = true;
                if (TipoDocumento.Descricao == Constante.TipoDocumentos.Factura_Recibo)
                {
                    POS = POSTYPE.FACTURARECIBO;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.FACTURA)
                {
                    POS = POSTYPE.FACTURA;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA)
                {
                    POS = POSTYPE.PROFORMA;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.ORCAMENTO)
                {
                    POS = POSTYPE.ORCAMENTO;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA)
                {
                    POS = POSTYPE.GUIADEREMESSA;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    POS = POSTYPE.GUIATRANSPORTE;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_CREDITO)
                {
                    POS = POSTYPE.NOTADECREDITO;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_DEBITO)
                {
                    POS = POSTYPE.NOTADEDEBITO;
                }
                // An open document of the new type, if any, becomes the current one and fills the
                // cart.
                LerVendaAberta();

                LoadFamilia();

                CarregarProdutos(true);
            }
            catch
            {
            }


        }

        /// <summary>
        /// Parks the open document after a permission check and confirmation. It is marked pending
        /// in the PENDENTE state and its table account goes to pending. The table is freed and a
        /// new sale starts. If the update fails, nothing else happens.
        /// </summary>
        private void btnDeixarPendente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicao("DEIXAR PENDENTE"))
                {
                    return;
                }

                if (Documento.Codigo == 0)
                {
                    MessageBox.Show("Não existe nenhum documento aberto", "Documento vazio", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                if (MessageBox.Show("Deseja realmente deixar pendente este documento?", "Pendente", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }

                EvsaLin.DocumentoRentatix documento = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(0);
                // Both the Pendente flag and the PENDENTE state are set on the same update.
                documento.Pendente = 1;
                documento.Estado.Codigo = EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.PENDENTE);

                if (documento.Actualizar())
                {
                    MesasRentatix.PendenteMesa(Business.Motor.Carrega.CodigoMesaConta, Business.Motor.Carrega.CodigoMesa, Documento.Codigo);
                    mesasOcupadas[Business.Motor.Carrega.Mesa] = false;
                    AtualizarVisualDasMesas();
                    MessageBox.Show("Operacão realizada com sucesso", "Pendente", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    NovaVenda();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reopens a parked document when none is open. The picker returns the choice through
        /// Carrega.Codigo. A document without a table needs Take Away free, and marks it occupied.
        /// A document with a table is refused while VerificarMesaOcupadaPorDoc reports an account
        /// for it.
        /// </summary>
        private void DocumentosPendentes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("DOCUMENTOS PENDENTES"))
                {
                    return;
                }

                // Only one document can be current, so a parked one cannot replace an open one.
                if (Documento.Codigo > 0)
                {
                    MessageBox.Show("Deve terminar o documento em curso", "Documento em curso");
                    return;
                }

                Business.Motor.Carrega.Codigo = null;
                frmDocumentosPendentes frmDocumentosPendentes = new frmDocumentosPendentes(TipoDocumento);

                if (frmDocumentosPendentes.ShowDialog() == true)
                {
                    if (!string.IsNullOrEmpty(Business.Motor.Carrega.Codigo))
                    {
                        EvsaLin.DocumentoRentatix pendente = new EvsaLin.DocumentoRentatix(Business.Motor.Carrega.Codigo).Get(2);
                        if (string.IsNullOrEmpty(pendente.Mesa))
                        {
                            // The indexer throws when LoadMesas has not yet added the Take Away
                            // entry; the outer catch then drops the pick.
                            if (mesasOcupadas["Take Away"])
                            {
                                MessageBox.Show("Take Away Ocupada Deve terminar o documento em curso", "Documento em curso");
                                Business.Motor.Carrega.Codigo = null;
                                return;
                            }
                            mesasOcupadas["Take Away"] = true;
                        }
                        else
                        {
                            Dictionary<int, int> codContaMesaDisponiveis = new Dictionary<int, int>();
                            // A non-empty result means the document's table is held; the first
                            // account's table Numero is named in the message.
                            codContaMesaDisponiveis = MesasRentatix.VerificarMesaOcupadaPorDoc(Business.Motor.Carrega.Codigo);

                            if (codContaMesaDisponiveis.Count > 0)
                            {
                                MesasRentatix mesasD = new MesasRentatix(codContaMesaDisponiveis.Values.FirstOrDefault()).Get(0);
                                MessageBox.Show(mesasD.Numero + " Ocupada Deve terminar o documento em curso", "Documento em curso");
                                Business.Motor.Carrega.Codigo = null;
                                return;
                            }
                        }

                        // Under "Todos" the chosen document may be of another type: it is read under
                        // its own (LerVenda's joins follow StockIsento), as its own screen reads it.
                        if (pendente.TipoDocumento.Codigo != TipoDocumento.Codigo)
                            TrocarDocumento(pendente.TipoDocumento);
                        Documento = pendente;
                        AtualizarVisualDasMesas();
                        LerVenda();
                    }
                }
            }
            catch
            {
            }
        }

        private void Definicoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("DEFINIÇÕES"))
                {
                    return;
                }

                // The POS window hides while the settings window, which it owns, is open.
                this.Hide();
                WPFModernVerticalMenu.MainDefinicoes definicoes = new WPFModernVerticalMenu.MainDefinicoes();
                definicoes.Owner = this;
                definicoes.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void Calculadora_Click(object sender, RoutedEventArgs e)
        {
            frmCalculadora frmCalculadora = new frmCalculadora();
            frmCalculadora.Show();
        }

        private void TrocarDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("TROCAR DOCUMENTO"))
                {
                    return;
                }

                frmTrocarDocumento frmTrocarDocumento = new frmTrocarDocumento();
                if (frmTrocarDocumento.ShowDialog() == true)
                {
                    TrocarDocumento(new EvsaLin.TipoDocumentoRentatix(frmTrocarDocumento.Codigo).Get());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a document from an existing proforma or quote after a POS permission check. The
        /// dialog returns the source code and target type through Carrega, which are cleared first.
        /// A source above zero switches TipoDocumento and the title, and its lines are copied.
        /// </summary>
        private void ConverterDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("CONVERTER DOCUMENTOS"))
                {
                    return;
                }

                Business.Motor.Carrega.Codigo = null;
                Business.Motor.Carrega.TipoDocumento = new EvsaLin.TipoDocumentoRentatix();
                frmConvertDocumentos frmConvertDocumentos = new frmConvertDocumentos();

                if (frmConvertDocumentos.ShowDialog() == false)
                {
                    Atalho.Enabled = true;
                    return;
                }

                Atalho.Enabled = true;

                // Kept until finalization, which marks this source document invoiced.
                NumeroProformaOrcamento = Conversor.GetNumero(Business.Motor.Carrega.Codigo);

                if (NumeroProformaOrcamento > 0)
                {
                    // Only TipoDocumento and the title change here; POS and StockIsento keep the
                    // values of the previous type.
                    TipoDocumento = Business.Motor.Carrega.TipoDocumento;
                    lbtituloPO.Text = TipoDocumento.Descricao;
                    LancarProformaOrcamento();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies every line of the source document onto Documento. A document for the source's
        /// entity is created when none is open. The note naming the source is stored in Obs, which
        /// FecharDocumento writes on closing.
        /// </summary>
        private void LancarProformaOrcamento()
        {
            try
            {
                EvsaLin.DocumentoRentatix documento = new EvsaLin.DocumentoRentatix(NumeroProformaOrcamento).Get(1);

                if (Documento.Codigo == 0)
                {
                    Documento = EvsaLin.DocumentoRentatix.Criar(TipoDocumento.Codigo, documento.Entidade.Codigo);
                }

                if (Documento.Codigo == 0) return;

                Obs = "Documento emitido com base no documento nº " + documento.NumDocumento + " (" + documento.TipoDocumento.Descricao +
                           ")";

                DataTable dtsaidas = EvsaLin.StockSaidaRentatix.GetByDocumento(NumeroProformaOrcamento);

                for (int i = 0; i < dtsaidas.Rows.Count; i++)
                {
                    EvsaLin.StockSaidaRentatix stockSaida = new EvsaLin.StockSaidaRentatix(dtsaidas.Rows[i][0]).Get(1);
                    // Each source line is posted onto the current document by
                    // LancarSaidaStockDocumento; the cart is reloaded once after all of them.
                    Documento.LancarSaidaStockDocumento(stockSaida, false);
                }

                LerVenda();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens stock management after a POS permission check; this window hides while it is open.
        /// </summary>
        private void GestaStock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("GESTÃO DE STOCK"))
                {
                    return;
                }

                this.Hide();
                frmStockPos frmStockPos = new frmStockPos();
                frmStockPos.Owner = this;
                frmStockPos.ShowDialog();
            }
            catch
            {
            }
        }

        private void Turno_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("TURNOPOS"))
                {
                    return;
                }

                frmMeuturnoDialog frmMeuturnoDialog = new frmMeuturnoDialog(Business.Motor.CodigoTurnoAberto);

                if (frmMeuturnoDialog.ShowDialog() == true)
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ends the session after confirmation by returning to the owner window, unlike
        /// btnClose_Click, which shuts a POS-only user's application down.
        /// </summary>
        private void TerminarSessao_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Deseja realmente terminar a sessão?", "Terminar Sessão", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Owner.Show();
                this.Close();
            }
        }

        #endregion
        /// <summary>
        /// Opens the table form for a new table (code "0") and rebuilds the table buttons
        /// afterwards.
        /// </summary>
        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MesaAdd mesaAdd = new MesaAdd("0");
                mesaAdd.ShowDialog();
                LoadMesas();
            }
            catch { }
        }

        /// <summary>
        /// Edits the table filter text and rebuilds the table buttons with it.
        /// </summary>
        private void btnPesquisaMesa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmPesquisar frmPesquisar = new frmPesquisar(TextoMesa);
                frmPesquisar.ShowDialog();
                TextoMesa = frmPesquisar.texto;
                frmPesquisar.texto = "";
                LoadMesas();
            }
            catch { }
        }

        private void cmbLocal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadMesas();
        }
        /// <summary>
        /// Table filter; the query matches it against the table Numero as a substring.
        /// </summary>
        public string TextoMesa { get; private set; } = "";

        /// <summary>
        /// Button currently marked active through Tag = "Active". MesasButton_Click clears its Tag
        /// when another table is clicked.
        /// </summary>
        Button botao3 = null;
        /// <summary>
        /// Rebuilds the table bar: Take Away first, then one button per matching table. The table
        /// code is kept in the TagOriginal attached property, because Tag carries the "Active"
        /// marker. The active button is the one matching Carrega.CodigoMesa, and occupied tables
        /// are bold.
        /// </summary>
        private void LoadMesas()
        {
            try
            {
                string query = $"SELECT * FROM mesas WHERE Numero LIKE '%{TextoSql(TextoMesa)}%';";

                DtMesa = Business.Motor.Conexao.Select(query);

                PanelMesa.Children.Clear();

                // Criar botão "Take Away"
                Button buttonPED = new Button()
                {
                    Content = "Take Away",
                    Style = (Style)this.FindResource("TabButtonStyle"),
                    Margin = new Thickness(5)
                };

                // Definir o botão "Take Away" como ativo
                if (Business.Motor.Carrega.CodigoMesa == 0)
                {
                    // Take Away stands for "no table" (CodigoMesa 0). Being active makes its text
                    // the current Carrega.Mesa.
                    buttonPED.Tag = "Active";
                    Business.Motor.Carrega.Mesa = buttonPED.Content.ToString();
                    botao3 = buttonPED;
                }

                buttonPED.Click += MesasButton_Click;
                PanelMesa.Children.Add(buttonPED);

                try
                {
                    // Take Away counts as occupied when an open document of the current type
                    // exists.
                    mesasOcupadas[buttonPED.Content.ToString()] = EvsaLin.DocumentoRentatix.DocumentoAberto(TipoDocumento.Codigo) != 0;
                    AtualizarVisualDasMesas();
                }
                catch { }

                // Criar botões com os nomes das mesas
                foreach (DataRow row in DtMesa.Rows)
                {
                    string nome = row["Numero"].ToString();
                    string Codigo = row["Codigo"].ToString();

                    Button buttonMESA = new Button()
                    {
                        Content = nome,
                        Style = (Style)this.FindResource("TabButtonStyle"),
                        Margin = new Thickness(5)
                    };

                    // Take Away gets no TagOriginal, so MesasButton_Click reads null for it; each
                    // table stores its code here.
                    SetTagOriginal(buttonMESA, Codigo);

                    // Marks the table that Carrega.CodigoMesa points to as active.
                    if (Codigo == Business.Motor.Carrega.CodigoMesa.ToString())
                    {
                        buttonMESA.Tag = "Active";
                        botao3 = buttonMESA;
                    }
                    // Occupancy is keyed by the table's Numero, the text written under Carrega.Mesa.
                    if (mesasOcupadas.ContainsKey(nome) && mesasOcupadas[nome])
                    {
                        buttonMESA.FontWeight = FontWeights.Bold;
                    }

                    buttonMESA.Click += MesasButton_Click;
                    PanelMesa.Children.Add(buttonMESA);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao carregar mesas: " + ex.Message);
            }
        }

        // Evento para gerenciar os cliques dos botões
        private void MesasButton_Click(object sender, RoutedEventArgs e)
        {
            // Switches the current table. The active marker moves to the clicked button. The table
            // code comes from TagOriginal and any open account from VerificarMesaOcupada, and the
            // button text is recorded. The open document is then loaded, for Take Away by type
            // alone, for a table by type and table.
            try
            {
                Button clickedButton = sender as Button;
                // Clearing the old button's Tag first leaves exactly one button marked "Active".
                if (botao3 != null && botao3 != clickedButton)
                {
                    botao3.Tag = null;

                }
                clickedButton.Tag = "Active";
                botao3 = clickedButton;

                string posicao = GetTagOriginal(clickedButton)?.ToString();

                // A null TagOriginal (Take Away) gives the code that the == 0 branch below handles
                // as "no table".
                Business.Motor.Carrega.CodigoMesa = Conversor.GetNumero(posicao);

                //Verifica se a mesa esta associada a algum documento
                List<string> NumConta = MesasRentatix.VerificarMesaOcupada(Business.Motor.Carrega.CodigoMesa);

                // Reset so a table with no open account does not keep the previous table's account
                // code.
                Business.Motor.Carrega.CodigoMesaConta = 0;
                if (NumConta.Count > 0)
                {
                    Business.Motor.Carrega.CodigoMesaConta = Conversor.GetNumero(NumConta[0]);
                }

                Business.Motor.Carrega.Mesa = clickedButton.Content.ToString();

                // Either branch replaces Documento, so a document open on the previous table is no
                // longer current on screen.
                if (Business.Motor.Carrega.CodigoMesa == 0)
                {
                    LerVendaAberta();
                }
                else
                {
                    LerMesaAberta();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Copies an existing document into a new one after a permission check, when no document is
        /// open. The picker returns its choice through Carrega.Codigo.
        /// </summary>
        private void DuplicarDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicao("IMPORTAR DOCUMENTO"))
                {
                    return;
                }

                if (Documento.Codigo > 0)
                {
                    MessageBox.Show("Deve terminar o documento em curso", "Documento em curso");
                    return;
                }
                Business.Motor.Carrega.Codigo = null;
                frmDuplicarDocumento frmDuplicarDocumento = new frmDuplicarDocumento();

                if (frmDuplicarDocumento.ShowDialog() == true)
                {
                    if (!string.IsNullOrEmpty(Business.Motor.Carrega.Codigo))
                    {
                        DuplicarDocumentoSelecionado(Business.Motor.Carrega.Codigo);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recreates a chosen document's lines on a new document of the same type and entity. Each
        /// line is reposted at a tax-inclusive price and the cart line is refreshed. The copy is
        /// refused when a document of that type is already open.
        /// </summary>
        private void DuplicarDocumentoSelecionado(string codigo)
        {
            try
            {
                EvsaLin.DocumentoRentatix doc = new EvsaLin.DocumentoRentatix(codigo).Get(2);
                // Switching loads any open document of that type into Documento, which the next
                // check looks at.
                TrocarDocumento(doc.TipoDocumento);

                if (Documento.Codigo > 0)
                {
                    MessageBox.Show("Já existe um documento aberto desse tipo. Deve fechar primeiro");
                    return;
                }

                // The copy keeps the source's entity; the consumer-name prompt below applies only
                // when that entity is the default consumer.
                CodEntidade = doc.Entidade.Codigo;

                if (CachePostodevenda.ConsumidorAltenativo && CodEntidade == 2 && lblEntidade.Text == "CONSUMIDOR FINAL" && POS == POSTYPE.FACTURARECIBO)
                {
                    Atalho.Enabled = false;
                    frmDescricaoforma frmDescricaoforma = new frmDescricaoforma();
                    if (frmDescricaoforma.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }

                    lblEntidade.Text = frmDescricaoforma.numero;
                    Business.Motor.Carrega.NomeCliente = frmDescricaoforma.numero;
                    Atalho.Enabled = true;
                }

                if (Documento.Codigo == 0)
                {
                    Documento = EvsaLin.DocumentoRentatix.Criar(TipoDocumento.Codigo, Conversor.GetNumero(CodEntidade));
                }

                if (Documento.Codigo == 0) return;

                // Writes the entity and name onto the newly created document.
                TrocarCliente();

                // Left joins keep source lines without stock-entry links; the GROUP BY folds a
                // line linked to several entries into one row.
                string query = string.Format("select stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\nstocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stock.Codigo as CodStock, stocksaida.CodProdutoUnidade\r\n                            from stocksaida \r\n                            left join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\n                             left join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada \r\n                            join ProdutoUnidade on  stocksaida.CodProdutoUnidade = ProdutoUnidade.Codigo\r\n                            join Produtos on Produtos.Codigo = ProdutoUnidade.CodProduto\r\n                            join stock on stock.CodProduto = Produtos.Codigo\r\n                            where stocksaida.CodDocumento={0} ", doc.Codigo);

                query = query + " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\nstocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stockentrada.CodStock   order by stocksaida.codigo desc";

                DataTable dt = Business.Motor.Conexao.Select(query);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each source line is reposted from its stock row and unit with the source
                    // quantity, without observation or discount.
                    EvsaLin.StockRentatix stockD = new EvsaLin.StockRentatix(dt.Rows[i]["CodStock"]).Get(2);
                    EvsaLin.StockSaidaRentatix stockSaidaD = new EvsaLin.StockSaidaRentatix(dt.Rows[i]["codigo"]).Get(2);
                    // The stored net price is raised by the tax rate t over 100, the tax-inclusive
                    // price LancarSaidaStock expects. Example: price 1 000 at rate 14 gives
                    // 1 000 + 14 000 / 100 = 1 140, posted again as 1 000.
                    double cc = stockSaidaD.Preco + ((stockSaidaD.Preco * stockD.Produto.Taxa.Taxa) / 100);
                    Documento.LancarSaidaStock(stockD, "", stockSaidaD.ProdutoUnidade, stockSaidaD.Qtdade, 0, StockIsento, TemRetencao(), cc, false, 0, 0);
                    Tecnico(stockSaidaD.ProdutoUnidade);

                    // Refreshes the cart line for this stock and unit after each post, as
                    // LancarProduto does.
                    LerVenda2(stockD.Codigo, stockSaidaD.ProdutoUnidade.Codigo);
                    if (EvsaLin.DocumentoRentatix.TemDescontoTotal(TotalVenda))
                    {
                        LerVenda2(stockD.Codigo, stockSaidaD.ProdutoUnidade.Codigo);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the open document of the current type on Carrega.CodigoMesa, with its debit-note
        /// reference when it is a debit note, then reads its lines.
        /// </summary>
        private void LerMesaAberta()
        {
            try
            {
                Documento = new EvsaLin.DocumentoRentatix(EvsaLin.DocumentoRentatix.DocumentoMesaAberto(TipoDocumento.Codigo,
                    Business.Motor.Carrega.CodigoMesa)).Get(1);

                if (Documento.TipoDocumento.Codigo == EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_DEBITO).Codigo)
                {
                    DocumentoNotaDebitoRentatix documentoNotaDebito = new DocumentoNotaDebitoRentatix();
                    documentoNotaDebito.NotaDebito.Codigo = Documento.Codigo;
                    NotaDebito = documentoNotaDebito.GetPorNotaDebito().Documento;
                }

                // Runs even when no document is open on the table, so the cart empties for a free
                // table.
                LerVenda();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Occupancy is keyed by the button's text (the table Numero, or "Take Away"), the value
        /// written under Carrega.Mesa. Buttons with no occupancy entry keep their current weight.
        /// </summary>
        private void AtualizarVisualDasMesas()
        {
            foreach (var child in PanelMesa.Children)
            {
                if (child is Button btn)
                {
                    string numeroMesa = btn.Content?.ToString();

                    if (numeroMesa != null && mesasOcupadas.TryGetValue(numeroMesa, out bool ocupada))
                    {
                        btn.FontWeight = ocupada ? FontWeights.Bold : FontWeights.Normal;
                    }
                }
            }
        }
        /// <summary>
        /// Attached property that keeps a table button's database code while its Tag marks the
        /// active button. It is registered with MainWindow as owner type.
        /// </summary>
        public static readonly DependencyProperty TagOriginalProperty =
        DependencyProperty.RegisterAttached("TagOriginal", typeof(object), typeof(WPFModernVerticalMenu.MainWindow));

        public static void SetTagOriginal(UIElement element, object value)
        {
            element.SetValue(TagOriginalProperty, value);
        }

        public static object GetTagOriginal(UIElement element)
        {
            return element.GetValue(TagOriginalProperty);
        }



        private void btnSeperar_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Moves the current table's order onto another table picked in frmListMesa. Once the move
        /// succeeds, the current table's account is closed, its occupancy is cleared and the screen
        /// starts a new sale.
        /// </summary>
        private void btnUnir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmListMesa frmListMesa = new frmListMesa(Business.Motor.Carrega.CodigoMesa);
                frmListMesa.ShowDialog();
                // Codes of the tables chosen in the picker; only the first is used by UnirMesas.
                List<string> mesasL = frmListMesa.Produtosentrada;

                if (mesasL.Count == 0)
                {
                    return;
                }

                // The current table's account is closed only once its order is on the chosen
                // table; the screen then starts afresh on the current table.
                if (!UnirMesas(Business.Motor.Carrega.CodigoMesaConta, mesasL))
                {
                    return;
                }
                // Closes the account of the table being merged away, using the current document's
                // code.
                MesasRentatix.FecharMesa(Business.Motor.Carrega.CodigoMesaConta, Business.Motor.Carrega.CodigoMesa, Documento.Codigo);
                mesasOcupadas[Business.Motor.Carrega.Mesa] = false;
                NovaVenda();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The current table's open order goes to the first chosen table: its lines join the order
        /// open there, or, when none is open there, the order itself opens an account on that
        /// table. contaPrincipal, the current table's account, is left for the caller to close.
        /// </summary>
        private bool UnirMesas(int contaPrincipal, List<string> contasSecundarias)
        {
            // The first chosen table is the target; any others are not used.
            int mesa = Conversor.GetNumero(contasSecundarias[0]);
            // Looks for an open document of the current type on the target table; 0 means none.
            int destino = EvsaLin.DocumentoRentatix.DocumentoMesaAberto(TipoDocumento.Codigo, mesa);
            if (destino == 0)
            {
                // With nothing open on the target, the current document opens an account there.
                // Success is a positive account code.
                return MesasRentatix.AbrirMesa(mesa, Documento.Codigo, Documento.Entidade.Nome) > 0;
            }
            // With an order open on the target, every exit line of the current document is
            // re-pointed to that order's document, and the result reports whether the update
            // succeeded.
            return Business.Motor.Conexao.Update(EvsaLin.StockSaidaRentatix.Tabela, new List<string> { Constante.Campo.CodDocumento }, new List<object> { destino }, Constante.Campo.CodDocumento, Documento.Codigo);
        }
    }
}
