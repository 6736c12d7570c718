/*
 * Lets the user pick a company from the Empresas collection, which the window binds through its
 * own DataContext. The constructor fills the collection from the company table, with one Empresa
 * per row. Each row carries code, name, NIF and the logo bytes, or null when there is no logo.
 * Clicking a company's Border loads it through Motor.CarregarEmpresa and closes with DialogResult
 * true. ByteArrayToImageConverter turns logo bytes into a frozen BitmapImage for binding.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmEmpresaSelecionar.xaml
    /// </summary>
    public partial class frmEmpresaSelecionar : Window
    {
        /// <summary>
        /// ObservableCollection raises change notifications on Clear and Add, so the bound list
        /// follows the reload.
        /// </summary>
        public ObservableCollection<Empresa> Empresas { get; set; } = new ObservableCollection<Empresa>();

        public frmEmpresaSelecionar()
        {
            InitializeComponent();
            this.DataContext = this;
            CarregarEmpresas();
        }

        private void CarregarEmpresas()
        {
            try
            {
                // Clearing first keeps a repeated load from adding the same companies twice.
                this.Empresas.Clear();

                DataTable tabela = Motor.BuscarTabela(EmpresasRentatix.Tabela);

                for (int e = 0; e < tabela.Rows.Count; e++)
                {
                    // Codigo uses ToString, so a DBNull code becomes an empty string. A DBNull
                    // logo becomes null, for which the converter returns no image.
                    Empresas.Add(new Empresa
                    {
                        Codigo = tabela.Rows[e][EmpresasRentatix.Campos.Codigo].ToString(),
                        Nome = Conversor.GetString(tabela.Rows[e][EmpresasRentatix.Campos.Descricao]),
                        Nif = Conversor.GetString(tabela.Rows[e][EmpresasRentatix.Campos.Nif]),
                        Imagem = tabela.Rows[e][EmpresasRentatix.Campos.Logotipo] != DBNull.Value ? (byte[])tabela.Rows[e][EmpresasRentatix.Campos.Logotipo] : null,
                    });
                }
            }
            catch { }
        }

        private void Empresa_LeftButtonClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The handler expects to be attached to a Border whose DataContext is the Empresa
                // item.
                if (sender is Border border)
                {
                    if (border.DataContext is Empresa empresa)
                    {
                        // The string code is turned into a number with GetNumero before the
                        // company is loaded.
                        Motor.CarregarEmpresa(empresa.Codigo.GetNumero());
                        // DialogResult can be set only on a window opened with ShowDialog.
                        this.DialogResult = true;
                        this.Close();
                    }
                }
            }
            catch { }
        }
    }

    // Conversor de imagem
    public class ByteArrayToImageConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value, a value that is not a byte array, or an empty array yields null, so no
            // image is shown.
            if (value is byte[] byteArray && byteArray.Length > 0)
            {
                var ms = new System.IO.MemoryStream(byteArray);
                var image = new System.Windows.Media.Imaging.BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole stream during EndInit, so the image no longer needs the
                // MemoryStream afterwards. Freeze makes the bitmap immutable and usable from other
                // threads.
                image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                image.Freeze();
                return image;
            }
            return null;
        }

        /// <summary>
        /// The conversion is one-way; binding back to bytes is unsupported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            => throw new NotSupportedException();
    }

    public class Empresa
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public string Nif { get; set; }
        /// <summary>
        /// Holds either the byte array read from the table or null.
        /// </summary>
        public object Imagem { get; set; }
    }
}
