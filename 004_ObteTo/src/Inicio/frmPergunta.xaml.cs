/*
 * Collects three security questions and their answers for the current user and stores them as one
 * row. The constructor fills each of the three combo boxes with its own fixed list of questions.
 * The save handler checks that every question and answer is filled, pairs each field name with its
 * value by position, and inserts the row through Motor.Conexao, tagged with
 * Motor.UtilizadorCodigo. A successful insert sets DialogResult to true and closes the window.
 */
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Pages.Dialogo;
using ObteTo.Report.Print;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;


namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmPergunta.xaml
    /// </summary>
    public partial class frmPergunta : Window
    {
        public frmPergunta()
        {
            InitializeComponent();

            // Each combo box draws from its own list, so a question chosen in one box is never
            // offered in another; whatever the box's Text holds is what gets saved.
            List<string> ListaPergunta = new List<string>()
            {
             "Qual era o nome do seu primeiro professor ou professora?",
             "Em que cidade você passou as suas férias de infância favoritas?",
             "Em que cidade você passou as suas férias de infância favoritas?",
            };

            cmbPergunta1.ItemsSource = ListaPergunta;

            List<string> ListaPergunta2 = new List<string>()
            {
             "Qual era o modelo do seu primeiro carro?",
             "Qual é o nome da rua onde você cresceu?",
             "Qual é o nome do seu melhor amigo de infância?",
            };

            cmbPergunta2.ItemsSource = ListaPergunta2;
            List<string> ListaPergunta3 = new List<string>()
            {
             "Qual era o nome do seu brinquedo favorito na infância?",
             "Qual é o nome da escola em que você estudou pela primeira vez?",
             "Qual é o título do seu filme ou livro favorito?",

            };

            cmbPergunta3.ItemsSource = ListaPergunta3;

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
           Close();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Switches between Normal and Maximized; from any other state, Minimized included, the
            // else branch goes back to Normal.
            if (this.WindowState == WindowState.Normal) this.WindowState = WindowState.Maximized;
            else this.WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            // Unlike btnClose, this asks first and closes only on Yes.
            if (System.Windows.Forms.MessageBox.Show("Deseja Realmente Encerrar?", "Encerrar", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                this.Close();
            }
        }

        private async void Button_ClickAsync(object sender, RoutedEventArgs e)
        {
            // Any exception from validation or the insert is caught and dropped, so the window
            // simply stays open.
            try
            {
                // Builds a comma-separated list of the labels of blank fields. With only the
                // second answer empty it is "Resposta 2,", and a fully filled form leaves it
                // empty. Verificar.CaposObrigatorios receives that text, and a false result stops
                // the save.
                string CaposObrigatorios = string.IsNullOrWhiteSpace(cmbPergunta1.Text) ? "Pergunta 1," : "";
                CaposObrigatorios += string.IsNullOrWhiteSpace(cmbPergunta2.Text) ? "Pergunta 2," : "";
                CaposObrigatorios += string.IsNullOrWhiteSpace(cmbPergunta3.Text) ? "Pergunta 3," : "";
                CaposObrigatorios += string.IsNullOrWhiteSpace(txtResposta1.Text) ? "Resposta 1," : "";
                CaposObrigatorios += string.IsNullOrWhiteSpace(txtResposta2.Text) ? "Resposta 2," : "";
                CaposObrigatorios += string.IsNullOrWhiteSpace(txtResposta3.Text) ? "Resposta 3," : "";

                if (!Verificar.CaposObrigatorios(CaposObrigatorios))
                    return;

                // Field names and values are matched by index, so this array and valores must keep
                // the same order and length, seven entries each; the last pair links the row to
                // the logged-in user.
                var Capos = new[]
                {
                     Campo.Pergunta1,
                     Campo.Pergunta2,
                     Campo.Pergunta3,
                     Campo.Resposta1,
                     Campo.Resposta2,
                     Campo.Resposta3,
                     Campo.CodUsuario
                };

                var valores = new object[]
                {
                   cmbPergunta1.Text,
                   cmbPergunta2.Text,
                   cmbPergunta3.Text,
                   txtResposta1.Text,
                   txtResposta2.Text,
                   txtResposta3.Text,
                   Motor.UtilizadorCodigo
                };

                // Insert reports success as a bool; on false the window stays open with the
                // entered data intact.
                bool Estado = Motor.Conexao.Insert(Tabela.Perguntas, Capos.ToList(), valores.ToList());

                if (Estado)
                {
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch
            {

            }
        }
    }
}
