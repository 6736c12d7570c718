    /*
     * Serializes OriginatingON and then InvoiceDate, which is formatted at construction;
     * Description stays out of the output.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class SourceDocumentID
        {
            [DataMember(Order = 1)]
            public string OriginatingON = "CS3T434F3F";
            [DataMember(Order = 2)]
            public string InvoiceDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
            public string Description = "CSFC43WTW34G";
        }
    }
