    /*
     * Withholding tax with placeholder defaults, serialized as type, description, then amount.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class WithholdingTax
        {
            [DataMember(Order = 1)]
            public string WithholdingTaxType = "-";
            [DataMember(Order = 2)]
            public string WithholdingTaxDescription = "-";
            [DataMember(Order = 3)]
            public double WithholdingTaxAmount = 0;
        }
    }
