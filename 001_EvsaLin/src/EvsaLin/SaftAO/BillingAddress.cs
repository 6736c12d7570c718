using ObteTo.Business;
using System.Runtime.Serialization;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Esta classe contém métodos e atributos para as informações endereço do cliente
    /// </summary>
    [DataContract]
    public class BillingAddress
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
        [DataMember(Order = 1)]
        public string AddressDetail = "Morada do Cliente";

        /// <summary>
        /// A cidade
        /// </summary>
        [DataMember(Order = 2)]
        public string City = Motor.Empresa.Provincia;

        /// <summary>
        /// O endereço postal
        /// </summary>
        public string PostalCode = "XX";

        /// <summary>
        /// A província
        /// </summary>
        public string Province = "Luanda";

        /// <summary>
        /// O país
        /// </summary>
        [DataMember(Order = 3)]
        public string Country = SaftMotor.Country();

        /// <summary>
        /// City defaults to the company province read from Motor when the object is created, so
        /// Motor.Empresa must already be loaded.
        /// </summary>
        public BillingAddress()
        {
        }

        /// <summary>
        /// construtor com os atributos
        /// </summary>
        public BillingAddress(string BuildingNumber, string StreetName, string AddressDetail, string City, string PostalCode, string Province, string Country)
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
        public BillingAddress(string AddressDetail)
        {
            // Only the detail is set; city and country keep their field initializers.
            this.AddressDetail = AddressDetail;
        }
    }
}
