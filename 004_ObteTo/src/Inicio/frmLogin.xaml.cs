/*
 * Drives startup and sign-in through the shared Motor engine and the static CacheRentatix. The
 * constructor shows a splash screen and points Motor at a database server. If the database is
 * missing, it offers to create it, restore a backup or edit the connection, and closes the app
 * when the flag stays false. Otherwise it checks the schema version, ensures a company and a
 * default warehouse, and rebuilds the licence list from encrypted licencas rows, then registers
 * the machine and picks a module. Window_Loaded and btnEntrar_Click depend on that state. Encrypt
 * and Decrypt are a paired AES format: base64 of a 16-byte IV followed by the ciphertext.
 */
using Rentatix.Cache;
using Rentatix.comandos.Execucao;
using Rentatix.comandos.OFileDialog;
using EvsaLin;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Pages.Documentos;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using WPFModernVerticalMenu;
using System.Windows.Media.TextFormatting;
using Brush = System.Windows.Media.Brush;
using ObteTo.Utilidades.PCINFO;
using System.Net.NetworkInformation;
using System.Data.Common;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmLogin.xaml
    /// </summary>
    public partial class frmLogin : Window
    {
        /// <summary>
        /// Set to true only inside btnEntrar_Click, after the credentials, account state, date and
        /// licence checks all pass; the same handler reads it to decide whether to open the next
        /// window.
        /// </summary>
        public bool IsAuthenticated = false;
        public frmLogin()
        {
            InitializeComponent();
            txtUsuario.Focus();
            // The splash dialog is modal, so none of the server or database work below starts
            // until it is closed.
            frmInicio ini = new frmInicio();
            ini.ShowDialog();

            // An empty or null result from the server file falls back to Motor.GetServidorName().
            // ServidorBD must run before ConfigurarStringConexao, which must run before
            // BancoDadosExiste, because each step reads the state the previous one set.
            string servidor3 = Directorio.txt_LerArquivo(Motor.ConfiguracaoServidor.Servidor);

            Motor.ServidorBD(string.IsNullOrEmpty(servidor3) ? Motor.GetServidorName() : servidor3);
            Motor.Conexao.ConfigurarStringConexao();
            if (!Motor.Conexao.BancoDadosExiste())
            {
                // This static flag starts false on every missing-database path, and the check
                // after the branches closes the app if it is still false, whichever dialog was
                // shown.
                frmSemconexao.conexao = false;
                if (System.Windows.Forms.MessageBox.Show("Não foi possível localizar o banco de dados especificado. Isso pode ter ocorrido devido a:\r\n" +
                    "Uma falha na conexão com o servidor;\r\nO banco de dados ainda não foi criado;\r\n" +
                    "Ou a máquina onde o banco está hospedado não está acessível.\r\nDeseja Criar um novo banco de dados?", "Servidor", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (!Motor.Conecta())
                    {
                        frmSemconexao ss = new frmSemconexao();
                        ss.ShowDialog();
                    }
                }
                else
                {
                    if (System.Windows.Forms.MessageBox.Show("Deseja Restaurar os Dados de uma outra maquina?", "Servidor", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // A null path means no backup was chosen. The constructor then returns
                        // without calling CloseSystem and skips the version, company and licence
                        // steps entirely.
                        string nomeficheiro = OPFileDialog.buscarBackup();
                        if (nomeficheiro == null)
                        {
                            frmSemconexao.conexao = false;
                            return;
                        }

                        // ComputerInfo.chavepc holds whatever it held before this point, since it
                        // is only reloaded from chaveserver further down.
                        frmRestaurarBackup es = new frmRestaurarBackup(nomeficheiro, ComputerInfo.chavepc);
                        es.ShowDialog();
                    }
                    else
                    {
                        frmConexao fc = new frmConexao();
                        fc.ShowDialog();
                    }

                }
                if (!frmSemconexao.conexao)
                {
                    Execucoes.CloseSystem();
                    return;
                }
            }


            // When the app version is newer than the database version, only the upgrade dialog
            // runs. Company, warehouse, licence, machine and module setup are all skipped for this
            // construction.
            if (Constante.VersaoApp > Motor.VersaoBD)
            {
                frmLoadBD bd = new frmLoadBD();
                bd.ShowDialog();
            }
            else
            {
                // No return follows CloseSystem here, so the steps below are still reached after
                // it is called.
                if (!VersaoRentatix.VerificarUltimoAcesso())
                {
                    System.Windows.Forms.MessageBox.Show("Data inválida! O sistema não permite o uso de datas no passado por motivos de segurança e consistência nas operações de faturação.\r\n" +
                        "Por favor, insira uma data atual ou futura no formato correto (dd/mm/aaaa) e tente novamente.\r\n\r\n" +
                        "Se continuar enfrentando problemas, entre em contato com o suporte técnico.");
                    Execucoes.CloseSystem();
                }

                // Re-queries the company table on every pass and repeats until at least one row
                // exists. A cancelled creation dialog, where ShowDialog gives false or null,
                // closes the app and leaves the constructor.
                while (Motor.BuscarTabela(EmpresasRentatix.Tabela).Rows.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Crie a sua primeira empresa");
                    frmEmpresaInicio emp = new frmEmpresaInicio();
                    if (!emp.ShowDialog().GetValueOrDefault())
                    {
                        Execucoes.CloseSystem();
                        return;
                    }
                }

                var tabEmp = Motor.BuscarTabela(EmpresasRentatix.Tabela);

                // With several companies the user chooses one; with exactly one, its Codigo is
                // loaded directly. A company must be loaded here because the warehouse step reads
                // Motor.Empresa.
                if (tabEmp.Rows.Count > 1)
                {
                    frmEmpresaSelecionar fe = new frmEmpresaSelecionar();
                    fe.ShowDialog();
                }
                else
                {
                    Motor.CarregarEmpresa(Conversor.GetNumero(tabEmp.Rows[0]["Codigo"]));
                }
                // A default warehouse code of 0 means none exists. One named PRINCIPAL is created,
                // with its location built as "Provincia, Cidade, Rua" from the loaded company; for
                // example, "A", "B" and "C" give "A, B, C".
                if (ArmazemRentatix.GetArmazemPadrao() == 0)
                {
                    ArmazemRentatix armazn = new ArmazemRentatix();
                    armazn.Descricao = "PRINCIPAL";
                    armazn.Localizacao = ObteTo.Business.Motor.Empresa.Provincia + ", " + ObteTo.Business.Motor.Empresa.Cidade + ", " + ObteTo.Business.Motor.Empresa.Rua;
                    armazn.Empresa.Codigo = ObteTo.Business.Motor.Empresa.Codigo;
                    armazn.Inserir();
                }


                BdGerador.GravarConfig();

                if (!ObteTo.Business.VersaoRentatix.VerificarUltimoAcesso())
                {
                    MessageBox.Show("Data Invalida");
                    Execucoes.CloseSystem();
                }
                try
                {
                    // Loads chavepc from the first chaveserver row before any licence work,
                    // because InserirLicencaTeste stores it, encrypted, in licencasK3.
                    var s1 = "SELECT Chave FROM chaveserver";
                    var tab2 = Motor.Conexao.Select(s1);
                    if (tab2.Rows.Count > 0)
                    {
                        ComputerInfo.chavepc = tab2.Rows[0][0].ToString();
                    }

                    Motor.CacheSeguranc.LoadCache(Motor.Empresa.Codigo); CacheRentatix.Suspend = false;
                    tab2 = new DataTable();
                    // A row matches only when EncryptN produces the same text now as when the row
                    // was stored, for both the machine id in licencasK5 and the company NIF in
                    // licencasK4.
                    s1 = "SELECT * FROM licencas where licencasK5 = '" + RentatixCryptography.EncryptN(ComputerInfo.GetComputerId2()) + "' and " +
                        "licencasK4 = '"+RentatixCryptography.EncryptN(Motor.Empresa.Nif)+"' ";

                    tab2 = Motor.Conexao.Select(s1);
                    // When nothing matches, a trial row is inserted and the query runs again. If
                    // it is still empty, the cache gets an empty list and the trial flag, and one
                    // more insert is attempted.
                    if (tab2.Rows.Count == 0)
                    {
                        InserirLicencaTeste();
                    }
                    tab2 = Motor.Conexao.Select(s1);
                    if (tab2.Rows.Count == 0)
                    {
                        CacheRentatix.Licencas = new List<Licencainfo>();
                        CacheRentatix.TriallSoft = true;
                        InserirLicencaTeste();
                    }
                    else
                    {
                        CacheRentatix.TriallSoft = false;
                        CacheRentatix.Licencas = new List<Licencainfo>();
                        try
                        {
                            // Each returned row is checked again against the same two encrypted
                            // values before its fields are decoded.
                            for (int i = 0; i < tab2.Rows.Count; i++)
                            {
                                if (Conversor.GetString(tab2.Rows[i]["licencasK4"]) == RentatixCryptography.EncryptN(Motor.Empresa.Nif)
                                    &&
                                    Conversor.GetString(tab2.Rows[i]["licencasK5"]) == RentatixCryptography.EncryptN(ComputerInfo.GetComputerId2())

                                    )
                                {
                                    Licencainfo l = new Licencainfo();
                                    l.Licenca = RentatixCryptography.DecryptN(Conversor.GetString(tab2.Rows[i]["licencasK"]));
                                    // licencasK2 holds four Encrypt outputs joined by " - ",
                                    // decoded here in this order: start date, supplier, module
                                    // name, and "days kind". The row written by
                                    // InserirLicencaTeste decodes to today's yyyyMMdd date,
                                    // "1DEV", "FATURACAO" and "30 trial". Fewer than four parts
                                    // throws, and the catch below shows the message.
                                    string[] str = Conversor.GetString(tab2.Rows[i]["licencasK2"]).Split(new string[] { " - " }, StringSplitOptions.None);
                                    for (int j = 0; j < str.Length; j++)
                                    {
                                        str[j] = Decrypt(str[j]);
                                    }
                                    l.Edition = Edition.Pro;
                                    // Every matching row overwrites the company supplier, so the
                                    // last matching row wins.
                                    Motor.Empresa.Fornecedor = str[1].Trim();
                                    // Any module name other than FATURACAO maps to Restaurant.
                                    l.Modulo = str[2].Trim() == "FATURACAO" ? LicenseType.Billing : LicenseType.Restaurant;
                                    var datafrom = Conversor.GetDateTimeFormatoUnido(str[0]);
                                    // The fourth part is split on a space. The first token is the
                                    // day count and the second decides the trial flag, and that
                                    // flag is also overwritten row by row.
                                    var days1 = Conversor.GetNumero(str[3].Split(' ')[0]);
                                    if (str[3].Split(' ')[1] == "trial") { CacheRentatix.TriallSoft = true; } else { CacheRentatix.TriallSoft = false; }
                                    l.DataExpiracao = datafrom.AddDays(days1);

                                    // Days left run from the current date to the start date plus
                                    // the day count. For example, a 30-day licence started 10 days
                                    // ago gives about 20.
                                    l.DiasValidos = Conversor.GetNumero((l.DataExpiracao - Motor.getDataActual()).TotalDays);

                                    try
                                    {
                                        // Asks the remote MySQL licenses table whether this key is
                                        // suspended. A hit deletes the local row by Codigo, but
                                        // this pass still adds the licence to the cache below. Any
                                        // remote failure is ignored.
                                        CacheRentatix.Suspend = true;
                                        var tabSuspensa = Motor.MySql_Remoto.Select(string.Format("select codigo from licenses where status = 'suspended' and license_key = '{0}';", Encrypt(l.Licenca)));
                                        if (tabSuspensa.Rows.Count > 0)
                                        {
                                            Motor.Conexao.Delete("licencas", "Codigo = " + tab2.Rows[i]["Codigo"]?.ToString());
                                        }
                                    }
                                    catch { }

                                    // Licences with days left go to Licencas; those at zero or
                                    // below go to Expiradas.
                                    if (!l.Erro)
                                    {
                                        if (l.DiasValidos > 0)
                                        {
                                            CacheRentatix.Licencas.Add(l);
                                        }
                                        else
                                        {
                                            CacheRentatix.Expiradas.Add(l);
                                        }

                                    }
                                }
                            }
                            // If no row produced a licence with days left, the app runs as a trial
                            // with an empty list.
                            if (CacheRentatix.Licencas.Count == 0)
                            {
                                CacheRentatix.Licencas = new List<Licencainfo>();
                                CacheRentatix.TriallSoft = true;
                            }
                        }
                        catch(Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); }
                    }

                    // Up to a fixed cutoff date, whatever was read above is replaced by one Pro
                    // Billing licence that expires on that date, and the trial flag is cleared.
                    if (Motor.getDataActual() <= new DateTime(2026, 6, 11))
                    {
                        CacheRentatix.Licencas = new List<Licencainfo>();
                        Licencainfo l = new Licencainfo();
                        l.DataExpiracao = new DateTime(2026, 6, 11);
                        l.DiasValidos = Conversor.GetNumero((l.DataExpiracao - Motor.getDataActual()).TotalDays);
                        l.Edition = Edition.Pro;
                        l.Licenca = "1111-1111-1111-1111-1111-1111-1111-1111";
                        l.Modulo = LicenseType.Billing;
                        CacheRentatix.Licencas.Add(l);
                        CacheRentatix.TriallSoft = false;
                    }
                }
                catch  { }

                // The machine id is added to chaveserver only when no existing Chave matches it
                // through LIKE.
                Motor.Maquina = ComputerInfo.GetComputerId2();

                var s = "SELECT Chave FROM chaveserver where chave like '" + Motor.Maquina + "'";
                var tab1 = Motor.Conexao.Select(s);
                if (tab1.Rows.Count == 0)
                {
                    var campos = new[] { Constante.Campo.Chave };
                    var vals = new object[] { Motor.Maquina };
                    Motor.Conexao.Insert(Constante.Tabela.chaveserver, campos, vals);
                }


                // The module record is looked up by the machine id. A result of 0 shows the module
                // chooser; otherwise Motor.Modulo is taken from the record.
                MaquinaModuloRentatix mod = new MaquinaModuloRentatix(); mod.Descricao = Motor.Maquina;
                if (mod.VerificarModuloAtivo() == 0)
                {
                    frmModulos f = new frmModulos(Motor.Maquina);
                    f.ShowDialog();
                }
                else
                {
                    Motor.Modulo = mod.Modulo;
                }

            }
        }

        /// <summary>
        /// Builds the four encrypted parts in the same order the constructor splits them. Each
        /// Encrypt call returns a one-entry dictionary, so FirstOrDefault takes its only value. The
        /// other columns use EncryptN. A failed insert or any exception is silently dropped.
        /// </summary>
        public static void InserirLicencaTeste()
        {
            try
            {
                var date = Encrypt(Motor.getDataActual().ToString("yyyyMMdd")).Values.FirstOrDefault();
                var num = Encrypt("1" + "DEV").Values.FirstOrDefault();
                var mod = Encrypt("FATURACAO").Values.FirstOrDefault();
                var def = Encrypt("30 " + "trial").Values.FirstOrDefault();
                var s = date + " - " + num + " - " + mod + " - " + def;
                var l1 = Conversor.GetString("oneclickrentatixteste");

                List<String> campos2 = new List<String>();
                campos2.Add("licencasK");
                campos2.Add("licencasK2");
                campos2.Add("licencasK3");
                campos2.Add("licencasK4");
                campos2.Add("licencasK5");

                List<object> conteudos2 = new List<object>();
                conteudos2.Add(RentatixCryptography.EncryptN(l1));
                conteudos2.Add(s);
                // chavepc is current only if the constructor loaded it from chaveserver before
                // calling this method.
                conteudos2.Add(RentatixCryptography.EncryptN(ComputerInfo.chavepc));
                conteudos2.Add(RentatixCryptography.EncryptN(Motor.Empresa.Nif));
                conteudos2.Add(RentatixCryptography.EncryptN(ComputerInfo.GetComputerId2()));

                if (Motor.Conexao.Insert(Constante.Tabela.Licencas, campos2, conteudos2))
                {

                }
            }
            catch
            {

            }
        }

        private static string key3 = "REPLACE_WITH_PASSWORD";
        /// <summary>
        /// Decrypt uses key and Encrypt uses key2. Both come from the UTF-8 bytes of 32-character
        /// literals, giving 32 bytes for AES-256. Decrypt can read Encrypt output only while the
        /// two arrays hold the same bytes.
        /// </summary>
        private static readonly byte[] key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!"); // 256 bits key
        private static readonly byte[] key2 = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!"); // 256 bits key

        /// <summary>
        /// Expects base64 of a 16-byte IV followed by the ciphertext, as Encrypt produces. Text
        /// that is not base64 throws FormatException, and fewer than 16 bytes gives a negative
        /// array size. Aes.Create defaults to CBC with PKCS7 padding, and the text is read back as
        /// UTF-8.
        /// </summary>
        public static string Decrypt(string fullCipherText)
        {
            byte[] fullCipher = Convert.FromBase64String(fullCipherText);

            using (var aesAlg = Aes.Create())
            {
                aesAlg.Key = key;

                byte[] iv = new byte[16];
                // Everything after the first 16 bytes is ciphertext. For example, 44 base64
                // characters decode to 32 bytes: a 16-byte IV and one 16-byte block.
                byte[] cipherText = new byte[fullCipher.Length - 16];

                Buffer.BlockCopy(fullCipher, 0, iv, 0, iv.Length);
                Buffer.BlockCopy(fullCipher, iv.Length, cipherText, 0, cipherText.Length);

                aesAlg.IV = iv;

                var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (var ms = new MemoryStream(cipherText))
                {
                    using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        using (var sr = new StreamReader(cs))
                        {
                            return sr.ReadToEnd();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A fresh random IV is generated on each call, so the same text encrypts differently every
        /// time. The result is a new dictionary with one entry, keyed by the first four base64
        /// characters and holding the full text. A 5-byte text pads to one 16-byte block, plus the
        /// 16-byte IV, giving 32 bytes and 44 characters.
        /// </summary>
        public static Dictionary<string, string> Encrypt(string plainText)
        {
            Dictionary<string, string> cipherTextDictionary = new Dictionary<string, string>();
            using (var aesAlg = Aes.Create())
            {
                aesAlg.Key = key2;
                aesAlg.GenerateIV();

                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        // Closing the writer and the crypto stream flushes the final padded block.
                        // That is why ms.ToArray is read only after these using blocks end;
                        // MemoryStream.ToArray still works after the stream is closed.
                        using (var sw = new StreamWriter(cs))
                        {
                            sw.Write(plainText);
                        }
                    }

                    var iv = aesAlg.IV;
                    var encryptedBytes = ms.ToArray();
                    var fullCipher = new byte[iv.Length + encryptedBytes.Length];

                    Buffer.BlockCopy(iv, 0, fullCipher, 0, iv.Length);
                    Buffer.BlockCopy(encryptedBytes, 0, fullCipher, iv.Length, encryptedBytes.Length);

                    string cipherText = Convert.ToBase64String(fullCipher);
                    // This local key is the dictionary key and shadows the static key field inside
                    // this block.
                    string key = cipherText.Substring(0, 4);

                    // The dictionary was just created, so this check always passes.
                    if (!cipherTextDictionary.ContainsKey(key))
                    {
                        cipherTextDictionary[key] = cipherText;
                    }

                    return cipherTextDictionary;
                }
            }
        }


        /// <summary>
        /// Confirms, then calls Execucoes.CloseSystem; btnFechar instead calls
        /// Application.Current.Shutdown.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Deseja Realmente Encerrar o Aplicativo?", "Servidor", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                Execucoes.CloseSystem();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between Normal and Maximized; a Minimized window goes to Normal.
            if (WindowState == WindowState.Normal) WindowState = WindowState.Maximized;
            else WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Deseja Realmente Encerrar?", "Encerrar", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Application.Current.Shutdown();
            }
        }
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Below 1290 pixels of actual width, the first grid column collapses to zero; at
                // 1290 or more it takes one star share of the space.
                if (this.ActualWidth < 1290)
                {
                    firstColumn.Width = new GridLength(0);
                }
                else
                {
                    firstColumn.Width = new GridLength(1, GridUnitType.Star);
                }

            }
            catch
            {

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Repeats the last-access check. The warning appears only when the database exists,
            // and CloseSystem is called either way, with no return after it.
            if (!VersaoRentatix.VerificarUltimoAcesso())
            {
                if (Motor.Conexao.BancoDadosExiste())
                    System.Windows.Forms.MessageBox.Show("Verifique a data do sistema", "Entrar no Sistema", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                Execucoes.CloseSystem();
            }
            // An empty LogUsuarioRentatix table means no login has ever been recorded. In that
            // case the fields are filled with the default admin credentials and locked. User 1
            // gets a passowordexpis row with estado 5 and an expiry of yesterday, unless a row
            // already exists.
            if (Motor.BuscarTabela(LogUsuarioRentatix.Tabela).Rows.Count == 0)
            {

                try
                {
                    txtUsuario.Text = "admin";
                    txtPalavraPasse.Password = "rentatix";
                    txtPalavraPasse.IsEnabled = false;
                    txtUsuario.IsEnabled = false;
                    var s = "SELECT* FROM passowordexpis WHERE CodUsuario = " + 1.ToString();
                    var tab2 = Motor.Conexao.Select(s);
                    if (tab2.Rows.Count == 0)
                    {
                        Motor.Conexao.Insert(Constante.Tabela.Passowordexpi, new List<string> { { "CodUsuario" },
        {"CodEstado"},{"Senha"},{"DataExpiracao"} }, new List<object> { { 1 },
            {5},{RentatixCryptography.EncryptN(txtPalavraPasse.Password)},{Motor.GetDataMysql(Motor.getDataActual().AddDays(-1)) }});
                    }
                }
                catch { }
            }

            Informacoes_Modulo();
        }

        /// <summary>
        /// Compares Motor.Modulo with codes looked up by description on every call. A module that
        /// matches none of the three leaves both texts unchanged.
        /// </summary>
        private void Informacoes_Modulo()
        {
            try
            {
                if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL))
                {
                    txtModulo.Text = "MODULO FATURAÇÃO";

                    
                    txtDescModulo.Text = "O módulo de faturação permite criar e gerir faturas de forma prática e eficiente. Ele foi desenvolvido para simplificar o controle financeiro e garantir conformidade fiscal, oferecendo uma solução confiável e moderna para o seu negócio.";
                }
                else if (Motor.Modulo ==
                    Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.HOTELARIA))
                {
                    txtModulo.Text = "MODULO HOTELARIA";
                    txtDescModulo.Text = "";
                }
                else if (Motor.Modulo ==
                    Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.BARBEARIA))
                {
                    txtModulo.Text = "MODULO BARBEARIA";
                    txtDescModulo.Text = "";
                }
            }
            catch
            {

            }
        }


        private void btnEntrar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string msg = string.Empty;
                // Both empty-field checks return early, so msg stays empty past this point until
                // credentials fail.
                if (txtUsuario.Text == "")
                {
                    msg = "Deve inserir a usúario";
                    System.Windows.Forms.MessageBox.Show(msg);
                    txtUsuario.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtPalavraPasse.Password))
                {
                    msg = "Deve inserir a palavra-passe";
                    System.Windows.Forms.MessageBox.Show(msg);
                    txtPalavraPasse.Focus();
                    return;
                }
                if (!string.IsNullOrEmpty(msg)) System.Windows.Forms.MessageBox.Show(msg);

                // Motor.UtilizadorPerfilCodEstado, ContribuinteAdmin, PerguntasSegunca and
                // PalavraPasseExpirada are read after login returns true. Only CodEstado 1 is
                // accepted.
                if (UsuariosRentatix.login(txtUsuario.Text, txtPalavraPasse.Password))
                {
                    if (!(Motor.UtilizadorPerfilCodEstado == 1))
                    {
                        System.Windows.Forms.MessageBox.Show("Conta Desativada");
                        return;
                    }

                    // Each required dialog hides the login window and shows it again afterwards. A
                    // result other than true aborts the login, except for the expired-password
                    // dialog, which never aborts.
                    if (Motor.ContribuinteAdmin)
                    {
                        Hide();
                        frmContribuinte win = new frmContribuinte();
                        win.ShowDialog();
                        if (win.DialogResult != true)
                        {
                            Show();
                            return;
                        }
                        Show();
                    }
                    if (Motor.PerguntasSegunca)
                    {
                        Hide();
                        frmPergunta win = new frmPergunta();
                        win.ShowDialog();
                        if (win.DialogResult != true)
                        {
                            Show();
                            return;
                        }
                        Show();
                    }
                    if (Motor.PalavraPasseExpirada)
                    {
                        Hide();
                        frmSenhaexpirada win = new frmSenhaexpirada();
                        win.ShowDialog();
                        Show();
                    }

                    if (!VersaoRentatix.VerificarUltimoAcesso())
                    {
                        System.Windows.Forms.MessageBox.Show("Data Inválida");

                        return;
                    }
                    // Stores the current date, encrypted, as the last access on version record 1.
                    // This happens before the licence check, so it is updated even when the
                    // licence check then fails.
                    VersaoRentatix vv = new VersaoRentatix(1).Get();
                    vv.UltimoAcesso = RentatixCryptography.EncryptN(Motor.getDataActual().ToString());
                    vv.Actulizar();
                    // Requires at least one licence, and checks the days left only on the last
                    // licence in the list.
                    if (!(CacheRentatix.Licencas.Count > 0))
                    {
                        System.Windows.Forms.MessageBox.Show("Aplicativo não licenciado", "Licença");
                        CacheRentatix.TriallSoft = true;
                        return;
                    }
                    else
                    if (!(CacheRentatix.Licencas[CacheRentatix.Licencas.Count - 1].DiasValidos > 0))
                    {

                        System.Windows.Forms.MessageBox.Show("Aplicativo não licenciado", "Licença");
                        CacheRentatix.TriallSoft = true;
                        return;
                    }
                    // Records a login with a date 30 days ahead. Once this table has any row,
                    // Window_Loaded no longer fills in the default credentials.
                    LogUsuarioRentatix log = new LogUsuarioRentatix();
                    log.Senha = RentatixCryptography.EncryptN(Motor.UtilizadorSenha);
                    log.Data = Motor.getDataActual().AddDays(30);
                    log.Inserir();
                    Motor.Carrega.Alterou = true;

                    IsAuthenticated = true;
                }
                else
                {
                    msg = "O usuário ou a palavra-passe está errada";

                }
                // Only the wrong-credentials message can reach here, and it always returns after
                // being shown.
                if (!string.IsNullOrEmpty(msg))
                {
                    System.Windows.Forms.MessageBox.Show(msg);
                    if (msg == "O usuário ou a palavra-passe está errada")
                    {
                        return;
                    }
                }

                if (IsAuthenticated)
                {
                    // POS-only users get the POS window after the POS cache loads for the current
                    // module and company. Everyone else gets MainWindow for any of the three known
                    // modules; any other module opens nothing. The child windows are modal and
                    // owned by this one, and the login stays hidden afterwards.
                    if (Conversor.GetStringToBool(Motor.Utilizador.SomentePOS))
                    {
                        Hide();
                        Motor.CachePostodevend.LoadCache(Motor.Modulo, Motor.Empresa.Codigo);
                        POSWindows win = new POSWindows(new TipoDocumentoRentatix(CachePostodevenda.Documento).Get())
                        { Owner = this };

                        win.ShowDialog();
                    }
                    else
                    {
                        if (Motor.Modulo ==
                            Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL))
                        {
                            Hide();
                            var winmain = new MainWindow() { Owner = this };
                            winmain.ShowDialog();
                        }
                        else if (Motor.Modulo ==
                            Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.BARBEARIA))
                        {
                            Hide();
                            var winmain = new MainWindow() { Owner = this };
                            winmain.ShowDialog();
                        }

                        else if (Motor.Modulo ==
                            Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.HOTELARIA))
                        {
                            Hide();
                            var winmain = new MainWindow() { Owner = this };
                            winmain.ShowDialog();
                        }
                    }
                    // Runs only after the opened window closes, clearing both fields for the next
                    // sign-in.
                    ResetText();
                }

            }
            catch
            {

            }
        }
         


        private void ResetText()
        {
            try
            {
                txtUsuario.Text = ""; txtPalavraPasse.Password = "";
            }
            catch { }
        }

        /// <summary>
        /// Hides the login, shows settings modally, then refreshes the module texts, since settings
        /// may change Motor.Modulo; there is no Show call here.
        /// </summary>
        private void btnDefinicoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmDefinicoesLogin win = new frmDefinicoesLogin();
                Hide();
                win.Owner = this;
                win.ShowDialog();
                Informacoes_Modulo();
            }
            catch { }
        }

        /// <summary>
        /// Hides the login while the recovery dialog is open and shows it again when the dialog
        /// closes.
        /// </summary>
        private void lblRecuperarSenha_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                frmRecuperacao win = new frmRecuperacao();
                Hide();
                win.Owner = this;
                win.ShowDialog();
                Show();
            }
            catch
            {

            }
        }
    }
}
