using System.Runtime.Serialization;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Referência de uma linha de nota de crédito ao documento que corrige.
    /// </summary>
    [DataContract]
    public class References
    {
        [DataMember(Order = 1)]
        public string Reference = "-";
        [DataMember(Order = 2)]
        public string Reason = "-";
    }

    [DataContract]
    public class ProductSerialNumber
    {
        [DataMember(Order = 1)]
        public string[] SerialNumber = new string[0];
    }
}
