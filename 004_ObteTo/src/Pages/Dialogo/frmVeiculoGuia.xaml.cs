/*
 * Collects delivery details for a document's shipping guide. When a vehicle code is given, that
 * vehicle's description and registration are loaded into the form. On confirmation, the vehicle,
 * the delivery place and the date are checked, and one row is inserted into guiaremessa. The
 * outcome reaches the caller through DialogResult and through the static Result: Yes after a saved
 * guide, No on cancel, and Retry when the vehicle button finds at least one active vehicle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmVeiculoGuia.xaml
    /// </summary>
    public partial class frmVeiculoGuia : Window
    {

        /// <summary>
        /// This static Windows Forms result lets the caller tell three outcomes apart, which the
        /// nullable bool DialogResult alone does not. Retry pairs with a null DialogResult.
        /// </summary>
        public static System.Windows.Forms.DialogResult Result;

        /// <summary>
        /// Both codes default to "0", and LoadVeiculo skips the database lookup for that value.
        /// </summary>
        string IdDocumento = "0";
        string Idveiculo = "0";
        public frmVeiculoGuia(string Idveiculo="0", string IdDocumento="0")
        {
            InitializeComponent();
            this.Tag = false;
            // The calendar of the date picker does not display dates before the moment the dialog
            // opens.
            dtEntrega.DisplayDateStart = DateTime.Now;
            this.IdDocumento = IdDocumento;
            this.Idveiculo = Idveiculo;

            this.LoadVeiculo(Idveiculo);
        }

        private void LoadVeiculo(string Idveiculo)
        {
            DataTable dt = new DataTable();
            // Only the first returned row is used to fill the two text boxes.
            if (Idveiculo != "0")
            {
                string Sql = "SELECT * FROM veiculos where Codigo=" + Idveiculo;
                dt = Business.Motor.Conexao.Select(Sql);

                this.txtVeiculo.Text = dt.Rows[0]["Descricao"].ToString();
                this.txtMatricula.Text = dt.Rows[0]["Matricula"].ToString();

            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Result = System.Windows.Forms.DialogResult.No;
            this.Tag = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(this.txtVeiculo.Text))
                {
                    MessageBox.Show("Informe a Viatura", "Veiculo", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;

                }

                if (string.IsNullOrWhiteSpace(this.txtLocal.Text))
                {
                    MessageBox.Show("Informe o local de entrega", "Veiculo", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;

                }

                try
                {
                    // The parsed value is discarded; only the parse matters here. If the parse
                    // throws, the message shows and the method returns before anything is saved.
                    Convert.ToDateTime(this.dtEntrega.Text + " 00:00:00");

                }
                catch
                {
                    MessageBox.Show("Selecione a data de entrega", "Veiculo", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
                // If the insert returns false, the dialog stays open and no message is shown.
                if (GravarGuia())
                {
                    this.Tag = true;
                    this.DialogResult = true;
                    Result = System.Windows.Forms.DialogResult.Yes;
                    Close();
                }
            }
            catch
            {
            }
        }

        private bool GravarGuia()
        {
            // Values are added in the order lsCampos names the columns, so each index pairs a
            // value with its column. Reordering one list without the other would write values into
            // the wrong columns. The origin place is fixed text and Facturado is always "1".
            List<object> lsParam = new List<object>();
            lsParam.Add(IdDocumento);
            lsParam.Add(Idveiculo);
            lsParam.Add("Nossas instalações");
            lsParam.Add(this.txtLocal.Text);
            lsParam.Add(this.txtVeiculo.Text);
            lsParam.Add(this.txtMatricula.Text);
            lsParam.Add(Utilidades.Conversor.GetDataMysql(this.dtEntrega.Text + " 00:00:00"));
            lsParam.Add("1");

            List<string> lsCampos = new List<string> { "CodDocumento", "CodViatura", "LocalOrigem", "LocalEntrega", "Viatura", "Matricula", "DataEntrega","Facturado" };
            if (Business.Motor.Conexao.Insert("guiaremessa", lsCampos, lsParam))
            {
                return true;
            }
            return false;
        }

        private void btnVeiculo_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // Only vehicles in the active state are selected. The rows themselves are not used
                // here; the code only checks whether any exist before closing with Retry.
                string sql = string.Format("SELECT Codigo,Descricao,Matricula FROM veiculos  where CodEstado={0} ",
                                               EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.ATIVO));

                var dtVeiculos = Business.Motor.Conexao.Select(sql);

                if (dtVeiculos.Rows.Count > 0)
                {
                    this.Tag = true;
                    this.DialogResult = null;
                    Result = System.Windows.Forms.DialogResult.Retry;
                    Close();

                }
                else
                {
                    MessageBox.Show("Não há registros de veiculos no sistema");
                }
            }
            catch
            {
            }
        }
    }
}
