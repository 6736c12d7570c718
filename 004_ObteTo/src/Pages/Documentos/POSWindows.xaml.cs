/*
 * Runs a touch point-of-sale window that builds one sales document at a time, of the type it was
 * opened with or later switched to. The constructor and Window_Loaded fill the user panel,
 * warehouses and family buttons, map the type to POS, resume any open document and load the first
 * page of product tiles. A tile click runs LancarProduto, which may open a shift and create the
 * document, asks for unit, price or quantity, and posts a stock exit line; LerVenda2 and Calcular
 * then refresh the cart and totals. Dialog results come back through static fields, mostly
 * Motor.Carrega. Finishing closes and prints the document, and NovaVenda resets the screen.
 */
using CommunityToolkit.WinUI.Notifications;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for POSWindows.xaml
    /// </summary>
    public partial class POSWindows : Window
    {
        /// <summary>
        /// Keyboard hook built in CreateControlAtalho when the window loads, so it is still null
        /// while the constructor runs; the dialog-opening code toggles its Enabled flag.
        /// </summary>
        private MouseKeyEventProvider Atalho;
        public static string NomeMesa = "0";
        private string IdMesa = "1";
        /// <summary>
        /// Text copy of Documento.Codigo, refreshed in LancarProduto and before printing;
        /// frmVeiculoGuia and the report viewer receive this copy.
        /// </summary>
        private string IdDocumento = "0";
        public static string Idconvesaorascunho = "0";
        /// <summary>
        /// Customer (entity) code of the sale. NovaVenda sets it to 2 with the label CONSUMIDOR
        /// FINAL. LancarProduto and Morada treat any code below 4 as no named customer, so an
        /// invoice needs a code of 4 or more, and no address is asked for below 4.
        /// </summary>
        private int CodEntidade = 2;
        /// <summary>
        /// Document kind that selects permissions, the vehicle checks and the report printed. The
        /// same if-chain in Window_Loaded, TrocarDocumento and ConverterDocumento_Click sets it
        /// from TipoDocumento.Descricao. A description that none of them matches keeps the previous
        /// value.
        /// </summary>
        private ObteTo.Definicoes.Constante.POSTYPE POS = ObteTo.Definicoes.Constante.POSTYPE.FACTURARECIBO;
        /// <summary>
        /// Code of the source document picked in ConverterDocumento_Click. When it is above 0, the
        /// finished sale marks that source as Facturado, and LoadEstadoOrdem reads it to update a
        /// service order. NovaVenda puts it back to 0.
        /// </summary>
        public int NumeroProformaOrcamento = 0;
        private string IdPartilha = "0";
        /// <summary>
        /// Warehouse code copied from the combo's selected value in LoadPermiscoesarmazem.
        /// </summary>
        private string Idarmazemuso = "0";
        /// <summary>
        /// Vehicle code for guides; "0" means none chosen. VeiculoData sets it from the vehicle
        /// list, the same value then serves every later line of that guide, and NovaVenda resets
        /// it.
        /// </summary>
        private string Idveiculo = "0";
        private int PosicaoProdutos = 0;
        private int Rowindex = -1;
        private int ProdutosTotal = 0;
        public bool checktotal = false;
        private double Precovariado = 0.00;
        private double Quantidadelancamento = 0.00;
        private int PosicaoFamilia = 0;
        private int ProdutosFamilia = 0;
        public bool checkFamilia = false;
        private List<string> listforma = new List<string>();
        private Dictionary<String, double> Valoresforma = new Dictionary<string, double>();
        private Dictionary<String, Button> DicionarioFamilia = new Dictionary<string, Button>();
        private Dictionary<KeyValuePair<String, string>, String> ProdutosCheck = new Dictionary<KeyValuePair<String, string>, String>();
        private KeyValuePair<String, string> Value = new KeyValuePair<string, string>();
        private DataTable DtDadosprincipal = new DataTable();
        private DataTable Dtfamilia = new DataTable();
        /// <summary>
        /// The family button currently highlighted. Once a highlighted button is clicked again, a
        /// new Button, whose Tag is null, stands for no selection.
        /// </summary>
        private Button botao2 = new Button();
        /// <summary>
        /// Type of the document being built. Its Descricao is compared with the
        /// Constante.TipoDocumentos names throughout, and a Stock value of "ISENTO" sets
        /// StockIsento.
        /// </summary>
        private EvsaLin.TipoDocumentoRentatix TipoDocumento = new EvsaLin.TipoDocumentoRentatix();
        /// <summary>
        /// Product tiles shown in the grid, appended one page at a time by CarregarProdutos;
        /// AtualizarQtds only changes Quantidade on tiles already in this list.
        /// </summary>
        public ObservableCollection<Produto> Produtos { get; set; } = new ObservableCollection<Produto>(); // Para guardar produtoss em memória

        /// <summary>
        /// Number of pages already appended. The next load starts at row _paginaAtual *
        /// _tamanhoPagina: after two loads it is 2, so rows 100 to 149 come next.
        /// </summary>
        private int _paginaAtual = 0;  // Contador de página
        private const int _tamanhoPagina = 50;  // Definindo o tamanho da página como 50 itens
        private bool _carregando = false;

        /// <summary>
        /// Cart lines of the open document. LerVenda clears and rebuilds it from the database,
        /// while LerVenda2 changes or adds only the line just posted.
        /// </summary>
        public ObservableCollection<CartItem> CartItems { get; set; } = new ObservableCollection<CartItem>();

        /// <summary>
        /// True when the document type's Stock is "ISENTO". The product list then also shows items
        /// without stock, the stock sufficiency checks are skipped, and the sale queries use left
        /// joins, so lines without a stock-entry link still appear.
        /// </summary>
        bool StockIsento = false;
        /// <summary>
        /// Gate for CarregarProdutos and AtualizarQtds. It stays false until Window_Loaded, so the
        /// SelectionChanged raised when the constructor sets the warehouse combo runs no product
        /// query. TrocarDocumento clears it while it resets the screen.
        /// </summary>
        bool carrega = false;

        private DataTable _dtProduto;

        /// <summary>
        /// Full result of the last product query. Pages are sliced from it, and the scroll handler
        /// compares its row count with the pages already shown; AtualizarQtds also replaces it.
        /// </summary>
        private DataTable dtProduto = new DataTable();
        /// <summary>
        /// Lines of the open document as last read by LerVenda, LerVenda2 or LerVendaQtd;
        /// btnQtd_Click scans it after a quantity change.
        /// </summary>
        private DataTable dtVenda = new DataTable();

        /// <summary>
        /// Open document. Codigo 0 means no line has been posted yet, and LancarProduto creates the
        /// document on the first line.
        /// </summary>
        EvsaLin.DocumentoRentatix Documento = new EvsaLin.DocumentoRentatix();
        /// <summary>
        /// Reference document of a debit note. When its Codigo is above 0, Finalizar skips the
        /// payment dialog and the closing observation names this document.
        /// </summary>
        EvsaLin.DocumentoRentatix NotaDebito = new EvsaLin.DocumentoRentatix();

        /// <summary>
        /// Starts as the sum of the line Totals; Calcular turns it into the payable amount, which
        /// Finalizar and FecharDocumento receive.
        /// </summary>
        double TotalVenda = 0;
        double Desconto = 0;
        double Imposto = 0;
        double TotalIliquido = 0;
        /// <summary>
        /// Sum of price times quantity over the lines, shown before tax, discount and retention.
        /// </summary>
        double SubTotal = 0;
        /// <summary>
        /// Delivery address found or typed in Morada, passed to FecharDocumento.
        /// </summary>
        string MoradaCliente = "";
        /// <summary>
        /// Closing observation handed to FecharDocumento; it is set for conversions and debit notes
        /// and cleared by NovaVenda.
        /// </summary>
        string Obs = "";

        #region Layout
        public DataTemplate LayoutTemplate { get; set; }

        public string NomeUsuario { get; set; } = "Usuário";
        public string RoleUsuario { get; set; } = "Administrador";
        /// <summary>
        /// Bound from each cart line to expand or collapse that line's details through
        /// ToggleDetails.
        /// </summary>
        public ICommand ToggleDetailsCommand { get; }
        private void ToggleDetails(CartItem item)
        {
            item.IsExpanded = !item.IsExpanded;
        }


        /// <summary>
        /// Builds the screen for the given document type. All steps share one try, so an exception
        /// in any step silently skips every step after it, including DataContext and the command.
        /// </summary>
        public POSWindows(EvsaLin.TipoDocumentoRentatix _TipoDocumento)
        {
            InitializeComponent();
            try
            {
                // Loads the current shift into Motor; LancarProduto loads it again before every
                // posting.
                Motor.CarregarTurno();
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
                Motor.CachePostodevend.LoadCache(Motor.Modulo,Motor.Empresa.Codigo);
                // Warehouses are filled before the family buttons and products, because the
                // product query filters on the combo's selected warehouse.
                LoadPermiscoesarmazem();
                LoadFamilia();
                CarregarPermissoes();
                // Binds the XAML to this window, so the view reaches Produtos, CartItems,
                // NomeUsuario and the command by their property names.
                this.DataContext = this;
                ToggleDetailsCommand = new RelayCommand<CartItem>(ToggleDetails);
                NomeUsuario = Motor.Utilizador.Username;
                RoleUsuario = Motor.Utilizador.Perfil.Descricao;
                // Users limited to the point of sale get the end-session button. For them,
                // btnClose_Click asks and then shuts the application down instead of returning to
                // the owner window.
                if (Utilidades.Conversor.GetStringToBool(Motor.Utilizador.SomentePOS))
                {
                    BtnTerminarSessao.Visibility = Visibility.Visible;
                }
                else { BtnTerminarSessao.Visibility = Visibility.Collapsed; }
                // The service-order button appears only in the laundry module.
                if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(EvsaLin.ModuloRentatix.Tabela, Constante.Modulos.LAVANDARIA))
                {
                    btnOrdemServico.Visibility = Visibility.Visible;
                }
                // The payment button stays visible only in the energy module.
                if (Motor.Modulo != Motor.BuscarCodigoPelaDescricao(EvsaLin.ModuloRentatix.Tabela, Constante.Modulos.ENERGIA))
                {
                    btnPagamento.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception) { }
        }

        #endregion Layout        
        private void CarregarPermissoes()
        {
            try
            {
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Escapes text for a single-quoted SQL literal. Null becomes an empty string, backslashes
        /// are doubled, then single quotes are doubled; for example a'b\ becomes a''b\\.
        /// </summary>
        private static string EscaparSql(string valor)
        {
            return (valor ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the family bar from the text left by the search dialog in frmPesquisar.texto. A
        /// "Geral" button with no Tag comes first, then one button per matching family, with the
        /// family Codigo in its Tag.
        /// </summary>
        private void LoadFamilia()
        {
            try
            {
                // The search text is escaped and matched anywhere in the description; an empty or
                // null text gives '%%', which lists every family that has a description.
                string sql = "SELECT * FROM familias where descricao like '%" + EscaparSql(frmPesquisar.texto) + "%';";
                Dtfamilia = Motor.Conexao.Select(sql);
                // Clearing the panel drops the old buttons, so repeated calls do not pile up
                // buttons.
                PanelFamilia.Children.Clear();
                Button btn = new Button
                {
                    Content = "Geral",  // Exibe a descrição da família como conteúdo do botão
                    Margin = new Thickness(5),  // Margem ao redor do botão
                    Padding = new Thickness(5), // Preenchimento interno
                    Background = new SolidColorBrush(Colors.LightGray),  // Cor de fundo do botão 
                    Foreground = new SolidColorBrush(Colors.Black)
                };
                // Se o botão estiver selecionado, altere a aparência
                if (btn.Tag == botao2.Tag)
                {
                    btn.Background = new SolidColorBrush(Colors.LightBlue);
                    btn.Foreground = new SolidColorBrush(Colors.White);
                }
                // Associa o evento Click ao botão
                btn.Click += FamiliaButton_Click;
                // Geral becomes the remembered button, so the next click on another family first
                // repaints Geral grey. Motor.Carrega.CodigoFamilia is left as it was.
                botao2 = btn;
                PanelFamilia.Children.Add(btn);

                foreach (DataRow row in Dtfamilia.Rows)
                {
                    // Criar um botão dinâmico

                    btn = new Button
                    {
                        Content = $"{row["Descricao"]}",  // Exibe a descrição da família como conteúdo do botão
                        Tag = row["Codigo"],   // Armazena o código da família
                        Margin = new Thickness(5),  // Margem ao redor do botão
                        Padding = new Thickness(5), // Preenchimento interno
                        Background = new SolidColorBrush(Colors.LightGray),  // Cor de fundo do botão 
                        Foreground = new SolidColorBrush(Colors.Black)

                    };
                    // Se o botão estiver selecionado, altere a aparência
                    if (btn.Tag == botao2.Tag)
                    {
                        btn.Background = new SolidColorBrush(Colors.LightBlue);
                        btn.Foreground = new SolidColorBrush(Colors.White);
                    }
                    // Associa o evento Click ao botão
                    btn.Click += FamiliaButton_Click;
                    PanelFamilia.Children.Add(btn);

                }


            }
            catch (Exception) { }
        }

        /// <summary>
        /// Toggles the family filter. Clicking the highlighted button again clears the filter and
        /// the remembered button. Clicking another button moves the highlight and stores its Tag as
        /// the family code. Either way the product list reloads from page 0.
        /// </summary>
        private void FamiliaButton_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                Button button = sender as Button;
                // Tags are compared as objects, so this matches when the same button is clicked
                // twice or when both Tags are null.
                if (botao2.Tag == button.Tag)
                {
                    button.Background = new SolidColorBrush(Colors.LightGray);
                    button.Foreground = new SolidColorBrush(Colors.Black);
                    // 0 means no family filter in CarregarProdutos and AtualizarQtds.
                    Motor.Carrega.CodigoFamilia = 0;
                    botao2 = new Button();
                }
                else
                {
                    botao2.Background = new SolidColorBrush(Colors.LightGray);
                    botao2.Foreground = new SolidColorBrush(Colors.Black);
                    //associa ao controlo selecionado
                    button.Background = new SolidColorBrush(Colors.LightBlue);
                    button.Foreground = new SolidColorBrush(Colors.White);
                    Motor.Carrega.CodigoFamilia = Utilidades.Conversor.GetNumero(button.Tag);
                    botao2 = button;
                }
                // true restarts paging, so the filtered list begins at its first row.
                CarregarProdutos(true);
            }
            catch { }

        }

        /// <summary>
        /// Fills the warehouse combo. Profile code 1 gets every warehouse of the company; any other
        /// profile gets only the warehouses linked to the user in usuarioarmazem. In both cases the
        /// default warehouse is preselected and its code copied to Idarmazemuso.
        /// </summary>
        private void LoadPermiscoesarmazem()
        {
            try
            {
                DataTable dt = new DataTable();
                string sql = string.Empty;
                cmbArmazens.Items.Clear();

                if (Motor.UtizadorCodPerfil == 1)
                {
                    sql = "SELECT Codigo, Descricao FROM  armazem where CodEmpresa = " + Motor.Empresa.Codigo;
                    dt = Motor.Conexao.Select(sql);
                    cmbArmazens.ItemsSource = dt.DefaultView;
                    cmbArmazens.Tag = false;
                    cmbArmazens.DisplayMemberPath = "Descricao";
                    cmbArmazens.SelectedValuePath = "Codigo";
                    // Setting SelectedValue raises SelectionChanged. Its product reload returns at
                    // once while carrega is false, as it is during the constructor and
                    // TrocarDocumento.
                    cmbArmazens.SelectedValue = EvsaLin.ArmazemRentatix.GetArmazemPadrao();
                    Idarmazemuso = cmbArmazens.SelectedValue.ToString();
                }
                else
                {
                    // The user record is loaded only for its Codigo, which filters usuarioarmazem.
                    EvsaLin.UsuariosRentatix user = new EvsaLin.UsuariosRentatix(Motor.UtilizadorCodigo).Get(2);
                    sql = " SELECT armazem.Codigo,Descricao FROM usuarioarmazem " +
                             " inner join armazem on armazem.Codigo=usuarioarmazem.Codarmazem " +
                             string.Format(" where usuarioarmazem.CodUsuario={0}", user.Codigo);
                    dt = Motor.Conexao.Select(sql);
                    cmbArmazens.ItemsSource = dt.DefaultView;
                    cmbArmazens.Tag = false;
                    cmbArmazens.DisplayMemberPath = "Descricao";
                    cmbArmazens.SelectedValuePath = "Codigo";
                    cmbArmazens.SelectedValue = EvsaLin.ArmazemRentatix.GetArmazemPadrao();
                    Idarmazemuso = cmbArmazens.SelectedValue.ToString();
                }
            }
            catch { }
        }

        private void ModeComercial(bool balcao = false)
        {
            if (Motor.Modulo == 1 | balcao)
            {

            }
        }

        /// <summary>
        /// Shows the user's photo, name and profile. Each element is looked up by name and skipped
        /// when absent, and a photo that fails to load leaves the ellipse empty.
        /// </summary>
        private void LoadUserData()
        {
            try
            {
                var foto = this.FindName("EllipseImagem") as Ellipse;
                if (foto != null)
                {
                    BitmapImage imagem = new BitmapImage();
                    try
                    {
                        using (var ms = new MemoryStream(ConversorImagens.ImagemParaByte(Motor.UtilizadorFoto)))
                        {
                            imagem.BeginInit();
                            imagem.StreamSource = ms;
                            // OnLoad makes the bitmap read the whole stream during EndInit, so the
                            // using block can dispose of the MemoryStream before the image is
                            // drawn.
                            imagem.CacheOption = BitmapCacheOption.OnLoad;
                            imagem.EndInit();
                        }
                        foto.Fill = new ImageBrush(imagem);
                    }
                    catch
                    {
                        // Deixa a elipse vazia se não carregar
                    }
                }

                var nome = this.FindName("TextNomeUsuario") as TextBlock;
                if (nome != null)
                {
                    nome.Text = Motor.UtilizadorNome;
                }

                var perfil = this.FindName("TextRoleUsuario") as TextBlock;
                if (perfil != null)
                {
                    perfil.Text = Motor.UtilizadorPerfil;
                }
            }
            catch
            {
                // Ignora erros
            }
        }

        #region Botões
        // NOTIFICA OS BINDINGS
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// POS-only users are asked before the whole application shuts down; everyone else goes
        /// back to the owner window and this one closes. Imprimir also calls this with null
        /// arguments after printing a converted draft.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (Utilidades.Conversor.GetStringToBool(Motor.Utilizador.SomentePOS))
            {
                if (MessageBox.Show("Deseja realmente encerrar o aplicativo?", "Encerrar", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown();
                }
            }
            else
            {
                // Owner has to have been set by whoever opened this window.
                Owner.Show();
                Close();
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Normal) WindowState = WindowState.Maximized;
            else WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        #endregion Botões

        /// <summary>
        /// Runs once the window is shown. It creates the keyboard hook, opens the carrega gate,
        /// sets POS from the document type, then resumes any open document and loads the first
        /// product page.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CreateControlAtalho();
                carrega = true;
                // This if-chain is repeated in TrocarDocumento and ConverterDocumento_Click; a new
                // document type has to be added in all three places.
                if (TipoDocumento.Descricao == Constante.TipoDocumentos.Factura_Recibo)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.FACTURARECIBO;

                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.FACTURA)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.FACTURA;

                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.PROFORMA;

                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.ORCAMENTO)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.ORCAMENTO;

                }else if(TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.GUIADEREMESSA;
                }
                else if(TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.GUIATRANSPORTE;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_CREDITO)
                {
                    POS = Constante.POSTYPE.NOTADECREDITO;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_DEBITO)
                {
                    POS = Constante.POSTYPE.NOTADEDEBITO;
                }
                // Carregar uma venda previamente aberta
                LerVendaAberta();
                // Carregar produtos
                CarregarProdutos(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the product query from the current filters, runs it in full and appends only the
        /// next page's slice to Produtos. With reiniciar true, the list is emptied and paging
        /// restarts at 0. For 120 rows, the first call adds rows 0 to 49, two scroll loads then add
        /// rows 50 to 99 and 100 to 119, and no further load happens.
        /// </summary>
        private void CarregarProdutos(bool reiniciar = false)
        {
            try
            {
                // No query runs until Window_Loaded has set carrega.
                if (!carrega) return;
                if (reiniciar)
                {
                    _paginaAtual = 0;
                    Produtos.Clear();
                }
                string sql = @"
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

                // Adiciona filtro da pesquisa se existir
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    // The description is matched uppercased and anywhere in the text. The barcode
                    // is matched with the raw text and no added wildcards, so only a whole barcode
                    // hits.
                    sql += " and (produtos.descricao like '%" + EscaparSql(txtPesquisa.Text.ToUpper()) + "%' or produtos.barra like '" + EscaparSql(txtPesquisa.Text) + "')";
                }

                // Adiciona filtro de stock
                if (!StockIsento)
                {
                    // Unless the type is stock-exempt, only rows with stock above 0, services and
                    // kits are offered.
                    sql += " and (stock.qtdade > 0 OR produtos.servico = 1 OR produtos.kit = 1)";
                }

                // Proformas and both guide types list no services; LancarProduto also refuses a
                // service on a proforma.
                if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA || TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA || TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    sql += " and produtos.servico = 0";
                }

                if (Motor.Carrega.CodigoFamilia > 0)
                {
                    sql += $" and produtos.codfamilia = {Motor.Carrega.CodigoFamilia}";
                }

                // Only active stock rows of the warehouse selected in the combo are read.
                sql += $" and stock.codarmazem = {Utilidades.Conversor.GetNumero(cmbArmazens.SelectedValue)} and stock.status = 1";

                // Without this ordering, rows come in whatever order the database returns, and
                // pages are sliced from that order.
                if (Rentatix.Cache.CachePostodevenda.Ordenarporalfabeto)
                {
                    sql += " order by produtos.descricao";
                }

                var result = Motor.Conexao.Select(sql);
                dtProduto = (DataTable)result;

                int skip = _paginaAtual * _tamanhoPagina;
                // take is the end index of the slice, capped at the row count; it is not a count
                // of rows.
                int take = Math.Min(skip + _tamanhoPagina, dtProduto.Rows.Count);

                for (int i = skip; i < take; i++)
                {
                    var row = dtProduto.Rows[i];
                    Produtos.Add(new Produto
                    {
                        Codigo = Utilidades.Conversor.GetNumero(row["codigo"]),
                        CodProduto = row["CodProduto"].ToString(),
                        Servico = Convert.ToBoolean(row["Servico"]),
                        Descricao = row["descricao"].ToString(),
                        Quantidade = Convert.ToDouble(row["qtdade"]),
                        Preco = Convert.ToDouble(row["preco"]),
                        PrecoVenda = Convert.ToDouble(row["precovenda"]),
                        Foto = row["Foto"].ToString(),
                        CodArmazem = Convert.ToInt32(row["codarmazem"]),
                        Dimensao = row["Dimensao"].ToString(),
                        Orcamento = Convert.ToBoolean(row["orcamento"]),
                        Balanca = Convert.ToBoolean(row["balanca"])
                    });
                }

                // The page counter moves on even when the slice was empty.
                _paginaAtual++;
            }
            catch (Exception ex)
            {
                // Unlike most handlers here, this one shows the failure to the user.
                MessageBox.Show("Erro ao carregar produtos: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Loads the next page when the list is scrolled exactly to the bottom and rows remain
        /// beyond the pages shown. A list shorter than the viewport has offset and scrollable
        /// height both 0, so any ScrollChanged there also loads a page while rows remain.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                var scrollViewer = sender as ScrollViewer;
                if (scrollViewer != null && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
                {
                    // Quando o usuário chegar ao final da lista, carregue mais itens
                    if (_paginaAtual * _tamanhoPagina < dtProduto.Rows.Count)
                    {
                        CarregarProdutos(); // Carrega mais itens
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Looks up the document of the current type that is still open and loads it. For a debit
        /// note, NotaDebito is restored through the DocumentoNotaDebitoRentatix link that
        /// LancarProduto inserts. The cart is read only when a document was found.
        /// </summary>
        private void LerVendaAberta()
        {
            try
            {
                Documento = new EvsaLin.DocumentoRentatix(EvsaLin.DocumentoRentatix.DocumentoAberto(TipoDocumento.Codigo)).Get(1);
                if (Documento.TipoDocumento.Codigo == EvsaLin.TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.NOTA_DE_DEBITO).Codigo)
                {
                    DocumentoNotaDebitoRentatix notaDebitoRentatix = new DocumentoNotaDebitoRentatix();
                    notaDebitoRentatix.NotaDebito.Codigo = Documento.Codigo;

                    NotaDebito = notaDebitoRentatix.GetPorNotaDebito().Documento;

                }
                if (Documento.Codigo > 0)
                {
                    LerVenda();
                }
            }
            catch (Exception) { }
        }

        #region Atalhos
        /// <summary>
        /// Creates the keyboard hook, subscribes Atalho_KeyUp and enables it; this runs on load, so
        /// Atalho is null until then.
        /// </summary>
        private void CreateControlAtalho()
        {
            Atalho = new MouseKeyEventProvider();
            Atalho.HookType = HookType.Application;
            Atalho.Enabled = true;
            Atalho.KeyUp += Atalho_KeyUp;
        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }
        #endregion Atalhos       

        /// <summary>
        /// A tile's Border carries its Produto as DataContext. Produto.Codigo holds the stock row
        /// code, which LancarProduto takes as CodStock; AtualizarQtds then refreshes the quantities
        /// shown on the tiles.
        /// </summary>
        private void Produto_LeftButtonClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is Border border)
                {
                    if (border.DataContext is Produto produto)
                    {
                        LancarProduto(produto.Codigo);
                        AtualizarQtds();
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Re-runs the product query and copies each row's stock quantity onto the tile with the
        /// same Codigo, without rebuilding Produtos. The search filter is always added here; an
        /// empty search gives like '%%' for the description. It also replaces dtProduto, which the
        /// scroll handler uses to decide whether more pages exist.
        /// </summary>
        private void AtualizarQtds()
        {
            try
            {
                if (!carrega) return;
                //Obter produtos para venda através da pesquisa
                string sql = "select stock.codigo, produtos.codigo as CodProduto, produtos.Servico, produtos.descricao,stock.qtdade, produtounidade.preco, produtounidade.precovenda, produtos.Foto, stock.codarmazem, produtos.Dimensao, produtos.orcamento, produtos.balanca from produtos ";
                sql += " join stock on stock.codproduto = produtos.codigo join produtounidade on produtounidade.codproduto = produtos.codigo";
                sql += " where produtounidade.codunidade=1 and produtos.interno=0 and (produtos.descricao like '%" + EscaparSql(txtPesquisa.Text.ToUpper()) + "%' or produtos.barra like '" + EscaparSql(txtPesquisa.Text) + "')";

                if (!StockIsento)
                {
                    sql += " and (stock.qtdade>0 OR produtos.servico=1 OR produtos.kit=1) ";
                }

                if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA || TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA || TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    sql += " and produtos.servico = 0 ";
                }
                if (Motor.Carrega.CodigoFamilia > 0)
                {
                    sql += " and produtos.codfamilia=" + Motor.Carrega.CodigoFamilia.ToString();
                }
                sql += " and stock.codarmazem = " + Utilidades.Conversor.GetNumero(cmbArmazens.SelectedValue).ToString() + " and stock.status = 1";

                if (Rentatix.Cache.CachePostodevenda.Ordenarporalfabeto) sql += " order by produtos.descricao";

                var result = Motor.Conexao.Select(sql);
                dtProduto = (DataTable)result;

                // With no rows, the tiles keep their old quantities.
                if (dtProduto.Rows.Count == 0)
                {
                    return;
                }

                try
                {
                    // Atualizar os produtos no ObservableCollection
                    int skip = _paginaAtual * _tamanhoPagina;
                    // _paginaAtual was already advanced by the last load, so the scan runs one
                    // page past what is shown. With 2 pages shown and at least 150 rows, rows 0 to
                    // 149 are checked, and rows without a tile are passed over by the null check
                    // below.
                    int take = Math.Min(skip + _tamanhoPagina, dtProduto.Rows.Count);

                    for (int i = 0; i < take; i++)
                    {
                        var row = dtProduto.Rows[i];
                        int codigoProduto = Utilidades.Conversor.GetNumero(row["codigo"]);
                        double dt = Convert.ToDouble(row["qtdade"]);
                        // Encontre e atualize o produto correspondente
                        var produtoExistente = Produtos.FirstOrDefault(p => p.Codigo == codigoProduto);
                        if (produtoExistente != null)
                        {
                            produtoExistente.Quantidade = dt;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This inner catch shows the error; the outer one stays silent.
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Posts one line for the stock row CodStock. It makes sure a shift is open and creates the
        /// document on the first line, running the customer checks and picking the debit note
        /// reference. Through dialogs it asks for the unit, a variable price, a quantity, a weight
        /// or a measure, as the product needs. It then checks cost, stock and price, adds the guide
        /// vehicle, posts the stock exit and refreshes the cart. Any cancelled dialog or failed
        /// check returns without posting.
        /// </summary>
        private void LancarProduto(int CodStock)
        {
            try
            {
                Motor.Carrega.Obs = null;

                // Reloaded before each posting, so CodigoTurnoAberto below reflects the current
                // shift rather than the one loaded at startup.
                Motor.CarregarTurno();
                // With no open shift, one is opened with an opening amount of 0.00 when
                // TurnoVendedorRentatix.Verificar(true) allows it. Otherwise the product is not
                // posted.
                if (Motor.CodigoTurnoAberto == 0)
                {
                    if (EvsaLin.TurnoVendedorRentatix.Verificar(true))
                    {
                        EvsaLin.TurnoVendedorRentatix turnovendedor = EvsaLin.TurnoVendedorRentatix.AberturaCaixa(0.00);
                        if (turnovendedor.Codigo > 0)
                        {
                            Motor.CodigoTurnoAberto = turnovendedor.Codigo;
                        }
                    }

                }
                // Still no shift: nothing is posted and no message is shown.
                if (Motor.CodigoTurnoAberto == 0) return;

                // The customer checks run only before the document exists. After that, its entity
                // stays as created unless changed through ChamarCliente.
                if (Documento.Codigo == 0)
                {
                    // An invoice may not go to a code below 4. The client picker opens, and if no
                    // customer with a code of 4 or more is chosen, posting stops; the default code
                    // 2 always triggers the picker.
                    if (Utilidades.Conversor.GetNumero(CodEntidade) < 4 && TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.FACTURA))
                    {
                        ChamarCliente();
                        if (Utilidades.Conversor.GetNumero(CodEntidade) < 4)
                        {
                            MessageBox.Show("Não é permitido emitir " + TipoDocumento.Descricao + " a Consumidor Final");
                            return;
                        }
                    }

                    // With the alternative-consumer setting on, an invoice-receipt for the default
                    // consumer asks for a name or number. That value replaces the label and the
                    // customer name, and cancelling stops the posting.
                    if (Rentatix.Cache.CachePostodevenda.ConsumidorAltenativo && CodEntidade == 2 && lblEntidade.Text == "CONSUMIDOR FINAL"
                   && POS == Constante.POSTYPE.FACTURARECIBO)
                    {
                        // The hook sees keys from every window of the program, so it is turned off
                        // while a dialog is open and turned back on at each exit of the dialog.
                        Atalho.Enabled = false;
                        frmDescricaoforma frmDescricao = new frmDescricaoforma();

                        if ((bool)!frmDescricao.ShowDialog())
                        {
                            Atalho.Enabled = true;
                            LeitorFocus();
                            return;
                        }

                        lblEntidade.Text = frmDescricaoforma.numero;
                        Motor.Carrega.NomeCliente = frmDescricaoforma.numero;
                        Atalho.Enabled = true;
                    }
                    // The displayed name is stored before Criar is called below, as
                    // LancarProformaOrcamento also does before its own Criar.
                    Motor.Carrega.NomeCliente = lblEntidade.Text;
                }

                // Guides stop here when no vehicle exists and the user does not register one.
                if (!CheckVeiculoGuias())
                {
                    return;
                }

                int CodProdutoUnidade = 0;
                EvsaLin.StockRentatix stock = new EvsaLin.StockRentatix(CodStock).Get(2);
                // The line's observation starts from the document's observation; a measured
                // product appends its note to it.
                string obs = Documento.Observacao;

                // A stock row under inventory count cannot be sold.
                if (stock.Inventario == 1)
                {
                    MessageBox.Show("Este produto encontra-se em inventário");
                    return;
                }
                if (stock.Produto.Servico > 0 && TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.PROFORMA))
                {
                    MessageBox.Show("Numa Proforma não poder haver serviços. Adicione simplesmente produtos");
                    return;
                }



                Motor.Carrega.CodigoUnidade = 0;
                DataTable dt = EvsaLin.ProdutoUnidadeRentatix.GetByProduto(stock.Produto.Codigo);

                // A product with no unit rows is skipped without a message.
                if (dt.Rows.Count == 0) return;
                if (dt.Rows.Count == 1)
                {
                    CodProdutoUnidade = Utilidades.Conversor.GetNumero(dt.Rows[0][0]);
                }
                else
                {
                    // With several units, a picker opens; cancelling it or closing it without a
                    // choice leaves the code at 0 and returns.
                    frmUnidadeSelectDialog prd = new frmUnidadeSelectDialog(dt);
                    if (prd.ShowDialog().GetValueOrDefault())
                    {
                        CodProdutoUnidade = frmUnidadeSelectDialog.CodProdutoUnidade;
                    }

                    if (CodProdutoUnidade == 0)
                    {
                        return;
                    }
                }
                // Reached when the single unit row's code converts to 0.
                if (CodProdutoUnidade == 0)
                {
                    MessageBox.Show("Deve escolher uma unidade");
                    return;
                }
                EvsaLin.ProdutoUnidadeRentatix produtoUnidade = new EvsaLin.ProdutoUnidadeRentatix(CodProdutoUnidade).Get(1);
                // The price starts at the chosen unit's sale price; the variable-price dialog
                // below may replace it.
                double Preco = produtoUnidade.PrecoVenda;

                // A technical service needs at least one employee flagged as technician, because
                // Tecnico later asks for one.
                if (stock.Produto.ServicoTecnico == 1)
                {
                    DataTable Dt = Motor.Conexao.Select("select * from funcionarios where tecnico = 1");
                    if (Dt.Rows.Count == 0)
                    {
                        MessageBox.Show("Deve Cadastrar pelo menos um funcionario como técnico");
                        return;
                    }

                }

                // The dialog result lives in a static field, so it is cleared first; a value from
                // an earlier dialog is never taken as this one.
                frmPrecovariadoTouch.preco = 0.00;
                // Products flagged Orcamento get their price typed in for this line.
                if (stock.Produto.Orcamento > 0)
                {
                    Atalho.Enabled = false;
                    frmPrecovariadoTouch prc = new frmPrecovariadoTouch();
                    if (prc.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }
                    Preco = frmPrecovariadoTouch.preco;
                }
                double Quantidade = 1;
                // A quantity is asked for a plain item (no scale, dimension or series) when the
                // QuantidadeLancamento setting is on, and always for a variable or technical
                // service. The same dialog is reused, so its preco field holds a quantity here; 0
                // or less cancels.
                if (((stock.Produto.Balanca == 0 && stock.Produto.Dimensao == 0 && stock.Produto.Serie == 0 && Rentatix.Cache.CachePostodevenda.QuantidadeLancamento) || stock.Produto.ServicoVariavel == 1) || stock.Produto.ServicoTecnico == 1)
                {
                    Atalho.Enabled = false;
                    frmPrecovariadoTouch.preco = 0.00;
                    frmPrecovariadoTouch prc = new frmPrecovariadoTouch(false, 0);
                    if (prc.ShowDialog() == false || frmPrecovariadoTouch.preco <= 0)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }
                    Quantidade = frmPrecovariadoTouch.preco;
                    Atalho.Enabled = true;
                }

                frmPesoTouch.Qtde = 0.00;
                // Scale products take the weight returned in frmPesoTouch.Qtde as the quantity;
                // the dialog receives the price, the description and the stock row.
                if (stock.Produto.Balanca > 0)
                {
                    Atalho.Enabled = false;
                    frmPesoTouch peso = new frmPesoTouch(Conversor.GetDouble(Preco), stock.Produto.Descricao, stock);
                    peso.Owner = this;
                    if (peso.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }
                    Quantidade = frmPesoTouch.Qtde;
                    Atalho.Enabled = true;
                }

                // Measured products take the quantity from frmMetros, also kept in
                // Motor.Carrega.Numerario and frmPesoTouch.Qtde. Its note is added to the line
                // observation on a new line.
                if (stock.Produto.Dimensao > 0)
                {
                    Motor.Carrega.Numerario = 0.00;
                    Atalho.Enabled = false;
                    frmMetros frm = new frmMetros(stock.Produto.Descricao, produtoUnidade);
                    if (frm.ShowDialog() == false)
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }
                    frmPesoTouch.Qtde = frmMetros.Qtd;
                    Motor.Carrega.Numerario = frmMetros.Qtd;
                    Quantidade = Motor.Carrega.Numerario;
                    obs += "\n" + frmMetros.OBS;
                }

                // A price below the unit's last cost needs confirmation, for example cost 500 and
                // price 450; a cost of 0 skips the check.
                if (produtoUnidade.Custo > 0.0 && produtoUnidade.Custo > Preco)
                {
                    if (MessageBox.Show("Preço de venda actual é inferior ao último custo. Deseja continuar?", "", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.No)
                    {
                        return;
                    }
                    Motor.Carrega.Alterou = false;
                }

                double Stock = stock.Qtdade;
                // The stock check compares stock.Qtdade with the quantity as returned by
                // AdicionarQuantidadeUnidadeSaida for this unit, not with the typed quantity.
                double qdt = Motor.AdicionarQuantidadeUnidadeSaida(produtoUnidade.Codigo, Quantidade);

                // Services and stock-exempt types are never refused for stock.
                if (Stock < qdt && stock.Produto.Servico == 0 && !StockIsento)
                {
                    MessageBox.Show("Produto com stock insuficiente \n Consulta o stock do mesmo produto");
                    return;
                }
                // Only exactly 0.00 is refused here.
                if (Preco == 0.00)
                {
                    MessageBox.Show("O preço deve ser superior a zero");
                    return;
                }

                double Retencao = 0.00;
                if (Documento.Codigo == 0)
                {
                    // A debit note needs a reference document chosen first. The reference's entity
                    // and name become the note's customer.
                    if (TipoDocumento.Codigo == EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_DEBITO).Codigo)
                    {
                        Motor.Carrega.Codigo = null;
                        frmSelectDocumento frm = new frmSelectDocumento();
                        frm.ShowDialog();
                        if (string.IsNullOrEmpty(Motor.Carrega.Codigo))
                        {
                            MessageBox.Show("Deve selecionar o documento de referência para emissão da nota de debito");
                            return;
                        }
                        NotaDebito = new EvsaLin.DocumentoRentatix(Motor.Carrega.Codigo).Get(1);
                        CodEntidade = NotaDebito.Entidade.Codigo;
                        Motor.Carrega.NomeCliente = NotaDebito.Nome;
                    }

                    // For a debit note, the entity is the one just taken from the reference;
                    // otherwise it is the customer checked above.
                    Documento = EvsaLin.DocumentoRentatix.Criar(TipoDocumento.Codigo, Utilidades.Conversor.GetNumero(CodEntidade));

                    // Links the new debit note to its reference; LerVendaAberta looks the
                    // reference up through this link when the note is reopened.
                    if (Documento.Codigo > 0 && NotaDebito.Codigo > 0)
                    {
                        DocumentoNotaDebitoRentatix documentoNotaDebito = new DocumentoNotaDebitoRentatix();
                        documentoNotaDebito.NotaDebito.Codigo = Documento.Codigo;
                        documentoNotaDebito.Documento.Codigo = NotaDebito.Codigo;
                        documentoNotaDebito.Inserir();
                    }
                }
                // Creation failed, so nothing is posted.
                if (Documento.Codigo == 0) return;

                IdDocumento = Documento.Codigo.ToString();

                // Delivery and transport guides need a vehicle. If none is chosen, the guide row
                // is removed, the document is annulled, a new sale is started and the line is not
                // posted.
                if (POS == Constante.POSTYPE.GUIADEREMESSA || POS == Constante.POSTYPE.GUIATRANSPORTE)
                {

                    // The vehicle is asked for only once per guide, on the first line posted
                    // without one.
                    if (Idveiculo == "0")
                    {
                        VeiculoData();
                    }


                    if (Idveiculo == "0")
                    {
                        DataTable stockDt = EvsaLin.StockSaidaRentatix.GetByDocumento(Documento.Codigo);

                        Motor.Conexao.Delete(Constante.Tabela.guiaremessa, "CodDocumento=" + Documento.Codigo.ToString());
                        EvsaLin.DocumentoRentatix.AnularDocumentoSaidaStock(Documento.Codigo);
                        MessageBox.Show("Documento anulado com sucesso");
                        NovaVenda();
                        return;
                    }

                }

                // Posts the line with the collected observation, unit, quantity, price and a
                // discount of 0.00. TemRetencao is checked against the current customer for each
                // line.
                Documento.LancarSaidaStock(stock, obs, produtoUnidade, Quantidade, 0.00, StockIsento, TemRetencao(), Preco, false, 0, Retencao);

                // For technical services, this opens the technician picker.
                Tecnico(produtoUnidade);

                // Only the posted line is refreshed in the cart, while the totals are recomputed
                // from all lines. When TemDescontoTotal returns true for the new total, the read
                // is repeated.
                LerVenda2(CodStock, produtoUnidade.Codigo);
                if (EvsaLin.DocumentoRentatix.TemDescontoTotal(TotalVenda))
                {
                    LerVenda2(CodStock, produtoUnidade.Codigo);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Opens the technician picker for technical services; its result neither stops nor changes
        /// the posting.
        /// </summary>
        private void Tecnico(EvsaLin.ProdutoUnidadeRentatix produtoUnidade)
        {
            try
            {
                if (produtoUnidade.Produto.ServicoTecnico == 1)
                {
                    if (new frmSelecionarTecnico(produtoUnidade).ShowDialog().GetValueOrDefault())
                    {
                        return;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// True when the customer's entity type code is above 1; any failure to load the entity
        /// gives false.
        /// </summary>
        private bool TemRetencao()
        {
            bool Teminc = false;
            try
            {
                Comunicacao.EntidadeRentatix objEntidade = new Comunicacao.EntidadeRentatix(Utilidades.Conversor.GetNumero(CodEntidade)).Get(1);
                if (objEntidade.TipoEntidade.Codigo > 1)
                {
                    {
                        Teminc = true;
                    }
                }
            }
            catch (Exception) { }
            return Teminc;

        }

        /// <summary>
        /// Starts an empty sale. It clears the document, debit note, observation, totals, search
        /// text and family filter, reloads the financial cache and the products, and puts the
        /// default consumer back.
        /// </summary>
        private void NovaVenda()
        {
            try
            {
                Motor.Carrega.CodigoFamilia = 0;
                Motor.GerarEtiquetaTroco = false;
                Documento = new EvsaLin.DocumentoRentatix();
                NotaDebito = new EvsaLin.DocumentoRentatix();
                Obs = "";
                NumeroProformaOrcamento = 0;
                Motor.CacheFinanc.LoadCache(Motor.Empresa.Codigo);
                txtPesquisa.Text = "";
                TotalVenda = 0.00;
                Desconto = 0;
                Imposto = 0;
                SubTotal = 0.00;
                CarregarProdutos(true);
                // LerVenda on a document with code 0 empties the cart and zeroes the totals. It
                // also sets the customer from that empty document, which is why the default
                // consumer is written after this call.
                LerVenda();
                CodEntidade = 2;
                lblEntidade.Text = "CONSUMIDOR FINAL";
                Motor.Carrega.NomeCliente = "CONSUMIDOR FINAL";
                MoradaCliente = "";
                // Reset so the next guide asks for its vehicle again.
                Idveiculo = "0";
                txtPesquisa.Focus();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Rebuilds the whole cart from the document's lines, newest first. It sums SubTotal (price
        /// times quantity) and TotalVenda (line totals) before Calcular; for lines of 100 × 3 and
        /// 50 × 2, SubTotal is 400.
        /// </summary>
        private void LerVenda()
        {
            try
            {
                EvsaLin.DocumentoRentatix doc = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(1);
                CodEntidade = doc.Entidade.Codigo;
                lblEntidade.Text = doc.Nome;
                Motor.Carrega.NomeCliente = doc.Nome;
                // Stock-exempt types use left joins, so lines with no stock-entry link still
                // appear; otherwise inner joins leave such lines out.
                String SQL = StockIsento ? " left " : " inner ";
                String SQL1 = string.Format("select stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\nstocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stock.Codigo as CodStock, stocksaida.CodProdutoUnidade\r\n                            from stocksaida \r\n                            {0} join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\n                            {1} join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada \r\n                            join ProdutoUnidade on  stocksaida.CodProdutoUnidade = ProdutoUnidade.Codigo\r\n                            join Produtos on Produtos.Codigo = ProdutoUnidade.CodProduto\r\n                            join stock on stock.CodProduto = Produtos.Codigo\r\n                            where stocksaida.CodDocumento={2} ", SQL, SQL, Documento.Codigo);
                SQL1 = SQL1 + " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\nstocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stockentrada.CodStock   order by stocksaida.codigo desc";
                var result = Motor.Conexao.Select(SQL1);
                dtVenda = (DataTable)result;

                CartItems.Clear();

                TotalVenda = 0.00;
                SubTotal = 0.00;

                for (int i = 0; i < dtVenda.Rows.Count; i++)
                {
                    // A row that fails to convert is left out of the cart, but the sums below
                    // still count it.
                    try
                    {
                        DataRow row = dtVenda.Rows[i];
                        CartItems.Add(new CartItem
                        {
                            Id = Conversor.GetNumero(row["CodStock"]),
                            CodProdutoUnidade = Conversor.GetNumero(row["CodProdutoUnidade"].ToString()),
                            CodSaida = Conversor.GetNumero(row["Codigo"]),
                            ProductName = row["Descricao"].ToString(),
                            Unidade = row["Abreviatura"].ToString(),
                            Discount = Conversor.GetDouble(row["Desconto"]),
                            IsExpanded = false,
                            Price = Rentatix.Cache.CachePostodevenda.Monstraimposto ? Conversor.GetDouble(row["Preco"].ToString()).ToString("N2") : Conversor.GetDouble(row["Preco"].ToString()).ToString("N2"),
                            Quantity = Double.Parse(row["Qtdade"].ToString()),
                            Unity = row["Abreviatura"].ToString()
                        });
                    }
                    catch { }
                    SubTotal += Conversor.GetDouble(dtVenda.Rows[i]["Preco"]) * Conversor.GetDouble(dtVenda.Rows[i]["Qtdade"]);
                    TotalVenda += Conversor.GetDouble(dtVenda.Rows[i]["Total"]);
                }

                Calcular();
            }

            catch (Exception) { }
        }

        /// <summary>
        /// Re-reads the document's lines but touches only the cart line for the given stock row and
        /// unit. An existing line with that unit is updated in place; otherwise a new line is
        /// added. SubTotal and TotalVenda are then computed over all lines with DataTable.Compute
        /// and rounded to 2 places.
        /// </summary>
        private void LerVenda2(int CodStock, int codigo)
        {
            try
            {
                try
                {
                    EvsaLin.DocumentoRentatix doc = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(1);
                    CodEntidade = doc.Entidade.Codigo;
                    lblEntidade.Text = doc.Nome;
                    Motor.Carrega.NomeCliente = doc.Nome;
                    String SQL = StockIsento ? " left " : " inner ";
                    String SQL1 = string.Format(@"select stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, 
                        stocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, 
                        stocksaida.retencao, servico, Dimensao, balanca, stock.Codigo as CodStock, stocksaida.CodProdutoUnidade, stocksaida.Preco * stocksaida.Qtdade as SubTotal, Unidades.Unidade
                        from stocksaida 
                        {0} join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        {1} join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada 
                        join ProdutoUnidade on stocksaida.CodProdutoUnidade = ProdutoUnidade.Codigo
                        join unidades on unidades.Codigo = produtounidade.CodUnidade
                        join Produtos on Produtos.Codigo = ProdutoUnidade.CodProduto
                        join stock on stock.CodProduto = Produtos.Codigo
                        where stocksaida.CodDocumento={2} ", SQL, SQL, Documento.Codigo);
                    SQL1 += " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, \r\n                   stocksaida.Abreviatura, stocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, \r\n                   stocksaida.retencao, servico, Dimensao, balanca, stockentrada.CodStock order by stocksaida.codigo desc";
                    var result = Motor.Conexao.Select(SQL1);
                    dtVenda = (DataTable)result;
                    TotalVenda = 0.00;
                    SubTotal = 0.00;

                    // Lines are ordered newest first, so row[0] is the latest posting for this
                    // stock row and unit. With no match, row[0] throws, the inner catch writes to
                    // the console, and the cart and totals stay as they were.
                    DataRow[] row = dtVenda.Select($" CodStock = {CodStock} and CodProdutoUnidade = {codigo}  ");

                    int codstock1 = Utilidades.Conversor.GetNumero(row[0]["CodStock"]);
                    int ProdutoUnidade = Conversor.GetNumero(row[0]["CodProdutoUnidade"]);

                    // The cart line is found by its unit code alone.
                    CartItem item = CartItems.FirstOrDefault(ci => ci.CodProdutoUnidade == ProdutoUnidade);
                    if (item != null)
                    {

                        item.CodSaida = Conversor.GetNumero(row[0]["Codigo"].ToString());
                        item.CodProdutoUnidade = Conversor.GetNumero(row[0]["CodProdutoUnidade"].ToString());
                        item.Quantity = Double.Parse(row[0]["Qtdade"].ToString());
                        item.Discount = Conversor.GetDouble(row[0]["Desconto"]);
                        item.Price = Rentatix.Cache.CachePostodevenda.Monstraimposto ? Conversor.GetDouble(row[0]["Preco"].ToString()).ToString("N2") : Conversor.GetDouble(row[0]["Preco"].ToString()).ToString("N2");
                    }
                    else
                    {
                        CartItems.Add(new CartItem
                        {
                            Id = CodStock,
                            CodProdutoUnidade = codigo,
                            CodSaida = Conversor.GetNumero(row[0]["Codigo"]),
                            ProductName = row[0]["Descricao"].ToString(),
                            Unidade = row[0]["Abreviatura"].ToString(),
                            Discount = Conversor.GetDouble(row[0]["Desconto"]),
                            IsExpanded = false,
                            Price = Rentatix.Cache.CachePostodevenda.Monstraimposto ? Conversor.GetDouble(row[0]["Preco"].ToString()).ToString("N2") : Conversor.GetDouble(row[0]["Preco"].ToString()).ToString("N2"),
                            Quantity = Double.Parse(row[0]["Qtdade"].ToString()),
                            Unity = row[0]["Abreviatura"].ToString()
                        });
                    }

                    TotalVenda = 0.00;
                    SubTotal = 0.00;
                    // Atualiza SubTotal e TotalVenda após processar todos os itens
                    SubTotal = Math.Round(Conversor.GetDouble(dtVenda.Compute("SUM(SubTotal)", "")), 2);
                    TotalVenda = Math.Round(Conversor.GetDouble(dtVenda.Compute("SUM(Total)", "")), 2);

                    Calcular();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro ao ler a venda: " + ex.Message);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Loops over the vehicle dialog while it reports Retry. Retry opens the list of active
        /// vehicles, stores the chosen vehicle's code, and shows the vehicle dialog again with that
        /// code; No returns false and Yes returns true. LancarProduto ignores the return value and
        /// checks Idveiculo instead.
        /// </summary>
        private bool VeiculoData()
        {
            // Result is static, so it is set to Retry before the first show, in case an earlier
            // run left No or Yes in it.
            frmVeiculoGuia.Result = System.Windows.Forms.DialogResult.Retry;
            do
            {
                Atalho.Enabled = false;
                //Abrir menu de veiculos e deixar o vendedor escolher
                new frmVeiculoGuia(Idveiculo, IdDocumento).ShowDialog();
                if (frmVeiculoGuia.Result == System.Windows.Forms.DialogResult.No)
                {
                    Atalho.Enabled = true;
                    return false;
                }
                if (frmVeiculoGuia.Result == System.Windows.Forms.DialogResult.Yes)
                {
                    Atalho.Enabled = true;
                    return true;
                }
                if (frmVeiculoGuia.Result == System.Windows.Forms.DialogResult.Retry)
                {
                    frmListfill.Titulo = "Veiculos";
                    frmListfill.Titulopesquisa = "Procurar em veiculos";
                    frmListfill.Query = string.Format("SELECT Codigo,Descricao,Matricula FROM veiculos " +
                    " where codEstado={0} ", EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.ATIVO));
                    // frmListfill is configured through static fields, so campos is cleared before
                    // the search columns are added; otherwise columns from an earlier use would
                    // remain.
                    frmListfill.campos.Clear();
                    frmListfill.QueryPesquisa = " and Descricao like'%****%'";
                    frmListfill.campos.Add("Descricao");
                    frmListfill.campos.Add("Matricula");
                    frmListfill frm = new frmListfill(frmListfill.ListaTipo.None);
                    if (frm.ShowDialog().GetValueOrDefault())
                    {
                        // DadosRows[0] is read as the vehicle code; Codigo is the first column of
                        // the query above.
                        Idveiculo = frmListfill.DadosRows[0].ToString();
                    }
                }
                Atalho.Enabled = true;
            }
            while (frmVeiculoGuia.Result == System.Windows.Forms.DialogResult.Retry);
            return true;
        }

        /// <summary>
        /// Applies only to guides. When no vehicle exists at all, the vehicle registration form
        /// opens, and cancelling it blocks the posting with an error; other document types always
        /// pass.
        /// </summary>
        private bool CheckVeiculoGuias()
        {
            string sql = string.Empty;
            bool CheckVeiculoGuis = true;
            if (POS == Constante.POSTYPE.GUIADEREMESSA || POS == Constante.POSTYPE.GUIATRANSPORTE)
            {
                DataTable dt = new DataTable();
                sql = "SELECT codigo FROM veiculos " +
                 " limit 1";
                dt = Motor.Conexao.Select(sql);
                if (!(dt.Rows.Count > 0))
                {
                    string name = (POS == Constante.POSTYPE.GUIADEREMESSA) ? "Guia de remessa" : "Guia de transporte";
                    ObteTo.Pages.Cadastros.VeiculosAdd frm = new ObteTo.Pages.Cadastros.VeiculosAdd("0");
                    if ((bool)!frm.ShowDialog())
                    {
                        MessageBox.Show("Não é possível selecionar o produto porque não existe nenhum veículo para " + name.ToLower() + " por favor cadastro um veículo.", $"{name}", MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }

            }
            return CheckVeiculoGuis;
        }

        /// <summary>
        /// Needs the REFERÊNCIA DE ENTIDADE permission. The client picker returns the code and name
        /// in Motor.Carrega; both are cleared first, so a value left by another dialog is not taken
        /// as a choice. A chosen customer is written to the open document.
        /// </summary>
        private void ChamarCliente()
        {
            try
            {
                if (!CheckPermicao("REFERÊNCIA DE ENTIDADE")) {
                    return;
                }

                Motor.Carrega.Codigo = null;
                Motor.Carrega.Descricao = null;
                frmReferenciacliente frm = new frmReferenciacliente(1);

                frm.ShowDialog();
                if (!string.IsNullOrEmpty(Motor.Carrega.Codigo))
                {
                    CodEntidade = Utilidades.Conversor.GetNumero(Motor.Carrega.Codigo);
                    lblEntidade.Text = Motor.Carrega.Descricao;
                    Motor.Carrega.NomeCliente = Motor.Carrega.Descricao;
                    LeitorFocus();
                    TrocarCliente();
                    if (Documento.Codigo > 0)
                    {
                        // Retention is recalculated for the new customer and the totals re-read;
                        // the cart lines themselves are not rebuilt.
                        Documento.AtualizarRetencao();
                        LerVendaQtd();
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Recomputes only the totals from the document's lines and leaves CartItems untouched.
        /// </summary>
        private void LerVendaQtd()
        {
            try
            {
                EvsaLin.DocumentoRentatix doc = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(1);
                CodEntidade = doc.Entidade.Codigo;
                lblEntidade.Text = doc.Nome;
                Motor.Carrega.NomeCliente = doc.Nome;

                String SQL = StockIsento ? " left " : " inner ";
                String SQL1 = string.Format("select stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\nstocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stock.Codigo as CodStock, stocksaida.CodProdutoUnidade \r\n                            from stocksaida \r\n                            {0} join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\n                             {1} join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada \r\n                            join ProdutoUnidade on  stocksaida.CodProdutoUnidade = ProdutoUnidade.Codigo\r\n                            join Produtos on Produtos.Codigo = ProdutoUnidade.CodProduto\r\n                            join stock on stock.CodProduto = Produtos.Codigo\r\n                            where stocksaida.CodDocumento={2} ", SQL, SQL, Documento.Codigo);
                SQL1 = SQL1 + " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\nstocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stockentrada.CodStock   order by stocksaida.codigo desc";
                var result = Motor.Conexao.Select(SQL1);
                dtVenda = (DataTable)result;
                TotalVenda = 0.00;
                SubTotal = 0.00;
                for (int i = 0; i < dtVenda.Rows.Count; i++)
                {
                    SubTotal += Conversor.GetDouble(dtVenda.Rows[i]["Preco"]) * Conversor.GetDouble(dtVenda.Rows[i]["Qtdade"]);
                    TotalVenda += Conversor.GetDouble(dtVenda.Rows[i]["Total"]);
                }
                Calcular();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Turns the sum of line totals into the payable amount. It subtracts the retention, adds
        /// it back when Retencaoinfo is set, then adds the tax. With lines totalling 10,000,
        /// retention 650 and tax 1,400, the result is 10,750, or 11,400 with Retencaoinfo. Each
        /// step is rounded to 2 decimals through N2 text.
        /// </summary>
        private void Calcular()
        {
            try
            {
                Desconto = EvsaLin.DocumentoRentatix.GetTotalDesconto(Documento.Codigo);
                Imposto = EvsaLin.DocumentoRentatix.GetTotalImposto(Documento.Codigo);
                TotalIliquido = EvsaLin.DocumentoRentatix.GetTotalIliquido(Documento.Codigo);
                double retencao = EvsaLin.DocumentoRentatix.GetTotalRetencao(Documento.Codigo);

                TotalVenda = Conversor.GetDouble((TotalVenda - retencao).ToString("N2"));
                if (Rentatix.Cache.CacheFinanca.Retencaoinfo)
                {
                    TotalVenda = Conversor.GetDouble((TotalVenda + retencao).ToString("N2"));
                }
                TotalVenda = Conversor.GetDouble((TotalVenda + Imposto).ToString("N2"));
                // Tag keeps the unformatted number alongside the "Kz" text.
                lblTotalpagar.Tag = TotalVenda;
                lblSubTotal.Text = "Kz " + Math.Round(SubTotal, 2).ToString("N2");
                lblImposto.Text = "Kz " + Math.Round(Imposto, 2).ToString("N2");
                lblDesconto.Text = "Kz " + Math.Round(Desconto, 2).ToString("N2");
                lblRetencao.Text = "Kz " + Math.Round(retencao, 2).ToString("N2");
                lblTotalpagar.Text = "Kz " + TotalVenda.ToString("N2");

                Atualizardisplay(IdDocumento);
            }
            catch (Exception) { }
        }

        private void Atualizardisplay(string IdDocumento)
        {

        }

        /// <summary>
        /// Writes the current customer code and name onto the open document. Before a document
        /// exists it does nothing, since the code is passed to Criar when the document is created.
        /// </summary>
        private void TrocarCliente()
        {
            try
            {
                if (Documento.Codigo > 0)
                {
                    Documento.Entidade.Codigo = CodEntidade;
                    Documento.Nome = Motor.Carrega.NomeCliente;
                    Documento.Actualizar();
                }
            }
            catch { }
        }

        /// <summary>
        /// With the barcode-reader setting on, focus returns to the search box, so the next scan is
        /// typed there and filters the products.
        /// </summary>
        private void LeitorFocus()
        {
            if (Rentatix.Cache.CachePostodevenda.Leitorbarra)
            {
                txtPesquisa.Focus();
            }
        }
        #region Check permissão
        /// <summary>
        /// Looks up the REFERENCIADEENTIDADE flag for the current POS in CachePermicaoSoft; both
        /// draft conversions use the draft-invoice flag. A missing flag offers a supervisor login.
        /// </summary>
        private bool CheckPermicaoReferencia()
        {
            try
            {

                bool valor = false;
                if (POS == Constante.POSTYPE.FACTURA && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURA.REFERENCIADEENTIDADE)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.FACTURARECIBO && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURARECIBO.REFERENCIADEENTIDADE)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.FACTURARASCUNHO && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURARASCUNHO.REFERENCIADEENTIDADE)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.ORCAMENTO && !Rentatix.Cache.CachePermicaoSoft.VENDAS.ORCAMENTO.REFERENCIADEENTIDADE)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.PROFORMA && !Rentatix.Cache.CachePermicaoSoft.VENDAS.PROFORMA.REFERENCIADEENTIDADE)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.GUIADEREMESSA && !Rentatix.Cache.CachePermicaoSoft.VENDAS.GUIADEREMESSA.REFERENCIADEENTIDADE)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURA && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURARASCUNHO.REFERENCIADEENTIDADE)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURARECIBO && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURARASCUNHO.REFERENCIADEENTIDADE)
                {
                    valor = true;
                }
                if (valor && MessageBox.Show("O seu perfil não tem permição para realizar está operação.\nDeseja adicionar uma conta supervisora?", "Acesso negado", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    frmAutenticaruser frmAutenticacao = new frmAutenticaruser(POS, Tipopermicao.REFERENCIADEENTIDADE);
                    if (frmAutenticacao.ShowDialog().GetValueOrDefault())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch { }

            return true;
        }
        #endregion

        /// <summary>
        /// Every keystroke reloads the product list from page 0.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            CarregarProdutos(true);
        }

        /// <summary>
        /// Choosing another warehouse restarts the product list from page 0.
        /// </summary>
        private void cmbArmazens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CarregarProdutos(true);
        }

        /// <summary>
        /// Opens the search dialog; LoadFamilia then rebuilds the family buttons from
        /// frmPesquisar.texto.
        /// </summary>
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmPesquisar pesquisa = new frmPesquisar();
                pesquisa.ShowDialog();
                LoadFamilia();
            }
            catch { }
        }

        /// <summary>
        /// Removes one cart line, whose code is in the button's Tag. When it is the last line, the
        /// whole document is cancelled instead, with btnCancelar_Click's permission check and
        /// confirmation.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CartItems.Count == 1)
                {
                    btnCancelar_Click(null, null);
                    LeitorFocus();
                    return;
                }

                Button btn = sender as Button;
                EvsaLin.StockSaidaRentatix saida = new EvsaLin.StockSaidaRentatix(btn.Tag).Get(3);
                DataTable dt = Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + saida.Codigo);
                // For stocked products, each link's quantity, as returned by
                // AdicionarQuantidadeUnidade, goes back to its stock entry and to the stock row
                // before the link is deleted; services only lose their links.
                if (saida.ProdutoUnidade.Produto.Servico == 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EvsaLin.Stock.StockSaidaEntradaRentatix saidaEntrada = new EvsaLin.Stock.StockSaidaEntradaRentatix(dt.Rows[i]["Codigo"]).Get(2);
                        double qtd = Motor.AdicionarQuantidadeUnidade(saida.ProdutoUnidade.Codigo, saidaEntrada.Qtdade);

                        EvsaLin.StockEntradaRentatix.AumetarEntrada(saidaEntrada.StockEntrada.Codigo, qtd);
                        EvsaLin.StockRentatix.AumetarStock(saidaEntrada.StockEntrada.Stock.Codigo, qtd);
                        Motor.Conexao.Delete(EvsaLin.Stock.StockSaidaEntradaRentatix.Tabela, "Codigo=" + saidaEntrada.Codigo.ToString());
                    }
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EvsaLin.Stock.StockSaidaEntradaRentatix saidaEntrada = new EvsaLin.Stock.StockSaidaEntradaRentatix(dt.Rows[i]["Codigo"]).Get(2);
                        Motor.Conexao.Delete(EvsaLin.Stock.StockSaidaEntradaRentatix.Tabela, "Codigo=" + saidaEntrada.Codigo.ToString());
                    }
                }

                bool result = Motor.Conexao.Delete(EvsaLin.StockSaidaRentatix.Tabela, "Codigo=" + saida.Codigo.ToString());

                // The cart is rebuilt from the database rather than edited in place.
                LerVenda();
            }
            catch { }
        }

        private bool CheckConvsersaorascunho()
        {
            if (POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURARECIBO || POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURA)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Changes a line's quantity; the line code is in the button's Tag. A positive entry is
        /// checked against stock, then Qdade or Qdade2 deletes and reposts the line, and the cart
        /// line and tiles are refreshed.
        /// </summary>
        private void btnQtd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;

                frmPrecovariadoTouch.preco = 0.00;
                frmPrecovariadoTouch frm = new frmPrecovariadoTouch(false, 0);
                frm.ShowDialog();
                CartItem item = CartItems.FirstOrDefault(ci => ci.CodSaida == Conversor.GetNumero(btn.Tag));
                double d = frmPrecovariadoTouch.preco;

                if (d > 0.00 && item != null)
                {
                    Motor.Carrega.Numerario = Convert.ToDouble(d);
                    EvsaLin.StockSaidaRentatix saida = new EvsaLin.StockSaidaRentatix(item.CodSaida).Get(4);
                    // qtd is the quantity the line already holds, as returned by
                    // AdicionarQuantidadeUnidade. It counts as available because it will be
                    // returned.
                    double qtd = Motor.AdicionarQuantidadeUnidade(saida.ProdutoUnidade.Codigo, saida.Qtdade);

                    DataTable Dt = Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + saida.Codigo);
                    EvsaLin.StockEntradaRentatix stockEntrada;
                    // The first link's stock entry is used; a line with no links falls back to the
                    // first stock entry of its unit.
                    if (Dt.Rows.Count > 0)
                    {
                        stockEntrada = new EvsaLin.StockEntradaRentatix(Dt.Rows[0]["CodStockEntrada"]).Get(2);
                    }
                    else
                    {
                        Dt = Motor.Conexao.Select("select * from stockentrada where CodProdutounidade = " + saida.ProdutoUnidade.Codigo);
                        stockEntrada = new EvsaLin.StockEntradaRentatix(Dt.Rows[0]["Codigo"]).Get(2);
                        Dt = Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + saida.Codigo);
                    }
                    if ((stockEntrada.Stock.Qtdade + qtd) < Motor.AdicionarQuantidadeUnidadeSaida(saida.ProdutoUnidade.Codigo, Motor.Carrega.Numerario) && stockEntrada.Stock.Produto.Servico == 0 && Dt.Rows.Count > 0 && !StockIsento)
                    {
                        MessageBox.Show("Produto com stock insuficiente \n Consulta o stock do mesmo produto", "Quantidade");
                        item.Quantity = Conversor.GetDouble(saida.Qtdade);
                        return;
                    }
                    // Lines with links go through Qdade, which undoes each link; lines without
                    // links go through Qdade2.
                    if (Dt.Rows.Count > 0)
                    {
                        Qdade(item.CodSaida, d, stockEntrada, Dt);
                    }
                    else
                    {
                        Qdade2(item.CodSaida, d, stockEntrada);
                    }

                    // The reposted line has a new code, which is read from Motor.Carrega.Codigo
                    // after reposting.
                    item.CodSaida = Conversor.GetNumero(Motor.Carrega.Codigo);
                    // Each line of the re-read sale is loaded to find those with the same unit;
                    // the last such row gives the quantity shown.
                    for (int i = 0; i < dtVenda.Rows.Count; i++)
                    {

                        int codigo = Conversor.GetNumero(dtVenda.Rows[i]["codigo"]);
                        EvsaLin.StockSaidaRentatix Gid = new EvsaLin.StockSaidaRentatix(codigo).Get(0);
                        if (Gid.ProdutoUnidade.Codigo == saida.ProdutoUnidade.Codigo)
                        {
                            item.Quantity = Conversor.GetDouble(dtVenda.Rows[i]["Qtdade"]);
                        }
                    }
                    AtualizarQtds();
                }

            }
            catch { }
        }

        /// <summary>
        /// Replaces a line with one of quantity qtd. For stocked products outside stock-exempt
        /// types, it first returns every linked entry quantity and the line's stock. It then
        /// deletes the line and reposts it from stock entries, one entry at a time, until the
        /// quantity is covered, keeping the old price, tax and discount. LerVendaQtd then
        /// recomputes the totals.
        /// </summary>
        private void Qdade(int Codstock, double qtd, EvsaLin.StockEntradaRentatix stockEntrada, DataTable dt)
        {
            try
            {
                Motor.Carrega.Numerario = (double)qtd;
                EvsaLin.StockSaidaRentatix saida = new EvsaLin.StockSaidaRentatix(Codstock).Get(4);
                double qdt = Motor.AdicionarQuantidadeUnidade(saida.ProdutoUnidade.Codigo, saida.Qtdade);
                if (!StockIsento)
                {
                    if ((stockEntrada.Stock.Qtdade + qdt) < Motor.AdicionarQuantidadeUnidadeSaida(saida.ProdutoUnidade.Codigo, Motor.Carrega.Numerario) && stockEntrada.Stock.Produto.Servico == 0)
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
                            Motor.Conexao.Delete(EvsaLin.Stock.StockSaidaEntradaRentatix.Tabela, "Codigo=" + stockSaidaEntrada.Codigo.ToString());
                        }
                        EvsaLin.StockRentatix.AumetarStock(stockEntrada.Stock.Codigo, qdt);
                    }
                }

                double Precovenda = saida.Preco;
                double desconto = saida.Desconto;
                // The stored net price is raised by the tax rate to the tax-inclusive price that
                // LancarSaidaStock takes: 500 at 14 gives 570.
                double iva = Precovenda + Precovenda * saida.Taxa / 100;

                bool check = Motor.Conexao.Delete(EvsaLin.StockSaidaRentatix.Tabela, "Codigo=" + saida.Codigo.ToString());
                double lang = 0;
                // Each pass asks for the first usable entry. If its Actual covers the rest, the
                // rest is posted and the loop ends; otherwise Actual is posted and subtracted. For
                // 10 units and an entry holding 6, 6 are posted and 4 remain for the next pass.
                do
                {
                    List<EvsaLin.StockEntradaRentatix> Comentario = new List<EvsaLin.StockEntradaRentatix>();

                    // Comentario is a fresh empty list on each pass, so it excludes no entry.
                    EvsaLin.StockEntradaRentatix stockEntrada1 = Documento.StockEntrada(stockEntrada.Stock.Codigo, StockIsento, Comentario);

                    lang = (double)(Motor.Carrega.Numerario - stockEntrada1.Actual);

                    // A service is posted in full in one pass.
                    if (stockEntrada.Stock.Produto.Servico == 1)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, saida.ProdutoUnidade, Motor.Carrega.Numerario, desconto, StockIsento, TemRetencao(), iva, false, saida.Observacao, 0);
                        lang = 0;
                    }
                    else if (lang <= 0)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, saida.ProdutoUnidade, Motor.Carrega.Numerario, desconto, StockIsento, TemRetencao(), iva, false, saida.Observacao, 0);
                    }
                    else if (lang > 0)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, saida.ProdutoUnidade, stockEntrada1.Actual, desconto, StockIsento, TemRetencao(), iva, false, saida.Observacao, 0);
                        Motor.Carrega.Numerario -= (double)stockEntrada1.Actual;
                    }
                }
                while (lang > 0);

                LerVendaQtd();

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Works like Qdade for a line with no link rows. Outside stock-exempt types, the old
        /// quantity goes back to the one entry given and to stock. Each reposted part gets its
        /// discount recomputed by GetDesconto for that part's quantity, instead of keeping the old
        /// discount.
        /// </summary>
        private void Qdade2(int Codstock, double qtd, EvsaLin.StockEntradaRentatix stockEntrada)
        {
            try
            {
                Motor.Carrega.Numerario = (double)qtd;
                EvsaLin.StockSaidaRentatix saida = new EvsaLin.StockSaidaRentatix(Codstock).Get(4);
                double qdt = Motor.AdicionarQuantidadeUnidade(saida.ProdutoUnidade.Codigo, saida.Qtdade);

                if (!StockIsento)
                {
                    if ((stockEntrada.Stock.Qtdade + qdt) < Motor.AdicionarQuantidadeUnidadeSaida(saida.ProdutoUnidade.Codigo, Motor.Carrega.Numerario) && stockEntrada.Stock.Produto.Servico == 0)
                    {
                        MessageBox.Show("Produto com stock insuficiente \n Consulta o stock do mesmo produto", "Quantidade");
                        return;
                    }
                    if (stockEntrada.Stock.Produto.Servico == 0)
                    {
                        EvsaLin.StockEntradaRentatix.AumetarEntrada(stockEntrada.Codigo, saida.Qtdade);
                        EvsaLin.StockRentatix.AumetarStock(stockEntrada.Stock.Codigo, qdt);
                    }
                }

                double iva = saida.Preco + saida.Taxa * saida.Preco / 100;
                bool check = Motor.Conexao.Delete(EvsaLin.StockSaidaRentatix.Tabela, "Codigo=" + saida.Codigo.ToString());
                double lang = 0;
                do
                {
                    List<EvsaLin.StockEntradaRentatix> Comentario = new List<EvsaLin.StockEntradaRentatix>();
                    EvsaLin.StockEntradaRentatix stockEntrada1 = Documento.StockEntrada(stockEntrada.Stock.Codigo, StockIsento, Comentario);
                    lang = (double)(Motor.Carrega.Numerario - stockEntrada1.Actual);

                    if (stockEntrada.Stock.Produto.Servico == 1)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, saida.ProdutoUnidade, Motor.Carrega.Numerario, EvsaLin.DocumentoRentatix.GetDesconto(stockEntrada.Stock, Motor.Carrega.Numerario), StockIsento, TemRetencao(), iva, false, saida.Observacao, 0);
                        lang = 0;
                    }
                    else if (lang <= 0 || StockIsento)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, saida.ProdutoUnidade, Motor.Carrega.Numerario, EvsaLin.DocumentoRentatix.GetDesconto(stockEntrada.Stock, Motor.Carrega.Numerario), StockIsento, TemRetencao(), iva, false, saida.Observacao, 0);
                    }
                    else if (lang > 0)
                    {
                        Documento.LancarSaidaStock(stockEntrada.Stock, saida.ProdutoUnidade, (double)stockEntrada1.Actual, EvsaLin.DocumentoRentatix.GetDesconto(stockEntrada.Stock, (double)stockEntrada1.Actual), StockIsento, TemRetencao(), iva, false, saida.Observacao, 0);
                        Motor.Carrega.Numerario -= (double)stockEntrada1.Actual;
                    }
                    // Proformas and quotes stop after the first pass, whatever quantity is left.
                    if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA || TipoDocumento.Descricao == Constante.TipoDocumentos.ORCAMENTO)
                    {
                        lang = 0;
                    }

                } while (lang > 0);
                LerVendaQtd();

            }
            catch (Exception) { }
        }


        /// <summary>
        /// After the DESCONTO permission check, opens the discount dialog for one line, whose code
        /// is in the button's Tag. The cart is re-read only when the dialog is accepted.
        /// </summary>
        private void btnSale_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (!CheckPermicao("DESCONTO")) {
                    return;
                }

                Atalho.Enabled = false;
                frmDescontoprodutosTouch frm = new frmDescontoprodutosTouch(Utilidades.Conversor.GetString(btn.Tag), false);
                if ((bool)!frm.ShowDialog())
                {
                    Atalho.Enabled = true;
                    LeitorFocus();
                    return;
                }
                LerVenda();
            }
            catch { }
        }


        /// <summary>
        /// Same lookup as CheckPermicaoReferencia, for the DESCONTO flags; an exception counts as
        /// allowed.
        /// </summary>
        private bool CheckPermicaoDesconto()
        {
            try
            {

                bool valor = false;
                if (POS == Constante.POSTYPE.FACTURA && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURA.DESCONTO)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.FACTURARECIBO && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURARECIBO.DESCONTO)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.FACTURARASCUNHO && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURARASCUNHO.DESCONTO)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.ORCAMENTO && !Rentatix.Cache.CachePermicaoSoft.VENDAS.ORCAMENTO.DESCONTO)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.PROFORMA && !Rentatix.Cache.CachePermicaoSoft.VENDAS.PROFORMA.DESCONTO)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.GUIADEREMESSA && !Rentatix.Cache.CachePermicaoSoft.VENDAS.GUIADEREMESSA.DESCONTO)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURA && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURARASCUNHO.DESCONTO)
                {
                    valor = true;
                }
                if (POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURARECIBO && !Rentatix.Cache.CachePermicaoSoft.VENDAS.FACTURARASCUNHO.DESCONTO)
                {
                    valor = true;
                }
                if (valor && MessageBox.Show("O seu perfil não tem permição para realizar está operação.\nDeseja adicionar uma conta supervisora?", "Acesso negado", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    frmAutenticaruser frmAutenticacao = new frmAutenticaruser(POS, Tipopermicao.DESCONTO);
                    if (frmAutenticacao.ShowDialog().GetValueOrDefault())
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
        /// Cancels the whole open document after the CANCELAR permission check and a confirmation.
        /// Each line's linked quantities go back to their entries and stock rows, except for
        /// services, kits and stock-exempt types. Links and lines are deleted, the guide row
        /// removed, the document annulled, and a new sale started.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicao("CANCELAR")) {
                    return;
                }

                // Declared outside the loop, so afterwards it holds the last link loaded, whose
                // stock row is recounted below.
                EvsaLin.Stock.StockSaidaEntradaRentatix stockSaidaEntrada = new EvsaLin.Stock.StockSaidaEntradaRentatix();
                if (Documento.Codigo == 0)
                {
                    MessageBox.Show("Nenhum Documento para ser anulado");
                    return;
                }
                Motor.Carrega.Alterou = false;

                if (MessageBox.Show("Deseja realmente cancelar este documento?", "Cancelar", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
                DataTable dt = EvsaLin.StockSaidaRentatix.GetByDocumento(Documento.Codigo);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    EvsaLin.StockSaidaRentatix saida = new EvsaLin.StockSaidaRentatix(Conversor.GetNumero(dt.Rows[i]["Codigo"])).Get(4);

                    DataTable Dt = Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + dt.Rows[i]["Codigo"]);

                    for (int j = 0; j < Dt.Rows.Count; j++)
                    {
                        stockSaidaEntrada = new EvsaLin.Stock.StockSaidaEntradaRentatix(Dt.Rows[j]["Codigo"]).Get(2);
                        if (stockSaidaEntrada.StockEntrada.Stock.Produto.Servico == 0 && !StockIsento && stockSaidaEntrada.StockEntrada.Stock.Produto.Kit == 0)
                        {
                            double qtd = Motor.AdicionarQuantidadeUnidade(saida.ProdutoUnidade.Codigo, stockSaidaEntrada.Qtdade);
                            EvsaLin.StockEntradaRentatix.AumetarEntrada(stockSaidaEntrada.StockEntrada.Codigo, qtd);
                            EvsaLin.StockRentatix.AumetarStock(stockSaidaEntrada.StockEntrada.Stock.Codigo, qtd);
                        }
                    }

                    bool check = Motor.Conexao.Delete(Constante.Tabela.StockSaidaEntrada, "CodStockSaida=" + saida.Codigo.ToString());
                    check = Motor.Conexao.Delete(EvsaLin.StockSaidaRentatix.Tabela, "Codigo=" + saida.Codigo.ToString());
                }
                bool checkGuia = Motor.Conexao.Delete(Constante.Tabela.guiaremessa, "CodDocumento=" + Documento.Codigo.ToString());

                // Recounts that stock row as the sum of Actual over its non-service entries from
                // active documents, and writes the sum to the stock quantity.
                string SQLA = string.Format(" SELECT produtos.codigo as CodProduto, produtos.Descricao,\r\n" +
                "\t\t\t                    sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,\r\n" +
                                             " stock.Codigo as CodStock" +
                                            " FROM produtos" +
                "\t\t\t                    join produtounidade on produtounidade.CodProduto = produtos.Codigo" +
                "\t\t\t                    join stock on stock.CodProduto = produtos.Codigo" +
                "\t\t\t                    inner join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo    " +
                "\t\t\t                    inner join documentos on documentos.Codigo=stockentrada.CodDocumento   " +
                "\t\t\t                    where produtos.Servico=0 and  " +
                "\t\t\t                    stock.Codigo={0} and documentos.CodEstado= {1}" +
                "\t\t\t                    and stockentrada.Actual!=0.00 ", stockSaidaEntrada.StockEntrada.Stock.Codigo,
                EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.ATIVO));

                SQLA += "  group by produtos.Codigo, stock.Codigo" +
               "\t\t\t                    order by produtos.Descricao asc  ";
                DataTable dtStocktotal = Motor.Conexao.Select(SQLA);

                try
                {
                    stockSaidaEntrada.StockEntrada.Stock = stockSaidaEntrada.StockEntrada.Stock.Get(2);
                    // With no row, the index throws and the catch skips the recount, so the stock
                    // keeps the amounts added back above.
                    stockSaidaEntrada.StockEntrada.Stock.Qtdade = Conversor.GetDouble(dtStocktotal.Rows[0]["Quantidade"]);
                    stockSaidaEntrada.StockEntrada.Stock.Actualizar();
                }
                catch { }

                EvsaLin.DocumentoRentatix.AnularDocumentoSaidaStock(Documento.Codigo);
                MessageBox.Show("Documento anulado com sucesso");
                NovaVenda();
            }
            catch (Exception) { }
        }

        private void btnFinalizar_Click(object sender, RoutedEventArgs e)
        {
            FecharVendaDinheiroCartao();
        }

        /// <summary>
        /// Closes the sale. An empty cart is refused, and a quote must contain a service. Morada
        /// and Finalizar must both succeed. The document is then closed with the total, address and
        /// observation, its payments are described and tidied, it is printed, and a converted
        /// source is marked as invoiced.
        /// </summary>
        private void FecharVendaDinheiroCartao()
        {
            if (CartItems.Count == 0)
            {
                MessageBox.Show("Não existe documento a ser finalizado");
                return;
            }
            Motor.Carrega.Alterou = false;
            try
            {
                if (TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.ORCAMENTO))
                {
                    if (!TemServico())
                    {
                        MessageBox.Show("Num Orçamento deve conter pelo menos um serviço");
                        return;
                    }
                }

                if (!Morada())
                    return;
                if (Finalizar())
                {
                    if (TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.FACTURA) || TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.Factura_Recibo))
                    {
                        // In the laundry module, a finished invoice sets the service order it was
                        // converted from to the active state.
                        LoadEstadoOrdem();
                    }
                    if (NotaDebito.Codigo > 0)
                    {
                        // A debit note's closing observation names its reference document.
                        Obs = "Documento emitido com base no documento nº " + NotaDebito.NumDocumento + " (" + NotaDebito.TipoDocumento.Descricao + ")";
                    }
                    EvsaLin.DocumentoRentatix.FecharDocumento(Documento.Codigo, TotalVenda, MoradaCliente, Obs);

                    EvsaLin.DocumentoRentatix documento = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(1);
                    DataTable pagamentosDt = EvsaLin.PagamentoRentatix.GetByDocumento(documento.Codigo);
                    // Every payment gets a description naming its method and the document. This
                    // runs before the delete below, so this document's payments, now described,
                    // survive it.
                    for (int i = 0; i < pagamentosDt.Rows.Count; i++)
                    {
                        EvsaLin.PagamentoRentatix pagamento = new EvsaLin.PagamentoRentatix(pagamentosDt.Rows[i][EvsaLin.PagamentoRentatix.Campos.Codigo]).Get(1);
                        pagamento.Descricao = "Pagamento " + pagamento.FormaPagamento.Descricao + " referente ao documento " + documento.TipoDocumento.Descricao + " - " + documento.NumDocumento;
                        pagamento.Actualizar();
                    }

                    // Payments without a description are deleted across this shift's documents,
                    // not only this one. MySQL's safe-update mode refuses a DELETE without a key in its
                    // WHERE, so it is switched off for this statement and back on after.
                    Motor.Conexao.Select("set SQL_SAFE_UPDATES = 0;\r\n                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;\r\n                                            set SQL_SAFE_UPDATES = 1;\r\n                                        ", Motor.CodigoTurnoAberto);

                    // Where several payments of this document share a payment method, only the one
                    // with the lowest Codigo stays: if codes 40 and 41 are both cash, 41 is
                    // deleted.
                    Motor.Conexao.Select(string.Format("DELETE p1\r\n                                            FROM pagamentos p1\r\n                                            JOIN pagamentos p2\r\n                                              ON p1.CodDocumento = p2.CodDocumento\r\n                                             AND p1.CodFormaPagamento = p2.CodFormaPagamento\r\n                                             AND p1.Codigo > p2.Codigo\r\n                                             where p1.CodDocumento = {0};\r\n                                        ", Documento.Codigo));

                    IdDocumento = Documento.Codigo.ToString();
                    Imprimir();

                    // The source proforma or quote is marked as invoiced.
                    if (NumeroProformaOrcamento > 0)
                    {
                        EvsaLin.DocumentoRentatix Prof = new EvsaLin.DocumentoRentatix(NumeroProformaOrcamento).Get(0);
                        Prof.Facturado = 1;
                        Prof.Actualizar();
                    }

                    NovaVenda();
                }

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true when AcessoRentatix grants acesso for the current document type, or when
        /// the profile is administrator; otherwise the user may log in a supervisor. POS types
        /// without a branch here, such as the transport guide, notes, drafts and draft conversions,
        /// always lead non-administrators to that prompt.
        /// </summary>
        private bool CheckPermicao(string acesso)
        {
            bool valor = false;
            if (POS == Constante.POSTYPE.FACTURA && AcessoRentatix.TemAcesso("FACTURA", acesso))
            {
                valor = true;
            }
            if (POS == Constante.POSTYPE.FACTURARECIBO && AcessoRentatix.TemAcesso("FACTURA RECIBO", acesso))
            {
                valor = true;
            }
            if (POS == Constante.POSTYPE.ORCAMENTO && AcessoRentatix.TemAcesso("ORÇAMENTO", acesso))
            {
                valor = true;
            }
            if (POS == Constante.POSTYPE.PROFORMA && AcessoRentatix.TemAcesso("PROFORMA", acesso))
            {
                valor = true;
            }
            if (POS == Constante.POSTYPE.GUIADEREMESSA && AcessoRentatix.TemAcesso("GUIA DE REMESSA", acesso))
            {
                valor = true;
            }
            // The administrator check comes after the lookups, so administrators pass whatever the
            // lookups returned.
            if (Motor.Utilizador.Perfil.Descricao == Constante.Perfil.ADMINISTRADOR)
            {
                return true;
            }
            else if (!valor)
            {
                if (MessageBox.Show("O seu perfil não tem permição para realizar está operação.\nDeseja adicionar uma conta supervisora?", "Acesso negado", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    frmAutenticaruser frmAutenticacao = new frmAutenticaruser(POS, Tipopermicao.REFERENCIADEENTIDADE);
                    if (frmAutenticacao.ShowDialog().GetValueOrDefault())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else return false;
            }
            else return valor;
            
        }

        /// <summary>
        /// Same rule as CheckPermicao, for actions of the "POS" area, which do not depend on the
        /// document type.
        /// </summary>
        private bool CheckPermicaoPOS(string acesso)
        {
            bool valor = false;
            if (AcessoRentatix.TemAcesso("POS", acesso))
            {
                valor = true;
            }
            if (Motor.Utilizador.Perfil.Descricao == Constante.Perfil.ADMINISTRADOR)
            {
                return true;
            }
            else if (!valor)
            {
                if (MessageBox.Show("O seu perfil não tem permição para realizar está operação.\nDeseja adicionar uma conta supervisora?", "Acesso negado", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    frmAutenticaruser frmAutenticacao = new frmAutenticaruser(POS, Tipopermicao.REFERENCIADEENTIDADE);
                    if (frmAutenticacao.ShowDialog().GetValueOrDefault())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else return false;
            }
            else return valor;
            
        }

        /// <summary>
        /// Prints the finished document with the report that matches POS. Draft conversions print
        /// and then close this window; the other types start a new sale afterwards. A credit note
        /// has no report branch here.
        /// </summary>
        private void Imprimir()
        {
            try
            {
                if (POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURA || POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURARECIBO)
                {
                    if (POS == Constante.POSTYPE.CONVERSAORASCUNHOFACTURA)
                    {
                        showRelatorio(Report.DocumentoIdPrint.Factura, IdDocumento, this.lbtituloPO.Text.ToUpper());
                    }
                    else
                    {
                        showRelatorio(Report.DocumentoIdPrint.FacturaRecibo, IdDocumento, this.lbtituloPO.Text.ToUpper());
                    }

                    btnClose_Click(null, null);
                    return;
                }

                if (POS == Constante.POSTYPE.PROFORMA)
                {
                    showRelatorio(Report.DocumentoIdPrint.Proforma, IdDocumento, this.lbtituloPO.Text.ToUpper());
                }
                if (POS == Constante.POSTYPE.FACTURA)
                {
                    showRelatorio(Report.DocumentoIdPrint.Factura, IdDocumento, this.lbtituloPO.Text.ToUpper());
                }
                if (POS == Constante.POSTYPE.NOTADEDEBITO)
                {
                    showRelatorio(Report.DocumentoIdPrint.NotaDebito, IdDocumento, this.lbtituloPO.Text.ToUpper());
                }

                if (POS == Constante.POSTYPE.FACTURARECIBO)
                {
                    showRelatorio(Report.DocumentoIdPrint.FacturaRecibo, IdDocumento, this.lbtituloPO.Text.ToUpper());
                }
                if (POS == Constante.POSTYPE.ORCAMENTO)
                {
                    showRelatorio(Report.DocumentoIdPrint.Orcamento, IdDocumento, this.lbtituloPO.Text.ToUpper());
                }
                if (POS == Constante.POSTYPE.GUIADEREMESSA)
                {
                    showRelatorio(Report.DocumentoIdPrint.GuiaRemessa, IdDocumento, this.lbtituloPO.Text.ToUpper());
                }
                if (POS == Constante.POSTYPE.GUIATRANSPORTE)
                {
                    showRelatorio(Report.DocumentoIdPrint.GuiaTransporte, IdDocumento, this.lbtituloPO.Text.ToUpper());
                }
                if (POS == Constante.POSTYPE.FACTURARASCUNHO)
                {
                    showRelatorio(Report.DocumentoIdPrint.FacturaRascunho, IdDocumento, this.lbtituloPO.Text.ToUpper());
                }
                NovaVenda();
                return;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the print settings, then the report. The parameter named Documento is the report
        /// kind and hides the field of the same name inside this method. When VISUALIZAR is set,
        /// this window is hidden during the preview and shown again after it.
        /// </summary>
        private void showRelatorio(Report.DocumentoIdPrint Documento, string IdDocumento, string name)
        {

            try
            {
                frmPrintsetting frmprint = new frmPrintsetting(Documento, name);
                if ((bool)!frmprint.ShowDialog()) return;
                frmRelatorioView visualizarDoc = new frmRelatorioView(Documento, IdDocumento,frmPrintsetting.DataPrint2);
                if (frmPrintsetting.DataPrint2.VISUALIZAR) { this.Hide(); };
                visualizarDoc.ShowDialog();
                if (frmPrintsetting.DataPrint2.VISUALIZAR) { this.Show(); };
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True when the document has at least one line of a service product; a failed query gives
        /// false.
        /// </summary>
        private bool TemServico()
        {
            bool valor = false;
            try
            {
                string sq = "select*from stocksaida ";
                sq += " join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade join produtos on produtos.Codigo = produtounidade.CodProduto ";
                sq += " where produtos.servico = 1 and stocksaida.coddocumento = " + Documento.Codigo;
                var result = Motor.Conexao.Select(sq);
                DataTable dt = (DataTable)result;
                if (dt.Rows.Count > 0)
                {
                    valor = true;
                }
            }
            catch (Exception) { }
            return valor;
        }

        /// <summary>
        /// Customer codes below 4 need no address. Otherwise the customer's first stored address is
        /// used; if there is none, one is typed in, saved for the customer and used. Cancelling
        /// that entry, or any exception, returns false and the sale stays open.
        /// </summary>
        private bool Morada()
        {
            bool valor = false;
            try
            {
                Comunicacao.EntidadeRentatix entidade = new Comunicacao.EntidadeRentatix(CodEntidade).Get(0);
                if (entidade.Codigo < 4)
                {
                    return true;
                }
                MoradaCliente = "";
                Motor.Carrega.Descricao = null;
                DataTable Dt = EvsaLin.MoradaRentatix.BuscarMorada(entidade.Codigo);
                if (Dt.Rows.Count == 0)
                {
                    Motor.Carrega.Descricao = null;
                    frmObsTouch frm = new frmObsTouch("Morada");
                    if (!(bool)frm.ShowDialog())
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return false;
                    }
                    MoradaCliente = frmObsTouch.Obs;
                    EvsaLin.MoradaRentatix morada = new EvsaLin.MoradaRentatix();
                    morada.Descricao = frmObsTouch.Obs;
                    morada.Entidade.Codigo = CodEntidade;
                    morada.Inserir();
                    valor = true;
                }
                else
                {
                    MoradaCliente = Dt.Rows[0][EvsaLin.MoradaRentatix.Campos.Descricao].ToString();
                    return true;
                }
            }
            catch (Exception) { }
            return valor;
        }

        /// <summary>
        /// Decides whether the sale may be closed. An invoice-receipt needs the payment dialog to
        /// report success. A debit note whose reference is an invoice-receipt passes at once. Other
        /// debit notes and plain invoices record the total as still to be paid, and any other type
        /// passes.
        /// </summary>
        private bool Finalizar()
        {
            bool valor = false;
            try
            {
                // Cleared here, so the invoice-receipt passes only when the payment dialog sets
                // it.
                Motor.Carrega.Alterou = false;
                if (TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.Factura_Recibo))
                {
                    frmPagamentopos frmPagamento = new frmPagamentopos(TotalVenda,Documento);
                    frmPagamento.ShowDialog();
                    valor = Motor.Carrega.Alterou;
                }
                else if (NotaDebito.Codigo > 0)
                {
                    if (NotaDebito.TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.Factura_Recibo))
                    {
                        valor = true;
                    }
                    else
                    {
                        EvsaLin.DocumentoRentatix Doc = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(0);
                        Doc.PorPagar = TotalVenda;
                        Doc.Actualizar();
                        valor = true;
                    }
                }
                else if (TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.FACTURA))
                {
                    EvsaLin.DocumentoRentatix Doc = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(0);
                    Doc.PorPagar = TotalVenda;
                    Doc.Actualizar();
                    valor = true;
                }
                else
                {
                    valor = true;
                }
            }
            catch (Exception) { }
            return valor;
        }

        /// <summary>
        /// In the laundry module, when the source document is a service order, its row in
        /// ordens_servicos is set to the active state.
        /// </summary>
        private void LoadEstadoOrdem()
        {
            try
            {
                if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Modulos, Constante.Modulos.LAVANDARIA))
                {
                    EvsaLin.DocumentoRentatix Doc = new EvsaLin.DocumentoRentatix(NumeroProformaOrcamento).Get(1);
                    if (!((object)Doc == (object)new EvsaLin.DocumentoRentatix()))
                    {
                        if (Doc.TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.ORDEMSERVICO))
                        {
                            Motor.Conexao.Update($"UPDATE `ordens_servicos` SET `CodEstado`='{EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.ATIVO)}' WHERE `CodDocumento`='{NumeroProformaOrcamento}';");
                        }
                    }
                }

            }
            catch { }
        }

        private void btnCliente_Click(object sender, RoutedEventArgs e)
        {
            ChamarCliente();
        }

        /// <summary>
        /// Document-wide discount, which needs the DESCONTO permission and an existing document.
        /// The cart is re-read whether or not the dialog is accepted.
        /// </summary>
        private void btnDesconto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicao("DESCONTO")) {
                    return;
                }

                if (Documento.Codigo == 0)
                {
                    MessageBox.Show("Selecione antes pelo menos um produto ou serviço", "Documento vazio", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                Atalho.Enabled = false;
                frmDescontoprodutosTouch frm = new frmDescontoprodutosTouch(Documento.Codigo.ToString(), TotalVenda, true);
                if (frm.ShowDialog().GetValueOrDefault())
                {
                    Atalho.Enabled = true;
                    LeitorFocus();
                }
                LerVenda();
            }
            catch { }
        }

        /// <summary>
        /// Edits the document's observation. The stored value is loaded into the dialog and saved
        /// on accept, and the static text is cleared afterwards so the next use starts empty.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Documento.Codigo != 0)
                {
                    DataTable dt = new DataTable();
                    string sql = string.Format("SELECT Observacao FROM documentos where Codigo={0}", Documento.Codigo);
                    dt = Motor.Conexao.Select(sql);
                    frmObsTouch.checknow = true;

                    frmObsTouch.Obs = !string.IsNullOrWhiteSpace(dt.Rows[0][0].ToString()) ? dt.Rows[0][0].ToString() : string.Empty;
                    Atalho.Enabled = false;
                    frmObsTouch frm = new frmObsTouch("OBSERVAÇÃO");
                    if (!(bool)frm.ShowDialog())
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
                    MessageBox.Show("Selecione antes pelo menos um produto ou serviço", "Documento vazio", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch { }
        }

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
        /// Switches the screen to another document type. The current sale is dropped from the
        /// screen; the type, title, stock-exempt flag and warehouses are reloaded; POS is remapped;
        /// and any open document of the new type is resumed before the families and products
        /// reload.
        /// </summary>
        private void TrocarDocumento(EvsaLin.TipoDocumentoRentatix tipoDocumento)
        {
            try
            {
                // Held false during the reset, so the product reloads raised by NovaVenda and the
                // warehouse combo do not query before the new type is in place.
                carrega = false;
                TipoDocumento = tipoDocumento;
                NovaVenda();
                // The title gets " ..." appended after the type name.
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
                LoadPermiscoesarmazem();
                carrega = true;


                if (TipoDocumento.Descricao == Constante.TipoDocumentos.Factura_Recibo)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.FACTURARECIBO;

                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.FACTURA)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.FACTURA;

                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.PROFORMA;

                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.ORCAMENTO)
                {
                    POS = ObteTo.Definicoes.Constante.POSTYPE.ORCAMENTO;

                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA)
                {
                    POS = Constante.POSTYPE.GUIADEREMESSA;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    POS = Constante.POSTYPE.GUIATRANSPORTE;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_CREDITO)
                {
                    POS = Constante.POSTYPE.NOTADECREDITO;
                }
                else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_DEBITO)
                {
                    POS = Constante.POSTYPE.NOTADEDEBITO;
                }

                LerVendaAberta();
                LoadFamilia();
                CarregarProdutos(true);
            }
            catch { }
        }
        
        /// <summary>
        /// After the permission check and a confirmation, parks the open document as pending, with
        /// Pendente set to 1 and the state set to PENDENTE. A new sale starts only when the update
        /// succeeds.
        /// </summary>
        private void btnDeixarPendente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicao("DEIXAR PENDENTE")) {
                    return;
                }

                if (Documento.Codigo == 0)
                {
                    MessageBox.Show("Não existe nenhum documento aberto", "Documento vazio", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                if (MessageBox.Show("Deseja realmente deixar pendente este documento?", "Pendente", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
                EvsaLin.DocumentoRentatix Doc = new EvsaLin.DocumentoRentatix(Documento.Codigo).Get(0);
                Doc.Pendente = 1;
                Doc.Estado.Codigo = EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.PENDENTE); ;
                if (Doc.Actualizar())
                {
                    MessageBox.Show("Operacão realizada com sucesso", "Pendente", MessageBoxButton.OK, MessageBoxImage.Warning);
                    NovaVenda();
                }
            }
            catch { }
        }

        private void DocumentosPendentes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("DOCUMENTOS PENDENTES")) {
                    return;
                }

                // A pending document can be opened only when no sale is in progress.
                if (Documento.Codigo > 0)
                {
                    MessageBox.Show("Deve terminar o documento em curso", "Documento em curso");
                    return;
                }
                Motor.Carrega.Codigo = null;
                frmDocumentosPendentes frm = new frmDocumentosPendentes(TipoDocumento);
                if (frm.ShowDialog().GetValueOrDefault())
                {
                    if (!string.IsNullOrEmpty(Motor.Carrega.Codigo))
                    {
                        // Under "Todos" the chosen document may be of another type: it is read under
                        // its own (LerVenda's joins follow StockIsento), as its own screen reads it.
                        EvsaLin.DocumentoRentatix pendente = new EvsaLin.DocumentoRentatix(Motor.Carrega.Codigo).Get(2);
                        if (pendente.TipoDocumento.Codigo != TipoDocumento.Codigo)
                            TrocarDocumento(pendente.TipoDocumento);
                        // Set after TrocarDocumento, because its NovaVenda and LerVendaAberta
                        // replace Documento.
                        Documento = pendente;
                        LerVenda();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Hides this window and opens the settings window with this one as its owner; this method
        /// does not show this window again.
        /// </summary>
        private void Definicoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("DEFINIÇÕES")) {
                    return;
                }

                this.Hide();
                WPFModernVerticalMenu.MainDefinicoes MainDefinicoes = new WPFModernVerticalMenu.MainDefinicoes();
                MainDefinicoes.Owner = this;
                MainDefinicoes.ShowDialog();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Opened modeless, so the sale screen stays usable.
        /// </summary>
        private void Calculadora_Click(object sender, RoutedEventArgs e)
        {
            frmCalculadora calculadora = new frmCalculadora();
            calculadora.Show();
        }

        /// <summary>
        /// The dialog leaves the chosen type code in frmTrocarDocumento.Codigo.
        /// </summary>
        private void TrocarDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("TROCAR DOCUMENTO")) {
                    return;
                }

                frmTrocarDocumento frm = new frmTrocarDocumento();
                if (frm.ShowDialog().GetValueOrDefault())
                {
                    TrocarDocumento(new EvsaLin.TipoDocumentoRentatix(frmTrocarDocumento.Codigo).Get());
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts a sale from an existing document; the dialog returns the source code and the
        /// target type in Motor.Carrega. The type is replaced directly rather than through
        /// TrocarDocumento, so StockIsento, the warehouse and the product list keep their current
        /// values.
        /// </summary>
        private void ConverterDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("CONVERTER DOCUMENTOS")) {
                    return;
                }

                if (Documento.Codigo > 0)
                {
                    MessageBox.Show("Deve terminar o documento em curso", "Documento em curso");
                    return;
                }
                Motor.Carrega.Codigo = null;
                Motor.Carrega.TipoDocumento = new EvsaLin.TipoDocumentoRentatix();
                frmConvertDocumentos frm = new frmConvertDocumentos();
                if (!(bool)frm.ShowDialog())
                {
                    Atalho.Enabled = true;
                    return;
                }
                Atalho.Enabled = true;
                NumeroProformaOrcamento = Utilidades.Conversor.GetNumero(Motor.Carrega.Codigo);
                if (NumeroProformaOrcamento > 0)
                {
                    TipoDocumento = Motor.Carrega.TipoDocumento;
                    if (TipoDocumento.Descricao == Constante.TipoDocumentos.Factura_Recibo)
                    {
                        POS = ObteTo.Definicoes.Constante.POSTYPE.FACTURARECIBO;

                    }
                    else if (TipoDocumento.Descricao == Constante.TipoDocumentos.FACTURA)
                    {
                        POS = ObteTo.Definicoes.Constante.POSTYPE.FACTURA;

                    }
                    else if (TipoDocumento.Descricao == Constante.TipoDocumentos.PROFORMA)
                    {
                        POS = ObteTo.Definicoes.Constante.POSTYPE.PROFORMA;

                    }
                    else if (TipoDocumento.Descricao == Constante.TipoDocumentos.ORCAMENTO)
                    {
                        POS = ObteTo.Definicoes.Constante.POSTYPE.ORCAMENTO;

                    }
                    else if (TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_REMESSA)
                    {
                        POS = Constante.POSTYPE.GUIADEREMESSA;
                    }
                    else if (TipoDocumento.Descricao == Constante.TipoDocumentos.GUIA_DE_TRANSPORTE)
                    {
                        POS = Constante.POSTYPE.GUIATRANSPORTE;
                    }
                    else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_CREDITO)
                    {
                        POS = Constante.POSTYPE.NOTADECREDITO;
                    }
                    else if (TipoDocumento.Descricao == Constante.TipoDocumentos.NOTA_DE_DEBITO)
                    {
                        POS = Constante.POSTYPE.NOTADEDEBITO;
                    }

                    lbtituloPO.Text = TipoDocumento.Descricao;

                    LancarProformaOrcamento();
                }

            }
            catch { }
        }

        /// <summary>
        /// Every source line is checked before anything is posted, so a conversion is either posted
        /// whole or not at all. A product with no usable entry, or a stocked product (not a
        /// service) with less stock than the quoted quantity, blocks it and is listed in the
        /// message.
        /// </summary>
        private void LancarProformaOrcamento()
        {
            try
            {
                EvsaLin.DocumentoRentatix Prof = new EvsaLin.DocumentoRentatix(NumeroProformaOrcamento).Get(1);
                //0 - codproduto, 1 - Quantidade, 2 - Total
                DataTable Dt = EvsaLin.StockSaidaRentatix.GetByDocumento(NumeroProformaOrcamento);
                int i = 0;
                string produtosSemAlguamAlEntrada = "";
                for (int j = 0; j < Dt.Rows.Count; j++)
                {
                    EvsaLin.StockRentatix stock = new EvsaLin.StockRentatix();
                    EvsaLin.StockSaidaRentatix saida = new EvsaLin.StockSaidaRentatix(Dt.Rows[j][0]).Get(1);
                    // The product's stock row is looked up by product code, separately from the
                    // source line.
                    stock = stock.GetFromCodProduto(2, saida.ProdutoUnidade.Produto.Codigo);
                    // For example, a stocked product quoted at 5 with stock 3 gives 3 < 5, so it
                    // is listed.
                    if (StockEntrada(stock.Codigo, false, new List<EvsaLin.StockEntradaRentatix>()) == 0 || (stock.Produto.Servico == 0 && stock.Qtdade < saida.Qtdade))
                    {
                        i++;
                        produtosSemAlguamAlEntrada += saida.ProdutoUnidade.Produto.Descricao + "\n";
                    }
                }
                if (i != 0)
                {
                    MessageBox.Show("Não foi encontrado entradas para os seguintes produtos: " + produtosSemAlguamAlEntrada);
                    return;
                }
                // ConverterDocumento_Click refuses while a sale is open, so the document is created
                // here for the source's customer and name.
                if (Documento.Codigo == 0)
                {
                    Motor.Carrega.NomeCliente = Prof.Nome;
                    Documento = EvsaLin.DocumentoRentatix.Criar(TipoDocumento.Codigo, Prof.Entidade.Codigo);
                }
                if (Documento.Codigo == 0) return;

                // FecharDocumento receives this as the closing observation.
                Obs = "Documento emitido com base no documento nº " + Prof.NumDocumento + " (" + Prof.TipoDocumento.Descricao + ")";
                for (int j = 0; j < Dt.Rows.Count; j++)
                {
                    EvsaLin.StockSaidaRentatix saida = new EvsaLin.StockSaidaRentatix(Dt.Rows[j][0]).Get(1);
                    // LancarSaidaStockDocumento copies each source line into the new document.
                    Documento.LancarSaidaStockDocumento(saida, false);
                }
                LerVenda();
            }
            catch { }
        }

        /// <summary>
        /// Returns 1 when the stock row has a usable entry and 0 when it has none. For stocked
        /// products, an entry needs Actual above 0; exempt, service and kit products accept any
        /// entry. Codes in stockEntradas are excluded: entries 7 and 9 add " and
        /// stockentrada.Codigo != 7 and stockentrada.Codigo != 9". A failure inside the try returns
        /// 1.
        /// </summary>
        public int StockEntrada(int CodStock, bool Isento, List<EvsaLin.StockEntradaRentatix> stockEntradas)
        {
            EvsaLin.StockEntradaRentatix stockEntrada = new EvsaLin.StockEntradaRentatix();
            EvsaLin.StockRentatix stock = new EvsaLin.StockRentatix(CodStock).Get(1);
            try
            {
                string sql6 = "";
                for (int i = 0; i < stockEntradas.Count; i++)
                {
                    sql6 = sql6 + " and stockentrada.Codigo != " + stockEntradas[i].Codigo;
                }
                string sql = "select *from stockentrada where codstock=" + CodStock + " and actual>0 " + sql6 + " order by codigo asc limit 1";
                if (Isento || stock.Produto.Servico == 1 || stock.Produto.Kit == 1)
                {
                    sql = "select *from stockentrada where codstock=" + CodStock + " " + sql6 + " order by codigo asc limit 1";
                }
                var result = Motor.Conexao.Select(sql);
                DataTable Dt = (DataTable)result;
                if (Dt.Rows.Count == 0)
                {
                    return 0;
                }
            }
            catch (Exception) { }
            return 1;
        }

        /// <summary>
        /// Hides this window and opens stock management with this window as its owner.
        /// </summary>
        private void GestaStock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("GESTÃO DE STOCK")) {
                    return;
                }

                Hide();

                frmStockPos stock = new frmStockPos();
                stock.Owner = this;
                stock.ShowDialog();
            }
            catch { }
        }

        private void Turno_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("TURNOPOS")) {
                    return;
                }

                // Payments without a description are deleted across this shift's documents before
                // the shift dialog opens.
                Motor.Conexao.Select("set SQL_SAFE_UPDATES = 0;\r\n                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;\r\n                                            set SQL_SAFE_UPDATES = 1;\r\n                                        ", Motor.CodigoTurnoAberto);

                // The window is shown again when the shift dialog returns true.
                if (new frmMeuturnoDialog(Motor.CodigoTurnoAberto).ShowDialog().GetValueOrDefault())
                {
                    Show();
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns to the owner window and closes this one.
        /// </summary>
        private void TerminarSessao_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Deseja realmente terminar a sessão?", "Terminar Sessão", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Owner.Show();
                Close();
            }
        }

        private void OrdemServicos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicaoPOS("ORDEM DE SERVIÇO")) {
                    return;
                }

                frmOrdemServicoList frm = new frmOrdemServicoList();
                frm.Owner = this;
                frm.ShowDialog();
            }
            catch { }
        }

        private void SaidaCaixa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch { }
        }

        /// <summary>
        /// Edits one line's observation. The button's Tag holds the line code, used both in the
        /// query and in the StockSaidaRentatix load.
        /// </summary>
        private void btnObs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                DataTable dt = new DataTable();
                string sql = string.Format("SELECT observacao FROM stocksaida where Codigo={0}", btn.Tag);
                dt = Motor.Conexao.Select(sql);
                frmObsTouch.checknow = true;

                frmObsTouch.Obs = !string.IsNullOrWhiteSpace(dt.Rows[0][0].ToString()) ? dt.Rows[0][0].ToString() : string.Empty;
                Atalho.Enabled = false;

                frmObsTouch frm = new frmObsTouch("OBSERVAÇÃO");
                if (!(bool)frm.ShowDialog())
                {
                    Atalho.Enabled = true;
                    LeitorFocus();
                    return;
                }
                EvsaLin.StockSaidaRentatix stockSaida = new EvsaLin.StockSaidaRentatix(btn.Tag).Get(2);
                stockSaida.Observacao = frmObsTouch.Obs;
                stockSaida.Actualizar();
                Atalho.Enabled = true;
                frmObsTouch.Obs = string.Empty;
                LeitorFocus();
            }
            catch { }
        }

        /// <summary>
        /// Opens the payments window; its button is visible only in the energy module.
        /// </summary>
        private void Pagamento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmPagamentos frm = new frmPagamentos();
                frm.ShowDialog();
            }
            catch { }
        }

        /// <summary>
        /// After the IMPORTAR DOCUMENTO permission check, and only when no sale is open, imports
        /// another document's lines into a new sale.
        /// </summary>
        private void DuplicarDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckPermicao("IMPORTAR DOCUMENTO")) {
                    return;
                }

                if (Documento.Codigo > 0)
                {
                    MessageBox.Show("Deve terminar o documento em curso", "Documento em curso");
                    return;
                }
                Motor.Carrega.Codigo = null;
                frmDuplicarDocumento frm = new frmDuplicarDocumento();
                if (frm.ShowDialog().GetValueOrDefault())
                {
                    if (!string.IsNullOrEmpty(Motor.Carrega.Codigo))
                    {
                        DuplicarDocumentoSelecionado(Motor.Carrega.Codigo);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Switches to the source's type, creates a new document for the source's customer, and
        /// reposts every source line with its quantity and price. Switching may resume an open
        /// document of that type, in which case nothing is imported.
        /// </summary>
        private void DuplicarDocumentoSelecionado(string codigo)
        {
            try
            {
                EvsaLin.DocumentoRentatix doc = new EvsaLin.DocumentoRentatix(codigo).Get(2);
                TrocarDocumento(doc.TipoDocumento);
                if (Documento.Codigo > 0)
                {
                    MessageBox.Show("Já existe um documento aberto desse tipo. Deve fechar primeiro");
                    return;
                }
                CodEntidade = doc.Entidade.Codigo;
                Motor.Carrega.NomeCliente = doc.Nome;
                // TrocarDocumento has just set the label to CONSUMIDOR FINAL, so this prompt runs
                // whenever the source customer is code 2.
                if (Rentatix.Cache.CachePostodevenda.ConsumidorAltenativo && CodEntidade == 2 && lblEntidade.Text == "CONSUMIDOR FINAL"
                 && POS == Constante.POSTYPE.FACTURARECIBO)
                {
                    Atalho.Enabled = false;
                    frmDescricaoforma frmDescricao = new frmDescricaoforma();

                    if ((bool)!frmDescricao.ShowDialog())
                    {
                        Atalho.Enabled = true;
                        LeitorFocus();
                        return;
                    }

                    lblEntidade.Text = frmDescricaoforma.numero;
                    Motor.Carrega.NomeCliente = frmDescricaoforma.numero;
                    Atalho.Enabled = true;
                }

                if (Documento.Codigo == 0)
                {
                    Documento = EvsaLin.DocumentoRentatix.Criar(TipoDocumento.Codigo, Utilidades.Conversor.GetNumero(CodEntidade));
                }
                if (Documento.Codigo == 0) return;
                TrocarCliente();
                // Left joins are used here whatever the type, so every source line is read.
                string SQL = string.Format("select stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\nstocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stock.Codigo as CodStock, stocksaida.CodProdutoUnidade\r\n                            from stocksaida \r\n                            left join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\n                             left join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada \r\n                            join ProdutoUnidade on  stocksaida.CodProdutoUnidade = ProdutoUnidade.Codigo\r\n                            join Produtos on Produtos.Codigo = ProdutoUnidade.CodProduto\r\n                            join stock on stock.CodProduto = Produtos.Codigo\r\n                            where stocksaida.CodDocumento={0} ", doc.Codigo);
                SQL = SQL + " group by stocksaidaentrada.CodStockSaida, stocksaida.codigo, stocksaida.Descricao, stocksaida.Preco, stocksaida.Qtdade, stocksaida.Abreviatura, \r\nstocksaida.Total, CodEntrada, stocksaida.barra, stocksaida.custo, stocksaida.taxa, stocksaida.Desconto, stocksaida.retencao, servico, Dimensao, balanca,  stockentrada.CodStock   order by stocksaida.codigo desc";
                var result = Motor.Conexao.Select(SQL);
                DataTable Dt = (DataTable)result;
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    EvsaLin.StockRentatix Dstock = new EvsaLin.StockRentatix(Dt.Rows[i]["CodStock"]).Get(2);
                    EvsaLin.StockSaidaRentatix saida = new EvsaLin.StockSaidaRentatix(Dt.Rows[i]["codigo"]).Get(2);
                    // The net source price is raised back to the tax-inclusive price that
                    // LancarSaidaStock expects: 1000 at 14 gives 1000 + 14000 / 100 = 1140, which
                    // it turns back into 1000.
                    double iva = saida.Preco + saida.Preco * Dstock.Produto.Taxa.Taxa / 100;
                    // The copy is posted with a discount of 0.00 and an empty observation, so the
                    // source's discounts and notes are not carried over.
                    Documento.LancarSaidaStock(Dstock, "", saida.ProdutoUnidade, saida.Qtdade, 0.00, StockIsento, TemRetencao(), iva, false, 0, 0.00);
                    Tecnico(saida.ProdutoUnidade);
                    // Refreshes the cart and totals for each line, as LancarProduto does.
                    LerVenda2(Dstock.Codigo, saida.ProdutoUnidade.Codigo);
                    if (EvsaLin.DocumentoRentatix.TemDescontoTotal(TotalVenda))
                    {
                        LerVenda2(Dstock.Codigo, saida.ProdutoUnidade.Codigo);
                    }
                }
            }
            catch { }
        }
    }
}
