// Stand-in for LocalReport and its helper types from Microsoft.ReportingServices.ReportViewerControl.Winforms
// (assembly Microsoft.ReportViewer.WinForms), which no registry serves here. Nothing is rendered:
// RefreshReport / Render load the report definition (embedded resource or file), parse the RDL and
// throw when it is missing or when a <DataSet Name="..."> has no ReportDataSource of that name.
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public class SubreportProcessingEventArgs : EventArgs
    {
        internal SubreportProcessingEventArgs() { }

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();
    }

    public sealed class Warning
    {
        internal Warning() { }
    }

    public class ReportDataSource
    {
        public ReportDataSource() { }

        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
        internal ReportDataSourceCollection() { }
    }

    public sealed class ReportPageSettings
    {
        internal ReportPageSettings(PaperSize paperSize, Margins margins)
        {
            PaperSize = paperSize;
            Margins = margins;
        }

        public PaperSize PaperSize { get; }
        public Margins Margins { get; }
    }

    public class LocalReport
    {
        private string embeddedResource, path;

        public string ReportEmbeddedResource
        {
            get => embeddedResource;
            set { embeddedResource = value; path = null; }
        }

        public string ReportPath
        {
            get => path;
            set { path = value; embeddedResource = null; }
        }

        public string DisplayName { get; set; }

        public bool EnableExternalImages { get; set; }

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        /// <summary>Never raised: the stand-in processes no subreports.</summary>
        public event SubreportProcessingEventHandler SubreportProcessing { add { } remove { } }

        public void SetBasePermissionsForSandboxAppDomain(PermissionSet permissions) { }

        public void Refresh() { }

        public byte[] Render(string format) => Render(format, null, out _, out _, out _, out _, out _);

        /// <summary>
        /// Returns an empty byte array with empty MIME type, encoding, extension and stream list,
        /// where the real LocalReport returns the report rendered in the requested format.
        /// </summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding,
            out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            Check();
            mimeType = encoding = fileNameExtension = string.Empty;
            streams = new string[0];
            warnings = new Warning[0];
            return new byte[0];
        }

        /// <summary>
        /// The createStream callback is never called here, so no output stream is written, unlike
        /// the real LocalReport, which writes the rendered report through it.
        /// </summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            Check();
            warnings = new Warning[0];
        }

        /// <summary>Page size and margins from the definition, in hundredths of an inch (RDL defaults 8.5in x 11in, no margins).</summary>
        public ReportPageSettings GetDefaultPageSettings()
        {
            XElement root = LoadDefinition().Root;
            int Size(string name, int fallback)
            {
                XElement e = root.Descendants().FirstOrDefault(x => x.Name.LocalName == name
                    && (x.Parent == root || x.Parent.Name.LocalName == "Page"));
                return e == null ? fallback : Hundredths(e.Value);
            }
            return new ReportPageSettings(
                new PaperSize("Custom", Size("PageWidth", 850), Size("PageHeight", 1100)),
                new Margins(Size("LeftMargin", 0), Size("RightMargin", 0), Size("TopMargin", 0), Size("BottomMargin", 0)));
        }

        internal void Check()
        {
            XDocument definition = LoadDefinition();
            var required = definition.Descendants()
                .Where(e => e.Name.LocalName == "DataSet" && e.Parent?.Name.LocalName == "DataSets")
                .Select(e => (string)e.Attribute("Name"));
            foreach (string name in required)
                if (!DataSources.Any(d => string.Equals(d?.Name, name, StringComparison.OrdinalIgnoreCase)))
                    throw new InvalidOperationException(
                        $"A data source instance has not been supplied for the data source '{name}'.");
        }

        private XDocument LoadDefinition()
        {
            if (!string.IsNullOrEmpty(embeddedResource))
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                {
                    Stream stream;
                    try { stream = assembly.GetManifestResourceStream(embeddedResource); }
                    catch (Exception) { continue; }
                    if (stream != null)
                        using (stream)
                            return XDocument.Load(stream);
                }
                throw new InvalidOperationException(
                    $"The report definition '{embeddedResource}' is not an embedded resource of any loaded assembly.");
            }
            if (!string.IsNullOrEmpty(path))
            {
                if (!File.Exists(path))
                    throw new FileNotFoundException($"The report definition file '{path}' does not exist.", path);
                return XDocument.Load(path);
            }
            throw new InvalidOperationException("The report definition has not been specified.");
        }

        private static int Hundredths(string size)
        {
            size = size.Trim().ToLowerInvariant();
            string number = size.TrimEnd("abcdefghijklmnopqrstuvwxyz".ToCharArray()).Trim();
            string unit = size.Substring(number.Length).Trim();
            double value = double.Parse(number, CultureInfo.InvariantCulture);
            double perInch = unit == "cm" ? 2.54 : unit == "mm" ? 25.4 : unit == "pt" ? 72 : unit == "pc" ? 6 : 1;
            return (int)Math.Round(value * 100 / perInch);
        }
    }
}
