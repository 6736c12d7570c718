    /*
     * Three integer indicators serialized in the order self-billing, cash VAT scheme, then
     * third-party billing. The parameterless constructor leaves them at 1, 1 and 0, and the
     * three-argument constructor sets each one as given.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class SpecialRegimes
        {
            [DataMember(Order = 1)]
            public int SelfBillingIndicator = 1;
            [DataMember(Order = 2)]
            public int CashVATSchemeIndicator = 1;
            [DataMember(Order = 3)]
            public int ThirdPartiesBillingIndicator = 0;

            public SpecialRegimes() { }
            public SpecialRegimes(int SelfBillingIndicator, int CashVATSchemeIndicator, int ThirdPartiesBillingIndicator)
            {
                this.SelfBillingIndicator = SelfBillingIndicator;
                this.CashVATSchemeIndicator = CashVATSchemeIndicator;
                this.ThirdPartiesBillingIndicator = ThirdPartiesBillingIndicator;
            }
        }
    }
