using System.Runtime.Serialization;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Esta classe contém métodos e atributos para as informações endereço do cliente
    /// </summary>
    [DataContract]
    public class Address
    {
        /// <summary>
        /// o número do edifício
        /// </summary>
        public string BuildingNumber = "XX";

        /// <summary>
        /// o nome da rua
        /// </summary>
        public string StreetName = "XX";

        /// <summary>
        /// Descrição da morada
        /// </summary>
        [DataMember]
        public string AddressDetail = "Morada do Cliente";

        /// <summary>
        /// A cidade
        /// </summary>
        public string City = "AO";

        /// <summary>
        /// O endereço postal
        /// </summary>
        public string PostalCode = "XX";

        /// <summary>
        /// A província
        /// </summary>
        public string Province = "Cunene";

        /// <summary>
        /// O país
        /// </summary>
        [DataMember]
        public string Country = SaftMotor.Country();

        /// <summary>
        /// Every field keeps its placeholder default, so only the members set later change the
        /// output.
        /// </summary>
        public Address()
        {
        }

        /// <summary>
        /// construtor com os atributos
        /// </summary>
        public Address(string BuildingNumber, string StreetName, string AddressDetail, string City, string PostalCode, string Province, string Country)
        {
            this.BuildingNumber = BuildingNumber;
            this.StreetName = StreetName;
            this.AddressDetail = AddressDetail;
            this.City = City;
            this.PostalCode = PostalCode;
            this.Province = Province;
            this.Country = Country;
        }

        /// <summary>
        /// construtor sobre carregado com a morada
        /// </summary>
        public Address(string AddressDetail)
        {
            // Only the detail is set; city, province and the other fields keep their defaults, and
            // only the detail and country carry DataMember.
            this.AddressDetail = AddressDetail;
        }
    }
}
