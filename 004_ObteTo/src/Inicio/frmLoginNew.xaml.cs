/*
 * Runs the application's startup and login. The constructor shows an intro dialog, then points
 * Motor at the configured database server and recovers when that database is missing by offering
 * to create it, restore a backup or change the connection. With an existing database it upgrades
 * the schema when the app version is newer; otherwise it makes sure a company and a default
 * warehouse exist, registers this machine, picks a module and fills CacheRentatix with licence
 * data. Window_Loaded prefills first-run credentials, and btnEntrar_Click runs the login chain and
 * opens the main or POS window. These steps share state through the static Motor, CacheRentatix
 * and ComputerInfo members.
 */
using Rentatix.Cache;
using EvsaLin;
using Rentatix.comandos.Execucao;
using Rentatix.comandos.OFileDialog;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Inicio;
using ObteTo.Pages.Definicoes;
using ObteTo.Pages.Documentos;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using ObteTo.Utilidades.PCINFO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using WPFModernVerticalMenu;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Window = System.Windows.Window;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interação lógica para frmLoginNew.xaml
    /// </summary>
    public partial class frmLoginNew : Window
    {
        #region VARIAVEIS

        /// <summary>
        /// Set to true only in btnEntrar_Click, after the login, the follow-up dialogs and the
        /// licence checks all pass; nothing in this class sets it back to false.
        /// </summary>
        public bool IsAuthenticated = false;
        /// <summary>
        /// Key passed to RentatixCryptography.EncryptN and DecryptN when InserirLicencaTeste builds
        /// the parts of a trial licence.
        /// </summary>
        private static string key3 = "TRIAL_KEY_PLACEHOLDER";

        /// <summary>
        /// AES key used only by Decrypt; its UTF-8 byte length must be a valid AES key size (16, 24
        /// or 32 bytes), or assigning Aes.Key throws.
        /// </summary>
        private static readonly
            System.Byte[] key = System.Text.Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF");

        /// <summary>
        /// AES key used only by Encrypt, so Decrypt can read Encrypt's output only when this array
        /// holds the same bytes as key.
        /// </summary>
        private static readonly
            System.Byte[] key2 = System.Text.Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF");

        #endregion VARIAVEIS

        #region CONSTRUTOR

        public frmLoginNew()
        {
            InitializeComponent();
            // Focus is requested before any of the blocking startup dialogs below are shown.
            txtUsuario.Focus();

            frmInicio frm = new frmInicio();
            // ShowDialog blocks, so the rest of the constructor runs only after the intro window
            // closes.
            frm.ShowDialog();
            // The server name comes from a text file; a null or empty result falls back to
            // Motor.GetServidorName().
            var variavelLocal = Utilidades.Directorio.txt_LerArquivo(Business.Motor.ConfiguracaoServidor.Servidor);

            Motor.ServidorBD(string.IsNullOrEmpty(variavelLocal) ? Motor.GetServidorName() : variavelLocal);

            // Must run after Motor.ServidorBD so the connection string targets the chosen server;
            // BancoDadosExiste and every later query depend on it.
            Motor.Conexao.ConfigurarStringConexao();
            if (!Motor.Conexao.BancoDadosExiste())
            {
                // Static flag shared with frmSemconexao; it starts false here so the check further
                // down closes the application unless some branch sets it to true.
                frmSemconexao.conexao = false;
                var result = System.Windows.Forms.MessageBox.Show("Não foi possível localizar o banco de dados especificado. Isso pode ter ocorrido devido a:\r\n" +
                            "Uma falha na conexão com o servidor;\r\n" +
                            "O banco de dados ainda não foi criado;\r\n" +
                            "Ou a máquina onde o banco está hospedado não está acessível.\r\n" +
                            "Deseja Criar um novo banco de dados?", "Servidor", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    // When the connection attempt fails, frmSemconexao is shown; when it succeeds,
                    // the flag is set to true directly.
                    if (Motor.Conecta() == false)
                    {
                        frmSemconexao f = new frmSemconexao();
                        f.ShowDialog();
                    }
                    else
                    {
                        frmSemconexao.conexao = true;
                    }
                }
                else
                {
                    var result2 = System.Windows.Forms.MessageBox.Show("Deseja Restaurar os Dados de uma outra maquina?", "Servidor", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result2 == System.Windows.Forms.DialogResult.Yes)
                    {
                        // A null path means no backup file was picked; the constructor then
                        // returns at once and none of the later startup steps run.
                        var path = OPFileDialog.buscarBackup(null);
                        if (path == null)
                        {
                            frmSemconexao.conexao = false;
                            return;
                        }
                        // The restore dialog receives the chosen backup path together with
                        // ComputerInfo.chavepc as it stands at this point.
                        frmRestaurarBackup frmRestaurarBackup = new frmRestaurarBackup(path, ComputerInfo.chavepc);
                        frmRestaurarBackup.ShowDialog();


                    }
                    else
                    {
                        frmConexao app = new frmConexao();
                        app.ShowDialog();
                    }
                }

                // In the code shown here, only the successful Motor.Conecta branch sets the flag
                // to true; whatever the dialogs leave in it decides whether startup continues.
                if (frmSemconexao.conexao == false)
                {
                    // The return keeps the remaining steps from running against a database that is
                    // not there.
                    Execucoes.CloseSystem();
                    return;
                }
            }

            // When the app version is newer than the database version, frmLoadBD is shown and this
            // whole else block (company, licences, accesses) is skipped for this run.
            if (Constante.VersaoApp > Motor.VersaoBD)
            {
                frmLoadBD f = new frmLoadBD();
                f.ShowDialog();
            }
            else
            {
                // VerificarUltimoAcesso returning false means the system date fails the
                // last-access check, so the user is told to correct the date and the system is
                // closed.
                if (!VersaoRentatix.VerificarUltimoAcesso())
                {
                    System.Windows.Forms.MessageBox.Show(
@"Data inválida! O sistema não permite o uso de datas no passado por motivos de segurança e consistência nas operações de faturação.
Por favor, insira uma data atual ou futura no formato correto (dd/mm/aaaa) e tente novamente.

Se continuar enfrentando problemas, entre em contato com o suporte técnico.");
                    Execucoes.CloseSystem();
                }



                // The loop repeats until the companies table has at least one row; cancelling
                // frmEmpresaInicio closes the system, and confirming it without a row being saved
                // just asks again.
                while (Motor.BuscarTabela(EmpresasRentatix.Tabela).Rows.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Crie a sua primeira empresa");
                    frmEmpresaInicio frmE = new frmEmpresaInicio();
                    if (frmE.ShowDialog() != true)
                    {
                        Execucoes.CloseSystem();
                        return;
                    }
                }

                var dataEmpresas = Motor.BuscarTabela(EmpresasRentatix.Tabela);
                // Two or more companies open the selection dialog, and exactly one is loaded by
                // its Codigo; zero cannot occur here because of the loop above.
                if (dataEmpresas.Rows.Count > 1)
                {
                    frmEmpresaSelecionar f = new frmEmpresaSelecionar();
                    f.ShowDialog();
                }
                else
                {
                    Motor.CarregarEmpresa(Conversor.GetNumero(dataEmpresas.Rows[0]["Codigo"]));
                }

                // A default-warehouse code of 0 means none exists, so one called PRINCIPAL is
                // created for the current company, with a location built as "Provincia, Cidade,
                // Rua", e.g. "A, B, C".
                if (ArmazemRentatix.GetArmazemPadrao() == 0)
                {
                    ArmazemRentatix a = new ArmazemRentatix();
                    a.Descricao = "PRINCIPAL";
                    a.Localizacao = Motor.Empresa.Provincia + ", " + Motor.Empresa.Cidade + ", " + Motor.Empresa.Rua;
                    a.Empresa.Codigo = Motor.Empresa.Codigo;

                    a.Inserir();
                }

                if (!VersaoRentatix.VerificarUltimoAcesso())
                {
                    MessageBox.Show("Data Invalida");
                    Execucoes.CloseSystem();
                }

                // Runs CHECK TABLE on every table and repairs the ones reported as damaged before
                // any further queries run.
                VerificarERepararTabelas();

                // The machine id is used for the chaveserver lookup, the module check and the
                // licence query below.
                Motor.Maquina = ComputerInfo.GetComputerId2();
                // Backslashes and single quotes are doubled so the id stays a single SQL string
                // literal; a null id becomes an empty string.
                string SQL = "SELECT Chave FROM chaveserver where chave like '" + (Motor.Maquina ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'";
                DataTable DTablee = Motor.Conexao.Select(SQL);

                // The machine id is inserted only when no matching row exists, so repeated
                // startups add no duplicate rows for this machine.
                if (DTablee.Rows.Count == 0)
                {
                    string[] IRs = { Constante.Campo.Chave };
                    object[] Dados = { Motor.Maquina };
                    Motor.Conexao.Insert(Constante.Tabela.chaveserver, IRs, Dados);
                }

                #region Remover o erro 1112 ao gravar os documentos

                // Deletes every document whose type is credit note and whose status is open.
                Motor.Conexao.Delete(Constante.Tabela.Documentos, " CodTipoDocumento = " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_CREDITO).Codigo.ToString()
                    + " and CodEstado = " + EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO).ToString());


                #endregion Remover o erro 1112 ao gravar os documentos


                MaquinaModuloRentatix mmd = new MaquinaModuloRentatix();
                mmd.Descricao = Motor.Maquina;

                // A result of 0 from VerificarModuloAtivo means this machine has no active module,
                // so frmModulos lets the user pick one; otherwise mmd.Modulo is copied into
                // Motor.Modulo.
                if (mmd.VerificarModuloAtivo() == 0)
                {
                    frmModulos f = new frmModulos(Motor.Maquina);
                    f.ShowDialog();
                }
                else
                {
                    Motor.Modulo = mmd.Modulo;
                }

                // The configuration is saved here and saved again after the licences are loaded.
                BdGerador.GravarConfig();

                try
                {
                    string SQLe = "SELECT Chave FROM chaveserver";
                    DataTable DTabler = Motor.Conexao.Select(SQLe);
                    if (DTabler.Rows.Count > 0)
                    {
                        // The first row of chaveserver becomes ComputerInfo.chavepc, whichever
                        // machine that row belongs to; InserirLicencaTeste writes this value into
                        // licencasK3.
                        ComputerInfo.chavepc = DTabler.Rows[0][0].ToString();
                    }
                    // Cleared before the licence scan; it is set to true again before each remote
                    // suspension check below and is not cleared afterwards in this constructor.
                    CacheRentatix.Suspend = false;
                    DTabler = new DataTable();
                    // Licence rows are matched on the encrypted machine id (licencasK3) and the
                    // encrypted company NIF (licencasK4); ordering by codigo puts the newest valid
                    // entry last in CacheRentatix.Licencas, which btnEntrar_Click checks.
                    SQLe = "SELECT * FROM licencas where licencasK3 = '" + RentatixCryptography.EncryptN(ComputerInfo.GetComputerId2()) + "' and licencasK4 = '" + RentatixCryptography.EncryptN(Motor.Empresa.Nif) + "' order by codigo";
                    DTabler = Motor.Conexao.Select(SQLe);
                    if (DTabler.Rows.Count == 0)
                    {
                        // With no matching licence, a trial licence is written and the same query
                        // runs again.
                        InserirLicencaTeste();
                    }

                    // InserirLicencaTeste stores the encrypted ComputerInfo.chavepc in licencasK3
                    // while this query matches the encrypted GetComputerId2(), so the new row is
                    // found only when both encrypt to the same text.
                    DTabler = Motor.Conexao.Select(SQLe);
                    if (DTabler.Rows.Count == 0)
                    {
                        CacheRentatix.Licencas = new List<Licencainfo>();
                        // Still no licence, so the cache is left empty with the trial flag set,
                        // and another trial insert is attempted.
                        CacheRentatix.TriallSoft = true;
                        InserirLicencaTeste();
                    }
                    else
                    {
                        CacheRentatix.TriallSoft = false;

                        CacheRentatix.Licencas = new List<Licencainfo>();

                        CacheRentatix.Expiradas = new List<Licencainfo>();
                        try
                        {
                            for (int i = 0; i < DTabler.Rows.Count; i++)
                            {
                                // Both key columns are checked again in memory with the same
                                // encrypted values as the WHERE clause.
                                if (Conversor.GetString(DTabler.Rows[i]["licencasK4"]) == RentatixCryptography.EncryptN(Motor.Empresa.Nif)
                                    && Conversor.GetString(DTabler.Rows[i]["licencasK3"]) == RentatixCryptography.EncryptN(ComputerInfo.GetComputerId2()))
                                {
                                    Licencainfo a = new Licencainfo();
                                    a.Licenca = Conversor.GetString(DTabler.Rows[i]["licencasK2"]);

                                    // licencasK holds four encrypted parts joined by " - " in the
                                    // order written by InserirLicencaTeste: issue date, supplier,
                                    // module number, then "days type".
                                    string[] str = Conversor.GetString(DTabler.Rows[i]["licencasK"]).Split(new string[] { " - " }, StringSplitOptions.None);
                                    try
                                    {
                                        // A part that fails to decrypt stops this loop, and it and
                                        // the parts after it stay as they were; with fewer than
                                        // four parts, the index error is swallowed here, and a
                                        // later access to a missing part throws into the outer
                                        // catch, which shows the error and ends the scan.
                                        for (int j = 0; j < 4; j++)
                                        {
                                            str[j] = RentatixCryptography.DecryptN(str[j].Trim(), "LICENSE_KEY_PLACEHOLDER");
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    a.Edition = Edition.COMMERCIAL;

                                    Motor.Empresa.Fornecedor = str[1].Trim();
                                    // Module numbers 1 to 5 map to licence modules; any other
                                    // number leaves a.Modulo at its default.
                                    switch (Conversor.GetNumero(str[2].Trim()))
                                    {
                                        case 1: a.Modulo = LicenseType.MODULE_COMMERCIAL; break;
                                        case 2: a.Modulo = LicenseType.MODULE_HOTEL; break;
                                        case 3: a.Modulo = LicenseType.MODULE_BARBEARIA; break;
                                        case 4: a.Modulo = LicenseType.MODULE_LAUNDRY; break;
                                        case 5: a.Modulo = LicenseType.MODULE_ENERGIA; break;
                                    }

                                    DateTime emitida = Conversor.GetDateTimeFormatoUnido(str[0]);

                                    // str[3] is split on spaces; for "30 trial" the validity is 30
                                    // days and the trial flag is set. The flag is overwritten for
                                    // each matching row, so the last row processed decides it. A
                                    // part with no space throws into the outer catch.
                                    int dayValides = Conversor.GetNumero(str[3].Split(' ')[0]);
                                    if (str[3].Split(' ')[1] == "trial")
                                    {
                                        CacheRentatix.TriallSoft = true;
                                    }
                                    else
                                    {
                                        CacheRentatix.TriallSoft = false;
                                    }

                                    a.DataExpiracao = emitida.AddDays(dayValides);
                                    // The expiry is the issue date plus the valid days, and
                                    // DiasValidos is the whole number of days left before expiry;
                                    // a 30-day licence issued 10 days ago gives about 20.
                                    a.DiasValidos = Conversor.GetNumero((a.DataExpiracao - Motor.getDataActual()).TotalDays);

                                    try
                                    {
                                        CacheRentatix.Suspend = true;
                                        // Looks up this licence key in the remote licenses table
                                        // with status suspended; a match deletes the local row,
                                        // and any remote failure is ignored. The object built from
                                        // that row is still classified below.
                                        DataTable ddd = Motor.MySql_Remoto.Select("select codigo from licenses where status = 'suspended' and chave = '" + (a.Licenca ?? "").Replace("\\", "\\\\").Replace("'", "''") + "';");
                                        if (ddd.Rows.Count > 0)
                                        {
                                            Motor.Conexao.Delete("licencas", "Codigo = " + DTabler.Rows[i]["Codigo"]);
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    if (!a.Erro)
                                    {
                                        // Licences with days left go to Licencas; those with zero
                                        // or fewer days left go to Expiradas.
                                        if (a.DiasValidos > 0)
                                        {
                                            CacheRentatix.Licencas.Add(a);
                                        }
                                        else
                                        {
                                            CacheRentatix.Expiradas.Add(a);
                                        }
                                    }
                                }
                            }
                            // When no matching row yields a licence with days left, the
                            // application runs in trial mode with an empty licence list.
                            if (CacheRentatix.Licencas.Count == 0)
                            {
                                CacheRentatix.Licencas = new List<Licencainfo>();
                                CacheRentatix.TriallSoft = true;
                            }
                        }
                        catch (Exception erro)
                        {
                            System.Windows.Forms.MessageBox.Show(erro.Message);
                        }
                    }
                }
                catch
                {
                }

                BdGerador.GravarConfig();
                // Access records are written, then the security cache is loaded for the current
                // company.
                AcessoRentatix.GravarAcessos();
                Motor.CacheSeguranc.LoadCache(Motor.Empresa.Codigo);
                string SQl = "SELECT Codigo FROM acessos WHERE `CodModulo` is null;";
                DataTable DTable = Motor.Conexao.Select(SQl);

                // Any access row without a module code causes the whole acessos table to be
                // truncated and written again.
                if (DTable.Rows.Count > 0)
                {
                    Motor.Conexao.Update("truncate table `acessos`;");
                    AcessoRentatix.GravarAcessos();
                }
            }
        }

        #endregion CONSTRUTOR

        #region
        /// <summary>
        /// Lists every table with SHOW TABLES and runs CHECK TABLE on each one, reading Msg_text
        /// from the first result row in lower case. Text containing "corrupt", "crashed" or "error"
        /// triggers REPAIR TABLE. A failure on one table is swallowed so the remaining tables are
        /// still checked.
        /// </summary>
        public static void VerificarERepararTabelas()
        {
            // Obter todas as tabelas do banco de dados
            string query = "SHOW TABLES";
            DataTable tables = Motor.Conexao.Select(query);

            foreach (DataRow row in tables.Rows)
            {
                string tabelaNome = row[0].ToString();

                try
                {
                    // Verificar a tabela
                    string checkQuery = $"CHECK TABLE `{tabelaNome}`";
                    DataTable checkResult = Motor.Conexao.Select(checkQuery);

                    string msgText = checkResult.Rows[0]["Msg_text"].ToString().ToLower();

                    // Se a tabela estiver corrompida, reparar
                    if (msgText.Contains("corrupt") || msgText.Contains("crashed") || msgText.Contains("error"))
                    {
                        // Reparar a tabela
                        string repairQuery = $"REPAIR TABLE `{tabelaNome}`";
                        Motor.Conexao.Execute(repairQuery);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds a trial licence row in the same layout the constructor parses: licencasK joins an
        /// encrypted current date (yyyyMMdd), an encrypted "1DEV" supplier, the module part and an
        /// encrypted "30 trial", separated by " - ". licencasK2 gets a fixed key string, licencasK3
        /// the encrypted ComputerInfo.chavepc and licencasK4 the encrypted company NIF. The Insert
        /// result is not checked and all exceptions are swallowed, so callers learn the outcome
        /// only by querying again, as the constructor does.
        /// </summary>
        public static void InserirLicencaTeste()
        {
            try
            {
                string inicio = RentatixCryptography.EncryptN(Motor.getDataActual().ToString("yyyyMMdd"), key3);
                string DevDorlevan = RentatixCryptography.EncryptN("1DEV", key3);
                // The module part comes from passing the text of Motor.Modulo through DecryptN
                // with key3.
                string Modulo = RentatixCryptography.DecryptN(Motor.Modulo.ToString(), key3);
                string dias = RentatixCryptography.EncryptN("30 trial", key3);
                string emitida = inicio + " - " + DevDorlevan + " - " + Modulo + " - " + dias;
                // This fixed key becomes licencasK2, the value the constructor sends to the remote
                // suspension check.
                string Chave = Conversor.GetString("dorlevanrentatixteste");

                List<string> Campos = new List<string>();
                Campos.Add("licencasK");
                Campos.Add("licencasK2");
                Campos.Add("licencasK3");
                Campos.Add("licencasK4");

                List<object> Dados = new List<object>();
                Dados.Add(emitida);
                Dados.Add(Chave);
                Dados.Add(RentatixCryptography.EncryptN(ComputerInfo.chavepc));
                Dados.Add(RentatixCryptography.EncryptN(Motor.Empresa.Nif));

                if (Motor.Conexao.Insert(Constante.Tabela.Licencas, Campos, Dados))
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reverses Encrypt's layout: the Base64 input is decoded, its first 16 bytes are the IV
        /// and the rest is the ciphertext, decrypted with Aes.Create()'s default CBC mode and PKCS7
        /// padding using key. The plaintext is read back as text with StreamReader. Input that
        /// decodes to fewer than 16 bytes makes the cipher array length negative, which throws;
        /// invalid Base64 or a wrong key throws as well.
        /// </summary>
        public static string Decrypt(string fullCipherText)
        {
            byte[] fullCipher = Convert.FromBase64String(fullCipherText);

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;

                // Extract the IV from the first 16 bytes
                byte[] iv = new byte[16];
                byte[] cipherBytes = new byte[fullCipher.Length - 16];
                Buffer.BlockCopy(fullCipher, 0, iv, 0, iv.Length);
                Buffer.BlockCopy(fullCipher, iv.Length, cipherBytes, 0, cipherBytes.Length);

                aesAlg.IV = iv;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream(cipherBytes))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Encrypts the text with key2 and a fresh random IV, then Base64-encodes the IV followed
        /// by the ciphertext, the layout Decrypt expects. The result goes into a new dictionary
        /// keyed by its first four Base64 characters, which come from the first three IV bytes.
        /// Because the dictionary is new each call, the key check always passes and exactly one
        /// entry is returned.
        /// </summary>
        public static Dictionary<string, string> Encrypt(string plainText)
        {
            Dictionary<string, string> lista = new Dictionary<string, string>();

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key2;
                aesAlg.GenerateIV();

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }

                    byte[] iv = aesAlg.IV;
                    // MemoryStream.ToArray still works after the CryptoStream has closed the
                    // stream.
                    byte[] encryptedBytes = msEncrypt.ToArray();
                    byte[] fullCipher = new byte[iv.Length + encryptedBytes.Length];
                    Buffer.BlockCopy(iv, 0, fullCipher, 0, iv.Length);
                    Buffer.BlockCopy(encryptedBytes, 0, fullCipher, iv.Length, encryptedBytes.Length);

                    string result = Convert.ToBase64String(fullCipher);
                    string id = result.Substring(0, 4);
                    if (!lista.ContainsKey(id))
                    {
                        lista[id] = result;
                    }
                    return lista;
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation, then closes through Execucoes.CloseSystem, unlike
            // btnFechar_Click, which calls Application.Current.Shutdown.
            if (System.Windows.Forms.MessageBox.Show("Deseja Realmente Encerrar o Aplicativo?", "Servidor", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                Execucoes.CloseSystem();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between maximized and normal; a minimized window is also restored to
            // maximized here.
            if (WindowState == WindowState.Normal) WindowState = WindowState.Maximized;
            else WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            // Encerrar a aplicação
            if (System.Windows.MessageBox.Show("Deseja Realmente Encerrar?", "Encerrar", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Application.Current.Shutdown();
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Below 1290 pixels of actual width, the first column collapses to zero width;
                // otherwise it takes a star share of the grid.
                if (ActualWidth < 1290)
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
            // A failed last-access check closes the system; the date warning is shown only when
            // the database exists.
            if (!VersaoRentatix.VerificarUltimoAcesso())
            {
                if (Motor.Conexao.BancoDadosExiste())
                    System.Windows.Forms.MessageBox.Show("Verifique a data do sistema", "Entrar no Sistema", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Execucoes.CloseSystem();
            }

            // An empty user log means no successful login has been recorded yet, since
            // btnEntrar_Click inserts a log row after each one; the default admin credentials are
            // then filled in and locked.
            if (Motor.BuscarTabela(LogUsuarioRentatix.Tabela).Rows.Count == 0)
            {
                try
                {
                    txtUsuario.Text = "admin";
                    txtPalavraPasse.Password = "rentatix";
                    txtPalavraPasse.IsEnabled = false;
                    txtUsuario.IsEnabled = false;
                    string tabela = "SELECT* FROM passowordexpis WHERE CodUsuario = " + 1.ToString();
                    DataTable v = Motor.Conexao.Select(tabela);

                    if (v.Rows.Count == 0)
                    {
                        // Creates the password-expiry row for user code 1 with status 5, the
                        // encrypted default password and an expiry date one day before the current
                        // date, only when that user has no such row yet.
                        Motor.Conexao.Insert(Constante.Tabela.Passowordexpi,
                            new List<string> { "CodUsuario", "CodEstado", "Senha", "DataExpiracao" },
                          new List<object>() { 1, 5,
                              RentatixCryptography.EncryptN(txtPalavraPasse.Password), Motor.GetDataMysql(Motor.getDataActual().AddDays(-1)) });
                    }
                }
                catch
                {
                }
            }

            Informacoes_Modulo();
        }

        /// <summary>
        /// Sets the module title and description when Motor.Modulo matches the commercial, hotel or
        /// barber module codes looked up by description; any other module leaves both texts
        /// unchanged, and lookup errors are swallowed.
        /// </summary>
        private void Informacoes_Modulo()
        {
            try
            {
                if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL))
                {
                    this.txtModulo.Text = "MODULO FATURAÇÃO";
                    this.txtDescModulo.Text = "O módulo de faturação permite criar e gerir faturas de forma prática e eficiente. Ele foi desenvolvido para simplificar o controle financeiro e garantir conformidade fiscal, oferecendo uma solução confiável e moderna para o seu negócio.";
                }
                else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.HOTELARIA))
                {
                    this.txtModulo.Text = "MODULO HOTELARIA";
                    this.txtDescModulo.Text = "";
                }
                else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.BARBEARIA))
                {
                    this.txtModulo.Text = "MODULO BARBEARIA";
                    this.txtDescModulo.Text = "";
                }
            }
            catch
            {
            }
        }

        #endregion

        #region EVENTOS

        /// <summary>
        /// Checks that both fields are filled, runs the login, then goes through the admin,
        /// security-question and expired-password dialogs in turn. Cancelling any of them shows
        /// this window again and stops. After a successful login it records the last access and a
        /// log entry, requires the last cached licence to have days left, and opens the POS window
        /// or the main window modally, clearing the fields when that window closes. Exceptions
        /// anywhere are swallowed.
        /// </summary>
        private void btnEntrar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string msg = string.Empty;
                if (txtUsuario.Text == "")
                {
                    msg = "Deve inserir a usúario";
                    txtUsuario.Focus();
                }
                else if (string.IsNullOrEmpty(txtPalavraPasse.Password))
                {
                    msg = "Deve inserir a palavra-passe";
                    txtPalavraPasse.Focus();
                }

                if (!string.IsNullOrEmpty(msg))
                {
                    System.Windows.Forms.MessageBox.Show(msg);
                    return;
                }

                if (UsuariosRentatix.login(txtUsuario.Text, txtPalavraPasse.Password))
                {
                    // Only an account profile status of 1 may proceed.
                    if (Motor.UtilizadorPerfilCodEstado != 1)
                    {
                        System.Windows.Forms.MessageBox.Show("Conta Desativada");
                        return;
                    }
                    if (Motor.ContribuinteAdmin)//Inserção do Administrador
                    {
                        this.Hide();
                        frmContribuinte Contribuinte = new frmContribuinte();//Inserção do Administrador
                        if (Contribuinte.ShowDialog() != true)
                        {
                            this.Show();
                            return;
                        }
                        this.Show();
                    }

                    if (Motor.PerguntasSegunca)
                    {
                        Hide();
                        frmPergunta frmPerguntaSegunca = new frmPergunta();
                        if (frmPerguntaSegunca.ShowDialog() != true)
                        {
                            this.Show();
                            return;
                        }
                        this.Show();
                    }

                    if (Motor.PalavraPasseExpirada)
                    {
                        Hide();
                        frmSenhaexpirada frmSenhaExpirada = new frmSenhaexpirada
                        {
                            Owner = this
                        };
                        if (frmSenhaExpirada.ShowDialog() == false)
                        {
                            this.Show();
                            return;
                        }
                        this.Show();
                    }
                    // Re-enables the fields that Window_Loaded locks on first run.
                    txtUsuario.IsEnabled = txtPalavraPasse.IsEnabled = true;

                    if (!VersaoRentatix.VerificarUltimoAcesso())
                    {
                        System.Windows.Forms.MessageBox.Show("Data Inválida");
                        return;
                    }

                    VersaoRentatix v = new VersaoRentatix(1).Get();
                    // The encrypted current date becomes the last access that later
                    // VerificarUltimoAcesso calls compare against.
                    v.UltimoAcesso = RentatixCryptography.EncryptN(Motor.getDataActual().ToString());
                    v.Actulizar();

                    LogUsuarioRentatix log = new LogUsuarioRentatix();
                    log.Senha = RentatixCryptography.EncryptN(Motor.UtilizadorSenha);
                    // The log row is dated 30 days ahead; its insertion also keeps Window_Loaded
                    // from prefilling the default credentials again.
                    log.Data = Motor.getDataActual().AddDays(30);
                    log.Inserir();

                    if (CacheRentatix.Licencas.Count <= 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Aplicativo não licenciado", "Licença");
                        CacheRentatix.TriallSoft = true;
                        return;
                    }

                    // The last entry is the one read last, which is the highest codigo because of
                    // the ORDER BY in the constructor's query.
                    if (CacheRentatix.Licencas[CacheRentatix.Licencas.Count - 1].DiasValidos <= 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Aplicativo não licenciado", "Licença");
                        CacheRentatix.TriallSoft = true;
                        return;
                    }

                    Motor.Carrega.Alterou = true;
                    IsAuthenticated = true;
                }
                else
                {
                    msg = "O usuário ou a palavra-passe está errada";
                }

                // Every earlier failure path returns, so msg is non-empty here only after a wrong
                // user or password.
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
                    // POS-only users get the POS window for the document type from the POS cache,
                    // registered as MainWindow.Instance; everyone else gets MainWindow when
                    // Motor.Modulo matches one of the five module codes.
                    if (Conversor.GetStringToBool(Motor.Utilizador.SomentePOS))
                    {
                        Hide();
                        Motor.CachePostodevend.LoadCache(Motor.Modulo, Motor.Empresa.Codigo);
                        POSWindows frmMain1 = new POSWindows(new TipoDocumentoRentatix(CachePostodevenda.Documento).Get())
                        {
                            Owner = this
                        };
                        MainWindow.Instance = frmMain1;
                        frmMain1.ShowDialog();
                    }
                    else
                    {
                        if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL))
                        {
                            Hide();
                            MainWindow frmMain = new MainWindow { Owner = this };
                            frmMain.ShowDialog();
                        }
                        else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.BARBEARIA))
                        {
                            Hide();
                            MainWindow frmMain = new MainWindow { Owner = this };
                            frmMain.ShowDialog();
                        }
                        else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.HOTELARIA))
                        {
                            Hide();
                            MainWindow frmMain = new MainWindow { Owner = this };
                            frmMain.ShowDialog();
                        }
                        else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.LAVANDARIA))
                        {
                            Hide();
                            MainWindow frmMain = new MainWindow { Owner = this };
                            frmMain.ShowDialog();
                        }
                        else if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.ENERGIA))
                        {
                            Hide();
                            MainWindow frmMain = new MainWindow { Owner = this };
                            frmMain.ShowDialog();
                        }
                    }
                    // Runs after the modal window closes; when no module matches, no window opens
                    // and the fields are simply cleared.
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
                // Clears both fields and puts the cursor back in the user field for the next
                // login.
                this.txtUsuario.Text = "";
                this.txtPalavraPasse.Password = "";
                this.txtUsuario.Focus();
            }
            catch
            {
            }
        }

        private void btnDefinicoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmDefinicoesLogin definicoes = new frmDefinicoesLogin();
                this.Hide();
                definicoes.Owner = this;
                definicoes.ShowDialog();
                // Refreshes the module caption after the settings dialog closes.
                Informacoes_Modulo();
            }
            catch
            {
            }
        }

        private void lblRecuperarSenha_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                frmRecuperacao recuperacao = new frmRecuperacao();
                this.Hide();
                recuperacao.Owner = this;
                recuperacao.ShowDialog();
                // The login window is hidden while the recovery dialog is open and shown again
                // once it closes.
                this.Show();
            }
            catch
            {
            }
        }

        #endregion EVENTOS
    }
}
