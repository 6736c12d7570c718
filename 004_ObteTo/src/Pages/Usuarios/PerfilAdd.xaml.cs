/*
 * Edits one profile's description and its grants in a tree of access nodes. The constructor puts
 * the profile in the static MenuItemModel.PerfilRentatixAtual and builds Menus recursively from
 * the principal accesses of Motor.Modulo. Each later tick writes through
 * PerfilAcessoRentatix.Check and cascades to sub-items, so the static must hold a saved code
 * first; saving and BuscarPerfil_Click both refresh it.
 */
using Rentatix.Cache;
using ObteTo.Business;
using ObteTo.Pages.Dialogo;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ObteTo.Pages.Usuarios
{
    public partial class PerfilAdd : Window
    {
        public ObservableCollection<MenuItemModel> Menus { get; set; } = new ObservableCollection<MenuItemModel>();
        private EvsaLin.PerfilRentatix Perfil = new EvsaLin.PerfilRentatix();

        public PerfilAdd(EvsaLin.PerfilRentatix perfil)
        {
            InitializeComponent();
            Perfil = perfil;

            // A code above zero means a saved profile, so its description is shown and
            // BuscarPerfil is hidden. A code of 0 keeps BuscarPerfil available for creating one.
            if (Perfil.Codigo > 0)
            {
                BuscarPerfil.Visibility = Visibility.Collapsed;
                txtDescricao.Text = Perfil.Descricao;
            }
            // The static is shared by every MenuItemModel, so whichever PerfilAdd last assigned it
            // decides which profile any tick writes to.
            MenuItemModel.PerfilRentatixAtual = Perfil;
            this.DataContext = this;
            CarregarDados();
        }

        private void CarregarDados()
        {
            try
            {
                // Menus is cleared first so a repeated load does not duplicate the roots. If
                // loading throws, the roots added before the failure stay.
                Menus.Clear();

                var principais = AcessoRentatix.GetListaPrincipais(Motor.Modulo);
                foreach (var p in principais)
                {
                    Menus.Add(CriarNode(p));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao carregar acessos: " + ex.Message,
                    "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Builds a node depth-first. Its tick is read for Perfil.Codigo through SetCheckedFromDb,
        /// so loading neither writes nor cascades, and each child from GetByParente is built the
        /// same way.
        /// </summary>
        private MenuItemModel CriarNode(AcessoRentatix item)
        {
            var node = new MenuItemModel(item.Codigo, item.Descricao);

            // 1. FAZ A VERIFICAÇÃO ANTES DE ADICIONAR OS FILHOS
            node.SetCheckedFromDb(PerfilAcessoRentatix.Checked(Perfil.Codigo, item.Codigo));

            // 2. Busca os filhos na base de dados
            var children = AcessoRentatix.GetByParente(item.Codigo);

            // 3. Cria um nó para cada filho e adiciona à lista
            foreach (var child in children)
            {
                // Cria o nó do filho recursivamente (irá trazer os netos e bisnetos)
                node.SubItems.Add(CriarNode(child));
            }

            // 4. Retorna o nó processado (com os seus filhos já ligados a ele)
            return node;
        }


        private void Fechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Grava a descrição escrita: actualiza o perfil aberto ou, se ainda não existe, cria-o
        /// activo como BuscarPerfil_Click. O DialogResult true fecha a janela e diz a PerfilPage
        /// que refresque a grelha.
        /// </summary>
        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Perfil.Descricao = txtDescricao.Text;
                // Status is set to 1 only for a new profile; an existing profile keeps its status.
                if (Perfil.Codigo == 0)
                    Perfil.Status = 1;
                if (Perfil.Inserir() > 0)
                {
                    MenuItemModel.PerfilRentatixAtual = Perfil;
                    DialogResult = true;
                }
            }
            catch
            {

            }
        }

        private void BuscarPerfil_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var frm = new frmDescricaoforma();

                if (frm.ShowDialog() == false) return;

                var loc = new EvsaLin.PerfilRentatix();
                loc.Descricao = frmDescricaoforma.numero;
                loc.Status = 1;
                loc.Inserir();
                // Success is judged by loc.Codigo rather than by Inserir's return value. On
                // success, Perfil becomes loc.Get() and the static is updated, so ticks in the
                // tree now have a code to write against.
                if (loc.Codigo > 0)
                {
                    Perfil = loc.Get();
                    txtDescricao.Text =frmDescricaoforma.numero;
                    MenuItemModel.PerfilRentatixAtual = Perfil;
                }

            }
            catch
            {

            }

        }






    }

    public class MenuItemModel : INotifyPropertyChanged
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        private bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            // With a profile code of 0, the setter shows a message and keeps the old value; if the
            // static is null, the catch lets it continue, storing and notifying the value but
            // writing nothing. With a code above 0, it calls Check and then sets each child, which
            // writes and cascades again. For example, ticking a root with two children, each
            // having one child, calls Check five times.
            set
            {
                try
                {
                    if (PerfilRentatixAtual.Codigo == 0)
                    {
                        MessageBox.Show("Adicione uma descrição ao perfil");
                        return;
                    }
                }
                catch
                {

                }
                // This early return on an unchanged value means a child that is already ticked
                // does not pass the tick on to its own children.
                if (_isChecked == value) return;
                _isChecked = value; OnPropertyChanged(nameof(IsChecked));
                if (PerfilRentatixAtual != null && PerfilRentatixAtual.Codigo > 0)
                {
                   
                    if (PerfilRentatixAtual.Codigo == 0)
                    {
                        MessageBox.Show("Adicione um nome no perfil");
                    }
                    else
                    {
                        PerfilAcessoRentatix.Check(PerfilRentatixAtual.Codigo, Codigo, _isChecked);
                        if (SubItems != null)
                        {
                            foreach (var s in SubItems)
                                s.IsChecked = _isChecked;
                        }
                       
                    }
                }
                
            }
        }
        public static EvsaLin.PerfilRentatix PerfilRentatixAtual { get; set; }
        public ObservableCollection<MenuItemModel> SubItems { get; set; } = new ObservableCollection<MenuItemModel>();

        public MenuItemModel(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        /// <summary>
        /// Sets the tick without the setter's guards, Check call or cascade. It is used during
        /// loading, so stored grants are shown but not rewritten.
        /// </summary>
        public void SetCheckedFromDb(bool value)
        {
            _isChecked = value;
            OnPropertyChanged(nameof(IsChecked));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
