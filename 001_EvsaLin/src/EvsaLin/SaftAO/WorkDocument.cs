    /*
     * A working-document record serialized in Order-value sequence, not declaration order:
     * DocumentStatus (2) comes before Hash (3), and Line1 (12) before DocumentTotals (13). Codigo,
     * EACCode and TransactionID have no DataMember and stay in memory. SourceID, WorkDate, Period
     * and SystemEntryDate take their defaults from Motor each time an instance is built.
     */
    using ObteTo.Business;
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class WorkDocument
        {
            public int Codigo { get; set; }

            [DataMember(Order = 1)]
            public string DocumentNumber = "-";
            [DataMember(Order = 3)]
            public string Hash = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCpVjCI12wQKAXOcajGVHU2iOqDhqseBygi5JrFclCgT/yE8gUax9Mw9wW/Q/uMJ/L4KSZ12qOfJ55WS/vzQrNd35Xv2uPIjibtwJKZWvB5Uge0FS5Qq6/1DnG2RvRgmFCbI++pDMRPNYyG/Z6QIWipYiUvDFCqid98Oprx3U0GrwIDAQAB";
            [DataMember(Order = 4)]
            public string HashControl = "1";
            [DataMember(Order = 8)]
            public string SourceID = Motor.UtilizadorCodigo.ToString();
            public int EACCode = 0;
            [DataMember(Order = 2)]
            public WorkDocumentStatus DocumentStatus = new WorkDocumentStatus();
            [DataMember(Order = 6)]
            public string WorkDate = SaftMotor.FormatData(Motor.getDataActual());
            /// <summary>
            /// Month number of Motor.getDataActual() without padding, for example "3" for March.
            /// </summary>
            [DataMember(Order = 5)]
            public string Period = Motor.getDataActual().Month.ToString();
            [DataMember(Order = 7)]
            public string WorkType = "NR";
            [DataMember(Order = 10)]
            public string SystemEntryDate = SaftMotor.FormatData(Motor.getDataActual());
            public string TransactionID = "-";
            [DataMember(Order = 11)]
            public string CustomerID = "-";
            [DataMember(Order = 13)]
            public DocumentTotalsW DocumentTotals = new DocumentTotalsW();
            /// <summary>
            /// Starts as a zero-length array, so a document without lines serializes an empty list
            /// rather than a null.
            /// </summary>
            [DataMember(Order = 12)]
            public DocumentoWorkLine[] Line1 = new DocumentoWorkLine[0];
        }
    }
