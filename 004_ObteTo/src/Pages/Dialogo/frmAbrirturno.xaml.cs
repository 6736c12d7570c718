/*
 * Asks for the opening balance of a seller's shift on a numeric keypad. On confirm it opens the
 * shift through TurnoVendedorRentatix and stores the new shift's code in Motor.CodigoTurnoAberto.
 * Both on-screen button clicks and keys forwarded by Atalho_KeyUp reach atruibuiendovalorTextbox,
 * which builds the amount in txtsaldoinformado. For each handled key a button's Tag is set to
 * true, and timerHouverStyle_Tick later sets the Tag of the button held in bt back to false.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;
using Color = System.Windows.Media.Color;
using Keys = System.Windows.Forms.Keys;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

namespace ObteTo.Pages.Dialogo
{
    public partial class frmAbrirturno : Window
    {
        private MouseKeyEventProvider Atalho;
        private System.Windows.Forms.Timer timerHouverStyle;
        /// <summary>
        /// The button whose Tag the next timer tick resets to false; null when there is none.
        /// </summary>
        private Button bt = null;

        private Button Rd = new Button();

        private TurnoVendedorRentatix Turno = new TurnoVendedorRentatix();

        public frmAbrirturno()
        {
            InitializeComponent();
        }

        private void timerHouverStyle_Tick(object sender, EventArgs e)
        {
            if (bt != null)
            {
                bt.Tag = false;
            }
        }

        private void Atalho_KeyUp(object sender, KeyEventArgs e)
        {
            TrabalhandiKeybord(e);
        }

        /// <summary>
        /// The timer is stopped while a key is handled and restarted at the end, so the tick that
        /// clears the flag comes a full interval after the last key. Each key code matches at most
        /// one of the separate tests. Ctrl+F4 closes the window through Clean_Click, and Enter
        /// confirms through Confirm_Click.
        /// </summary>
        private void TrabalhandiKeybord(KeyEventArgs e)
        {
            timerHouverStyle.Enabled = false;
            bt = null;
            if (e.Control && e.KeyCode == Keys.F4)
            {
                BtnClean.Tag = true;
                bt = BtnConfirm;
                Clean_Click(null, null);
            }
            if (e.KeyCode == Keys.Return)
            {
                BtnConfirm.Tag = true;
                bt = BtnConfirm;
                Confirm_Click(null, null);
            }
            if (e.KeyCode == Keys.Escape)
            {
                BtnReset.Tag = true;
                bt = BtnReset;
                Numerico_Click(BtnReset, null);
            }
            if (e.KeyCode == Keys.NumPad0 || e.KeyCode == Keys.D0)
            {
                Btn0.Tag = true;
                bt = Btn0;
                Numerico_Click(Btn0, null);
            }
            if (e.KeyCode == Keys.NumPad1 || e.KeyCode == Keys.D1)
            {
                Btn1.Tag = true;
                bt = Btn1;
                Numerico_Click(Btn1, null);
            }
            if (e.KeyCode == Keys.NumPad2 || e.KeyCode == Keys.D2)
            {
                Btn2.Tag = true;
                bt = Btn2;
                Numerico_Click(Btn2, null);
            }
            if (e.KeyCode == Keys.NumPad3 || e.KeyCode == Keys.D3)
            {
                Btn3.Tag = true;
                bt = Btn3;
                Numerico_Click(Btn3, null);
            }
            if (e.KeyCode == Keys.NumPad4 || e.KeyCode == Keys.D4)
            {
                Btn4.Tag = true;
                bt = Btn4;
                Numerico_Click(Btn4, null);
            }
            if (e.KeyCode == Keys.NumPad5 || e.KeyCode == Keys.D5)
            {
                Btn5.Tag = true;
                bt = Btn5;
                Numerico_Click(Btn5, null);
            }
            if (e.KeyCode == Keys.NumPad6 || e.KeyCode == Keys.D6)
            {
                Btn6.Tag = true;
                bt = Btn6;
                Numerico_Click(Btn6, null);
            }
            if (e.KeyCode == Keys.NumPad7 || e.KeyCode == Keys.D7)
            {
                Btn7.Tag = true;
                bt = Btn7;
                Numerico_Click(Btn7, null);
            }
            if (e.KeyCode == Keys.NumPad8 || e.KeyCode == Keys.D8)
            {
                Btn8.Tag = true;
                bt = Btn8;
                Numerico_Click(Btn8, null);
            }
            if (e.KeyCode == Keys.NumPad9 || e.KeyCode == Keys.D9)
            {
                Btn9.Tag = true;
                bt = Btn9;
                Numerico_Click(Btn9, null);
            }
            timerHouverStyle.Enabled = true;
        }

        private void Numerico_Click(object sender, RoutedEventArgs e)
        {
            Button bt = (Button)sender;
            atruibuiendovalorTextbox(bt);
        }

        /// <summary>
        /// Digits enter from the right with two fixed decimals: the shown text plus the new digit
        /// is parsed and multiplied by 10. For example, from 0.00, pressing 5 parses 0.005 and
        /// shows 0.05; then 3 parses 0.053 and shows 0.53; then 7 gives 5.37. The text uses the
        /// current culture's N2 format, so reading it back depends on Conversor.GetDouble accepting
        /// that format.
        /// </summary>
        private void atruibuiendovalorTextbox(Button bt)
        {
            // Reset sets the text to 0 and then still goes through the append step below with the
            // reset button's content.
            if (bt.Name == "BtnReset")
            {
                txtsaldoinformado.Text = "0";
            }
            // Once the text reaches 24 characters, further digits are ignored.
            if (txtsaldoinformado.Text.Length < 24)
            {
                txtsaldoinformado.Text = (Conversor.GetDouble(txtsaldoinformado.Text + bt.Content?.ToString()) * 10).ToString("N2");
            }
        }

        /// <summary>
        /// Setting DialogResult ends ShowDialog with false; WPF throws if the window was not opened
        /// with ShowDialog.
        /// </summary>
        private void Clean_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = true;
            DialogResult = false;
            Close();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Any exception is swallowed and the window stays open with no message.
            try
            {
                // When Verificar returns false no shift is opened, but the dialog still returns
                // true. A shift code of 0 or less leaves Motor.CodigoTurnoAberto unchanged.
                if (TurnoVendedorRentatix.Verificar(true))
                {
                    // This local Turno hides the field of the same name.
                    var Turno = TurnoVendedorRentatix.AberturaCaixa(Conversor.GetDouble(txtsaldoinformado.Text));

                    if (Turno.Codigo > 0)
                    {
                        Motor.CodigoTurnoAberto = Turno.Codigo;
                    }
                }
                DialogResult = true;
                this.Tag = true;
                Close();
            }
            catch { }
        }

    }
}
