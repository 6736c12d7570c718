using System;
using System.Windows;
using System.Windows.Threading;

namespace ObteTo.Inicio
{
    /// <summary>
    /// O ecrã de abertura, mostrado antes da entrada: fecha-se sozinho ao fim de dois segundos.
    /// </summary>
    public partial class frmInicio : Window
    {
        private readonly DispatcherTimer temporizador = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };

        public frmInicio()
        {
            InitializeComponent();
            lblVersao.Text = Rentatix.Cache.CacheRentatix.VersaoDylnadeAppView;
            temporizador.Tick += (s, e) => { temporizador.Stop(); Close(); };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            temporizador.Start();
        }
    }
}
