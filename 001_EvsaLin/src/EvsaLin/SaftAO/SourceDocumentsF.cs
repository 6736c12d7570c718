    using System;
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class SourceDocumentsF
        {
            [DataMember(Order = 1)]
            public SalesInvoices SalesInvoices = new SalesInvoices();
            [DataMember(Order = 2)]
            public WorkingDocuments WorkingDocuments = new WorkingDocuments();
            [DataMember(Order = 3)]
            public Payments Payments = new Payments();

            /// <summary>
            /// Each section is built from the same date range, one after another. When a section's
            /// query fails, its error is passed on to the caller.
            /// </summary>
            public SourceDocumentsF(DateTime inicio, DateTime fim)
            {
                SalesInvoices = SalesInvoices.GerarDocumentos(inicio, fim);
                WorkingDocuments = WorkingDocuments.GerarDocumentos(inicio, fim);
                Payments = Payments.GerarPagamentos(inicio, fim);
            }
        }
    }
