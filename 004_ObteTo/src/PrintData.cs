/*
 * Carries print settings as plain get/set properties with no validation or defaults beyond the
 * language's: three printer-name strings with matching int counts, plus flags, a resolution, a
 * paper choice and a document identifier.
 */
using System;

// The tests (BackEnd.Tests) print through Returndados and LoadData, which are internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BackEnd.Tests")]

namespace ObteTo
{
    namespace Report.Print
    {
        public class PrintData
        {
            public bool VISUALIZAR { get; set; }
            public bool VISUALIZARPEDIDO { get; set; }
            public String IMPRESSORANAMEA4 { get; set; }
            public String IMPRESSORANAMETICKET { get; set; }
            public String IMPRESSORANAMEPEDIDO { get; set; }
            /// <summary>
            /// Stays null until assigned, since PrinterResolution is a class.
            /// </summary>
            public System.Drawing.Printing.PrinterResolution QUALIDADE { get; set; }
            /// <summary>
            /// These counts start at zero and accept any int value.
            /// </summary>
            public int VIASA4 { get; set; }
            public int VIASTICKET { get; set; }
            public int VIASPEDIDO { get; set; }
            public bool COR { get; set; }
            public Defultpapel PAPEL { get; set; }
            public DocumentoIdPrint DOCUMENTO { get; set; }
        }
    }
}
