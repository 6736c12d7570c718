    /*
     * Only AddressDetail and Country are serialized, in that order; the other five fields keep
     * their "XX" placeholders unless the seven-argument constructor sets them. Each instance gets
     * Country from SaftMotor.Country(), so the one-argument constructor still yields a country.
     * The seven-argument constructor replaces Country with its argument.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class ShipToAddress
        {
            public string BuildingNumber = "XX";
            public string StreetName = "XX";
            [DataMember(Order = 1)]
            public string AddressDetail = "Morada do Cliente";
            public string City = "XX";
            public string PostalCode = "XX";
            public string Province = "XX";
            [DataMember(Order = 2)]
            public string Country = SaftMotor.Country();

            public ShipToAddress() { }
            public ShipToAddress(string BuildingNumber, string StreetName, string AddressDetail, string City, string PostalCode, string Province, string Country)
            {
                this.BuildingNumber = BuildingNumber;
                this.StreetName = StreetName;
                this.AddressDetail = AddressDetail;
                this.City = City;
                this.PostalCode = PostalCode;
                this.Province = Province;
                this.Country = Country;
            }
            public ShipToAddress(string AddressDetail) { this.AddressDetail = AddressDetail; }
        }
    }
