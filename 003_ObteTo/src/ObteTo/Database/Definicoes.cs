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

        public static string SenhaBancoRemoto = "<REMOTE_DB_PASSWORD>";
        public static string PortaBancoRemoto = "3306";
        public static string UsuarioBDRemoto = "remote_user";
        public static string ServidorBDRemoto = "db.example";
        public static string BancoDadosNomeRemoto = "remote_db";

        public static string BdLogs = "bdlogs.txt";
        public static int MaxSenhaTamanho = 4;
        /// <summary>
        /// Read when naming foreign keys.
        /// </summary>
        public static int BdIndexCount = 0;
    }
}
