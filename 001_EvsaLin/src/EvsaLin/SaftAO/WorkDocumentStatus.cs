    /*
     * WorkStatus (Order 1) is serialized before WorkStatusDate (Order 2), followed by SourceID and
     * SourceBilling, while Reason stays out. The date and SourceID come from Motor when an
     * instance is built.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class WorkDocumentStatus
        {
            [DataMember(Order = 2)]
            public string WorkStatusDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
            [DataMember(Order = 1)]
            public string WorkStatus = "N";
            public string Reason = "-";
            [DataMember(Order = 3)]
            public string SourceID = ObteTo.Business.Motor.UtilizadorCodigo.ToString();
            [DataMember(Order = 4)]
            public string SourceBilling = "P";
        }
    }
