/*
 * Collects a lot description, a day count, and manufacture and expiry dates, and writes them onto
 * StockEntrada when saved; both dates default to now, and the expiry calendar starts at the
 * current date.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Utilidades;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmLoteproduto.xaml
    /// </summary>
    public partial class frmLoteproduto : Window
    {
        public static List<string> Dados = new List<string>();
        public frmLoteproduto()
        {
            InitializeComponent();
            Dados = new List<string>();
            this.Tag = false;
            dtFabrico.SelectedDate = DateTime.Now;
            dtExpiracao.SelectedDate = DateTime.Now;
             dtExpiracao.DisplayDateStart = DateTime.Now;
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtDescricao.Text))
                {
                    MessageBox.Show("Digite uma descrição");
                    return;
                }

                // Results are passed through StockEntrada; this path closes without setting
                // DialogResult or Tag, so Tag keeps the false set in the constructor.
                StockEntrada.Lote = txtDescricao.Text;
                StockEntrada.DiasLote = Conversor.GetNumero(txtDias.Text);
                // SelectedDate.Value throws if a date was cleared; the catch then leaves the
                // window open, with the fields assigned above already written.
                StockEntrada.DataFabrico = dtFabrico.SelectedDate.Value;
                StockEntrada.DataExpiracao = dtExpiracao.SelectedDate.Value;

                Close();
            }
            catch { }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
