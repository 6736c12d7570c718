    /*
     * One tax table row: type, region, code, description and percentage serialize in Order 1 to 5.
     * TaxExpirationDate, formatted from default(DateTime), and TaxAmount stay out of the output.
     * GerarTaxas sets the percentage and description, and the ISE code for rates of 0 or below.
     */
    using System;
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class TaxTableEntry
        {
            [DataMember(Order = 1)]
            public string TaxType = "IVA";
            [DataMember(Order = 2)]
            public string TaxCountryRegion = SaftMotor.Country();
            [DataMember(Order = 3)]
            public string TaxCode = "NOR";
            [DataMember(Order = 4)]
            public string Description = " ";
            public string TaxExpirationDate = SaftMotor.FormatData(new DateTime());
            [DataMember(Order = 5)]
            public double TaxPercentage = 0;
            public double TaxAmount = 0;
        }
    }
