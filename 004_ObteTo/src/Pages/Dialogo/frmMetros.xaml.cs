/*
 * Asks for a height and width, then shows the area in square metres and its price from the unit's
 * per-m² sale price. On confirmation it publishes the area as the quantity in the static Qtd and
 * the dimensions text in OBS. Every change to either size recomputes both labels. Confirm, or
 * Enter caught by the keyboard hook, accepts only a positive area.
 */
using MouseKeyboardActivityMonitor.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using EvsaLin;
using ObteTo.Utilidades;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmMetros.xaml
    /// </summary>
    public partial class frmMetros : Window
    {
        /// <summary>
        /// Static results read by the caller after a true DialogResult; Qtd is reset to 0 on each
        /// construction.
        /// </summary>
        public static double Qtd = 0;
        public static string OBS= "";
        private MouseKeyEventProvider Atalho;
        /// <summary>
        /// Per-square-metre price copied from the unit's PrecoVenda.
        /// </summary>
        public static double Preco = 0;
        public frmMetros(string produtonome, ProdutoUnidadeRentatix produtoUnidade)
        {
            InitializeComponent();
            txtAltura.Value = 0;
            txtLargura.Value = 0;
            lblDescricao.Text = "Produto: " + produtonome;
            // This text is replaced by the bare price total on the first recomputation.
            lblArea.Text = "Preço por m²: " + produtoUnidade.PrecoVenda;
            Preco = produtoUnidade.PrecoVenda;
            this.Tag = false;
            Qtd = 0;

            // The hook sees Enter pressed in any window of the program while this window exists. It
            // is switched off on Closed.
            Atalho = new MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider();
            Atalho.HookType = HookType.Application;
            Atalho.Enabled = true;
            Atalho.KeyUp += Atalho_KeyUp;
            Closed += (s, args) => Atalho.Enabled = false;
        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                // Null arguments work because Confirmar_Click does not read them; the same
                // positive-area check applies.
                Confirmar_Click(null, null);
            }
        }

        void CalcularArea()
        {
            try
            {
                double a = Conversor.GetDouble(txtAltura.Text);
                double l = Conversor.GetDouble(txtLargura.Text);
                // E.g. height 1.25 and width 2 give an area of 2.5; with Preco 10 the total is 25.
                double area = a * l;
                double total = area * Preco;
                // lblArea receives the price total and lblTotal the area rounded to two decimals,
                // which is the value Confirmar_Click reads back.
                lblArea.Text = total.ToString();
                lblTotal.Text = area.ToString("N2");
            }catch
            {}
        }

        private void Cancelar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Tag = true;
            this.Close();
        }

        private void Confirmar_Click(object sender, RoutedEventArgs e)
        {
            // Qtd comes from the displayed text, so it carries the two-decimal rounding; with a
            // zero area nothing happens and the dialog stays open.
            if(Conversor.GetDouble(lblTotal.Text) > 0)
            {
                Qtd = Conversor.GetDouble(lblTotal.Text);
                // OBS records the sizes as typed, e.g. "1.25 x 2" for the inputs above.
                OBS = txtAltura.Text+" x "+txtLargura.Text;
                this.DialogResult = true;
                this.Tag = true;
                this.Close();
            }
        }

        private void txtLargura_KeyUp(object sender, KeyEventArgs e)
        {
            CalcularArea();
        }

        /// <summary>
        /// Overloads that let text-change and value-change events share the same recomputation.
        /// </summary>
        private void CalcularArea(object sender, TextChangedEventArgs e)
        {
            CalcularArea();
        }

        private void CalcularArea(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            CalcularArea();
        }
    }
}
