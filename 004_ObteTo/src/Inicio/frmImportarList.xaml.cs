using Rentatix.DataBase.Backup;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmImportarList.xaml
    /// </summary>
    public partial class frmImportarList : Window
    {
        /// <summary>
        /// frmBackupMain opens this with the file name picked in its save dialog.
        /// </summary>
        public frmImportarList(string caminho)
        {
            InitializeComponent();
        }
    }
}
