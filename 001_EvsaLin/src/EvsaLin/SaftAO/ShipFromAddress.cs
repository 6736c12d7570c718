    /*
     * Every member of this address is serialized, and with no Order they come out in alphabetical
     * member order. Unset fields keep the "XX" placeholders. Country is taken from
     * SaftMotor.Country() each time an instance is created. The seven-argument constructor
     * overwrites every field, Country included, so whatever is passed there replaces the computed
     * default. Supplier uses this type for ShipFromAddress.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class ShipFromAddress
        {

            [DataMember]
            public string BuildingNumber = "XX";
            [DataMember]
            public string StreetName = "XX";
            [DataMember]
            public string AddressDetail = "XX";
            [DataMember]
            public string City = "XX";
            [DataMember]
            public string PostalCode = "XX";
            [DataMember]
            public string Province = "XX";
            [DataMember]
            public string Country = SaftMotor.Country();

            public ShipFromAddress() { }
            public ShipFromAddress(string BuildingNumber, string StreetName, string AddressDetail, string City, string PostalCode, string Province, string Country)
            {
                this.BuildingNumber = BuildingNumber;
                this.StreetName = StreetName;
                this.AddressDetail = AddressDetail;
                this.City = City;
                this.PostalCode = PostalCode;
                this.Province = Province;
                this.Country = Country;
            }
        }
    }
