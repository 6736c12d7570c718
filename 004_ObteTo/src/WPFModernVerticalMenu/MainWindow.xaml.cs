/*
 * The main application window hosts pages in the fContainer frame and shows or hides menu buttons
 * according to the logged-in user's access. It also keeps a slide-in notifications panel and a
 * badge count in step with account and product totals. The constructor makes the window its own
 * DataContext and the static Instance, loads Home only for profile code 1, applies permissions,
 * copies the user's name and profile description, and raises Windows toasts for expired and
 * soon-to-expire products. Most menu buttons navigate the frame and then call
 * CarregarNotificacoes, so the lists and badge are rebuilt on each menu change. Reports and
 * settings open as modal windows while this window is hidden.
 */
using ObteTo;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WPFModernVerticalMenu;
using EvsaLin;
using ObteTo.Pages;
using CommunityToolkit.WinUI.Notifications;
using System.Windows.Media.Animation;


namespace WPFModernVerticalMenu
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged 
    {
        /// <summary>
        /// Starts as a plain new Window and is replaced by this MainWindow in the constructor.
        /// Static code that reads it before any MainWindow is built gets that plain window.
        /// </summary>
        public static Window Instance { get; set; } = new Window();
        /// <summary>
        /// Default text that the constructor overwrites with Motor.Utilizador.Username once the
        /// user data is read.
        /// </summary>
        public string NomeUsuario { get; set; } = "Usuário";
        /// <summary>
        /// Default text that the constructor overwrites with the description of the user's profile.
        /// </summary>
        public string RoleUsuario { get; set; } = "Administrador";
        private DispatcherTimer _timer;

        /// <summary>
        /// These start null and are filled only by btnNotificacao_Loaded from the notification
        /// button's template. Until then, every badge update in the loaders is skipped by their
        /// null checks.
        /// </summary>
        private Border _badge;
        private TextBlock _badgeText;

        System.Windows.Forms.NotifyIcon Notify = new System.Windows.Forms.NotifyIcon();


        public MainWindow()
        {
            // Must run first so that fContainer, the menu buttons and the notification lists exist
            // before the setup below touches them.
            InitializeComponent();


            // An exception at any step stops the steps after it and is shown in a message box. The
            // window still opens with whatever state was reached before the failure.
            try
            {
                DataContext = this;
                Instance = this;
                // Only profile code 1 gets the Home page at startup. Every other profile starts
                // with an empty frame until a menu button is clicked.
                if (Motor.Utilizador.Perfil.Codigo == 1)
                    fContainer.Navigate(new Uri("Pages/Home.xaml", UriKind.RelativeOrAbsolute));

                CarregarPermissoes();
                NomeUsuario = Motor.Utilizador.Username;
                RoleUsuario = Motor.Utilizador.Perfil.Descricao;

                // When the count is positive, TotalExpirados is queried a second time to build the
                // message. For example, a count of 3 raises a toast reading "Voce tem 3 produtos
                // expirados". A count of 0 raises no toast.
                if (ProdutoRentatix.TotalExpirados() > 0) { MostrarNotificacao($"Voce tem {ProdutoRentatix.TotalExpirados()} produtos expirados"); }
                if (ProdutoRentatix.TotalPorExpirar() > 0) { MostrarNotificacao($"Voce tem {ProdutoRentatix.TotalPorExpirar()} produtos por expirar"); }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }



        }
        /// <summary>
        /// Builds a Windows toast with a fixed title line, the given message and an "action"
        /// argument, then shows it. Each call attaches one more handler to the static OnActivated
        /// event, and that handler only writes to the console and reads the argument. Any exception
        /// is swallowed, so a failing toast never interrupts the caller, for example the
        /// constructor.
        /// </summary>
        public static void MostrarNotificacao(string msg)
        {
            try
            {
                // Assina o evento ANTES de mostrar
                ToastNotificationManagerCompat.OnActivated += (args) =>
                {
                    Console.WriteLine("Notificação clicada!");
                    var action = args.Argument;

                };
                new ToastContentBuilder()
               .AddText("Nova Notificação")
               .AddText(msg)
               .AddArgument("action", "Abrir_Tela_Notificacoes")
               .Show();
            }
            catch
            {
            }

        }

        /// <summary>
        /// Parses the toast argument string into key/value pairs. Only when the "action" key equals
        /// the value set in MostrarNotificacao does it open the reports window through the UI
        /// dispatcher.
        /// </summary>
        private static void ToastActivated(ToastNotificationActivatedEventArgsCompat e)
        {
            var args = ToastArguments.Parse(e.Argument);

            if (args.TryGetValue("action", out string value) &&
                value == "Abrir_Tela_Notificacoes")
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Abrir_Tela_Notificacoes();

                });
            }
        }

        /// <summary>
        /// Reuses the first open MainRelatorios window by activating it, and returns. Only when
        /// none is found does it create and show a new, non-modal MainRelatorios. Running through
        /// Dispatcher.Invoke keeps the window search and creation on the UI thread.
        /// </summary>
        public static void Abrir_Tela_Notificacoes()
        {
            // Marshal para a UI Thread (se esse método puder ser chamado de fora)
            Application.Current.Dispatcher.Invoke(() =>
            {

                // Verifica se já existe uma instância aberta
                foreach (Window item in Application.Current.Windows)
                {
                    if (item is MainRelatorios)
                    {
                        item.Activate(); // Apenas traz para frente
                        return;
                    }
                }

                // Se não existir, cria e abre uma nova
                var nova = new MainRelatorios();
                nova.Show();
            });
        }



        //botão notificacao funcional
        private async Task CarregarNotificacoesAsync()
        {
            // This variant runs the totals and table queries on the thread pool with Task.Run.
            // Each await resumes on the UI context, so the TreeViewItems are built and added on
            // the UI thread. Unlike CarregarNotificacoes, it adds the expired count as a plain
            // string with no double-click action and leaves ListaAlerta untouched.
            try
            {
                ListaNotify.Items.Clear();

                // TOTAL EM SEGUNDO PLANO
                int totalContaPagar = await Task.Run(() => DocumentoRentatix.TotalContaPagar());
                int totalContaReceber = await Task.Run(() => DocumentoRentatix.TotalContaReceber());

                // The badge count is the sum of both account totals. For example, 2 to pay and 3
                // to receive show "5". A total of 0 collapses the badge and empties its text.
                int quantidade = totalContaPagar + totalContaReceber;

                if (_badge != null && _badgeText != null)
                {
                    _badge.Visibility = quantidade > 0 ? Visibility.Visible : Visibility.Collapsed;
                    _badgeText.Text = quantidade > 0 ? quantidade.ToString() : "";
                }

                // Group Tags are 2 for accounts to pay and 1 for accounts to receive. These are
                // the same numbers the double-click handlers pass as the first DocumentosPage
                // argument.
                var nodePagar = new TreeViewItem
                {
                    Header = $"Contas a pagar  - {totalContaPagar}",
                    Tag = 2,
                    IsExpanded = false
                };

                var nodeReceber = new TreeViewItem
                {
                    Header = $"Contas a receber  - {totalContaReceber}",
                    Tag = 1,
                    IsExpanded = false
                };

                // ----- CONTAS A PAGAR -----
                DataTable dt = await Task.Run(() => DocumentoRentatix.ContaPagar());

                // Each row becomes a child node with numdocumento as its header and Codigo,
                // converted by Conversor.GetNumero, as its Tag. The double-click handler reads
                // that Tag back to open the document.
                foreach (DataRow item in dt.Rows)
                {
                    TreeViewItem childNode = new TreeViewItem
                    {
                        Header = item["numdocumento"].ToString(),
                        Tag = Conversor.GetNumero(item["Codigo"])
                    };
                    childNode.MouseDoubleClick += ContasPagarMouseDouble;
                    nodePagar.Items.Add(childNode);
                }

                // ----- CONTAS A RECEBER -----
                dt = await Task.Run(() => DocumentoRentatix.ContaReceber());

                foreach (DataRow item in dt.Rows)
                {
                    TreeViewItem childNode = new TreeViewItem
                    {
                        Header = item["numdocumento"].ToString(),
                        Tag = Conversor.GetNumero(item["Codigo"])
                    };
                    childNode.MouseDoubleClick += ContasReceberMouseDouble;
                    nodeReceber.Items.Add(childNode);
                }

                // The groups are added only after both tables are filled, so the list shows
                // complete groups rather than growing during the awaits.
                ListaNotify.Items.Add(nodePagar);
                ListaNotify.Items.Add(nodeReceber);

                // ----- PRODUTOS EXPIRADOS -----
                int totalExpirados = await Task.Run(() => ProdutoRentatix.TotalExpirados());
                

                ListaNotify.Items.Add($"Produtos expirados  - {totalExpirados}");


            }
            catch (Exception) { }
        }


        //Botão funcional
        private void btnNotificacao_Loaded(object sender, RoutedEventArgs e)
        {
            // Finds the Badge and BadgeText elements in the button's control template and sets the
            // initial badge from the account totals. Any exception, including a cast failure,
            // appears in a message box.
            try
            {
                var button = sender as Button;

                if (button != null)
                {
                    // FindName on a template returns elements only after the template has been
                    // applied, so this call must come before the lookups.
                    button.ApplyTemplate(); // Garante que o template foi aplicado

                    _badge = (Border)button.Template.FindName("Badge", button);
                    _badgeText = (TextBlock)button.Template.FindName("BadgeText", button);

                    // If either element is missing from the template, both fields may stay null or
                    // half set. Later badge updates then skip themselves.
                    if (_badge == null || _badgeText == null)
                    {
                        return;
                    }

                    // This runs synchronously on the UI thread while the button loads.
                    int quantidade = DocumentoRentatix.TotalContaPagar() + DocumentoRentatix.TotalContaReceber();
                    // Mostra apenas se quantidade > 0
                    if (_badge != null && _badgeText != null)
                    {
                        _badge.Visibility = quantidade > 0 ? Visibility.Visible : Visibility.Collapsed;
                        _badgeText.Text = quantidade > 0 ? quantidade.ToString() : "";
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CarregarNotificacoes()
        {
            // Rebuilds both lists synchronously. ListaNotify gets the to-pay, to-receive and
            // expired groups, and ListaAlerta gets the soon-to-expire group. Group headers query
            // the totals again, so a header count and the number of child rows come from separate
            // queries. An exception stops the rebuild where it happened and is swallowed, which
            // can leave a list partly filled.
            try
            {

                DataTable dt = new DataTable();
                ListaNotify.Items.Clear();
                int quantidade = DocumentoRentatix.TotalContaPagar() + DocumentoRentatix.TotalContaReceber();
                // Mostra apenas se quantidade > 0
                if (_badge != null && _badgeText != null)
                {
                    _badge.Visibility = quantidade > 0 ? Visibility.Visible : Visibility.Collapsed;
                    _badgeText.Text = quantidade > 0 ? quantidade.ToString() : "";
                }

                // Tag 2 on the to-pay group matches the document type 2 used in
                // ContasPagarMouseDouble.
                TreeViewItem node = new TreeViewItem
                {
                    Header = $"Contas a pagar  - {DocumentoRentatix.TotalContaPagar()}",
                    Tag = 2,
                    IsExpanded = false
                };
                dt = DocumentoRentatix.ContaPagar();

                foreach (DataRow item in dt.Rows)
                {
                    TreeViewItem childNode = new TreeViewItem
                    {
                        Header = item["numdocumento"].ToString(),
                        Tag = Conversor.GetNumero(item["Codigo"])
                        ,
                        IsExpanded = false
                    };
                    childNode.MouseDoubleClick += ContasPagarMouseDouble;
                    node.Items.Add(childNode);
                }

                ListaNotify.Items.Add(node);

                dt = DocumentoRentatix.ContaReceber();

                // The node variable is reused for each group. Each group is added to the list
                // before the variable is pointed at a new node.
                node = new TreeViewItem
                {
                    Header = $"Contas a receber  - {DocumentoRentatix.TotalContaReceber()}",
                    Tag = 1,
                    IsExpanded = false
                };

                foreach (DataRow item in dt.Rows)
                {
                    TreeViewItem childNode = new TreeViewItem
                    {
                        Header = item["numdocumento"].ToString(),
                        Tag = Conversor.GetNumero(item["Codigo"])
                        ,
                        IsExpanded = false
                    };
                    childNode.MouseDoubleClick += ContasReceberMouseDouble;
                    node.Items.Add(childNode);
                }
                ListaNotify.Items.Add(node);

                int totalExpirado = ProdutoRentatix.TotalExpirados();
                // The expired entry reacts to a double-click only when its count is above 0, so a
                // zero entry does nothing. Its Tag 1 matches the MainRelatorios(1) opened by
                // ExpiradosMouseClick.
                node = new TreeViewItem { Header = $"Prodotos expirados  - {totalExpirado}", Tag = 1, IsExpanded = false };

                if (totalExpirado > 0)
                    node.MouseDoubleClick += ExpiradosMouseClick;


                ListaNotify.Items.Add(node);

                // ListaAlerta is rebuilt only in this method, so the async loader leaves its
                // previous contents in place.
                ListaAlerta.Items.Clear();

                int totalPorExpirar = ProdutoRentatix.TotalPorExpirar();
                // The same rule as for expired products applies: a double-click is attached only
                // for a positive count, and Tag 2 pairs with MainRelatorios(2).
                node = new TreeViewItem { Header = $"Prodotos por expirar  - {totalPorExpirar}", Tag = 2, IsExpanded = false };
                if (totalPorExpirar > 0)
                    node.MouseDoubleClick += PorExpirarMouseClick;

                ListaAlerta.Items.Add(node);

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Hides this window and opens the reports window in mode 2, owned by this window.
        /// ShowDialog blocks until the reports window closes. This window is then shown and focused
        /// again, and the notifications panel slides out.
        /// </summary>
        private void PorExpirarMouseClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.Hide();
                MainRelatorios f = new MainRelatorios(2) { Owner = this };
                f.ShowDialog();
                Show();
                this.Focus();
                FecharNotificacoes();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Same sequence as PorExpirarMouseClick, but opens the reports window in mode 1 from the
        /// expired-products entry.
        /// </summary>
        private void ExpiradosMouseClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.Hide();
                MainRelatorios f = new MainRelatorios(1) { Owner = this };
                f.ShowDialog();
                Show();
                this.Focus();
                FecharNotificacoes();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Opens the document whose code is stored in the clicked node's Tag, with type 1 for
        /// accounts to receive, inside the main frame. _formChamador hands this window to the page.
        /// The panel then closes. If the sender is not a TreeViewItem, the resulting exception is
        /// swallowed and nothing opens.
        /// </summary>
        private void ContasReceberMouseDouble(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Acessa o TreeViewItem (sender)
                TreeViewItem item = sender as TreeViewItem;
                DocumentosPage novoItem = new DocumentosPage(1, Conversor.GetNumero(item.Tag));
                novoItem._formChamador = this;
                fContainer.Navigate(novoItem);
                FecharNotificacoes();
            }
            catch { }
        }

        /// <summary>
        /// The mirror of ContasReceberMouseDouble, passing type 2 for accounts to pay, which
        /// matches the Tag of the to-pay group.
        /// </summary>
        private void ContasPagarMouseDouble(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Acessa o TreeViewItem (sender)
                TreeViewItem item = sender as TreeViewItem;
                DocumentosPage novoItem = new DocumentosPage(2, Conversor.GetNumero(item.Tag));

                novoItem._formChamador = this;
                fContainer.Navigate(novoItem);
                FecharNotificacoes();
            }
            catch { }
        }

        private void CarregarPermissoes()
        {
            // Each key must match the stored permission name exactly, including accents and
            // spaces. The buttons are set in order, and an exception collapses all of them.
            // Home and Logout are never filtered.
            try
            {
                btnDocumentos.Visibility = (AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "DOCUMENTOS")).Convert();
                btnFinancas.Visibility = (AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "FINANÇAS")).Convert();
                btnUsuarios.Visibility = (AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "USUARIOS")).Convert();
                btnCadastros.Visibility = (AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "CADASTROS")).Convert();
                btnGestaoStock.Visibility = (AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "GESTÃO STOCK")).Convert();
                btnTurno.Visibility = (AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "TURNO")).Convert();
                btnRelatorio.Visibility = (AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "RELATORIOS")).Convert();

                btnSetting.Visibility = (AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "DEFINICOES")).Convert();
            }
            catch (Exception)
            {
                btnDocumentos.Visibility = Visibility.Collapsed;
                btnFinancas.Visibility = Visibility.Collapsed;
                btnUsuarios.Visibility = Visibility.Collapsed;
                btnCadastros.Visibility = Visibility.Collapsed;
                btnGestaoStock.Visibility = Visibility.Collapsed;
                btnTurno.Visibility = Visibility.Collapsed;
                btnRelatorio.Visibility = Visibility.Collapsed;
                btnSetting.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The Preview event tunnels, so it runs before any child control handles the press. Any
        /// left press inside this area unchecks Tg_Btn.
        /// </summary>
        private void BG_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Tg_Btn.IsChecked = false;
        }

        #region NavMeu
        /// <summary>
        /// While Tg_Btn is unchecked, the shared Popup is anchored to the right of the hovered
        /// button and Header.PopupText gets that button's label. Each menu button below repeats
        /// this pattern with its own target and text.
        /// </summary>
        private void btnHome_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnHome;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Home";
            }
        }

        private void btnHome_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hiding the popup and closing it are both done on leave. Each MouseLeave handler
            // below does the same for its button.
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void btnDocumentos_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnDocumentos;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Documentos";
            }
        }

        private void btnDocumentos_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void btnFinancas_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnFinancas;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Financas";
            }
        }

        private void btnFinancas_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void btnUsuarios_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnUsuarios;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Usuários";
            }
        }

        private void btnUsuarios_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void btnCadastros_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnCadastros;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Cadastros";
            }
        }

        private void btnCadastros_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void btnGestaoStock_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnGestaoStock;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Gestão Stock";
            }
        }

        private void btnGestaoStock_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void btnTurno_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnTurno;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Turno";
            }
        }

        private void btnTurno_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void btnRelatorio_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnRelatorio;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Relatorio";
            }
        }

        private void btnRelatorio_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void btnSetting_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnSetting;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Definições";
            }
        }
        private void btnSetting_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }


        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation first. Application.Shutdown ends the whole application, not
            // just this window.
            if (MessageBox.Show("Deseja realmente encerrar o aplicativo?", "Encerrar", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than Normal, in practice Maximized, goes back to Normal, so repeated
            // clicks toggle between the two states.
            if (WindowState == WindowState.Normal)
                WindowState = WindowState.Maximized;
            else
                WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {

            // Applies the same profile rule as the constructor: profiles other than code 1 stay on
            // the current page, but the notifications are still rebuilt.
            if (Motor.Utilizador.Perfil.Codigo == 1)
                fContainer.Navigate(new Uri("Pages/Home.xaml", UriKind.RelativeOrAbsolute));
            CarregarNotificacoes();
        }

        private void btnDocumentos_Click(object sender, RoutedEventArgs e)
        {
            // The active module code is compared with the code looked up from the HOTELARIA
            // description. The hotel module gets DocumentosHoteleiro, and every other module gets
            // DocumentosPage. Both pages receive this window.
            if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela,
                                               Constante.Modulos.HOTELARIA))
            {
                DocumentosHoteleiro novoItem = new DocumentosHoteleiro(this);
                fContainer.Navigate(novoItem);
            }

            else
            {
                DocumentosPage novoItem = new DocumentosPage(this);
                fContainer.Navigate(novoItem);
            }

            CarregarNotificacoes();
        }

        private void btnCadastros_Click(object sender, RoutedEventArgs e)
        {
            // CadastrosPage is the default, so a module matching no branch still gets it. Each
            // else-if performs its own lookup by description, up to five lookups. For example, the
            // BARBEARIA module navigates to CadastrosBarbeariaPage after one lookup.
            string url = "Pages/CadastrosPage.xaml";
            if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela,
                                              Constante.Modulos.BARBEARIA))
            {
                url = "Pages/CadastrosBarbeariaPage.xaml";
            }

            else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela,
                                              Constante.Modulos.COMERCIAL))
            {
                url = "Pages/CadastrosPage.xaml";
            }
            else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela,
                                              Constante.Modulos.HOTELARIA))
            {
                url = "Pages/CadastrosHotelariaPage.xaml";
            }
            else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela,
                                              Constante.Modulos.LAVANDARIA))
            {
                url = "Pages/CadastrosLavandariaPage.xaml";
            }
            else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela,
                                              Constante.Modulos.ENERGIA))
            {
                url = "Pages/CadastrosPage.xaml";
            }


            fContainer.Navigate(new Uri(url, UriKind.RelativeOrAbsolute));
            CarregarNotificacoes();
        }

        private void btnFinancas_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/FinancasPages.xaml", UriKind.RelativeOrAbsolute));
            CarregarNotificacoes();
        }

        private void btnUsuarios_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/UsuariosPage.xaml", UriKind.RelativeOrAbsolute));
            CarregarNotificacoes();
        }

        private void btnGestaoStock_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/GestaaStockPage.xaml", UriKind.RelativeOrAbsolute));
            CarregarNotificacoes();
        }

        private void btnTurno_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/TurnoPage.xaml", UriKind.RelativeOrAbsolute));
            CarregarNotificacoes();
        }

        private void MenuItem_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This window is hidden before the settings window opens as a modal dialog owned
                // by it.
                this.Hide();
                MainDefinicoes f = new MainDefinicoes { Owner = this };
                f.ShowDialog();
            }
            catch
            { }
        }
        /// <summary>
        /// The backing field starts false. The setter raises PropertyChanged only when the value
        /// actually changes, so bindings are not refreshed on repeated equal assignments.
        /// </summary>
        private bool _isMenuExpanded = false;
        public bool IsMenuExpanded
        {
            get => _isMenuExpanded;
            set
            {
                if (_isMenuExpanded != value)
                {
                    _isMenuExpanded = value;
                    OnPropertyChanged(nameof(IsMenuExpanded));
                }
            }
        }

        private void Tg_Btn_Click(object sender, RoutedEventArgs e)
        {
            // The decision comes from the rendered width of GridNav, not from the toggle state.
            // For example, an ActualWidth of 260 sets false and an ActualWidth of 65 sets true.
            // Exactly 100 counts as narrow and also sets true.
            if (GridNav.ActualWidth > 100)
            {
                IsMenuExpanded = false;
            }
            else
            {
                IsMenuExpanded = true;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call makes raising the event harmless when nothing is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private void MenuItem_Loaded_1(object sender, RoutedEventArgs e)
        {

        }
        private void btnRelatorio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the reports window with no mode argument, modally. After it closes, this
                // window is shown and focused again. Any exception is swallowed.
                this.Hide();
                MainRelatorios f = new MainRelatorios { Owner = this };
                f.ShowDialog();
                Show();
                this.Focus();
            }
            catch
            { }
        }

        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // After confirmation, the owner window is shown before this window closes. Any
                // exception is swallowed and leaves this window open.
                if (MessageBox.Show("Deseja realmente terminar a sessão?", "Terminar Sessão", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    this.Owner.Show();
                    this.Close();
                }
            }
            catch
            { }
        }

        private void btnLogout_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnLogout;
                Popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                Popup.IsOpen = true;
                Header.PopupText.Text = "Terminar Sessão";
            }
        }

        private void btnLogout_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false;
        }

        private void AbrirNotificacoes()
        {
            // The overlay and panel are made visible before animating so the slide can be seen.
            // The margin runs from a right margin of -300, which keeps the panel 300 units past
            // the right edge, to 0 over half a second with ease-out. BeginAnimation replaces any
            // margin animation still running.
            Overlay.Visibility = Visibility.Visible;
            NotificationPanel.Visibility = Visibility.Visible;

            var animation = new ThicknessAnimation
            {
                From = new Thickness(0, 0, -300, 0),
                To = new Thickness(0),
                Duration = TimeSpan.FromSeconds(0.5),
                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
            };

            NotificationPanel.BeginAnimation(MarginProperty, animation);
        }

        private void FecharNotificacoes()
        {
            // The reverse slide uses ease-in. The panel and overlay are collapsed only in
            // Completed, after the slide has finished, so the panel does not vanish mid-animation.
            var animation = new ThicknessAnimation
            {
                From = new Thickness(0),
                To = new Thickness(0, 0, -300, 0),
                Duration = TimeSpan.FromSeconds(0.5),
                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseIn }
            };

            animation.Completed += (s, e) =>
            {
                NotificationPanel.Visibility = Visibility.Collapsed;
                Overlay.Visibility = Visibility.Collapsed;
            };

            NotificationPanel.BeginAnimation(MarginProperty, animation);
        }

        private void FecharNotificacoes_Click(object sender, RoutedEventArgs e)
        {
            FecharNotificacoes();
        }
        private void AbrirNotificacoes_Click(object sender, RoutedEventArgs e)
        {
            // The lists are rebuilt before the panel slides in, so it opens showing current
            // totals.
            CarregarNotificacoes();
            AbrirNotificacoes();
        }

        private void home_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the notification lists and the badge when this element finishes loading.
            CarregarNotificacoes();
        }

        private void btnLimpar_Click(object sender, RoutedEventArgs e)
        {
            // Clears the soon-to-expire products through ProdutoRentatix, then rebuilds so the
            // lists show the totals reported afterwards.
            ProdutoRentatix.LimparPorExpirar();
            CarregarNotificacoes();
        }

        private void MenuItem_Loaded_2(object sender, RoutedEventArgs e)
        {

        }

        private void MenuItem_Loaded_3(object sender, RoutedEventArgs e)
        {

        }
    }
}
