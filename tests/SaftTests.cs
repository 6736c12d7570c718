/*
 * Two sales are built by Vendas, and each test checks them after the data reaches the database.
 * Vendas opens a session and a shift, creates the product AGUA with 14% tax, stocks it through a
 * closed purchase of 10, and issues two invoice-receipts for 2 and 1 units one second apart. The
 * first test switches to a second company, issues a sale there, switches back and exports the
 * day's SAF-T (AO) XML. It then checks the header, the master files, the totals and the hash
 * chain. The second test overwrites the hashes, recomputes them in time order and expects the
 * originals back. The tests share static Motor state, including the loaded company and the open
 * shift.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using EvsaLin;
using EvsaLin.SaftAO;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, which matters here because they
    /// share the database and the static Motor state.
    /// </summary>
    [Collection("BaseDados")]
    public class SaftTests
    {
        /// <summary>
        /// Sessão e turno abertos, um produto AGUA (família BEBIDAS, IVA 14%, 114 com imposto) com
        /// 10 em stock de uma compra fechada, e duas facturas-recibo ao consumidor final (2 e 1
        /// unidades) vendidas como no POS, a um segundo uma da outra (a hora entra na cadeia).
        /// </summary>
        static List<int> Vendas()
        {
            TurnoTests.Sessao();
            // The open shift's code is stored in Motor before any document is created below.
            Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(0).Codigo;
            // Gravar returns a callable that is invoked with the family name, and the family is
            // then found again by that description.
            FamiliaRentatix.Gravar()("BEBIDAS");
            // Inserir returns the new product's code. The family and the tax rate "IVA 14%" are
            // resolved by their descriptions, so both must already exist.
            int produto = new ProdutoRentatix
            {
                Descricao = "AGUA",
                familia = { Codigo = Motor.BuscarCodigoPelaDescricao(FamiliaRentatix.Tabela, "BEBIDAS") },
                Taxa = { Codigo = Motor.BuscarCodigoPelaDescricao(TaxaImpostoRentatix.Tabela, "IVA 14%") },
            }.Inserir();
            int armazem = ArmazemRentatix.GetArmazemPadrao();
            new StockRentatix { Produto = { Codigo = produto }, Armazem = { Codigo = armazem }, status = 1 }.Inserir();
            int unidade = Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE");
            // One base unit per UNIDADE, with cost 100 and sale price 114, which is 100 plus 14%
            // tax.
            new ProdutoUnidadeRentatix { Produto = { Codigo = produto }, Unidade = { Codigo = unidade }, Qtdade = 1, Preco = 100, PrecoVenda = 114 }.Inserir();
            // Both rows are reloaded by code so that their stored codes can be used by the entry
            // and the sales below.
            StockRentatix stock = new StockRentatix(StockRentatix.GetByProdutoArmazem(produto, armazem)).Get(2);
            ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(produto, unidade)).Get(1);
            DocumentoRentatix compra = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo, 3);
            // The entry records 10 units at cost 50, so its total is 10 × 50 = 500.
            new StockEntradaRentatix { Documento = { Codigo = compra.Codigo }, ProdutoUnidade = { Codigo = pu.Codigo }, Stock = { Codigo = stock.Codigo }, Custo = 50, Qtdade = 10, Actual = 10, Descricao = "AGUA", Total = 500, Abreviatura = "UN", QtdadeUnidade = 1, CodFornecedor = 3 }.Inserir();
            // The entry row and the stock quantity are written separately, and both are set to 10.
            StockRentatix.AumetarStock(stock.Codigo, 10);
            DocumentoRentatix.FecharDocumento(compra.Codigo, 500, "");

            List<int> vendas = new List<int>();
            foreach (double qtd in new[] { 2.0, 1.0 })
            {
                // The sleep runs before every sale, so the two sales differ in time. Reassinar
                // relies on this when it orders documents by hora.
                Thread.Sleep(1000);
                DocumentoRentatix doc = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.Factura_Recibo).Codigo, 2);
                doc.LancarSaidaStock(stock, "", pu, qtd, 0.00, false, false, pu.PrecoVenda, false, 0, 0.00);
                // The payment must succeed. The amount is 114 × qtd, which gives 228 for the first
                // sale and 114 for the second.
                Assert.True(doc.EfectuarPagamento(1, "", 114 * qtd, 114 * qtd, 0, 1, Motor.Moeda, false));
                DocumentoRentatix.FecharDocumento(doc.Codigo, 114 * qtd, "", "");
                vendas.Add(doc.Codigo);
            }
            // The codes are returned in the order the sales were issued.
            return vendas;
        }

        [Fact]
        public void ExportarSaftAO_CabecalhoMestresEDocumentosDaEmpresa()
        {
            Vendas();
            int empresa = Motor.Empresa.Codigo;
            // Uma venda de outra empresa no mesmo período fica fora do ficheiro.
            new EmpresasRentatix { Descricao = "OUTRA", Nif = "5000000001", status = 1 }.Inserir();
            Motor.CarregarEmpresa(Motor.BuscarCodigoPelaDescricao(EmpresasRentatix.Tabela, "OUTRA"));
            int outra = TurnoTests.Emitir(Constante.TipoDocumentos.Factura_Recibo, 1000);
            // The other company's sale is checked to be closed, so its absence from the file is
            // not caused by it still being open.
            Assert.Equal(EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), new DocumentoRentatix(outra).Get(0).Estado.Codigo);
            // The original company is reloaded so that the export below runs for it.
            Motor.CarregarEmpresa(empresa);

            // SaftAOPage.GerarSaft: o período do dia, EntradasNulas, AuditFileF e o XML.
            string ficheiro = Path.Combine(Path.GetTempPath(), "SAFT-AO_" + Guid.NewGuid().ToString("N") + ".xml");
            Motor.EntradasNulas();
            // Start and end are both now, so the exported period is the current day.
            SaftMotor.ObjectParaXML(new AuditFileF(DateTime.Now, DateTime.Now), ficheiro);

            XNamespace s = "urn:OECD:StandardAuditFile-Tax:AO_1.01_01";
            XElement raiz = XDocument.Load(ficheiro).Root;
            Assert.Equal(s + "AuditFile", raiz.Name);
            XElement cabecalho = raiz.Element(s + "Header");
            Assert.Equal("5000000000", (string)cabecalho.Element(s + "TaxRegistrationNumber"));
            Assert.Equal("EMPRESA TESTE", (string)cabecalho.Element(s + "CompanyName"));
            Assert.Equal(Conversor.FormatoData(DateTime.Now), (string)cabecalho.Element(s + "StartDate"));
            // Dezembro exportado em Janeiro: o ano fiscal é o do período.
            int anoAnterior = DateTime.Now.Year - 1;
            // A period within the previous year's December must report that year as FiscalYear,
            // even though the export happens in the following year.
            Assert.Equal(anoAnterior, new Header(new DateTime(anoAnterior, 12, 1), new DateTime(anoAnterior, 12, 31)).FiscalYear);
            XElement mestres = raiz.Element(s + "MasterFiles");
            Assert.Contains(mestres.Elements(s + "Customer"), c => (string)c.Element(s + "CompanyName") == "CONSUMIDOR FINAL" && (string)c.Element(s + "CustomerTaxID") == Motor.NifGenerico);
            Assert.Equal("AGUA", (string)Assert.Single(mestres.Elements(s + "Product")).Element(s + "ProductDescription"));
            Assert.Equal("14", (string)Assert.Single(mestres.Element(s + "TaxTable").Elements(s + "TaxTableEntry")).Element(s + "TaxPercentage"));

            XElement vendas = raiz.Element(s + "SourceDocuments").Element(s + "SalesInvoices");
            // Only two entries appear, because the other company's sale is left out.
            Assert.Equal("2", (string)vendas.Element(s + "NumberOfEntries"));
            // TotalCredit holds the net amounts without tax: 200 + 100 = 300, while the gross
            // amounts are 228 + 114.
            Assert.Equal("300.00", (string)vendas.Element(s + "TotalCredit"));
            List<XElement> facturas = vendas.Elements(s + "Invoice").ToList();
            // Numbering restarts each year: FR year/1 for the first sale and FR year/2 for the
            // second.
            Assert.Equal(new[] { "FR " + DateTime.Now.Year + "/1", "FR " + DateTime.Now.Year + "/2" }, facturas.Select(f => (string)f.Element(s + "InvoiceNo")));
            Assert.Equal(new[] { "228.00", "114.00" }, facturas.Select(f => (string)f.Element(s + "DocumentTotals").Element(s + "GrossTotal")));
            // The first invoice's line is 2 units × 100 net = 200.
            Assert.Equal("200.00", (string)facturas[0].Element(s + "Line").Element(s + "CreditAmount"));
            // Cada hash assina data, hora, número e total com o hash da factura anterior.
            string anterior = "";
            foreach (XElement f in facturas)
            {
                string hash = (string)f.Element(s + "Hash");
                // GrossTotal is written with a dot as the decimal separator, so it is parsed with
                // the invariant culture before it is passed back to CriarHash.
                Assert.Equal(InvoiceF.CriarHash((string)f.Element(s + "InvoiceDate"), (string)f.Element(s + "SystemEntryDate"), (string)f.Element(s + "InvoiceNo"),
                    double.Parse((string)f.Element(s + "DocumentTotals").Element(s + "GrossTotal"), CultureInfo.InvariantCulture), anterior), hash);
                anterior = hash;
            }
        }

        [Fact]
        public void Reassinar_RefazACadeiaDeHash()
        {
            List<int> vendas = Vendas();
            // A cadeia de outra empresa fica como está.
            int empresa = Motor.Empresa.Codigo;
            new EmpresasRentatix { Descricao = "OUTRA", Nif = "5000000001", status = 1 }.Inserir();
            Motor.CarregarEmpresa(Motor.BuscarCodigoPelaDescricao(EmpresasRentatix.Tabela, "OUTRA"));
            int outra = TurnoTests.Emitir(Constante.TipoDocumentos.Factura_Recibo, 1000);
            string hashOutra = new DocumentoRentatix(outra).Get(0).Hash;
            Motor.CarregarEmpresa(empresa);
            List<string> antes = vendas.Select(c => new DocumentoRentatix(c).Get(0).Hash).ToList();
            // The stored hashes are overwritten, so the loop below has to recompute every one of
            // them.
            vendas.ForEach(c => DocumentoRentatix.GravarHash(c, "ADULTERADO"));

            // SaftAOPage.Reassinar: os documentos da empresa por hora, cada um por CriarAssinatura.
            foreach (DataRow linha in Motor.Conexao.Select("select*from Documentos where codempresa=@p0 order by hora asc", Motor.Empresa.Codigo).Rows)
            {
                DocumentoRentatix dados = new DocumentoRentatix(Conversor.GetNumero(linha["Codigo"])).Get(1);
                // Because of the time order, the previous document's hash that is read here has
                // already been recomputed.
                string ultimo = DocumentoRentatix.GetUltimoHash(dados.TipoDocumento.Codigo, dados.Codigo, dados.Hora);
                // Date and time are formatted as in the XML, so the recomputed hash matches the
                // one created at sale time.
                DocumentoRentatix.GravarHash(dados.Codigo, InvoiceF.CriarHash(Conversor.FormatoData(dados.Data), SaftMotor.FormatData(dados.Hora), dados.NumDocumento, dados.Total, ultimo));
            }
            Assert.Equal(antes, vendas.Select(c => new DocumentoRentatix(c).Get(0).Hash));
            // Non-empty hashes keep the equality above from passing trivially on empty values.
            Assert.All(antes, h => Assert.NotEmpty(h));
            Assert.Equal(hashOutra, new DocumentoRentatix(outra).Get(0).Hash);
        }
    }
}
