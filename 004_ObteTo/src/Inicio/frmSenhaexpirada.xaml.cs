/*
 * Lets a user whose password has expired set a new one. The constructor fills the current-password
 * box by decrypting Motor.UtilizadorSenha. AlterarSenha then checks, in order, that all three
 * boxes are filled, that the new password passes the company's strength rules, that it matches its
 * confirmation, that it differs from the old one, and that the old one encrypts to the stored
 * value. Only after every check passes does it write the new password to the user record, update
 * the user's existing expiry rows and add a new expiry row good for 30 days, then close with
 * DialogResult true.
 */
using Rentatix.Cache;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;


namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmSenhaexpirada.xaml
    /// </summary>
    public partial class frmSenhaexpirada : Window
    {
        public frmSenhaexpirada()
        {
            InitializeComponent();
            txtPasseAntiga.Password = RentatixCryptography.DecryptN(Motor.UtilizadorSenha);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing this way reports false, which the caller can tell apart from the true set
            // after a successful change.
            this.DialogResult = false;
            Close();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Normal) this.WindowState = WindowState.Maximized;
            else this.WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Deseja Realmente Encerrar?", "Encerrar", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                // Shuts down the whole application, not just this window, and only after a Yes.
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void btnEntrar_Click(object sender, RoutedEventArgs e)
        {
            AlterarSenha();
        }

        private void AlterarSenha()
        {
            // Any exception from the checks or the database calls is shown to the user in a
            // message, and the window stays open.
            try
            {
                if (string.IsNullOrEmpty(txtPasseAntiga.Password))
                {
                    System.Windows.Forms.MessageBox.Show("Informe a palavra-passe actual");
                    return;
                }

                if (string.IsNullOrEmpty(txtPasseNova.Password))
                {
                    System.Windows.Forms.MessageBox.Show("Informe a nova palavra-passe");
                    return;
                }

                if (string.IsNullOrEmpty(txtConfirm.Password))
                {
                    System.Windows.Forms.MessageBox.Show("Confirme a nova palavra-passe");
                    return;
                }

                // The security cache is loaded for Motor.Empresa.Codigo just before the strength
                // check, which receives the same company code.
                Motor.CacheSeguranc.LoadCache(Motor.Empresa.Codigo);
                // The result is a code: 1 to 5 each name one failed rule and show its message,
                // while any other value lets the change go on.
                int Mensagem = CacheSeguranca.AlgoritmoPasssegura(txtPasseNova.Password, Motor.Empresa.Codigo);
                if (Mensagem == 1)
                {
                    System.Windows.MessageBox.Show($"A palavra-passe deve conter no minimo 8 caracteres", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else if (Mensagem == 2)
                {

                    System.Windows.MessageBox.Show($"A palavra-passe deve conter ao menos uma letra maiúscula", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else if (Mensagem == 3)
                {

                    System.Windows.MessageBox.Show($"A palavra-passe deve conter ao menos uma letra número", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else if (Mensagem == 4)
                {

                    System.Windows.MessageBox.Show($"A palavra-passe deve conter ao menos um carácter especial", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;

                }
                else if (Mensagem == 5)
                {
                    System.Windows.MessageBox.Show($"A palavra-passe deve conter ao menos uma letra minúscula", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                if (txtPasseNova.Password != txtConfirm.Password)
                {
                    System.Windows.Forms.MessageBox.Show("As palavra-passe não combinam");
                    return;
                }

                // Strings are compared exactly, so a new password that differs from the old one
                // only in letter case still counts as different.
                if (txtPasseAntiga.Password == txtPasseNova.Password)
                {
                    System.Windows.Forms.MessageBox.Show("As palavra-passe devem ser diferenres");
                    return;
                }



                // Even though the box was prefilled, the text it holds now must encrypt to exactly
                // the value stored in Motor.UtilizadorSenha, so an edited current password is
                // rejected here.
                if (RentatixCryptography.EncryptN(txtPasseAntiga.Password) != Motor.UtilizadorSenha)
                {
                    System.Windows.Forms.MessageBox.Show("A palavra-passe actual não é valída");
                    return;
                }

                var CapoUpp = new List<string>();
                CapoUpp.Add("Password");

                var ValorU = new List<object>();
                ValorU.Add(RentatixCryptography.EncryptN(txtPasseNova.Password));

                // Only the encrypted form of the new password is written, to the user row
                // identified by Motor.UtilizadorCodigo.
                Motor.Conexao.Update(Tabela.Usuarios, CapoUpp, ValorU, Motor.UtilizadorCodigo);
                CapoUpp = new List<string>();
                CapoUpp.Add("CodEstado");

                ValorU = new List<object>();
                ValorU.Add(7);

                // Sets CodEstado to 7 on every expiry row whose CodUsuario is this user's. This
                // runs before the insert below, so the new row is not matched by it and keeps its
                // own state.
                Motor.Conexao.Update(Tabela.Passowordexpi, CapoUpp, ValorU, Campo.CodUsuario, Motor.UtilizadorCodigo);

                CapoUpp = new List<string>();
                CapoUpp.Add(Campo.CodUsuario);
                CapoUpp.Add(Campo.CodEstado);
                CapoUpp.Add(Campo.Senha);
                CapoUpp.Add(Campo.DataExpiracao);

                ValorU = new List<object>();
                // The new row carries state "5", the encrypted new password and an expiry 30 days
                // from now, formatted by Conversor.GetDataMysql; for example, a change made on 1
                // March expires on 31 March.
                ValorU.Add(Motor.UtilizadorCodigo.ToString());
                ValorU.Add("5");
                ValorU.Add(RentatixCryptography.EncryptN(txtPasseNova.Password));
                ValorU.Add(Conversor.GetDataMysql(DateTime.Now.AddDays(30).ToString()));

                Motor.Conexao.Insert(Tabela.Passowordexpi, CapoUpp, ValorU);

                this.DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show($"Não foi possível alterar a palavra-passe: {ex.Message}", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

       
    }
}
