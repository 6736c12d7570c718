using MySql.Data.MySqlClient;

namespace ObteTo.Database
{
    /// <summary>
    /// Process-wide mutable settings shared by every caller. Changing a value affects all later
    /// reads.
    /// </summary>
    public class Definicoes
    {
        public static string SenhaBanco = "<LOCAL_DB_PASSWORD>";
        /// <summary>
        /// The local and remote servers use separate port values, 5432 and 3306.
        /// </summary>
        public static string PortaBanco = "5432";
        public static string UsuarioBD = "postgres";
        public static string ServidorBD = "localhost";
        public static string BancoDadosNome = "rentatix";

        /// <summary>
        /// The remote licence server is not rebuilt: these point at this machine, which holds no
        /// licence server (no remote_user, no remote_db), so licence activation and recovery are
        /// refused.
        /// </summary>
        public static string SenhaBancoRemoto = "<REMOTE_DB_PASSWORD>";
        public static string PortaBancoRemoto = "3306";
        public static string UsuarioBDRemoto = "remote_user";
        public static string ServidorBDRemoto = "127.0.0.1";
        public static string BancoDadosNomeRemoto = "remote_db";

        public static string BdLogs = "bdlogs.txt";
        public static int MaxSenhaTamanho = 4;
        /// <summary>
        /// Read when naming foreign keys.
        /// </summary>
        public static int BdIndexCount = 0;
    }
}
