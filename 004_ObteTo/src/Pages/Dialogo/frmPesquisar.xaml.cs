/*
 * Search dialog in which the user edits a search text. Pressing search stores the text in the
 * static texto and closes, while closing leaves texto unchanged.
 */
using System;
using System.Windows;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interação lógica para frmPesquisar.xam
    /// </summary>
    public partial class frmPesquisar : Window
    {
        /// <summary>
        /// Shared by all instances, so the parameterless constructor reopens with the last text
        /// searched.
        /// </summary>
        public static string texto;
        public frmPesquisar()
        {
            InitializeComponent();
            txtPesquisa.Text = texto;
        }

        public frmPesquisar(string text)
        {
            InitializeComponent();
            txtPesquisa.Text = text;
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                texto = txtPesquisa.Text;
                this.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
