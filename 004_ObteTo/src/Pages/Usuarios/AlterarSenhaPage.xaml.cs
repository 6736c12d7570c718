/*
 * Lets the signed-in user change their password from a WPF page. The button handler runs
 * AlterarSenha, which checks the three password boxes, asks the security cache to score the new
 * password, and confirms the current password against the stored value. It then writes the new
 * cipher to Usuarios, updates the user's passowordexpis rows and inserts a new one with an expiry
 * date. Each failed check shows a message and returns before any database write. The boxes are
 * cleared once the writes run, whether or not the insert reports success.
 */
using static ObteTo.Business.Motor;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace ObteTo.Pages.Usuarios
{
    /// <summary>
    /// Interaction logic for AlterarSenhaPage.xaml
    /// </summary>
    public partial class AlterarSenhaPage : Page
    {
        public AlterarSenhaPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only forwards the click, so the whole change runs inside AlterarSenha's try block.
        /// </summary>
        private void btnEntrar_Click(object sender, RoutedEventArgs e)
        {
            AlterarSenha();
        }
        private void AlterarSenha()
        {
            try
            {
                // The empty checks come first, so the strength check below never sees an empty new
                // password.
                if (string.IsNullOrEmpty(txtsctual.Password))
                {
                    MessageBox.Show("Informe a palavra-passe actual");
                    return;
                }
                if (string.IsNullOrEmpty(txtsnova.Password))
                {
                    MessageBox.Show("Informe a nova palavra-passe");
                    return;
                }
                if (string.IsNullOrEmpty(txtcsenha.Password))
                {
                    MessageBox.Show("Confirme a nova palavra-passe");
                    return;
                }
                // Loads the cache for the current Empresa.Codigo before the strength check and the
                // expiry-day read that follow.
                CacheSeguranc.LoadCache(Empresa.Codigo);

                // Returns a code where 1 to 5 each map to one failed rule below, and any other
                // value lets the change go on.
                var senha = Rentatix.Cache.CacheSeguranca.AlgoritmoPasssegura(txtsnova.Password, Empresa.Codigo);

                if (senha == 1)
                {
                    MessageBox.Show("A palavra-passe deve conter no minimo 8 caracteres", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else if (senha == 2)
                {
                    MessageBox.Show("A palavra-passe deve conter ao menos uma letra maiúscula", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else if (senha == 3)
                {
                    MessageBox.Show("A palavra-passe deve conter ao menos uma letra número", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else if (senha == 4)
                {
                    MessageBox.Show("A palavra-passe deve conter ao menos um carácter especial", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else if (senha == 5)
                {
                    MessageBox.Show("A palavra-passe deve conter ao menos uma letra minúscula", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                // Match and difference are checked after strength, so a weak password is reported
                // before a mismatch.
                if (txtsnova.Password != txtcsenha.Password)
                {
                    MessageBox.Show("As palavra-passe não combinam");
                    return;
                }
                if (txtsctual.Password == txtsnova.Password)
                {
                    MessageBox.Show("As palavra-passe devem ser diferenres");
                    return;
                }
                // The stored form is the cipher, or the plain text that login also accepts.
                if (txtsctual.Password != UtilizadorSenha && Utilidades.Cryptography.RentatixCryptography.EncryptN(txtsctual.Password) != UtilizadorSenha)
                {
                    MessageBox.Show("A palavra-passe actual não é valída");
                    return;
                }
                // Column names and values are passed as two lists in the same order: here the new
                // cipher goes into Password for the row whose Codigo is UtilizadorCodigo.
                List<string> Campos = new List<string>
                {
                    "Password",
                };

                List<object> val = new List<object>
                {
                    Utilidades.Cryptography.RentatixCryptography.EncryptN(txtsnova.Password)
                };
                Conexao.Update("Usuarios", Campos, val, "Codigo", UtilizadorCodigo);

                // Sets CodEstado to "7" on every passowordexpis row of this user before the new
                // row is inserted, so the row added below keeps its own state.
                Campos = new List<string>
                {
                    "CodEstado"
                };
                val = new List<object>
                {
                     "7"
                };
                Conexao.Update("passowordexpis", Campos, val, "CodUsuario", UtilizadorCodigo);

                // Values follow the order of camp below: the user, state "5", the same cipher just
                // stored in Usuarios, and an expiry date Diaexpiracao days from now, formatted by
                // GetDataMysql.
                val = new List<object>
                {
                    UtilizadorCodigo,
                    "5",
                    Utilidades.Cryptography.RentatixCryptography.EncryptN(txtsnova.Password),
                    Utilidades.Conversor.GetDataMysql(DateTime.Now.AddDays(Rentatix.Cache.CacheSeguranca.Diaexpiracao).ToString())
                };
                var camp = new List<string>
                   {
                      "CodUsuario",
                      "CodEstado",
                      "Senha",
                        "DataExpiracao"
                };
                // Only a true result shows the success message; a false one stays silent, but the
                // boxes are still cleared.
                if (Conexao.Insert("passowordexpis", camp, val))
                {
                    MessageBox.Show("Alterado com sucesso");
                }
                Limpar();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Empties all three boxes so no password text stays on the page after a change.
        /// </summary>
        private void Limpar()
        {
            try
            {
                txtcsenha.Password = string.Empty;
                txtsctual.Password = string.Empty;
                txtsnova.Password = string.Empty;
            }
            catch
            {

            }
        }
    }
}
