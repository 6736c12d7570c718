/*
 * Changes the password of the user whose Codigo is passed in. The constructor loads the stored
 * encrypted password and shows its decrypted form in the current-password box. Saving checks the
 * fields and the strength rules, writes the new encrypted password to Usuarios, sets CodEstado "7"
 * on the user's passowordexpis rows and inserts a new row with CodEstado "5" and an expiry date.
 * Leaving without saving also sets those rows to "7" and shows the owner again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using static ObteTo.Business.Motor;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmReposicaosenha.xaml
    /// </summary>
    public partial class frmReposicaosenha : Window
    {
        /// <summary>
        /// Kept as a string and passed as is to every Update; only LoadPassAtual parses it.
        /// </summary>
        string IdUtilizador = string.Empty;
        string PassaAtual = string.Empty;
        public frmReposicaosenha(string IdUtilizador)
        {
            InitializeComponent();
            this.IdUtilizador = IdUtilizador;
            LoadPassAtual();
        }

        void LoadPassAtual()
        {
            try
            {
                long codigo;
                // A non-numeric id leaves both fields empty; the query is built from the parsed
                // long, not the raw string.
                if (!long.TryParse(IdUtilizador, out codigo))
                    return;
                string SQL = "SELECT Password FROM usuarios where Codigo=" + codigo;
                DataTable dt = Conexao.Select(SQL);
                // No matching row throws here and the empty catch swallows it, so txtsctual stays
                // empty and AlterarSenha will ask for the current password.
                PassaAtual = dt.Rows[0][0].ToString();
                // Because the box is prefilled with the decrypted stored password, the later "must
                // differ" check compares the new password against it unless the user edits the
                // box.
                txtsctual.Password = Utilidades.Cryptography.RentatixCryptography.DecryptN(PassaAtual);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Closing marks the user's passowordexpis rows with CodEstado "7", the same update a
        /// successful change does, then returns false and shows the owner, which must be set.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            var listc = new List<string>();
            listc = new List<string>();
            listc.Add("CodEstado");
            var listv = new List<object>();
            listv.Add("7");
            Conexao.Update("passowordexpis", listc, listv, "CodUsuario", IdUtilizador);
            DialogResult = false;
            Owner.Show();
            Close();
        }
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Normal)
                WindowState = WindowState.Maximized;
            else
                WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            var listc = new List<string>();
            listc = new List<string>();
            listc.Add("CodEstado");
            var listv = new List<object>();
            listv.Add("7");
            Conexao.Update("passowordexpis", listc, listv, "CodUsuario", IdUtilizador);
            Owner.Show();
            DialogResult = false;
            Close();
        }

        private void btnEntrar_Click(object sender, RoutedEventArgs e)
        {
            AlterarSenha();
        }

        /// <summary>
        /// Checks run in a fixed order: empty fields, then strength codes 1 to 5, then confirmation
        /// match, then difference from the current password. A new password "abc" with confirmation
        /// "xyz" therefore gets a strength message, not the mismatch one. Any other strength code,
        /// including 0, passes on.
        /// </summary>
        void AlterarSenha()
        {
            try
            {
                if (string.IsNullOrEmpty(txtsctual.Password))
                {
                    MessageBox.Show("Informe a palavra-passe actual");
                    return;
                }
                else if (string.IsNullOrEmpty(txtsnova.Password))
                {
                    MessageBox.Show("Informe a nova palavra-passe");
                    return;
                }
                else if (string.IsNullOrEmpty(txtcsenha.Password))
                {
                    MessageBox.Show("Confirme a nova palavra-passe");
                    return;
                }

                else
                {
                    // The cache is loaded for the company first; the strength check and the expiry
                    // day count read later both come from it.
                    CacheSeguranc.LoadCache(ObteTo.Business.Motor.Empresa.Codigo);
                    int val = Rentatix.Cache.CacheSeguranca.AlgoritmoPasssegura(txtsnova.Password, ObteTo.Business.Motor.Empresa.Codigo);
                    if (val == 1)
                    {
                        MessageBox.Show("A palavra-passe deve conter no minimo 8 caracteres", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    else if (val == 2)
                    {
                        MessageBox.Show("A palavra-passe deve conter ao menos uma letra maiúscula", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;

                    }
                    else if (val == 3)
                    {
                        MessageBox.Show("A palavra-passe deve conter ao menos uma letra número", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    else if (val == 4)
                    {
                        MessageBox.Show("A palavra-passe deve conter ao menos um carácter especial", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    else if (val == 5)
                    {
                        MessageBox.Show("A palavra-passe deve conter ao menos uma letra minúscula", "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    else if (txtsnova.Password != txtcsenha.Password)
                    {
                        MessageBox.Show("As palavra-passe não combinam");
                        return;
                    }
                    else if (txtsctual.Password == txtsnova.Password)
                    {
                        MessageBox.Show("As palavra-passe devem ser diferenres");
                        return;
                    }
                }

                // The three writes run in sequence; if a later one throws, the earlier ones stay
                // applied and the window stays open with the error message.
                var list = new List<string>();
                list.Add("Password");
                var listvalues = new List<object>();
                listvalues.Add(Utilidades.Cryptography.RentatixCryptography.EncryptN(txtsnova.Password));

                Conexao.Update("Usuarios", list, listvalues, "Codigo", IdUtilizador);
                // This update runs before the insert, so the new row with CodEstado "5" is not
                // turned into "7".
                list = new List<string>();
                list.Add("CodEstado");
                listvalues = new List<object>();
                listvalues.Add("7");
                Conexao.Update("passowordexpis", list, listvalues, "CodUsuario", IdUtilizador);

                listvalues = new List<object>();
                listvalues.Add(IdUtilizador);
                listvalues.Add("5");
                listvalues.Add(Utilidades.Cryptography.RentatixCryptography.EncryptN(txtsnova.Password));
                // Example: with Diaexpiracao at 90, the expiry is now plus 90 days, turned to a
                // culture-formatted string and then converted by GetDataMysql.
                var dt = DateTime.Now;
                dt = dt.AddDays(Rentatix.Cache.CacheSeguranca.Diaexpiracao);
                listvalues.Add(Utilidades.Conversor.GetDataMysql(dt.ToString()));
                List<string> listcomand = new List<string>() { "CodUsuario", "CodEstado", "Senha", "DataExpiracao" };
                Conexao.Insert("passowordexpis", listcomand, listvalues);
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                // Any exception shows the message and keeps the window open for another try.
                MessageBox.Show("Não foi possível alterar a palavra-passe: " + ex.Message, "Alterar passe", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
