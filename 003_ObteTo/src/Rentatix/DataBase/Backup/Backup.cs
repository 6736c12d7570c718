/*
 * Makes and restores MySQL dumps with MySqlBackup. A backup exports the database to a temporary
 * file under directory2. It copies that text into a dated .dylbackup in caminho, or into a path
 * the caller gives, and then prunes the folder: first files with the same content, then files
 * older than totalday days. A restore copies the chosen file into directory2, decompresses it in
 * RestaurarBackup2, and imports it. CheckErro tests a decrypted header against a version tag and
 * the machine key and reports the cause in tipoerro. Progress and error state are public static
 * fields, so operations running at once overwrite each other's values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObteTo.Database;
using ObteTo.Utilidades.Cryptography;
using ObteTo.Utilidades.PCINFO;
using MySql.Data.MySqlClient;

namespace Rentatix.DataBase.Backup
{
    public static class Backup
    {
        #region Variaveis

        /// <summary>
        /// Age in calendar days at or above which RedFileDelete removes a .dylbackup;
        /// SetDadosDeleteBackup changes it.
        /// </summary>
        private static int totalday = 2;

        private static bool Remove = true;

        /// <summary>
        /// Error code read after a check or restore: 0 none, 1 read or decrypt failure in
        /// CheckErro, 2 version tag mismatch, 3 machine key mismatch, 4 import failure in
        /// RestaurarBackup2.
        /// </summary>
        public static int tipoerro = 0;
        public static string statusRestaura = "";
        public static string statusRestauraKB = "";

        public static string statusSaveTable = "";
        public static string statusSaveRow = "";

        /// <summary>
        /// statusSaveMax and statusSavecAtual hold table counts from export events. The three
        /// statusRestaurapc fields hold a percentage and byte counts from import events.
        /// </summary>
        public static int statusRestaurapc = 0, statusRestaurapcMax = 0, statusRestaurapcAtual = 0, statusSaveMax = 0, statusSavecAtual = 0;

        /// <summary>
        /// Holds the whole dump text in memory between reading one file and writing the next.
        /// RestaurarBackup, RestaurarBackup2 and CheckErro append to it, so it must be null first.
        /// </summary>
        private static string scriptDb = null;

        private static string Dbvs = "VS1";
        /// <summary>
        /// Depends on Dbvs being declared above it, because static fields initialise in textual
        /// order. The header CheckErro expects is the tag, '#', the machine key, then two newlines.
        /// </summary>
        private static string dbVs = Dbvs + "#" + ComputerInfo.chavepc + "\n\n";

        private static string directory2 = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Windows\rescache\_merged\1434576487455584";
        public static string caminho = Application.StartupPath + @"\BackupRentatix";

        private static string chave = "YOUR_KEY_HERE";


        #endregion

        #region Metodos

        /// <summary>
        /// Called at the start of each restore and of CheckErro. Without it, scriptDb would still
        /// hold an earlier file, and that text would be prepended to the next file read.
        /// </summary>
        private static void reiniciarDados()
        {
            scriptDb = null;
            tipoerro = 0;
            statusRestaura = "";
            statusRestauraKB = "";
            statusSaveTable = "";
            statusSaveRow = "";
            statusRestaurapc = 0;
            statusRestaurapcMax = 0;
            statusRestaurapcAtual = 0;
            statusSaveMax = 0;
            statusSavecAtual = 0;
        }

        public static void SetDadosDeleteBackup(bool delete, int daycreate)

        {

            // With daycreate 0, every ".dylbackup" file is old enough to delete on the next
            // backup. Nothing is deleted while delete is false.
            totalday = daycreate;
            Remove = delete;
        }

        /// <summary>
        /// Both folders are made on demand before an export. Directory.CreateDirectory also creates
        /// any missing parent folders of directory2.
        /// </summary>
        private static void CriarDirector()
        {
            if (!Directory.Exists(caminho))
            {
                Directory.CreateDirectory(caminho);
            }
            if (!Directory.Exists(directory2))
            {
                Directory.CreateDirectory(directory2);
            }
        }

        /// <summary>
        /// Returns the whole file as UTF-8 text. A missing file gives an empty string; a read
        /// exception gives null, which callers append or write without checking.
        /// </summary>
        private static string txtLerTodoArquivo(string Nome)
        {
            string dados = "";


            try
            {
                if (File.Exists(Nome))
                {
                    byte[] Dado = File.ReadAllBytes(Nome);
                    dados = System.Text.Encoding.UTF8.GetString(Dado);
                    return dados;
                }
                else
                {
                    return dados;
                }
            }
            catch (Exception)
            {


            }

            return null;
        }

        private static double convertbytesToMbytes(long bytes)
        {
            return bytes * 0.000125;
        }

        private static void WriteFile(string dados, string filenome, bool substituir = false)
        {
            // An existing file is replaced only when the user chose it (substituir). Two backups
            // to the same dated name within one minute keep only the first.
            if (substituir || !File.Exists(filenome))
            {
                StreamWriter swfile = new StreamWriter(filenome, false, new System.Text.UTF8Encoding(false));
                swfile.Write(dados);
                swfile.Dispose();
            }
        }

        /// <summary>
        /// Hashes every file in caminho with SHA-256 and keeps the first file seen for each hash in
        /// dicFiles. A file that cannot be opened throws out of the loop and stops the pruning.
        /// </summary>
        private static void RedFile()
        {
            Dictionary<string, FileInfo> dicFiles = new Dictionary<string, FileInfo>();
            // Duplicates are keyed by content: only files with the same bytes count as copies.
            // Every file in the folder is compared, whatever its extension.
            string[] Files = Directory.GetFiles(caminho);
            foreach (var s in Files)
            {
                FileInfo f = new FileInfo(s);
                string conteudo;
                using (var sha = System.Security.Cryptography.SHA256.Create())
                using (var fs = f.OpenRead())
                    conteudo = Convert.ToBase64String(sha.ComputeHash(fs));
                if (dicFiles.Count == 0)
                {
                    dicFiles.Add(conteudo, f);
                }
                else
                {
                    if (dicFiles.ContainsKey(conteudo))
                    {
                        FileInfo f2 = dicFiles[conteudo];
                        // Of two copies, only the one with the later creation time survives. On
                        // equal times the file met later in the listing is deleted.
                        if (f.CreationTime > f2.CreationTime)
                        {
                            f2.Delete();
                            dicFiles.Remove(key: conteudo);
                            dicFiles.Add(conteudo, f);
                        }
                        else
                        {
                            f.Delete();

                        }

                    }
                    else
                    {
                        dicFiles.Add(conteudo, f);

                    }
                }
            }
        }

        private static void RedFileDelete()
        {
            Dictionary<string, FileInfo> dicFiles = new Dictionary<string, FileInfo>();
            string[] Files = Directory.GetFiles(caminho);
            foreach (var s in Files)
            {
                FileInfo f = new FileInfo(s);

                // Compares dates only, so a file last written late yesterday counts as 1 day old.
                // With totalday 2, a file written two calendar days ago is removed.
                TimeSpan totaldias = DateTime.Now.Date - f.LastWriteTime.Date;

                // Only ".dylbackup" files, the ones BackupAutomatico writes, are aged out. Other
                // files in the folder are never removed here.
                if (f.Extension == ".dylbackup")
                {
                    if (totaldias.Days >= totalday)
                    {
                        if (Remove)
                        {
                            try
                            {
                                // A failed delete, such as a locked file, is ignored so the
                                // remaining files are still checked.
                                f.Delete();
                            }
                            catch
                            {

                            }

                        }

                    }

                }
            }
        }

        /// <summary>
        /// Picks a unit by the power-of-two threshold. It pre-shifts so that the final divide by
        /// 1024 gives at most two decimals. 1536 takes the KB branch: 1536/1024 gives "1.5KB".
        /// 3,145,728 takes the MB branch: shifted by 10 it is 3072, then /1024 gives "3MB". Below
        /// 1024 the count is printed followed by " bytes".
        /// </summary>
        private static String FormataExibicaoTamanhoArquivo(long i)
        {
            int DecimalPlaces = 2;
            var abs = i < 0 ? -i : i;
            string suffix;
            double readable;
            if (abs >= 0x1000000000000000) // Exabyte
            {
                suffix = "EB";
                readable = (i >> 50);
            }
            else if (abs >= 0x4000000000000) // Petabyte
            {
                suffix = "PB";
                readable = (i >> 40);
            }
            else if (abs >= 0x10000000000) // Terabyte
            {
                suffix = "TB";
                readable = (i >> 30);
            }
            else if (abs >= 0x40000000) // Gigabyte
            {
                suffix = "GB";
                readable = (i >> 20);
            }
            else if (abs >= 0x100000) // Megabyte
            {
                suffix = "MB";
                readable = (i >> 10);
            }
            else if (abs >= 0x400) // Kilobyte
            {
                suffix = "KB";
                readable = i;
            }
            else
            {
                return i.ToString("0 bytes"); // Byte
            }
            readable = (readable / 1024);

            return readable.ToString("0." + new string('#', DecimalPlaces)) + suffix;
        }

        /// <summary>
        /// Zero-pads day, month, hour and minute to two digits. Day 5, month 3, hour 9, minute 7
        /// yields "BACKUP_Rentatix_05_03_&lt;year&gt;_09h07.dylbackup", so names within a year sort
        /// by date.
        /// </summary>
        public static string Getbackupnome()
        {
            string nome = string.Format("BACKUP_Rentatix_{0}_{1}_{2}_{3}h{4}.dylbackup",
                              DateTime.Now.Day.ToString().Length == 1 ? "0" + DateTime.Now.Day.ToString() : DateTime.Now.Day.ToString(),
                              DateTime.Now.Month.ToString().Length == 1 ? "0" + DateTime.Now.Month.ToString() : DateTime.Now.Month.ToString(),
                              DateTime.Now.Year,
                              DateTime.Now.Hour.ToString().Length == 1 ? "0" + DateTime.Now.Hour.ToString() : DateTime.Now.Hour.ToString(),
                              DateTime.Now.Minute.ToString().Length == 1 ? "0" + DateTime.Now.Minute.ToString() : DateTime.Now.Minute.ToString());

            return nome;
        }
        /// <summary>
        /// With caminhoat null the dump goes to a dated name under caminho and never replaces an
        /// existing file. With caminhoat given, that file is overwritten.
        /// </summary>
        public static async Task<bool> BackupAutomatico(string caminhoat = null)
        {
            bool check = false;
            // Exceptions that escape Task.Run, such as a failed con.Open or a file RedFile cannot
            // open, land in the outer catch. Because check is captured by the lambda, a pruning
            // failure after a successful write still returns true.
            try
            {
                await Task.Run(() =>
                {



                    CriarDirector();
                    // The dialog is never shown. Only its FileName is set, and it serves as the
                    // temporary export path.
                    SaveFileDialog sv = new SaveFileDialog();

                    sv.DefaultExt = ".dylbackup";
                    sv.RestoreDirectory = true;
                    sv.Filter = "RESTSOFT Ficheiros|*.dylbackup";
                    sv.Title = "Guadar como";

                    sv.InitialDirectory = caminho;

                    string namefile = caminho + "//" + Getbackupnome();

                    // The temporary name is not zero-padded, so it differs from namefile. For day
                    // 5 the temporary name has "_5_" and the final name "_05_".
                    sv.FileName = directory2 + string.Format(@"\BACKUP_RENTATIX_{0}_{1}_{2}_{3}h{4}.dylbackup", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute);



                    MySQL dados = new MySQL();
                    dados.ConfigurarStringConexao();
                    using (MySqlCommand cmm = new MySqlCommand())
                    {

                        MySqlConnection con = new MySqlConnection(dados.StrConecao);

                        using (MySqlBackup mb = new MySqlBackup(cmm))
                        {
                            cmm.Connection = con;

                            if (con.State == ConnectionState.Closed)
                            {
                                con.Open();
                            }

                            try
                            {




                                // Each progress event overwrites statusSaveMax, statusSavecAtual,
                                // statusSaveTable and statusSaveRow.
                                mb.ExportProgressChanged += ExportProgressChanged;


                                mb.ExportToFile(sv.FileName);

                                con.Close();
                                // The export is read back as text and the temporary file deleted
                                // before the final write. A failure here lands in the inner catch,
                                // which deletes the temporary file again.
                                scriptDb = txtLerTodoArquivo(sv.FileName);
                                File.Delete(sv.FileName);
                                WriteFile(scriptDb, caminhoat != null ? caminhoat : namefile, caminhoat != null);
                                check = true;


                            }
                            catch
                            {

                                check = false;

                                File.Delete(sv.FileName);



                            }
                        }

                    }
                    // Pruning runs whether or not the export succeeded, but only if nothing
                    // escaped the using blocks. Duplicates are removed before aging, so an old
                    // copy that matches a newer file goes first.
                    RedFile();
                    RedFileDelete();


                });

            }
            catch
            {
                // check is true only once the backup file was written.
                return check;

            }
            return check;

        }

        /// <summary>
        /// The file is copied to a temporary file, the database is created, and the copy is
        /// imported in one transaction. An exception before the inner try, for instance from
        /// CREATE_DATABASE, is not caught here and surfaces from the await.
        /// </summary>
        public static async Task<bool> RestaurarBackup(string file, string key)

        {

            bool check = false;
            reiniciarDados();


            await Task.Run(() =>
           {






               // The temporary name holds only the minute. WriteFile will not replace an existing
               // file, so two restores in the same minute would import the first file's content.
               string directory = directory2 + string.Format(@"\BACKUP_Rentatix_{0}_{1}_{2}_{3}h{4}.dylbackup", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute);

               string filenameback = file;



               scriptDb = scriptDb + txtLerTodoArquivo(filenameback);
               WriteFile(scriptDb, directory);


               MySQL dados = new MySQL();
               dados.ConfigurarStringConexao();
               dados.CREATE_DATABASE(Definicoes.BancoDadosNome);

               using (MySqlCommand cmm = new MySqlCommand())
               {

                   MySqlConnection con = new MySqlConnection(dados.StrConecao);

                   using (MySqlBackup mb = new MySqlBackup(cmm))
                   {
                       try
                       {
                           try
                           {
                               // The packet size is raised so large INSERT statements fit. A
                               // failure, such as missing privileges, is ignored and the import
                               // goes ahead.
                               dados.Select("SET GLOBAL max_allowed_packet=1024*1024*1024;");
                           }
                           catch
                           {

                           }
                           cmm.Connection = con;
                           con.Open();

                           MySqlTransaction trans = con.BeginTransaction();

                           mb.ImportProgressChanged += ImportProgressChanged;

                           // Commit is reached only if the whole import succeeded. Otherwise the
                           // catch deletes the temporary file and returns false without
                           // committing.
                           mb.ImportFromFile(directory);
                           trans.Commit();

                           con.Close();
                           File.Delete(directory);

                           check = true;

                       }
                       catch (Exception)
                       {
                           File.Delete(directory);
                           check = false;
                       }


                   }
               }



           });






            return check;


        }

        /// <summary>
        /// Runs on the calling thread. It decompresses the file and then imports it with
        /// MySqlBackup encryption turned on, using key as the password. It does not create the
        /// database first.
        /// </summary>
        public static bool RestaurarBackup2(string file, string key)

        {
            bool check = false;
            reiniciarDados();

            string directory = directory2 + string.Format(@"\BACKUP_Rentatix_{0}_{1}_{2}_{3}h{4}.onebackup", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute);

            string filenameback = file;




            scriptDb = scriptDb + txtLerTodoArquivo(filenameback);
            // Decompression and the temporary write happen outside the try. An exception there
            // propagates to the caller and leaves tipoerro at 0.
            scriptDb = RentatixCompressor.Decompress(scriptDb);
            WriteFile(scriptDb, directory);


            MySQL dados = new MySQL();
            dados.ConfigurarStringConexao();


            using (MySqlCommand cmm = new MySqlCommand())
            {

                MySqlConnection con = new MySqlConnection(dados.StrConecao);

                using (MySqlBackup mb = new MySqlBackup(cmm))
                {






                    try
                    {



                        cmm.Connection = con;
                        con.Open();


                        // Both EnableEncryption and EncryptionPassword are set on ImportInfo
                        // before ImportFromFile is called.
                        mb.ImportInfo.EnableEncryption = true;
                        mb.ImportProgressChanged += ImportProgressChanged;

                        mb.ImportInfo.EncryptionPassword = key;

                        mb.ImportFromFile(directory);
                        con.Close();
                        File.Delete(directory);
                        check = true;


                    }
                    catch (Exception)
                    {
                        cmm.Connection.Dispose();
                        File.Delete(directory);
                        // Any import failure, including a wrong password, is reported as code 4.
                        tipoerro = 4;
                        check = false;
                    }

                }
            }
            return check;

        }

        /// <summary>
        /// Returns true only when no branch set tipoerro, meaning the decrypted text begins with
        /// the expected tag and this machine's key.
        /// </summary>
        public static bool CheckErro(string file)
        {
            bool check = false;
            reiniciarDados();
            string filenameback = file;
            try
            {
                scriptDb = scriptDb + txtLerTodoArquivo(filenameback);
                // If decryption fails or gives text shorter than dbVs, DecryptN or Substring
                // throws, and the catch sets code 1.
                scriptDb = RentatixCryptography.DecryptN(scriptDb);
                // For example, with machine key "ABC", dbVs is "VS1#ABC\n\n" (9 characters). The
                // 9-character prefix splits into "VS1" and "ABC\n\n", and Trim turns the second
                // part into "ABC" for the key comparison.
                string vs = scriptDb.Substring(0, dbVs.Length);

                string[] dados = vs.Split('#');



                if (dados[0] != Dbvs)
                {
                    tipoerro = 2;
                    check = false;
                }
                else if (dados[1].Trim() != ComputerInfo.chavepc)
                {
                    tipoerro = 3;
                    check = false;
                }

            }
            catch
            {
                tipoerro = 1;
                check = false;


            }
            // Success is derived from tipoerro rather than set directly, so any branch that
            // records an error makes the result false.
            if (tipoerro == 0)
            {
                check = true;
            }
            return check;

        }
        #endregion

        #region Eventos

        private static void ExportProgressChanged(object sender, ExportProgressArgs e)
        {

            // Counts come from MySqlBackup. With CurrentTableIndex 3 and TotalTables 10,
            // statusSaveTable reads "Salvando 3 tabela de 10 tabelas".
            statusSaveMax = System.Convert.ToInt32(e.TotalTables);
            statusSavecAtual = System.Convert.ToInt32(e.CurrentTableIndex);

            statusSaveTable = "Salvando " + e.CurrentTableIndex.ToString() + " tabela de " + e.TotalTables.ToString() + " tabelas";

            statusSaveRow = "Salvando " + e.CurrentRowIndexInCurrentTable.ToString() + " linha de " + e.TotalRowsInCurrentTable.ToString() + " linhas";

        }

        private static void ImportProgressChanged(object sender, ImportProgressArgs e)
        {

            // If a byte count exceeds Int32.MaxValue, Convert.ToInt32 throws an OverflowException
            // inside the event handler.
            statusRestaurapcMax = System.Convert.ToInt32(e.TotalBytes);
            statusRestaurapcAtual = System.Convert.ToInt32(e.CurrentBytes);
            string tb, tl;
            tb = convertbytesToMbytes(e.CurrentBytes).ToString();
            tl = convertbytesToMbytes(e.TotalBytes).ToString();

            statusRestaura = "Restaurando " + tb + " MB de " + tl + " MB";


            // Prints the raw CurrentBytes and TotalBytes values as given by the event, with no
            // unit conversion.
            statusRestauraKB = "Restaurando " + e.CurrentBytes.ToString() + " KB de " + e.TotalBytes.ToString() + " KB";

            // PercentageCompleted is copied as an integer for a progress bar range of 0 to 100.
            statusRestaurapc = System.Convert.ToInt32(e.PercentageCompleted);

        }

        #endregion
    }
}
