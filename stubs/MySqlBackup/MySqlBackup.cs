// Stand-in for MySqlBackup.NET (the MySql.Data flavour, assembly MySqlBackup), which no registry
// serves here. It keeps the members Rentatix's Backup.cs uses and hands the real export and import
// on to the served MySqlBackup.NET.MySqlConnector package, over a MySqlConnector connection opened
// from the connection string of the given MySql.Data command's connection. That string must still
// hold the password: after Open, MySql.Data keeps it only with PersistSecurityInfo=true.
using System;
using Connector = global::MySqlConnector;

namespace MySql.Data.MySqlClient
{
    public class MySqlBackup : IDisposable
    {
        private readonly MySqlCommand command;

        public MySqlBackup(MySqlCommand cmd)
        {
            command = cmd ?? throw new ArgumentNullException(nameof(cmd));
        }

        /// <summary>Plain settings: the served package has no encryption, so they are kept but not applied.</summary>
        public ImportInformations ImportInfo { get; } = new ImportInformations();

        public event EventHandler<ExportProgressArgs> ExportProgressChanged;
        public event EventHandler<ImportProgressArgs> ImportProgressChanged;

        public void ExportToFile(string filePath)
        {
            Run(mb =>
            {
                mb.ExportProgressChanged += (s, e) => ExportProgressChanged?.Invoke(this, new ExportProgressArgs(
                    e.TotalTables, e.CurrentTableIndex, e.TotalRowsInCurrentTable, e.CurrentRowIndexInCurrentTable));
                mb.ExportToFile(filePath);
            });
        }

        public void ImportFromFile(string filePath)
        {
            Run(mb =>
            {
                mb.ImportProgressChanged += (s, e) => ImportProgressChanged?.Invoke(this, new ImportProgressArgs(
                    e.CurrentBytes, e.TotalBytes, (int)e.PercentageCompleted));
                mb.ImportFromFile(filePath);
            });
        }

        public void Dispose()
        {
        }

        private void Run(Action<Connector.MySqlBackup> work)
        {
            using (var conn = new Connector.MySqlConnection(ConnectorConnectionString()))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                using (var mb = new Connector.MySqlBackup(cmd))
                {
                    work(mb);
                }
            }
        }

        private string ConnectorConnectionString()
        {
            MySqlConnection source = command.Connection
                ?? throw new InvalidOperationException("MySqlBackup: the command has no Connection.");
            var b = new MySqlConnectionStringBuilder(source.ConnectionString);
            if (string.IsNullOrEmpty(b.Password) && !b.PersistSecurityInfo && source.State != System.Data.ConnectionState.Closed)
                throw new InvalidOperationException(
                    "MySqlBackup: the open connection's string has lost its password; open it with PersistSecurityInfo=true.");
            var c = new Connector.MySqlConnectionStringBuilder
            {
                Server = b.Server,
                Port = b.Port,
                UserID = b.UserID,
                Password = b.Password,
                // A database chosen after Open (ChangeDatabase) wins over the one in the string.
                Database = source.State == System.Data.ConnectionState.Open && !string.IsNullOrEmpty(source.Database) ? source.Database : b.Database,
                SslMode = (Connector.MySqlSslMode)(int)b.SslMode,
                AllowPublicKeyRetrieval = b.AllowPublicKeyRetrieval,
                ConvertZeroDateTime = b.ConvertZeroDateTime,
                AllowZeroDateTime = b.AllowZeroDateTime,
                // Dump scripts set @OLD_... user variables.
                AllowUserVariables = true,
                PersistSecurityInfo = true,
            };
            if (!string.IsNullOrEmpty(b.CharacterSet))
                c.CharacterSet = b.CharacterSet;
            return c.ConnectionString;
        }
    }

    public class ImportInformations
    {
        public bool EnableEncryption { get; set; }
        public string EncryptionPassword { get; set; }
    }

    public class ExportProgressArgs : EventArgs
    {
        internal ExportProgressArgs(int totalTables, int currentTableIndex, long totalRowsInCurrentTable, long currentRowIndexInCurrentTable)
        {
            TotalTables = totalTables;
            CurrentTableIndex = currentTableIndex;
            TotalRowsInCurrentTable = totalRowsInCurrentTable;
            CurrentRowIndexInCurrentTable = currentRowIndexInCurrentTable;
        }

        public int TotalTables { get; }
        public int CurrentTableIndex { get; }
        public long TotalRowsInCurrentTable { get; }
        public long CurrentRowIndexInCurrentTable { get; }
    }

    public class ImportProgressArgs : EventArgs
    {
        internal ImportProgressArgs(long currentBytes, long totalBytes, int percentageCompleted)
        {
            CurrentBytes = currentBytes;
            TotalBytes = totalBytes;
            PercentageCompleted = percentageCompleted;
        }

        public long CurrentBytes { get; }
        public long TotalBytes { get; }
        public int PercentageCompleted { get; }
    }
}
