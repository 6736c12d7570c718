using ObteTo.Business;
using System.Runtime.Serialization;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Esta classe contém métodos e atributos para o Endereco da Empresa
    /// </summary>
    [DataContract]
    public class CompanyAddress
    {
        /// <summary>
        /// o número do edifício
        /// </summary>
        public string BuildingNumber = Motor.Empresa.Edifico;

        /// <summary>
        /// o nome da rua
        /// </summary>
        public string StreetName = Motor.Empresa.Rua;

        /// <summary>
        /// Descrição da morada
        /// </summary>
        [DataMember(Order = 1)]
        public string AddressDetail = Motor.Empresa.Rua;

        /// <summary>
        /// A cidade
        /// </summary>
        [DataMember(Order = 2)]
        public string City = Motor.Empresa.Cidade;

        /// <summary>
        /// O endereço postal
        /// </summary>
        public string PostalCode = "";

        /// <summary>
        /// A província
        /// </summary>
        public string Province = Motor.Empresa.Provincia;

        /// <summary>
        /// O país
        /// </summary>
        [DataMember(Order = 3)]
        public string Country = "AO";

        /// <summary>
        /// Construtor por omissão
        /// </summary>
        public CompanyAddress()
        {
        }

        /// <summary>
        /// construtor com os atributos
        /// </summary>
        public CompanyAddress(string BuildingNumber, string StreetName, string AddressDetail, string City, string PostalCode, string Province, string Country)
        {
            // Replaces all the values read from Motor.Empresa with the arguments given, including
            // null ones.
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
