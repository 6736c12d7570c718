namespace Rentatix.comandos.OFileDialog
{
    /// <summary>
    /// Escolha de um ficheiro de cópia de segurança.
    /// </summary>
    public static class OPFileDialog
    {
        /// <summary>
        /// O caminho escolhido, ou null quando o utilizador cancela. filtro: o filtro do diálogo
        /// (por omissão as cópias *.dylbackup).
        /// </summary>
        public static string buscarBackup(string filtro = null)
        {
            using (System.Windows.Forms.OpenFileDialog dialogo = new System.Windows.Forms.OpenFileDialog())
            {
                dialogo.Title = "Restaurar cópia de segurança";
                dialogo.Filter = filtro ?? "Cópias de segurança|*.dylbackup|Todos os ficheiros|*.*";
                return dialogo.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialogo.FileName : null;
            }
        }
    }
}
