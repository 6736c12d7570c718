/*
 * Shows a notes dialog that passes text in and out through the static Obs field: a caller may set
 * Obs before construction to prefill the box, the constructor then clears it, and a successful
 * save writes the typed text back. Tag becomes true and DialogResult reports save or close
 * whenever a button closes the window.
 */
using ObteTo.Utilidades;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmObsTouch.xaml
    /// </summary>
    public partial class frmObsTouch : Window
    {
        /// <summary>
        /// Shared by every instance. It holds input before the dialog opens and output after a
        /// save, so it must be read before another instance is built.
        /// </summary>
        public static string Obs = string.Empty;
        public static bool checknow = false;
        bool check = false;
        public frmObsTouch(string titulo = "OBSERVAÇÕES")
        {
            InitializeComponent();
            lblTitulo.Text = titulo.ToUpper();
            if (Obs != string.Empty)
            {
                txtDescricao.Text = Obs;
            }
            // Cleared even after prefilling, so closing without saving leaves Obs empty.
            Obs = string.Empty;
            Tag = false;
        }

        public frmObsTouch(string titulo, int limite)
        {
            InitializeComponent();
            lblTitulo.Text = titulo.ToUpper();
            txtDescricao.MaxLength = limite;
            if (Obs != string.Empty)
            {
                txtDescricao.Text = Obs;
            }
            Obs = string.Empty;
            Tag = false;
        }
        private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            Tag = true;
            DialogResult = false;
            Close();
        }

        private void frmObs_Load(object sender, EventArgs e)
        {

        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            // Blank text is rejected unless checknow is set, and checknow lasts for only one save.
            if (!string.IsNullOrWhiteSpace(txtDescricao.Text) || checknow)
            {
                checknow = false;
                Obs = txtDescricao.Text;
                Tag = true;
                DialogResult = true;
                Close();
            }
            txtDescricao.Focus();
        }
    }
}
