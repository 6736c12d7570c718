/*
 * Drives a settings page where guna2ToggleSwitch4 turns serial-port settings on or off. Checking
 * it fills cmbcor with this computer's serial port names, then enables and preselects the other
 * combo boxes and the text box. Unchecking it, or building the page, clears and disables them all
 * through Resetconfig. Checking either toggle switch turns the other one off, so at most one of
 * them stays on.
 */
using ObteTo.Business;
using static ObteTo.Business.Motor;
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObteTo.Pages.Definicoes
{
    /// <summary>
    /// Interação lógica para DispositivosPage.xaml
    /// </summary>
    public partial class DispositivosPage : Page
    {

        public DispositivosPage()
        {
            InitializeComponent();
            Resetconfig();
        }

        /// <summary>
        /// A SelectedIndex of -1 leaves each combo box with no selection. The constructor and the
        /// Unchecked handler both call this, so the page starts in, and returns to, the same
        /// disabled state.
        /// </summary>
        private void Resetconfig()
        {
            cmbcor.SelectedIndex = -1;
            cmbcor.IsEnabled = false;

            guna2ComboBox1.SelectedIndex = -1;
            guna2ComboBox1.IsEnabled = false;
            guna2ComboBox2.SelectedIndex = -1;
            guna2ComboBox2.IsEnabled = false;
            guna2ComboBox5.SelectedIndex = -1;
            guna2ComboBox5.IsEnabled = false;
            guna2ComboBox4.SelectedIndex = -1;
            guna2ComboBox4.IsEnabled = false;
            guna2TextBox1.Text = String.Empty;
            guna2TextBox1.IsEnabled = false;
        }

        private void btnSalvar_Click(object sender, RoutedEventArgs e)
        {

            try
            {
            }
            catch
            {
            }
        }
      
        private void guna2TextBox1_TextChanged(object sender, TextChangedEventArgs e)
        {


        }
        /// <summary>
        /// The input is marked handled, and so discarded, whenever the typed text does not parse as
        /// an int. For example, '5' reaches guna2TextBox1, while 'a' or a lone '-' is dropped.
        /// </summary>
        private void guna2TextBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int verify = 0;
            e.Handled = !int.TryParse(e.Text, out verify);
        }

        private void guna2ToggleSwitch4_Checked(object sender, RoutedEventArgs e)
        {
            try
            {

                // The expression gives false for either state, so turning this switch on always
                // turns guna2ToggleSwitch3 off.
                guna2ToggleSwitch3.IsChecked = !guna2ToggleSwitch3.IsChecked == true ? false : false;

              
                // Clearing first stops a repeated check from adding the port names a second time.
                cmbcor.Items.Clear();
                cmbcor.IsEnabled = true;
                foreach (string name in SerialPort.GetPortNames())
                {
                    cmbcor.Items.Add(name);
                }

                if (cmbcor.Items.Count > 0)
                {

                    // Each combo box starts at its first item, and the text box starts at 8.
                    cmbcor.SelectedIndex = 0;

                    guna2ComboBox1.SelectedIndex = 0;
                    guna2ComboBox1.IsEnabled = true; 
                    guna2ComboBox2.SelectedIndex = 0;
                    guna2ComboBox2.IsEnabled = true;
                    guna2ComboBox5.SelectedIndex = 0;
                    guna2ComboBox5.IsEnabled = true;
                    guna2ComboBox4.SelectedIndex = 0;
                    guna2ComboBox4.IsEnabled = true; 
                    guna2TextBox1.Text = "8";
                    guna2TextBox1.IsEnabled = true;

                }
                else
                {
                    // Setting the switch back to false raises its Unchecked handler, which runs
                    // Resetconfig. That disables cmbcor again, undoing the enable done above.
                    guna2ToggleSwitch4.IsChecked = false;
                    MessageBox.Show("Não existe nenhuma balança avançada instalada neste computador", "Balança avançada");
                }
            }
            catch
            {
            }
        }

        private void guna2ToggleSwitch4_Unchecked(object sender, RoutedEventArgs e)
        {
            Resetconfig();

        }
        private void guna2ToggleSwitch3_Checked(object sender, RoutedEventArgs e)
        {
            // This mirrors the handler for switch 4: the expression is always false, so switch 4
            // is turned off. Its Unchecked handler then resets the port settings.
            guna2ToggleSwitch4.IsChecked = !guna2ToggleSwitch4.IsChecked == true ? false : false;
        }

    }



}
