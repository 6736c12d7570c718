    /*
     * Serializes one settlement amount, which stays 20000 until a caller assigns another value.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class SettlementPay
        {
            [DataMember]
            public double SettlementAmount = 20000;
        }
    }
