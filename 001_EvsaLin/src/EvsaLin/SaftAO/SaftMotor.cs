using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ObteTo.Business;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Formatos e valores comuns do ficheiro SAF-T AO.
    /// </summary>
    public static class SaftMotor
    {
        public static string UtilizadorCodigo { get { return Motor.UtilizadorCodigo.ToString(); } }

        public static string CurrentCodMoeda { get { return Motor.CurrentCodMoeda; } }

        public static string Country()
        {
            return "AO";
        }

        public static string FormatData(DateTime Data)
        {
            return Data.ToString("yyyy-MM-ddTHH:mm:ss");
        }

        public static string FormatData(string Data)
        {
            return FormatData(ObteTo.Utilidades.Conversor.GetDateTime(Data));
        }

        public static string GetFormatoData(DateTime Data)
        {
            return Data.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// O tipo SAF-T (FT, FR, NC, ND...) é a abreviatura gravada do tipo de documento.
        /// </summary>
        public static string GetInvocieType(string descricaoTipoDocumento)
        {
            return TipoDocumentoRentatix.GetByDescricao(descricaoTipoDocumento).Abreviatura;
        }

        /// <summary>
        /// As listas do modelo (membros terminados em 1, e as linhas de um recibo) e o nome que cada
        /// elemento da lista tem no SAF-T.
        /// </summary>
        private static readonly Dictionary<string, string> Listas = new Dictionary<string, string>
        {
            { "Customer1", "Customer" }, { "Product1", "Product" }, { "TaxTableEntry1", "TaxTableEntry" }, { "Invoice1", "Invoice" },
            { "Line1", "Line" }, { "WorkDocument1", "WorkDocument" }, { "Payment1", "Payment" }, { "Line", "Line" },
        };

        /// <summary>
        /// Grava o ficheiro SAF-T: o objecto em XML UTF-8, com a raiz AuditFile e todos os elementos
        /// no espaço de nomes do SAF-T AO. Cada lista dá elementos repetidos com o nome do SAF-T
        /// (Customer1 com AGTCustomer → Customer, Invoice1 com InvoiceF → Invoice...),
        /// SourceDocumentsF passa a SourceDocuments e os membros nulos ficam de fora. As listas
        /// interiores (as linhas) são tratadas antes das que as contêm.
        /// </summary>
        public static void ObjectParaXML(AuditFileF ficheiro, string caminho)
        {
            XNamespace saft = "urn:OECD:StandardAuditFile-Tax:AO_1.01_01";
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
            XDocument xml;
            using (MemoryStream memoria = new MemoryStream())
            {
                new DataContractSerializer(typeof(AuditFileF), "AuditFile", saft.NamespaceName).WriteObject(memoria, ficheiro);
                memoria.Position = 0;
                xml = XDocument.Load(memoria);
            }
            xml.Descendants().Where(e => (string)e.Attribute(xsi + "nil") == "true").Remove();
            foreach (XElement lista in xml.Descendants().Where(e => Listas.ContainsKey(e.Name.LocalName) && (e.Name.LocalName != "Line" || e.Parent.Name.LocalName == "PaymentF")).Reverse().ToList())
            {
                foreach (XElement item in lista.Elements())
                    item.Name = Listas[lista.Name.LocalName];
                lista.ReplaceWith(lista.Elements());
            }
            foreach (XElement elemento in xml.Root.DescendantsAndSelf())
            {
                elemento.Name = saft + (elemento.Name.LocalName == "SourceDocumentsF" ? "SourceDocuments" : elemento.Name.LocalName);
                elemento.Attributes().Where(a => a.IsNamespaceDeclaration).Remove();
            }
            using (XmlWriter escritor = XmlWriter.Create(caminho, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                xml.Save(escritor);
        }

        public static string GetInvoiceStatus(string estado, string descricaoTipoDocumento)
        {
            return estado == EstadoRentatix.Status.ANULADO.ToString() ? "A" : "N";
        }
    }
}
