/*
 * Offers two choices: one button hands over to the frmConexao window, and the other closes this
 * window after a Yes/No confirmation.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmSemconexao.xaml
    /// </summary>
    public partial class frmSemconexao : Window
    {
        public static bool conexao;
        public frmSemconexao()
        {
            InitializeComponent();

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Hiding first keeps this window off screen while frmConexao runs modally; Close runs
            // only after that dialog returns, whatever its result.
            this.Hide();
            frmConexao f = new frmConexao();
            f.ShowDialog();
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Deseja Realmente Encerrar?", "Encerrar", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.Close();
            }
        }
    }
}
