    /*
     * Holds settlement data with placeholder defaults, and SettlementDate is formatted when each
     * instance is built. With no Order set, members serialize alphabetically: PaymentTerms,
     * SettlementAmount, SettlementDate, then SettlementDiscount.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class Settlement
        {
            [DataMember]
            public string SettlementDiscount = "-";
            [DataMember]
            public double SettlementAmount = 0;
            [DataMember]
            public string SettlementDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
            [DataMember]
            public string PaymentTerms = "-";
        }
    }
