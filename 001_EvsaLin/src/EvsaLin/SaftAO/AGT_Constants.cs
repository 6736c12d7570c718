/*
 * Defines data-contract classes for the header, master files, invoice lines, receipts and totals
 * of an audit file, and fills most fields when each object is built, from the current company,
 * user and date held by Motor and SaftMotor. DataContractSerializer writes only members marked
 * DataMember, in ascending Order. Unmarked fields such as Codigo, Fax or Settlement stay in memory
 * but are left out of the output. MasterFilesF runs the SQL shown here, building customers, then
 * products, then the tax table for a date range. InvoiceF.CriarHash chains each document's
 * signature to the previous one by putting that signature inside the signed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvsaLin.SaftAO.signer;
using System.Xml.Serialization;
using ObteTo.Business;
using ObteTo.Definicoes;
using System.Data;
using System.Windows.Forms;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Members are written as CurrencyCode, CurrencyAmount, ExchangeRate. The code comes from
    /// SaftMotor.CurrentCodMoeda when the object is created, whereas Header reads
    /// Motor.CurrentCodMoeda.
    /// </summary>
    [DataContract]
    public class CurrencyF
    {
        [DataMember(Order = 1)]
        public string CurrencyCode = SaftMotor.CurrentCodMoeda;
        [DataMember(Order = 2)]
        public double CurrencyAmount = 0;
        [DataMember(Order = 3)]
        public double ExchangeRate = 0;
    }

    /// <summary>
    /// No Order is given, so DataContractSerializer writes the two members alphabetically, ARCNo
    /// before IECAmount.
    /// </summary>
    [DataContract]
    public class CustomsInformation
    {
        [DataMember]
        public string ARCNo = "-";
        [DataMember]
        public double IECAmount = 0;
    }

    /// <summary>
    /// Line variant with a double Quantity. References, DebitAmount, SettlementAmount and
    /// CustomsInformation are not DataMembers. CreditAmount is written even when left at its
    /// default of "0". The two exemption fields are skipped while null because EmitDefaultValue is
    /// false.
    /// </summary>
    [DataContract]
    public class DocumentoWorkLine
    {
        [DataMember(Order = 1)]
        public int LineNumber = 65;
        public OrderReferences OrderReferences = new OrderReferences();
        [DataMember(Order = 2)]
        public string ProductCode = "ProductCode";
        [DataMember(Order = 3)]
        public string ProductDescription = "ProductDescription";
        [DataMember(Order = 4)]
        public double Quantity = 0;
        [DataMember(Order = 5)]
        public string UnitOfMeasure = "Unidade";
        [DataMember(Order = 6)]
        public string UnitPrice = "0";
        public int TaxBase = 0;
        /// <summary>
        /// new DateTime() is the minimum DateTime value, so unless a caller sets this field the
        /// line carries that formatted minimum date rather than the current one.
        /// </summary>
        [DataMember(Order = 7)]
        public string TaxPointDate = SaftMotor.FormatData(new DateTime());
        public References References = new References();
        [DataMember(Order = 8)]
        public string Description = "-";
        public ProductSerialNumber[] ProductSerialNumber = new ProductSerialNumber[0];
        public string DebitAmount = "0";
        [DataMember(Order = 9)]
        public string CreditAmount = "0";
        [DataMember(Order = 10)]
        public DocumentoWorkTax Tax = new DocumentoWorkTax();
        public double SettlementAmount = 3545;
        public CustomsInformation CustomsInformation = new CustomsInformation();
        [DataMember(EmitDefaultValue = false, Order = 11)]
        public string TaxExemptionReason = null;
        [DataMember(EmitDefaultValue = false, Order = 12)]
        public string TaxExemptionCode = null;
    }

    /// <summary>
    /// TaxAmount is not a DataMember, so only type, country region, code and percentage reach the
    /// output. TaxCountryRegion is whatever SaftMotor.Country() returns at construction.
    /// </summary>
    [DataContract]
    public class DocumentoWorkTax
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

    /// <summary>
    /// InvoiceStatus has Order 1 and InvoiceStatusDate has Order 2, so the status is written before
    /// its date even though the fields are declared the other way round. Reason is not serialized,
    /// and the date comes from Motor.getDataActual() rather than the machine clock.
    /// </summary>
    [DataContract]
    public class DocumentStatus
    {
        [DataMember(Order = 2)]
        public string InvoiceStatusDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
        [DataMember(Order = 1)]
        public string InvoiceStatus = "N";
        public string Reason = "-";
        [DataMember(Order = 3)]
        public string SourceID = SaftMotor.UtilizadorCodigo;
        [DataMember(Order = 4)]
        public string SourceBilling = "P";
    }

    /// <summary>
    /// Same pattern as DocumentStatus, but SourceID is filled from Motor.UtilizadorNome, while
    /// DocumentStatus and InvoiceF use SaftMotor.UtilizadorCodigo. No member has Order 3, which
    /// only leaves a gap and does not change the order.
    /// </summary>
    [DataContract]
    public class DocumentStatusPay
    {
        [DataMember(Order = 2)]
        public string PaymentStatusDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
        [DataMember(Order = 1)]
        public string PaymentStatus = "N";
        public string Reason = "-";
        [DataMember(Order = 4)]
        public string SourceID = ObteTo.Business.Motor.UtilizadorNome;
        [DataMember(Order = 5)]
        public string SourcePayment = "P";
    }

    /// <summary>
    /// Only the three totals are serialized, as strings in the order TaxPayable, NetTotal,
    /// GrossTotal. Currency, Settlement and Payment are kept in memory but not written.
    /// </summary>
    [DataContract]
    public class DocumentTotalsF
    {
        [DataMember(Order = 1)]
        public string TaxPayable = "0";
        [DataMember(Order = 2)]
        public string NetTotal = "0";
        [DataMember(Order = 3)]
        public string GrossTotal = "0";
        public CurrencyF Currency = new CurrencyF();
        public Settlement Settlement = new Settlement();
        public Payment[] Payment = new Payment[0];
    }

    /// <summary>
    /// Same serialized shape as DocumentTotalsF. It differs only in the unserialized Settlement
    /// type and in having no Payment array.
    /// </summary>
    [DataContract]
    public class DocumentTotalsPay
    {
        [DataMember(Order = 1)]
        public string TaxPayable = "0";
        [DataMember(Order = 2)]
        public string NetTotal = "0";
        [DataMember(Order = 3)]
        public string GrossTotal = "0";
        public CurrencyF Currency = new CurrencyF();
        public SettlementPay Settlement = new SettlementPay();
    }

    /// <summary>
    /// Serialized shape matches the other totals classes. Besides the three strings it carries only
    /// an unserialized Currency.
    /// </summary>
    [DataContract]
    public class DocumentTotalsW
    {
        [DataMember(Order = 1)]
        public string TaxPayable = "0";
        [DataMember(Order = 2)]
        public string NetTotal = "0";
        [DataMember(Order = 3)]
        public string GrossTotal = "0";
        public CurrencyF Currency = new CurrencyF();
    }

    /// <summary>
    /// Most field initializers read Motor.Empresa and other Motor state, so a Header reflects the
    /// company selected at the moment it is constructed. HeaderComment and Fax are not DataMembers
    /// and never reach the output.
    /// </summary>
    [DataContract]
    public class Header
    {
        [DataMember(Order = 1)]
        public string AuditFileVersion = "1.01_01";
        [DataMember(Order = 2)]
        public string CompanyID = Motor.Empresa.Registo;
        [DataMember(Order = 3)]
        public string TaxRegistrationNumber = Motor.Empresa.Nif;
        [DataMember(Order = 4)]
        public string TaxAccountingBasis = "F";
        /// <summary>
        /// A null or empty company description becomes "XX". Otherwise special characters are
        /// removed with Motor.RetirarCaracteresEspeciais; BusinessName below follows the same rule
        /// with NomeComercial.
        /// </summary>
        [DataMember(Order = 5)]
        public string CompanyName = string.IsNullOrEmpty(Motor.Empresa.Descricao) ? "XX" : Motor.RetirarCaracteresEspeciais(Motor.Empresa.Descricao);
        [DataMember(Order = 6)]
        public string BusinessName = string.IsNullOrEmpty(Motor.Empresa.NomeComercial) ? "XX" : Motor.RetirarCaracteresEspeciais(Motor.Empresa.NomeComercial);
        [DataMember(Order = 7)]
        public CompanyAddress CompanyAddress = new CompanyAddress();
        /// <summary>
        /// Defaults to the year of the machine clock. The period constructor sets it to the year of
        /// the period start.
        /// </summary>
        [DataMember(Order = 8)]
        public int FiscalYear = DateTime.Now.Year;
        /// <summary>
        /// Unlike the fields, these two properties have no initializer. Both constructors assign
        /// them.
        /// </summary>
        [DataMember(Order = 9)]
        public string StartDate { get; set; }
        [DataMember(Order = 10)]
        public string EndDate { get; set; }
        [DataMember(Order = 11)]
        public string CurrencyCode = Motor.CurrentCodMoeda;
        /// <summary>
        /// DateCreated is formatted with Conversor.FormatoData, the helper the period constructor
        /// uses for StartDate and EndDate, while the document classes in this file use
        /// SaftMotor.FormatData.
        /// </summary>
        [DataMember(Order = 12)]
        public string DateCreated = ObteTo.Utilidades.Conversor.FormatoData(Motor.getDataActual());
        [DataMember(Order = 13)]
        public string TaxEntity = "Global";
        [DataMember(Order = 14)]
        public string ProductCompanyTaxID = Motor.NIFRentatix;
        [DataMember(Order = 15)]
        public string SoftwareValidationNumber = ObteTo.Business.Motor.CodigoValidacaoSoftware;
        [DataMember(Order = 16)]
        public string ProductID = Motor.Rentatix;
        [DataMember(Order = 17)]
        public string ProductVersion = "1";
        public string HeaderComment = "sem comentários";
        [DataMember(Order = 18)]
        public string Telephone = Motor.Empresa.Telefone;
        public string Fax = "";
        [DataMember(Order = 20)]
        public string Email = Motor.Empresa.Email;
        [DataMember(Order = 21)]
        public string Website = "";

        /// <summary>
        /// The period bounds are formatted with Conversor.FormatoData, and FiscalYear is the year of
        /// inicio. Every other header field takes its value from the current company when the
        /// object is built.
        /// </summary>
        public Header(DateTime inicio, DateTime fim)
        {
            // FiscalYear follows inicio only: a period starting in December of one year and ending
            // in January of the next gets the earlier year.
            this.FiscalYear = inicio.Year;
            this.StartDate = ObteTo.Utilidades.Conversor.FormatoData(inicio);
            this.EndDate = ObteTo.Utilidades.Conversor.FormatoData(fim);
        }

        /// <summary>
        /// Field initializers still run before this body, so Motor.Empresa and the other Motor
        /// members are read and then overwritten with the arguments. SoftwareValidationNumber is
        /// not a parameter, so it keeps the value read from Motor.CodigoValidacaoSoftware at
        /// construction.
        /// </summary>
        public Header(string AuditFileVersion,
        string CompanyID,
        string TaxRegistrationNumber,
        string TaxAccountingBasis,
        string CompanyName,
        string BusinessName,
        CompanyAddress CompanyAddress,
        int FiscalYear,
        string StartDate,
        string EndDate,
        string CurrencyCode,
        string DateCreated,
        string TaxEntity,
        string ProductCompanyTaxID,
        string SoftwareValidationNumber,
        string ProductID,
        string ProductVersion,
        string HeaderComment,
        string Telephone,
        string Fax,
        string Email,
        string Website)
        {
            this.AuditFileVersion = AuditFileVersion;
            this.CompanyID = CompanyID;
            this.TaxRegistrationNumber = TaxRegistrationNumber;
            this.TaxAccountingBasis = TaxAccountingBasis;
            this.CompanyName = CompanyName;
            this.BusinessName = BusinessName;
            this.CompanyAddress = CompanyAddress;
            this.FiscalYear = FiscalYear;
            this.StartDate = StartDate;
            this.EndDate = EndDate;
            this.CurrencyCode = CurrencyCode;
            this.DateCreated = DateCreated;
            this.TaxEntity = TaxEntity;
            this.ProductCompanyTaxID = ProductCompanyTaxID;
            this.ProductID = ProductID;
            this.ProductVersion = ProductVersion;
            this.HeaderComment = HeaderComment;
            this.Telephone = Telephone;
            this.Fax = Fax;
            this.Email = Email;
            this.Website = Website;
        }
    }

    /// <summary>
    /// Codigo identifies the record in memory and is not serialized. Serialized members run from
    /// InvoiceNo (Order 1) to DocumentTotals (Order 16). ShipTo, ShipFrom, the movement times,
    /// TransactionID, SupplierID and WithholdingTax are left out.
    /// </summary>
    [DataContract]
    public class InvoiceF
    {
        public int Codigo { get; set; }

        [DataMember(Order = 1)]
        public string InvoiceNo = "-";
        /// <summary>
        /// Until a caller assigns it, Hash holds this fixed literal; CriarHash builds a
        /// per-document value.
        /// </summary>
        [DataMember(Order = 3)]
        public string Hash = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCpVjCI12wQKAXOcajGVHU2iOqDhqseBygi5JrFclCgT/yE8gUax9Mw9wW/Q/uMJ/L4KSZ12qOfJ55WS/vzQrNd35Xv2uPIjibtwJKZWvB5Uge0FS5Qq6/1DnG2RvRgmFCbI++pDMRPNYyG/Z6QIWipYiUvDFCqid98Oprx3U0GrwIDAQAB";
        [DataMember(Order = 4)]
        public string HashControl = "1";
        [DataMember(Order = 9)]
        public string SourceID = SaftMotor.UtilizadorCodigo;
        public string SupplierID = "-";
        [DataMember(Order = 10)]
        public int EACCode = 0;
        [DataMember(Order = 2)]
        public DocumentStatus DocumentStatus = new DocumentStatus();
        [DataMember(Order = 8)]
        public SpecialRegimes SpecialRegimes = new SpecialRegimes();
        /// <summary>
        /// InvoiceDate is formatted with SaftMotor.GetFormatoData, while SystemEntryDate and the
        /// movement times use SaftMotor.FormatData, a different helper.
        /// </summary>
        [DataMember(Order = 6)]
        public string InvoiceDate = SaftMotor.GetFormatoData(ObteTo.Business.Motor.getDataActual());
        /// <summary>
        /// Period is the month number with no padding: month 3 gives "3" and month 11 gives "11".
        /// It is taken from Motor.getDataActual() at construction, not derived from InvoiceDate.
        /// </summary>
        [DataMember(Order = 5)]
        public string Period = ObteTo.Business.Motor.getDataActual().Month.ToString();
        [DataMember(Order = 7)]
        public string InvoiceType = "FT";
        [DataMember(Order = 11)]
        public string SystemEntryDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
        
        public string TransactionID = "-";
        [DataMember(Order = 12)]
        public string CustomerID = "-";
        public ShipTo ShipTo = new ShipTo();
        public ShipFrom ShipFrom = new ShipFrom();
        [DataMember(Order = 16)]
        public DocumentTotalsF DocumentTotals = new DocumentTotalsF();

        public string MovementEndTime = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
        public string MovementStartTime = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());

        [DataMember(Order = 15)]
        public Line[] Line1 = new Line[0];
        public WithholdingTax WithholdingTax = new WithholdingTax();

        public InvoiceF()
        {

        }

        /// <summary>
        /// Only Codigo is set, converted with Conversor.GetNumero. Every other field keeps its
        /// initializer value.
        /// </summary>
        public InvoiceF(object Codigo) 
        {
            this.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// String constants spelling the names of InvoiceF's members and of GrossTotal. They are
        /// static but not readonly, so any code can reassign them.
        /// </summary>
        public class Campos
        {
            public static string Codigo = "Codigo";
            public static string InvoiceDate = "InvoiceDate";
            public static string SystemEntryDate = "SystemEntryDate";
            public static string InvoiceNo = "InvoiceNo";
            public static string GrossTotal = "GrossTotal";
            public static string Hash = "Hash";
        }

        /// <summary>
        /// Builds the text InvoiceDate;SystemEntryDate;InvoiceNo;total;UltimoHash and signs it with
        /// AGTAssinatura.ChavePrivadaAGT through RsaSha1Criptogafia.Assinatura. Passing the
        /// previous document's signature as UltimoHash ties each signature to the one before it, so
        /// documents have to be signed in sequence. Any exception is swallowed and null is
        /// returned, so callers must check for null.
        /// </summary>
        public static string CriarHash(string InvoiceDate, string SystemEntryDate, string InvoiceNo, double GrossTotal, string UltimoHash)
        {
            try
            {
                // GrossTotal is first rendered with two decimals and the current culture's group
                // separator, and plain spaces are removed before Conversor.GetDoubleAssinatura
                // converts it. For 1234.5 in a culture that groups with a plain space, "1 234,50"
                // becomes "1234,50". For invoice FT 1/1 the signed text is then D;S;FT
                // 1/1;converted total;H, where D, S and H are the other three inputs.
                string CadeiaACriptografar = InvoiceDate+";"+SystemEntryDate+";"+InvoiceNo+";"+ObteTo.Utilidades.Conversor.GetDoubleAssinatura(GrossTotal.ToString("N2").Replace(" ","")) + ";" + UltimoHash;
                string Assinatura = RsaSha1Criptogafia.Assinatura(CadeiaACriptografar, AGTAssinatura.ChavePrivadaAGT);
                return Assinatura;
            }
            catch (Exception)
            {
                
            }
            return null;
        }

        /// <summary>
        /// Same text and error handling as the first overload, but signs with the key passed in
        /// chave. Both overloads must build the text identically, or a signature made with one will
        /// not match one made with the other.
        /// </summary>
        public static string CriarHash(string InvoiceDate, string SystemEntryDate, string InvoiceNo, double GrossTotal, string UltimoHash,string chave)
        {
            try
            {
                string CadeiaACriptografar = InvoiceDate + ";" + SystemEntryDate + ";" + InvoiceNo + ";" + ObteTo.Utilidades.Conversor.GetDoubleAssinatura(GrossTotal.ToString("N2").Replace(" ", "")) + ";" + UltimoHash;
                string Assinatura = RsaSha1Criptogafia.Assinatura(CadeiaACriptografar, chave);
                return Assinatura;
            }
            catch (Exception)
            {

            }
            return null;
        }


    }

    /// <summary>
    /// Quantity is a string here, and References is serialized at Order 8. DebitAmount and
    /// CreditAmount both use Order 10 and are dropped while null, so setting only one writes only
    /// that one. If both are set, the tie is broken alphabetically and CreditAmount comes first.
    /// </summary>
    [DataContract]
    public class Line
    {
        [DataMember(Order = 1)]
        public int LineNumber = 65;
        public OrderReferences OrderReferences = new OrderReferences();
        [DataMember(Order = 2)]
        public string ProductCode = "ProductCode";
        [DataMember(Order = 3)]
        public string ProductDescription = "ProductDescription";
        [DataMember(Order = 4)]
        public string Quantity = "0";
        [DataMember(Order = 5)]
        public string UnitOfMeasure = "Unidade";
        [DataMember(Order = 6)]
        public string UnitPrice = "0";
        public int TaxBase = 0;
        /// <summary>
        /// Defaults to the formatted minimum DateTime, as in DocumentoWorkLine.
        /// </summary>
        [DataMember(Order = 7)]
        public string TaxPointDate = SaftMotor.FormatData(new DateTime());
        [DataMember(Order = 8)]
        public References References = new References();
        [DataMember(Order = 9)]
        public string Description = "-";
        public ProductSerialNumber[] ProductSerialNumber = new ProductSerialNumber[0];
        [DataMember(EmitDefaultValue = false, Order = 10)]
        public string DebitAmount = null;
        [DataMember(EmitDefaultValue = false, Order = 10)]
        public string CreditAmount = null;
        [DataMember(Order = 11)]
        public Tax Tax = new Tax();
        public double SettlementAmount = 3545;
        public CustomsInformation CustomsInformation = new CustomsInformation();
        [DataMember(EmitDefaultValue = false, Order = 12)]
        public string TaxExemptionReason = null;
        [DataMember(EmitDefaultValue = false, Order = 13)]
        public string TaxExemptionCode = null;
    }

    /// <summary>
    /// Only LineNumber, SourceDocumentID and whichever of DebitAmount or CreditAmount is non-null
    /// are serialized. Tax, the exemption fields and SettlementAmount stay in memory.
    /// </summary>
    [DataContract]
    public class LinePay
    {
        [DataMember(Order = 1)]
        public int LineNumber = 65;
        [DataMember(Order = 2)]
        public SourceDocumentID SourceDocumentID = new SourceDocumentID();
        [DataMember(EmitDefaultValue = false, Order = 3)]
        public string DebitAmount = null;
        [DataMember(EmitDefaultValue = false, Order = 4)]
        public string CreditAmount = null;
        public Tax Tax = new Tax();
        public string TaxExemptionReason = "-";
        public string TaxExemptionCode = "-";
        public double SettlementAmount = 3545;
    }

    /// <summary>
    /// Output order is customers, products, then taxes. Customer1 is private but still serialized
    /// because it carries DataMember, and only GerarClientes adds to it.
    /// </summary>
    [DataContract]
    public class MasterFilesF 
    {
        /// <summary>
        /// Stays null when the range has no matching stock exits. Because EmitDefaultValue is not
        /// turned off, DataContractSerializer then writes a nil TaxTable element rather than
        /// omitting it.
        /// </summary>
        [DataMember(Order = 4)]
        public TaxTable TaxTable = null;
        [DataMember(Order = 3)]
        public AGTProduct[] Product1 = new AGTProduct[0];
        [DataMember(Order = 1)]
        private List<AGTCustomer> Customer1 = new List<AGTCustomer>();

        /// <summary>
        /// Customers come first, then products, then taxes, all limited to documents dated between
        /// inicio and fim. Any failure in the tax step is passed on to the caller.
        /// </summary>
        public MasterFilesF(DateTime inicio, DateTime fim)
        {
            // Customers are added before products are generated. Errors inside GerarClientes are
            // shown to the user and do not stop this constructor.
            GerarClientes(inicio, fim);
            Product1 = AGTProduct.GerarProdutos(inicio, fim);

            try
            {
                // Lists each distinct tax rate code, abbreviation and line rate used by stock
                // exits of closed documents whose type has stock DEBITO and financial CREDITO, for
                // the current company and the given range. The rows only decide whether the tax
                // table is built; they are not passed on.
                string Query_Select = "select impostotaxa.codigo, impostos.abreviatura, stocksaida.taxa from stocksaida";
                Query_Select += " join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo join stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada join stock on stock.codigo = stockentrada.codstock";
                Query_Select += " join produtos on produtos.codigo = stock.codproduto join impostotaxa on impostotaxa.codigo = produtos.codtaxa";
                Query_Select += " join impostos on impostos.codigo = impostotaxa.codimposto join documentos on documentos.codigo = stocksaida.coddocumento";
                Query_Select += " join Tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join estado on estado.Codigo = documentos.CodEstado";
                Query_Select += " where Tipodocumento.stock = 'DEBITO' AND Tipodocumento.Financeiro = 'CREDITO' AND estado.Descricao = 'FECHADO'";
                // The company code goes in as parameter @p0, while both dates are formatted by
                // Motor.GetDataMysql and pasted into the text. BETWEEN includes both bounds.
                Query_Select += " and documentos.codempresa = @p0 and documentos.data between '" + Motor.GetDataMysql(inicio) + "' and '" + Motor.GetDataMysql(fim) + "'";
                Query_Select += " GROUP BY impostotaxa.codigo, impostos.abreviatura, stocksaida.taxa";

                DataTable dtI = Motor.Conexao.Select(Query_Select, Motor.Empresa.Codigo);

                // TaxTable.GerarTaxas receives the same range; this query only gates the call.
                if (dtI.Rows.Count > 0)
                {
                    this.TaxTable = TaxTable.GerarTaxas(inicio, fim);
                }
            }
            catch 
            {
                // Rethrows unchanged, so a database failure here leaves the caller without a
                // MasterFilesF, unlike failures in GerarClientes.
                throw;
            }

        }

        /// <summary>
        /// Appends one AGTCustomer per entity that has a closed document in the range, excluding
        /// the types found for Constante.TipoDocumentos.INVENTARIO and BAIXA. If that query returns
        /// no rows, it falls back to an entity named CONSUMIDOR FINAL. Nothing clears Customer1, so
        /// calling it twice appends the same customers again.
        /// </summary>
        public void GerarClientes(DateTime inicio, DateTime fim)
        {
            try
            {
                string strSel = "select entidades.codigo, entidades.nome, entidades.Contribuinte, count(Documentos.Codigo) as Documentos from Documentos";
                strSel += " join entidades on documentos.codentidade = entidades.codigo join Tipodocumento on tipodocumento.codigo = documentos.codtipodocumento  join estado on estado.Codigo = documentos.CodEstado ";
                // The two excluded type codes are resolved by description at run time and inserted
                // into the text as numbers.
                strSel += " where Tipodocumento.codigo<> " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.INVENTARIO).Codigo.ToString() + " and Tipodocumento.codigo<> " + TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.BAIXA).Codigo.ToString() + " AND estado.Descricao = 'FECHADO' ";
                strSel += " and documentos.codempresa = @p0 and documentos.data between '" + Motor.GetDataMysql(inicio) + "' and '" + Motor.GetDataMysql(fim) + "'";
                strSel += " group by entidades.codigo, entidades.nome, entidades.Contribuinte";

                object ret = Motor.Conexao.Select(strSel, Motor.Empresa.Codigo);
                DataTable dt = (DataTable)ret;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    AGTCustomer Cliente_agt = new AGTCustomer();
                    Cliente_agt.CompanyName = Motor.RetirarCaracteresEspeciais(dt.Rows[i]["nome"].ToString());
                    // Default text for entities with no address row. Otherwise only the first
                    // row's Descricao is used, and the same text feeds both the billing and
                    // ship-to addresses.
                    string Morada = "Morada do Cliente";
                    DataTable dtMorada = MoradaRentatix.BuscarMorada(ObteTo.Utilidades.Conversor.GetNumero(dt.Rows[i]["codigo"]));
                    if (dtMorada.Rows.Count > 0)
                    {
                        Morada = Motor.RetirarCaracteresEspeciais(dtMorada.Rows[0]["Descricao"].ToString());
                    }
                    Cliente_agt.BillingAddress = new BillingAddress(Morada);
                    Cliente_agt.ShipToAddress = new ShipToAddress(Morada);
                    // The billing city is the company's province from Motor.Empresa, not the
                    // customer's. The ship-to address keeps whatever City its constructor sets.
                    Cliente_agt.BillingAddress.City = ObteTo.Business.Motor.Empresa.Provincia;
                    Cliente_agt.CustomerID = dt.Rows[i]["codigo"].ToString();
                    Cliente_agt.Contact = dt.Rows[i]["nome"].ToString();
                    Cliente_agt.CustomerTaxID = dt.Rows[i]["Contribuinte"].ToString();

                    // Only the exact text CONSUMIDOR FINAL in the tax-id column is replaced by
                    // Motor.NifGenerico; any other value is copied as read.
                    if (Cliente_agt.CustomerTaxID == "CONSUMIDOR FINAL") {
                        Cliente_agt.CustomerTaxID = Motor.NifGenerico;
                    }

                    Customer1.Add(Cliente_agt);
                }

                if (dt.Rows.Count == 0) {
                    //se Não exitir nenhum cliente então deve colocar o cliente consumidor final , mesmo que n tenha feito nenhuma documento REFERENTE A ESTE PROGRAMA
                    strSel = "select entidades.codigo, entidades.nome, entidades.Contribuinte from entidades where  entidades.nome like 'CONSUMIDOR FINAL';";
                    // This fallback query has no company or date filter and no @p0 argument. LIKE
                    // without a wildcard matches the whole name, and only the first matching row
                    // is added.
                    ret = Motor.Conexao.Select(strSel);
                    dt = (DataTable)ret;
                    if (dt.Rows.Count > 0)
                    {
                        AGTCustomer Cliente_agt = new AGTCustomer();
                        Cliente_agt.CompanyName = Motor.RetirarCaracteresEspeciais(dt.Rows[0]["nome"].ToString());
                        string Morada = "Morada do Cliente";
                        DataTable dtMorada = MoradaRentatix.BuscarMorada(ObteTo.Utilidades.Conversor.GetNumero(dt.Rows[0]["codigo"]));
                        if (dtMorada.Rows.Count > 0)
                        {
                            Morada = Motor.RetirarCaracteresEspeciais(dtMorada.Rows[0]["Descricao"].ToString());
                        }
                        Cliente_agt.BillingAddress = new BillingAddress(Morada);
                        Cliente_agt.ShipToAddress = new ShipToAddress(Morada);
                        Cliente_agt.BillingAddress.City = ObteTo.Business.Motor.Empresa.Provincia;
                        Cliente_agt.CustomerID = dt.Rows[0]["codigo"].ToString();
                        Cliente_agt.Contact = dt.Rows[0]["nome"].ToString();
                        Cliente_agt.CustomerTaxID = dt.Rows[0]["Contribuinte"].ToString();
                        // Overwrites the tax id read on the previous line, so the fallback
                        // customer always carries Motor.NifGenerico.
                        Cliente_agt.CustomerTaxID = Motor.NifGenerico;
                        Customer1.Add(Cliente_agt);
                    }
                }
            }
            catch (Exception ex) {
                // The error is shown and swallowed, so the caller keeps whatever customers were
                // added before the failure, possibly none.
                MessageBox.Show("Erro ao Gerar clientes \n"+ex);
            }
        }
    }

    /// <summary>
    /// Without Order values the members are written alphabetically, OrderDate before OriginatingON.
    /// </summary>
    [DataContract]
    public class OrderReferences
    {
        [DataMember]
        public string OriginatingON = "OriginatingON";
        [DataMember]
        public string OrderDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
    }

    /// <summary>
    /// Without Order values the members are written alphabetically: PaymentAmount, PaymentDate,
    /// PaymentMechanism.
    /// </summary>
    [DataContract]
    public class Payment
    {
        [DataMember]
        public string PaymentMechanism = "NU";
        [DataMember]
        public double PaymentAmount = 0;
        [DataMember]
        public string PaymentDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
    }

    /// <summary>
    /// Receipt record written from PaymentRefNo (Order 1) to DocumentTotals (Order 11).
    /// Description, TransactionID and WithholdingTax are not serialized. SourceID is
    /// Motor.UtilizadorCodigo converted with ToString.
    /// </summary>
    [DataContract]
    public class PaymentF
    { 
        [DataMember(Order=1)]
        public string PaymentRefNo = "-";
        public string Description = "-";
        [DataMember(Order = 7)]
        public string SourceID = ObteTo.Business.Motor.UtilizadorCodigo.ToString();
        [DataMember(Order = 5)]
        public DocumentStatusPay DocumentStatus = new DocumentStatusPay();
        /// <summary>
        /// Defaults to the formatted minimum DateTime, unlike SystemEntryDate, which takes the
        /// current date from Motor.getDataActual().
        /// </summary>
        [DataMember(Order = 3)]
        public string TransactionDate = SaftMotor.FormatData(new DateTime());
        [DataMember(Order = 2)]
        public string Period = ObteTo.Business.Motor.getDataActual().Month.ToString();
        [DataMember(Order = 4)]
        public string PaymentType = "RC";
        [DataMember(Order = 8)]
        public string SystemEntryDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
        
        public string TransactionID = "-";
        [DataMember(Order = 9)]
        public string CustomerID = "-";
        [DataMember(Order = 11)]
        public DocumentTotalsPay DocumentTotals = new DocumentTotalsPay();
        
        [DataMember(Order = 6)]
        public PaymentMethod PaymentMethod = new PaymentMethod();
        [DataMember(Order = 10)]
        public LinePay[] Line = new LinePay[0];
        public WithholdingTax WithholdingTax = new WithholdingTax();
    }

    /// <summary>
    /// Written as mechanism, amount, date. The date is read from Motor.getDataActual() when the
    /// object is created, not when it is serialized.
    /// </summary>
    [DataContract]
    public class PaymentMethod
    {
        [DataMember(Order = 1)]
        public string PaymentMechanism = "PR";
        [DataMember(Order = 2)]
        public double PaymentAmount = 20000;
        [DataMember(Order = 3)]
        public string PaymentDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
    }

}
