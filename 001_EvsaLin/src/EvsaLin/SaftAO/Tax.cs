    /*
     * Per-line tax data serialized as type, region, code and percentage; TaxAmount is not
     * serialized. SalesInvoices sets the percentage and uses ISE for zero rates.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class Tax
        {
            [DataMember(Order = 1)]
            public string TaxType = "IVA";
            [DataMember(Order = 2)]
            public string TaxCountryRegion = SaftMotor.Country();
            [DataMember(Order = 3)]
            public string TaxCode = "NOR";
            [DataMember(Order = 4)]
            public double TaxPercentage = 0;
            public double TaxAmount = 123;
        }
    }
