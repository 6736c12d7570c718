/*
 * Lets the user choose which application module runs on this machine, and records the choice in
 * the database and in the shared Motor.Modulo. All five module click handlers follow the same
 * sequence. They resolve the module code from its description constant and load the
 * MaquinaModuloRentatix record for the machine key and that code. They then deactivate it, set
 * status to 1, insert it, publish the code to Motor.Modulo and close. If the window closes while
 * Motor.Modulo is still 0 and there is no owner, the user is asked whether to shut the whole
 * application down.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObteTo.Business;
using ObteTo.Definicoes;
using Rentatix.comandos.Execucao;
using EvsaLin;
using Image = System.Windows.Controls.Image;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interação lógica para frmModulos.xaml
    /// </summary>
    public partial class frmModulos : Window
    {
        /// <summary>
        /// Machine key from the caller; written as Descricao on every MaquinaModuloRentatix record
        /// created by the click handlers.
        /// </summary>
        private string chave;

        public frmModulos(string chave)
        {
            InitializeComponent();
            this.chave = chave;
            if (Owner != null)
            {
                PanelVoltar.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void Hotelario_Click(object sender, MouseButtonEventArgs e)
        {
            // Looks up the numeric code whose description in ModuloRentatix.Tabela matches the
            // hotel constant; the same value goes on the record and into Motor.Modulo.
            int codmodulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.HOTELARIA);

            MaquinaModuloRentatix maquina = new MaquinaModuloRentatix()
            {
                Descricao = this.chave,
                Modulo = codmodulo
            };

            // Called after Descricao and Modulo are set, so the lookup is keyed on this machine
            // and this module.
            maquina.GetForDescricaoModulo();

            maquina.Desativar();
            // status is assigned after Desativar, so the record inserted next carries status 1
            // whatever Desativar changed on the object.
            maquina.status = 1;

            maquina.Inserir();            


            // A non-zero Motor.Modulo is what lets Window_Closing pass without the exit prompt
            // when Close runs below.
            Motor.Modulo = codmodulo;
            // Only an owning window is shown again; without one, closing depends on
            // Window_Closing.
            if (Owner != null)
            {
                Owner.Show();
            }
            Close();
        }

        private void Faturacao_Click(object sender, MouseButtonEventArgs e)
        {
            // Same sequence as Hotelario_Click, using the commercial module constant.
            int codmodulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL);

            MaquinaModuloRentatix maquina = new MaquinaModuloRentatix()
            {
                Descricao = this.chave,
                Modulo = codmodulo
            };

            maquina.GetForDescricaoModulo();

            maquina.Desativar();
            maquina.status = 1;

            maquina.Inserir();

            Motor.Modulo = codmodulo;
            if (Owner != null)
            {
                Owner.Show();
            }
            Close();
        }

        private void Barbearia_Click(object sender, MouseButtonEventArgs e)
        {
            // Same sequence as Hotelario_Click, using the barber module constant.
            int codmodulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.BARBEARIA);

            MaquinaModuloRentatix maquina = new MaquinaModuloRentatix()
            {
                Descricao = this.chave,
                Modulo = codmodulo
            };

            maquina.GetForDescricaoModulo();

            maquina.Desativar();
            maquina.status = 1;

            maquina.Inserir();

            Motor.Modulo = codmodulo;
            if (Owner != null)
            {
                Owner.Show();
            }
            Close();
        }

        /// <summary>
        /// Runs on every close, including those started by the click handlers. It intervenes only
        /// while no module code is set and the window has no owner.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Motor.Modulo == 0 && Owner == null)
            {
                if (System.Windows.MessageBox.Show("Deve selecionar o modulo pretendido. Se fechar esta janela o aplicativo fechará.\n\nDeseja fechar?",
                    "Modulo", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    // Yes shuts the application down through Execucoes.CloseSystem; No cancels the
                    // close so the chooser stays open.
                    Execucoes.CloseSystem();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Closes without recording a module, so with no owner and Motor.Modulo still 0 the
        /// Window_Closing prompt appears.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                Owner.Show();
            }
            Close();
        }

        private void Lavandaria_Click(object sender, MouseButtonEventArgs e)
        {
            // Same sequence as Hotelario_Click, using the laundry module constant.
            int codmodulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.LAVANDARIA);

            MaquinaModuloRentatix maquina = new MaquinaModuloRentatix()
            {
                Descricao = this.chave,
                Modulo = codmodulo
            };

            maquina.GetForDescricaoModulo();

            maquina.Desativar();
            maquina.status = 1;

            maquina.Inserir();

            Motor.Modulo = codmodulo;
            if (Owner != null)
            {
                Owner.Show();
            }
            Close();
        }

        private void Energia_Click(object sender, MouseButtonEventArgs e)
        {
            // Same sequence as Hotelario_Click, using the energy module constant.
            int codmodulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.ENERGIA);

            MaquinaModuloRentatix maquina = new MaquinaModuloRentatix()
            {
                Descricao = this.chave,
                Modulo = codmodulo
            };

            maquina.GetForDescricaoModulo();

            maquina.Desativar();
            maquina.status = 1;

            maquina.Inserir();

            Motor.Modulo = codmodulo;
            if (Owner != null)
            {
                Owner.Show();
            }
            Close();
        }
    }
}
