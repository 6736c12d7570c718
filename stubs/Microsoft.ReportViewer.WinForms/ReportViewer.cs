// Stand-in for the ReportViewer control of Microsoft.ReportingServices.ReportViewerControl.Winforms
// (assembly Microsoft.ReportViewer.WinForms), which no registry serves here. It is a plain
// UserControl that draws nothing; RefreshReport only checks the LocalReport (see LocalReport.cs).
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode { Local, Remote }

    public enum DisplayMode { Normal, PrintLayout }

    public enum ZoomMode { FullPage, PageWidth, Percent }

    public class ReportViewer : UserControl
    {
        private DisplayMode displayMode;
        private PrinterSettings printerSettings;

        public LocalReport LocalReport { get; } = new LocalReport();

        public ProcessingMode ProcessingMode { get; set; }

        public ZoomMode ZoomMode { get; set; } = ZoomMode.Percent;

        public int ZoomPercent { get; set; } = 100;

        public PrinterSettings PrinterSettings => printerSettings ?? (printerSettings = new PrinterSettings());

        public void SetDisplayMode(DisplayMode mode) => displayMode = mode;

        /// <summary>Loads the local report's definition and checks its data sets; throws when either fails.</summary>
        public void RefreshReport() => LocalReport.Check();
    }
}
