/*
 * Checks that BackupAutomatico overwrites the chosen file, leaves the copies already in the backup
 * folder, fails for an unwritable path, and that RestaurarBackup rebuilds the same rows in a
 * second database. The backup runs in a separate AppDomain with an Xvfb display; the file and
 * database names go over with SetData and the result comes back with GetData. Database settings
 * are static, so each switch of BancoDadosNome is followed by ConfigurarStringConexao.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Comunicacao;
using ObteTo.Business;
using ObteTo.Database;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which these need because they share the
    /// static Definicoes and Motor.Conexao.
    /// </summary>
    [Collection("BaseDados")]
    public class BackupTests
    {
        [Fact]
        public void CopiaDeSeguranca_RestauraAsLinhasNumaBaseNova()
        {
            BaseDados.Nova(true);
            new EntidadeRentatix { Nome = "Conceição João", Contribuinte = "004512345LA041", status = 1 }.Inserir();
            string origem = Definicoes.BancoDadosNome;
            string ficheiro = Path.Combine(Path.GetTempPath(), origem + ".dylbackup");
            // O ficheiro escolhido já existe (o diálogo pediu para o substituir).
            File.WriteAllText(ficheiro, "COPIA ANTIGA");
            // Na pasta das cópias, duas cópias diferentes de tamanho quase igual (2 000 e 2 001
            // bytes): nenhuma é duplicado da outra.
            Directory.CreateDirectory(Rentatix.DataBase.Backup.Backup.caminho);
            string[] copias = { Path.Combine(Rentatix.DataBase.Backup.Backup.caminho, "COPIA_A.dylbackup"), Path.Combine(Rentatix.DataBase.Backup.Backup.caminho, "COPIA_B.dylbackup") };
            File.WriteAllText(copias[0], new string('a', 2000));
            File.WriteAllText(copias[1], new string('b', 2001));

            Assert.True(ComEcra(ficheiro));
            Assert.Contains("Conceição João", File.ReadAllText(ficheiro));
            Assert.DoesNotContain("COPIA ANTIGA", File.ReadAllText(ficheiro));
            // Both copies must still exist after the backup.
            Assert.All(copias, c => Assert.True(File.Exists(c)));
            Array.ForEach(copias, File.Delete);
            // Uma cópia que não se consegue escrever (pasta inexistente) não é dada como feita.
            Assert.False(ComEcra(Path.Combine(Path.GetTempPath(), origem + "_nao_existe", "copia.dylbackup")));

            // Restores into a second database, the original name plus "_r"; without rebuilding the
            // connection string, queries would still reach the original.
            Definicoes.BancoDadosNome = origem + "_r";
            Motor.Conexao.ConfigurarStringConexao();
            Assert.True(Rentatix.DataBase.Backup.Backup.RestaurarBackup(ficheiro, "").GetAwaiter().GetResult());

            string consulta = "select Codigo, Nome, Contribuinte from entidades order by Codigo";
            DataTable restaurada = Motor.Conexao.Select(consulta);
            Assert.Contains(restaurada.Rows.Cast<DataRow>(), r => r["Nome"].ToString() == "Conceição João");
            Definicoes.BancoDadosNome = origem;
            Motor.Conexao.ConfigurarStringConexao();
            DataTable original = Motor.Conexao.Select(consulta);
            // Equal counts, then equal values row by row in Codigo order, so the codes survive the
            // restore too.
            Assert.Equal(original.Rows.Count, restaurada.Rows.Count);
            for (int i = 0; i < original.Rows.Count; i++)
                Assert.Equal(original.Rows[i].ItemArray, restaurada.Rows[i].ItemArray);
        }

        /// <summary>
        /// BackupAutomatico cria um SaveFileDialog, que no Mono precisa de um servidor X: corre num
        /// AppDomain próprio com um Xvfb, para que o resto dos testes continue sem ecrã.
        /// </summary>
        private static bool ComEcra(string ficheiro)
        {
            Process xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":91 -nolisten tcp") { UseShellExecute = false });
            AppDomain dominio = AppDomain.CreateDomain("backup", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // Gives Xvfb time to start before the dialog connects to :91.
                System.Threading.Thread.Sleep(1000);
                // Environment variables are process-wide, so the other domain sees this DISPLAY.
                Environment.SetEnvironmentVariable("DISPLAY", ":91");
                dominio.SetData("ficheiro", ficheiro);
                dominio.SetData("banco", Definicoes.BancoDadosNome);
                dominio.DoCallBack(FazerBackup);
                return (bool)dominio.GetData("resultado");
            }
            finally
            {
                Environment.SetEnvironmentVariable("DISPLAY", null);
                AppDomain.Unload(dominio);
                xvfb.Kill();
            }
        }

        /// <summary>
        /// Runs inside the other domain, whose static fields are its own, so it configures the
        /// database from the passed name before storing BackupAutomatico's bool result.
        /// </summary>
        private static void FazerBackup()
        {
            AppDomain d = AppDomain.CurrentDomain;
            BaseDados.Configurar((string)d.GetData("banco"));
            d.SetData("resultado", Rentatix.DataBase.Backup.Backup.BackupAutomatico((string)d.GetData("ficheiro")).GetAwaiter().GetResult());
        }
    }
}
