/*
 * Collects a number on a touch keypad, either as a price or as a quantity depending on the
 * constructor, and returns it in the static preco field. Button clicks and key-ups caught by an
 * application-wide keyboard hook both reach atruibuiendovalorTextbox. That method keeps txtValor
 * as two-decimal text by shifting each new digit in from the right, then shrinks the font as the
 * text grows. Confirming stores the parsed value and closes with a true DialogResult, and OnClosed
 * detaches and disposes the hook.
 */
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interação lógica para frmPrecovariadoTouch.xaml
    /// </summary>
    public partial class frmPrecovariadoTouch : Window
    {
        /// <summary>
        /// Static result shared by all instances. Every constructor resets it to zero, and
        /// afterwards only the confirm handler changes it.
        /// </summary>
        public static double preco = 0;
        private Button bt = null;
        private MouseKeyEventProvider Atalho;
        private bool Medidakg = true;
        /// <summary>
        /// Selects the confirm rule: 0 needs a value above zero, 1 accepts any value, and any other
        /// value never closes on confirm.
        /// </summary>
        private int iventario = 0;
        /// <summary>
        /// A call with no arguments binds here, not to the overloads whose parameters all have
        /// defaults, and so gets the price caption.
        /// </summary>
        public frmPrecovariadoTouch()
        {
            InitializeComponent();
            lblDescricao.Content = "PREÇO VÁRIADO";
            txtValor.Text = 0.ToString("N2");
            preco = 0;
            Atalho = new MouseKeyEventProvider();
            // With an application hook, key-ups from anywhere in the program reach this dialog while
            // it is enabled.
            Atalho.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            Atalho.Enabled = true;
            Atalho.KeyUp += Atalho_KeyUp;
            txtValor.Text = 0.ToString("N2");
            // Tag stays false unless the confirm or cancel path closes the window, so a caller can
            // tell those closes from other ones.
            this.Tag = false;
        }

        /// <summary>
        /// Shows the quantity caption; iventario picks the confirm rule described on its field.
        /// </summary>
        public frmPrecovariadoTouch(bool Medidakg = true,int iventario=0)
        {
            InitializeComponent();
            lblDescricao.Content = "QUANTIDADE";
            this.Medidakg = Medidakg;
            this.iventario = iventario;
            preco = 0;
            Atalho = new MouseKeyEventProvider();
            Atalho.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            Atalho.Enabled = true;
            Atalho.KeyUp += Atalho_KeyUp;
            txtValor.Text = 0.ToString("N2");
            this.Tag = false;

        }

            /// <summary>
            /// Leaves iventario at 0, so confirm needs a value above zero. Passing false for
            /// viewtext blanks the caption.
            /// </summary>
            public frmPrecovariadoTouch(bool Medidakg = true,bool viewtext=true)
            {
                InitializeComponent();
                if(viewtext == false)
                {
                //set nothing
                lblDescricao.Content = string.Empty;
                }
                else
                {
                    lblDescricao.Content = "QUANTIDADE";
                }
                this.Medidakg = Medidakg;
                preco = 0;
                Atalho = new MouseKeyEventProvider();
                Atalho.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
                Atalho.Enabled = true;
                Atalho.KeyUp += Atalho_KeyUp;
                txtValor.Text = 0.ToString("N2");
                this.Tag = false;
            }

        /// <summary>
        /// Disabling, detaching and disposing the hook stops key-ups from the rest of the
        /// application from reaching a closed dialog.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Atalho.Enabled = false;
            Atalho.KeyUp -= Atalho_KeyUp;
            Atalho.Dispose();
            base.OnClosed(e);
        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            TrabalhandiKeybord(e);
        }

        private void TrabalhandiKeybord(System.Windows.Forms.KeyEventArgs e)
        {
            bt = null;
            // Enter only moves focus to the confirm button; unlike the digit keys, it does not
            // press it.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                btnConfirmar.Focus();
            }
            // Backspace goes through the same path as the clear button.
            if (e.KeyCode == System.Windows.Forms.Keys.Back)
            {
                btnClear.Tag = true;
                bt = btnClear;
                btn_Click(bt, null);
            }
            // Top-row and numeric-keypad digits map to the same button. Each key code matches at
            // most one branch.
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad0 || e.KeyCode == System.Windows.Forms.Keys.D0)
            {
                btn0.Tag = true;
                bt = btn0;
                btn_Click(btn0, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad1 || e.KeyCode == System.Windows.Forms.Keys.D1)
            {
                btn1.Tag = true;
                bt = btn1;
                btn_Click(btn1, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad2 || e.KeyCode == System.Windows.Forms.Keys.D2)
            {
                btn2.Tag = true;
                bt = btn2;
                btn_Click(btn2, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad3 || e.KeyCode == System.Windows.Forms.Keys.D3)
            {
                btn3.Tag = true;
                bt = btn3;
                btn_Click(btn3, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad4 || e.KeyCode == System.Windows.Forms.Keys.D4)
            {
                btn4.Tag = true;
                bt = btn4;
                btn_Click(btn4, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad5 || e.KeyCode == System.Windows.Forms.Keys.D5)
            {
                btn5.Tag = true;
                bt = btn5;
                btn_Click(btn5, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad6 || e.KeyCode == System.Windows.Forms.Keys.D6)
            {
                btn6.Tag = true;
                bt = btn6;
                btn_Click(btn6, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad7 || e.KeyCode == System.Windows.Forms.Keys.D7)
            {
                btn7.Tag = true;
                bt = btn7;
                btn_Click(btn7, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad8 || e.KeyCode == System.Windows.Forms.Keys.D8)
            {
                btn8.Tag = true;
                bt = btn8;
                btn_Click(btn8, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad9 || e.KeyCode == System.Windows.Forms.Keys.D9)
            {
                btn9.Tag = true;
                bt = btn9;
                btn_Click(btn9, null);
            }
        }

        private void txtValor_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves preco at the zero the constructor set.
            DialogResult = false;
            this.Tag = true;
            this.Close();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With iventario 0, a zero value is ignored and the window stays open.
                if (Conversor.GetDouble(txtValor.Text) > 0 && iventario == 0)
                {
                    preco = Conversor.GetDouble(txtValor.Text);
                    DialogResult = true;
                    this.Tag = true;
                    this.Close();
                }
                else if(iventario == 1)
                {
                    // With iventario 1, zero is accepted, so a quantity of zero can be confirmed.
                    preco =Conversor.GetDouble(txtValor.Text);
                    DialogResult = true;
                    this.Tag = true;
                    this.Close();
                }
            }
            catch (Exception)
            {
                // If reading the value or closing throws, the result is cleared to zero.
                preco = 0;
            }
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            // Key-ups reach this method with a null event argument; only the sender is used.
            Button bt = (Button)sender;
            atruibuiendovalorTextbox(bt);
        }

        private void atruibuiendovalorTextbox(Button bt)
        {
            // Clear drops the last character and divides by ten, moving the digits one place
            // right. For example, 12.34 becomes 12.3, which becomes 1.23.
            if (bt.Name == "btnClear" && txtValor.Text.Length > 0)
            {
                txtValor.Text = txtValor.Text.Substring(0, (txtValor.Text.Length - 1));
                txtValor.Text = (Conversor.GetDouble(txtValor.Text) / 10).ToString("N2");
            }
            //parte para limpar tudo no clear
            if (bt.Name == "btncleanall")
            {
                txtValor.Text = 0.ToString("N2");
            }
            // Text of 24 characters or more accepts no more digits.
            if (txtValor.Text.Length < 24)
            {
                if (bt.Name != "btnClear")
                {
                    // Appending a digit and multiplying by ten shifts it in as the new last
                    // decimal. For example, 1.23 then 4 gives 1.234, which becomes 12.34.
                    txtValor.Text += bt.Content;
                    txtValor.Text = (Conversor.GetDouble(txtValor.Text) * 10).ToString("N2");
                }
            }
            // Font size is recomputed from the text length after every change.
            AlterarTamanhoFonte();
        }

        /// <summary>
        /// Steps the font size down from 30 to 16 as the text grows past 13 characters. Each branch
        /// also sets the same family and bold weight.
        /// </summary>
        private void AlterarTamanhoFonte()
        {
            int tamanho = txtValor.Text.Length;
            if (tamanho <= 13)
            {
                txtValor.FontFamily = new FontFamily("Century Gothic");
                txtValor.FontSize = 30;
                txtValor.FontWeight = FontWeights.Bold;
            }
            else if (tamanho > 13 && (tamanho <= 14))
            {
                txtValor.FontFamily = new FontFamily("Century Gothic");
                txtValor.FontSize = 27;
                txtValor.FontWeight = FontWeights.Bold;
            }
            else if (tamanho > 14 && (tamanho <= 16))
            {
                txtValor.FontFamily = new FontFamily("Century Gothic");
                txtValor.FontSize = 25;
                txtValor.FontWeight = FontWeights.Bold;
            }
            else if (tamanho > 16 && (tamanho <= 17))
            {
                txtValor.FontFamily = new FontFamily("Century Gothic");
                txtValor.FontSize = 22;
                txtValor.FontWeight = FontWeights.Bold;
            }
            else if (tamanho > 17 && (tamanho <= 18))
            {
                txtValor.FontFamily = new FontFamily("Century Gothic");
                txtValor.FontSize = 21;
                txtValor.FontWeight = FontWeights.Bold;
            }
            else if (tamanho >= 20 && (tamanho <= 21))
            {
                txtValor.FontFamily = new FontFamily("Century Gothic");
                txtValor.FontSize = 19;
                txtValor.FontWeight = FontWeights.Bold;
            }
            else if (tamanho > 21 && (tamanho <= 22))
            {
                txtValor.FontFamily = new FontFamily("Century Gothic");
                txtValor.FontSize = 17;
                txtValor.FontWeight = FontWeights.Bold;
            }
            else if (tamanho > 22 && (tamanho <= 24))
            {
                txtValor.FontFamily = new FontFamily("Century Gothic");
                txtValor.FontSize = 16;
                txtValor.FontWeight = FontWeights.Bold;
            }
        }
    }
}
