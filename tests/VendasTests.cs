/*
 * Integration tests that drive sales, returns, receipts, supplier payments, deposits and
 * module-specific documents. They call the same business classes, with the same argument values,
 * that the screens use, and run against the shared database and the static Motor session. Each
 * test first calls Loja, which logs in, picks a module, opens a shift and buys ten units of AGUA,
 * sold at 114. Small helpers then create a document, add lines at VAT-inclusive prices, pay, and
 * call FecharDocumento, in that order. The asserts read documents, stock lines, payments and raw
 * tables back to check numbering per type and year, hashes, totals, change, amounts owed and stock
 * on hand. The class is in the BaseDados xUnit collection, so xUnit does not run it in parallel
 * with other classes in that collection while Motor's module, shift and customer name are shared.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvsaLin;
using EvsaLin.SaftAO;
using ObteTo.Business;
using ObteTo.Business.Restaurante;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using Xunit;
using Entidade = Comunicacao.EntidadeRentatix;

namespace BackEnd.Tests
{
    /// <summary>
    /// Os trabalhos de venda e pagamento, pelas classes que os ecrãs chamam, com os
    /// valores que os ecrãs passam.
    /// </summary>
    [Collection("BaseDados")]
    public class VendasTests
    {
        /// <summary>
        /// Empresa e armazém, o admin com sessão no módulo dado e turno aberto (como o login e
        /// LancarProduto), e um produto AGUA com IVA 14% a 114 com uma compra fechada de 10.
        /// </summary>
        public static StockRentatix Loja(string modulo = null)
        {
            // The company and its default warehouse must exist before the login and before
            // Produto, which asks ArmazemRentatix.GetArmazemPadrao for the warehouse code.
            ProdutoTests.EmpresaComArmazem();
            // The login is asserted, so a failed login stops the test here instead of showing up
            // later as a missing session.
            Assert.True(UsuariosRentatix.login("admin", "rentatix"));
            // The module is looked up by its description; a null argument falls back to COMERCIAL,
            // while the restaurant, energy and laundry tests pass their own module.
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, modulo ?? Constante.Modulos.COMERCIAL);
            // The code of the newly opened shift is kept in Motor.CodigoTurnoAberto for the
            // documents created afterwards.
            Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(0).Codigo;
            // Servico 0 and IVA 14 make a stocked product whose unit sells at 100 + 14 = 114, the
            // price most expected totals here are built from.
            StockRentatix stock = Produto("AGUA", 0, 14);
            // Como EntradaPage: a compra, a linha de entrada, o stock e o fecho.
            DocumentoRentatix compra = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.COMPRA), 3);
            // This entry row is the first lot: Qtdade and Actual 10 at cost 50, so Total 10 × 50 =
            // 500. The cancel and return code later walks stocksaidaentrada links from sale lines
            // back to entry rows like this one.
            new StockEntradaRentatix { Documento = { Codigo = compra.Codigo }, ProdutoUnidade = { Codigo = Unidade(stock).Codigo }, Stock = { Codigo = stock.Codigo }, Custo = 50, Qtdade = 10, Actual = 10, Descricao = "AGUA", Total = 500, Abreviatura = "UN", QtdadeUnidade = 1, CodFornecedor = 3 }.Inserir();
            // The stock count is raised by its own call, apart from the entry row; the tests count
            // on 10 units on hand once Loja returns.
            StockRentatix.AumetarStock(stock.Codigo, 10);
            // The purchase is closed with the same 500 as the entry total.
            DocumentoRentatix.FecharDocumento(compra.Codigo, 500, "");
            // This re-read returns the stock after the purchase. Tests still call Qtdade for the
            // current amount, because this object does not follow later sales.
            return new StockRentatix(stock.Codigo).Get(2);
        }

        /// <summary>
        /// Como ProdutosAdd/ServicosAdd: produto, stock no armazém padrão, a unidade com PrecoVenda
        /// = 100 × (1 + IVA) e a entrada de quantidade 0.
        /// </summary>
        static StockRentatix Produto(string nome, int servico, int iva)
        {
            // The tax is found by description: "ISENTO" when iva is 0, otherwise "IVA " + iva +
            // "%", so 14 looks up "IVA 14%". Inserir returns the new product code.
            int produto = new ProdutoRentatix { Descricao = nome, Servico = servico, Taxa = { Codigo = Motor.BuscarCodigoPelaDescricao(TaxaImpostoRentatix.Tabela, iva == 0 ? "ISENTO" : "IVA " + iva + "%") } }.Inserir();
            // One stock row per product, in the default warehouse, with status 1.
            new StockRentatix { Produto = { Codigo = produto }, Armazem = { Codigo = ArmazemRentatix.GetArmazemPadrao() }, status = 1 }.Inserir();
            // Preco is the net 100 and PrecoVenda is 100 + iva. For iva 14 that gives 114, the
            // same as 100 × 1.14 only because the net price is 100.
            new ProdutoUnidadeRentatix { Produto = { Codigo = produto }, Unidade = { Codigo = Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE") }, Qtdade = 1, Preco = 100, PrecoVenda = 100 + iva }.Inserir();
            // The stock row is found again by product and warehouse so that the returned object
            // carries its code and product.
            StockRentatix stock = new StockRentatix(StockRentatix.GetByProdutoArmazem(produto, ArmazemRentatix.GetArmazemPadrao())).Get(2);
            // An entry row with no quantity, as the product screens create it; the stocked lots
            // come from the purchases.
            new StockEntradaRentatix { ProdutoUnidade = { Codigo = Unidade(stock).Codigo }, Stock = { Codigo = stock.Codigo }, Descricao = nome, Abreviatura = "UN", QtdadeUnidade = 1 }.Inserir();
            return stock;
        }

        /// <summary>
        /// Produto inserts a single unit per product, so the first row of GetByProduto is that
        /// unit.
        /// </summary>
        static ProdutoUnidadeRentatix Unidade(StockRentatix stock) =>
            new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProduto(stock.Produto.Codigo).Rows[0][0]).Get(1);

        /// <summary>
        /// Document types are found by their description, e.g. Constante.TipoDocumentos.FACTURA.
        /// </summary>
        static int Tipo(string descricao) => TipoDocumentoRentatix.GetByDescricao(descricao).Codigo;

        /// <summary>
        /// Payment methods are found by description, e.g. "NUMERARIO" or CONTA CLIENTE.
        /// </summary>
        static int Forma(string descricao) => new FormaPagamentoRentatix().Get(descricao).Codigo;

        /// <summary>Como ClientesAdd: a entidade da empresa e a sua morada.</summary>
        static int Cliente(string nome)
        {
            // The entity belongs to the current company; Inserir returns its code, which the tests
            // use as the customer.
            int codigo = new Entidade { Nome = nome, Contribuinte = "5417000000", TipoEntidade = { Codigo = 1 }, Empresas = { Codigo = Motor.Empresa.Codigo } }.Inserir();
            // Each customer gets the address "LUANDA", the same text the tests pass when they
            // close invoices.
            new MoradaRentatix { Descricao = "LUANDA", Entidade = { Codigo = codigo } }.Inserir();
            return codigo;
        }

        /// <summary>
        /// POSWindows.LancarProduto: o documento nasce com a primeira linha, e a linha leva o
        /// preço com IVA da unidade.
        /// </summary>
        static DocumentoRentatix Vender(StockRentatix stock, string tipo, int entidade, double qtd, bool isento = false)
        {
            // A code above zero shows that Criar inserted the document before any line is added.
            DocumentoRentatix doc = DocumentoRentatix.Criar(Tipo(tipo), entidade);
            Assert.True(doc.Codigo > 0);
            ProdutoUnidadeRentatix pu = Unidade(stock);
            // The price passed is the unit's VAT-inclusive PrecoVenda, 114 for AGUA, with no
            // discount. Lines keep the net price, as VendaDeMilhares shows when 11400 is stored as
            // 10000. Passing isento true leaves stock untouched, as the proforma test shows.
            doc.LancarSaidaStock(stock, "", pu, qtd, 0.00, isento, false, pu.PrecoVenda, false, 0, 0.00);
            return doc;
        }

        /// <summary>POSWindows.Calcular sem retenção: linhas + IVA.</summary>
        static double TotalVenda(DocumentoRentatix doc) =>
            DocumentoRentatix.GetTotalIliquido(doc.Codigo) + DocumentoRentatix.GetTotalImposto(doc.Codigo);

        /// <summary>frmPagamentopos.Finalizar para um método, depois FecharDocumento.</summary>
        static DocumentoRentatix FecharPago(DocumentoRentatix doc, string forma, double recebido)
        {
            // TotalVenda adds the net lines and the VAT, e.g. for 2 AGUA: 200 + 28 = 228.
            double total = TotalVenda(doc);
            // The total is both the amount due and the paid amount; the received value sets the
            // change, e.g. 300 − 228 = 72 in the first test.
            Assert.True(doc.EfectuarPagamento(Forma(forma), "", total, recebido, 0, 0, Motor.Moeda, false));
            // The payment is recorded before the close; after FecharDocumento the tests find a
            // document number and a hash.
            DocumentoRentatix.FecharDocumento(doc.Codigo, total, "", "");
            // The re-read after the close returns the number, state, total and hash as stored.
            return new DocumentoRentatix(doc.Codigo).Get(1);
        }

        /// <summary>
        /// The expected numbers are built as type, space, current year, "/", sequence.
        /// </summary>
        static string Ano => Motor.getDataActual().Year.ToString();

        /// <summary>
        /// State codes are looked up from the EstadoRentatix.Status enum rather than written as
        /// numbers.
        /// </summary>
        static int Estado(EstadoRentatix.Status s) => EstadoRentatix.GetIdEstado(s);

        /// <summary>
        /// Stock is re-read on each call so that each assert sees the quantity after the steps
        /// before it.
        /// </summary>
        static double Qtdade(StockRentatix stock) => new StockRentatix(stock.Codigo).Get(0).Qtdade;

        /// <summary>
        /// One counter sale: a numbered, signed FR, with stock taken and the payment and change
        /// stored.
        /// </summary>
        [Fact]
        public void VenderNoPos_FacturaReciboNumeradaAssinadaComStockEPagamento()
        {
            StockRentatix stock = Loja();
            // Two AGUA for entity code 2, the entity the counter sales in this file use.
            DocumentoRentatix doc = Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 2);
            // 2 × 114 = 228, checked before any payment exists.
            Assert.Equal(228, TotalVenda(doc), 2);

            // 300 in cash for a 228 sale.
            DocumentoRentatix fr = FecharPago(doc, "NUMERARIO", 300);

            // The first FR of the year gets sequence 1.
            Assert.Equal("FR " + Ano + "/1", fr.NumDocumento);
            // The close sets the document's state to FECHADO.
            Assert.Equal(Estado(EstadoRentatix.Status.FECHADO), fr.Estado.Codigo);
            Assert.Equal(228, fr.Total, 2);
            // Closing signs the document, so the hash is no longer empty.
            Assert.False(string.IsNullOrEmpty(fr.Hash));
            // 10 bought − 2 sold = 8.
            Assert.Equal(8, Qtdade(stock));
            DataRow pag = PagamentoRentatix.GetByDocumento(fr.Codigo).Rows[0];
            // Change: 300 received − 228 due = 72.
            Assert.Equal(72, Conversor.GetDouble(pag["Troco"]), 2);
            // NUMERARIO (frmPagamentopos procura-o pela descrição) é o código 1 das páginas de numerário.
            Assert.Equal(1, Conversor.GetNumero(pag["CodFormaPagamento"]));
        }

        /// <summary>
        /// Preços de milhares: o "N2" pt escreve "10 000,00" (espaço inseparável) e a linha lê-o de
        /// volta (LancarSaidaStock), como as caixas dos ecrãs com GetDouble.
        /// </summary>
        [Fact]
        public void VendaDeMilhares_PrecosETotaisGuardados()
        {
            // Thousands: an exact N2 round-trip, then two VAT-inclusive prices that must be stored
            // net.
            StockRentatix agua = Loja();
            // A value formatted with N2 and read back through Conversor.GetDouble must return
            // 25000.50 under the current culture.
            Assert.Equal(25000.50, Conversor.GetDouble(25000.50.ToString("N2")), 2);
            // A service product (servico 1) that also sells at 114 per unit.
            StockRentatix entrega = Produto("ENTREGA", 1, 14);
            DocumentoRentatix doc = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Factura_Recibo), 2);
            // 11400 with VAT at 14% is stored as a net line price of 10000.
            doc.LancarSaidaStock(agua, "", Unidade(agua), 1, 0.00, false, false, 11400, false, 0, 0.00);
            // 1140 with VAT is stored as a net 1000.
            doc.LancarSaidaStock(entrega, "", Unidade(entrega), 1, 0.00, false, false, 1140, false, 0, 0.00);

            // 13000 received against 12540 due.
            DocumentoRentatix fr = FecharPago(doc, "NUMERARIO", 13000);

            // The lines are read one by one and sorted by price so the arrays below compare in a
            // fixed order.
            var linhas = StockSaidaRentatix.GetByDocumento(fr.Codigo).Rows.Cast<DataRow>().Select(l => new StockSaidaRentatix(l["Codigo"]).Get(0)).OrderBy(l => l.Preco).ToList();
            Assert.Equal(new[] { 1000.0, 10000.0 }, linhas.Select(l => l.Preco));
            Assert.Equal(new[] { 1000.0, 10000.0 }, linhas.Select(l => l.Total));
            // 11400 + 1140 = 12540: the net lines plus 14% VAT.
            Assert.Equal(12540, fr.Total, 2);
        }

        /// <summary>
        /// Numbering runs per document type and year, and each FR's hash chains to the previous
        /// FR's hash.
        /// </summary>
        [Fact]
        public void Numeracao_PorTipoEAnoECadeiaDeHashAssinada()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            // An FR of one AGUA, paid exactly 114.
            DocumentoRentatix fr1 = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1), "NUMERARIO", 114);
            DocumentoRentatix ft = Vender(stock, Constante.TipoDocumentos.FACTURA, cliente, 1);
            // An FT is closed without any payment.
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA");
            DocumentoRentatix fr2 = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1), "NUMERARIO", 114);

            // The FT has its own sequence and starts at 1.
            Assert.Equal("FT " + Ano + "/1", new DocumentoRentatix(ft.Codigo).Get(0).NumDocumento);
            // The FT closed in between does not advance the FR sequence, so the second FR is
            // number 2.
            Assert.Equal("FR " + Ano + "/2", fr2.NumDocumento);
            // Cada FR assina data, hora, número e total com o hash da FR anterior, mesmo no mesmo segundo.
            Assert.Equal(InvoiceF.CriarHash(Conversor.FormatoData(fr2.Data), SaftMotor.FormatData(fr2.Hora), fr2.NumDocumento, fr2.Total, fr1.Hash), fr2.Hash);
            // The first FR passes an empty string where the second passes fr1.Hash.
            Assert.Equal(InvoiceF.CriarHash(Conversor.FormatoData(fr1.Data), SaftMotor.FormatData(fr1.Hora), fr1.NumDocumento, fr1.Total, ""), fr1.Hash);
        }

        /// <summary>
        /// A debit note taken from a closed FT keeps its customer and reference and is left as an
        /// amount owed.
        /// </summary>
        [Fact]
        public void NotaDeDebito_RetomaOReferenciadoEFicaEmDivida()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            DocumentoRentatix ft = Vender(stock, Constante.TipoDocumentos.FACTURA, cliente, 1);
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA");

            // LancarProduto (ND): frmSelectDocumento dá a referência; o cliente é o dela; a ligação fica gravada.
            DocumentoRentatix referencia = new DocumentoRentatix(ft.Codigo).Get(1);
            // The debit note's customer is the one on the referenced FT.
            DocumentoRentatix nd = Vender(stock, Constante.TipoDocumentos.NOTA_DE_DEBITO, referencia.Entidade.Codigo, 1);
            // The ND–FT link row is written right after the note is created, before any reopening
            // reads it.
            Assert.True(new ObteTo.Business.DocumentoNotaDebitoRentatix { NotaDebito = { Codigo = nd.Codigo }, Documento = { Codigo = referencia.Codigo } }.Inserir());

            // LerVendaAberta ao reabrir a janela: a ND aberta e o seu documento de referência.
            Assert.Equal(nd.Codigo, DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.NOTA_DE_DEBITO)));
            // The link is found from the ND code alone, as the window does when it reopens.
            var ligacao = new ObteTo.Business.DocumentoNotaDebitoRentatix { NotaDebito = { Codigo = nd.Codigo } }.GetPorNotaDebito();
            Assert.Equal(ft.Codigo, ligacao.Documento.Codigo);

            // Finalizar: referência FT, logo PorPagar = TotalVenda; o fecho cita a referência.
            DocumentoRentatix d = new DocumentoRentatix(nd.Codigo).Get(0);
            // The amount owed is set before the close: 1 × 114.
            d.PorPagar = TotalVenda(nd);
            d.Actualizar();
            // The observation names the referenced document's number and type; the assert below
            // looks for "FT <year>/1" in it.
            DocumentoRentatix.FecharDocumento(nd.Codigo, TotalVenda(nd), "LUANDA", "Documento emitido com base no documento nº " + ligacao.Documento.NumDocumento + " (" + ligacao.Documento.TipoDocumento.Descricao + ")");
            DocumentoRentatix lida = new DocumentoRentatix(nd.Codigo).Get(0);
            Assert.Equal("ND " + Ano + "/1", lida.NumDocumento);
            // The 114 set before the close is still owed after it.
            Assert.Equal(114, lida.PorPagar, 2);
            Assert.Contains("FT " + Ano + "/1", lida.Observacao);
            // The FT and the ND each took one unit: 10 − 1 − 1 = 8.
            Assert.Equal(8, Qtdade(stock));
        }

        /// <summary>
        /// Cancelling an unfinished sale puts the stock back and removes the document.
        /// </summary>
        [Fact]
        public void CancelarVenda_DevolveStockEApagaDocumento()
        {
            StockRentatix stock = Loja();
            // Three units go onto an FR that is never closed.
            DocumentoRentatix doc = Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 3);
            // Stock falls when the line is entered, before any close: 10 − 3 = 7.
            Assert.Equal(7, Qtdade(stock));

            // POSWindows.btnCancelar_Click: por linha, o stock volta por cada ligação à entrada.
            foreach (DataRow linha in StockSaidaRentatix.GetByDocumento(doc.Codigo).Rows)
            {
                // Each line is read in full for its code and unit.
                StockSaidaRentatix saida = new StockSaidaRentatix(Conversor.GetNumero(linha["Codigo"])).Get(4);
                // A line can be linked to several entry rows; each link holds the quantity taken
                // from that entry.
                foreach (DataRow l in Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + saida.Codigo).Rows)
                {
                    var ligacao = new EvsaLin.Stock.StockSaidaEntradaRentatix(l["Codigo"]).Get(2);
                    // The link quantity goes through Motor.AdicionarQuantidadeUnidade with the
                    // line's unit before it is added back.
                    double qtd = Motor.AdicionarQuantidadeUnidade(saida.ProdutoUnidade.Codigo, ligacao.Qtdade);
                    // The entry's remaining quantity and the stock count are both raised by the
                    // same amount.
                    StockEntradaRentatix.AumetarEntrada(ligacao.StockEntrada.Codigo, qtd);
                    StockRentatix.AumetarStock(ligacao.StockEntrada.Stock.Codigo, qtd);
                }
                // The links are deleted before their line, so no stocksaidaentrada row is left
                // pointing at a deleted line.
                Motor.Conexao.Delete(Constante.Tabela.StockSaidaEntrada, "CodStockSaida=" + saida.Codigo);
                Motor.Conexao.Delete(StockSaidaRentatix.Tabela, "Codigo=" + saida.Codigo);
            }
            // The document is annulled only once its lines and links are gone.
            Assert.True(DocumentoRentatix.AnularDocumentoSaidaStock(doc.Codigo));

            // All three units are back: 7 + 3 = 10.
            Assert.Equal(10, Qtdade(stock));
            // After the annulment a read of the document gives Codigo 0.
            Assert.Equal(0, new DocumentoRentatix(doc.Codigo).Get(0).Codigo);
            // No FR is left open for the window to resume.
            Assert.Equal(0, DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.Factura_Recibo)));
        }

        /// <summary>
        /// A sale left pending stays out of the open-document lookup until it is resumed by code
        /// and then closes normally.
        /// </summary>
        [Fact]
        public void DeixarPendenteERetomar_FechaComoVendaNormal()
        {
            StockRentatix stock = Loja();
            DocumentoRentatix doc = Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1);
            // Before it is set aside, the sale is the open FR the window would reload.
            Assert.Equal(doc.Codigo, DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.Factura_Recibo)));

            // btnDeixarPendente_Click: Pendente = 1 e estado PENDENTE; a janela começa nova venda.
            DocumentoRentatix pendente = new DocumentoRentatix(doc.Codigo).Get(0);
            // Both Pendente and the state change are saved in one Actualizar.
            pendente.Pendente = 1;
            pendente.Estado.Codigo = Estado(EstadoRentatix.Status.PENDENTE);
            Assert.True(pendente.Actualizar());
            // A pending sale is no longer returned as the open FR, so a new sale can start.
            Assert.Equal(0, DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.Factura_Recibo)));
            // Uma observação (Get e Actualizar) deixa-o na lista dos pendentes.
            DocumentoRentatix.AdicionarObservacao(doc.Codigo, "MESA 4");
            // Pendente is read straight from the table to confirm that adding the observation did
            // not clear it.
            Assert.Equal(1, Conversor.GetNumero(Motor.Conexao.Select("SELECT Pendente FROM documentos WHERE Codigo=" + doc.Codigo).Rows[0][0]));

            // DocumentosPendentes_Click retoma pelo código; mais uma linha e o fecho.
            DocumentoRentatix retomado = new DocumentoRentatix(doc.Codigo).Get(2);
            // One more AGUA at 114 on the resumed document.
            retomado.LancarSaidaStock(stock, "", Unidade(stock), 1, 0.00, false, false, 114, false, 0, 0.00);
            // Two lines of 114 paid with exactly 228.
            DocumentoRentatix fr = FecharPago(retomado, "NUMERARIO", 228);

            // Being set aside does not use up a number; it is still FR 1.
            Assert.Equal("FR " + Ano + "/1", fr.NumDocumento);
            // The close clears the pending flag.
            Assert.Equal(0, fr.Pendente);
            Assert.Equal(228, fr.Total, 2);
            // Each of the two lines took one unit: 10 − 2 = 8.
            Assert.Equal(8, Qtdade(stock));
        }

        /// <summary>
        /// Converting a proforma copies its lines into an FT, which then takes stock, and marks the
        /// proforma as invoiced.
        /// </summary>
        [Fact]
        public void ConverterProforma_FacturaComAsLinhasDaOrigemEOrigemFacturada()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            // A proforma é isenta de stock (TipoDocumento.Stock = ISENTO).
            DocumentoRentatix pp = Vender(stock, Constante.TipoDocumentos.PROFORMA, cliente, 4, true);
            // The proforma closes at 4 × 114 = 456.
            DocumentoRentatix.FecharDocumento(pp.Codigo, TotalVenda(pp), "LUANDA");
            // Stock-exempt lines leave the 10 units untouched.
            Assert.Equal(10, Qtdade(stock));

            // ConverterDocumento_Click → LancarProformaOrcamento → FecharVendaDinheiroCartao.
            DocumentoRentatix prof = new DocumentoRentatix(pp.Codigo).Get(1);
            // The FT goes to the proforma's customer.
            DocumentoRentatix ft = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.FACTURA), prof.Entidade.Codigo);
            // Each proforma line is copied into the FT with LancarSaidaStockDocumento.
            foreach (DataRow linha in StockSaidaRentatix.GetByDocumento(pp.Codigo).Rows)
                ft.LancarSaidaStockDocumento(new StockSaidaRentatix(linha[0]).Get(1), false);
            // The observation cites the proforma's number.
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA", "Documento emitido com base no documento nº " + prof.NumDocumento);
            // Facturado = 1 marks the proforma as converted; it is saved with Actualizar.
            prof.Facturado = 1;
            prof.Actualizar();

            // The FT total equals the proforma's 456.
            Assert.Equal(456, new DocumentoRentatix(ft.Codigo).Get(0).Total, 2);
            Assert.Equal("FT " + Ano + "/1", new DocumentoRentatix(ft.Codigo).Get(0).NumDocumento);
            // The copied lines do take stock: 10 − 4 = 6.
            Assert.Equal(6, Qtdade(stock));
            Assert.Equal(1, new DocumentoRentatix(pp.Codigo).Get(0).Facturado);
        }

        /// <summary>
        /// Duplicating a closed sale turns the stored net price back into the VAT-inclusive price
        /// LancarSaidaStock expects.
        /// </summary>
        [Fact]
        public void DuplicarDocumento_LinhaComOMesmoPrecoLiquido()
        {
            StockRentatix stock = Loja();
            // The original is a paid FR of 2 AGUA.
            DocumentoRentatix origem = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 2), "NUMERARIO", 228);
            // The line's Preco is the net 100.
            StockSaidaRentatix saida = new StockSaidaRentatix(StockSaidaRentatix.GetByDocumento(origem.Codigo).Rows[0]["Codigo"]).Get(2);

            // DuplicarDocumentoSelecionado: o preço líquido volta a levar o IVA (100 + 100·14/100).
            DocumentoRentatix copia = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Factura_Recibo), origem.Entidade.Codigo);
            // With tax 14 the price becomes 100 + 100 × 14 / 100 = 114, the same VAT-inclusive
            // price the original line was given.
            copia.LancarSaidaStock(stock, "", saida.ProdutoUnidade, saida.Qtdade, 0.00, false, false, saida.Preco + saida.Preco * stock.Produto.Taxa.Taxa / 100, false, 0, 0.00);

            StockSaidaRentatix linha = new StockSaidaRentatix(StockSaidaRentatix.GetByDocumento(copia.Codigo).Rows[0]["Codigo"]).Get(0);
            // The copy stores the same net 100.
            Assert.Equal(saida.Preco, linha.Preco, 2);
            Assert.Equal(TotalVenda(origem), TotalVenda(copia), 2);
            // Both sales took two units, even though the copy is never closed: 10 − 4 = 6.
            Assert.Equal(6, Qtdade(stock));
        }

        /// <summary>
        /// A debit note and a duplicated invoice take the customer's name from the source document,
        /// not the screen's default.
        /// </summary>
        [Fact]
        public void NotaDeDebitoEDuplicado_LevamONomeDoCliente()
        {
            StockRentatix stock = Loja();
            // The FT is made out to JOANA so that her name can be followed.
            DocumentoRentatix ft = Vender(stock, Constante.TipoDocumentos.FACTURA, Cliente("JOANA"), 1);
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA");
            // The source is read back for its entity and Nome.
            DocumentoRentatix origem = new DocumentoRentatix(ft.Codigo).Get(1);

            // LancarProduto (ND) e DuplicarDocumentoSelecionado: o ecrã deixou CONSUMIDOR FINAL; o
            // cliente e o nome vêm do documento de referência / de origem.
            foreach (string tipo in new[] { Constante.TipoDocumentos.NOTA_DE_DEBITO, Constante.TipoDocumentos.FACTURA })
            {
                // The screen value first, then the source's name: the order in which the screen
                // flow sets Motor.Carrega.NomeCliente before Criar.
                Motor.Carrega.NomeCliente = "CONSUMIDOR FINAL";
                Motor.Carrega.NomeCliente = origem.Nome;
                DocumentoRentatix doc = DocumentoRentatix.Criar(Tipo(tipo), origem.Entidade.Codigo);
                // Each new document, ND or FT, is expected to be stored with JOANA as its name.
                Assert.Equal("JOANA", new DocumentoRentatix(doc.Codigo).Get(0).Nome);
            }
        }

        /// <summary>
        /// A quote with a stocked line and a service line converts into an FT; only the FT takes
        /// stock.
        /// </summary>
        [Fact]
        public void ConverterOrcamentoComServico_FacturaComAsLinhas()
        {
            StockRentatix agua = Loja();
            StockRentatix entrega = Produto("ENTREGA", 1, 14);
            int cliente = Cliente("JOANA");
            // One AGUA, stock-exempt, on the quote.
            DocumentoRentatix or = Vender(agua, Constante.TipoDocumentos.ORCAMENTO, cliente, 1, true);
            // The service line is also stock-exempt at 114.
            or.LancarSaidaStock(entrega, "", Unidade(entrega), 1, 0.00, true, false, 114, false, 0, 0.00);
            // The quote closes at 114 + 114 = 228.
            DocumentoRentatix.FecharDocumento(or.Codigo, TotalVenda(or), "LUANDA");

            // LancarProformaOrcamento: só os produtos com stock são comparados com a quantidade.
            DataTable linhas = StockSaidaRentatix.GetByDocumento(or.Codigo);
            // The stock check the conversion makes before copying lines.
            foreach (DataRow l in linhas.Rows)
            {
                StockSaidaRentatix saida = new StockSaidaRentatix(l[0]).Get(1);
                // Each line's product is looked up as a stock row for its quantity and its service
                // flag.
                StockRentatix s = new StockRentatix().GetFromCodProduto(2, saida.ProdutoUnidade.Produto.Codigo);
                // The check fails only for a non-service product with less stock than the line:
                // AGUA has 10 for 1, and ENTREGA is a service.
                Assert.False(s.Produto.Servico == 0 && s.Qtdade < saida.Qtdade);
            }
            // The FT is made out to the quote's customer.
            DocumentoRentatix ft = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.FACTURA), cliente);
            foreach (DataRow l in linhas.Rows)
                ft.LancarSaidaStockDocumento(new StockSaidaRentatix(l[0]).Get(1), false);
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA", "");

            // The FT repeats the quote's 228.
            Assert.Equal(228, new DocumentoRentatix(ft.Codigo).Get(0).Total, 2);
            // Both lines, the service line included, are copied.
            Assert.Equal(2, StockSaidaRentatix.GetByDocumento(ft.Codigo).Rows.Count);
            // Only the FT took stock: 10 − 1 = 9.
            Assert.Equal(9, Qtdade(agua));
        }

        /// <summary>
        /// A mixed payment in which the cash given exceeds the total: the stored amount is the
        /// total and the surplus is change.
        /// </summary>
        [Fact]
        public void PagamentoMistoComTroco_GuardaOValorCoberto()
        {
            StockRentatix stock = Loja();
            DocumentoRentatix doc = Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1);

            // frmPagamentoPOS.Finalizar (misto), 150 em numerário para 114: ajuste = −36.
            double dado = 150, ajuste = TotalVenda(doc) - dado;
            // The amount passed is 150 + (114 − 150) = 114, the part that covers the sale; 150 is
            // what was handed over.
            Assert.True(doc.EfectuarPagamento(Forma("NUMERARIO"), "", dado + ajuste, dado, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(doc.Codigo, TotalVenda(doc), "", "");

            DataRow pag = PagamentoRentatix.GetByDocumento(doc.Codigo).Rows[0];
            // The stored Valor is 114, not the 150 received.
            Assert.Equal(114, Conversor.GetDouble(pag["Valor"]), 2);
            // Change: 150 − 114 = 36.
            Assert.Equal(36, Conversor.GetDouble(pag["Troco"]), 2);
        }

        /// <summary>
        /// A sale larger than the first lot draws from two lots and is still one line with the
        /// quantity asked for.
        /// </summary>
        [Fact]
        public void VendaEmDoisLotes_GuardaAQuantidadePedida()
        {
            StockRentatix stock = Loja();
            // Segundo lote (como EntradaPage): 10 que se juntam aos 10 do primeiro.
            DocumentoRentatix compra = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.COMPRA), 3);
            // The second lot, the same as Loja's: 10 at cost 50.
            new StockEntradaRentatix { Documento = { Codigo = compra.Codigo }, ProdutoUnidade = { Codigo = Unidade(stock).Codigo }, Stock = { Codigo = stock.Codigo }, Custo = 50, Qtdade = 10, Actual = 10, Descricao = "AGUA", Total = 500, Abreviatura = "UN", QtdadeUnidade = 1, CodFornecedor = 3 }.Inserir();
            // Stock on hand rises to 20.
            StockRentatix.AumetarStock(stock.Codigo, 10);
            DocumentoRentatix.FecharDocumento(compra.Codigo, 500, "");

            // 12 saem dos dois lotes: 10 do primeiro e os 2 restantes do segundo.
            DocumentoRentatix fr = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 12), "NUMERARIO", 1368);

            // One line with 12, even though two lots supplied it.
            Assert.Equal(12, Conversor.GetDouble(StockSaidaRentatix.GetByDocumento(fr.Codigo).Rows[0]["Qtdade"]), 2);
            // 12 × 114 = 1368.
            Assert.Equal(1368, fr.Total, 2);
            // 20 − 12 = 8.
            Assert.Equal(8, Qtdade(stock));
        }

        /// <summary>
        /// A restaurant table keeps its account open while lines are added and frees it when the
        /// sale is closed.
        /// </summary>
        [Fact]
        public void RestauranteMesa_ContaAbertaAteAoFecho()
        {
            // The hospitality module, so that sales can be tied to tables.
            StockRentatix stock = Loja(Constante.Modulos.HOTELARIA);
            // A location must exist before a table can point at it by description.
            LocalRentatix local = new LocalRentatix { Descricao = "SALA" };
            local.Inserir();
            // Table number "5", 4 seats, state ATIVO; Inserir returns the table's code, used
            // below.
            int mesa = new MesasRentatix { Numero = "5", Lugares = 4, Local = { Codigo = Motor.BuscarCodigoPelaDescricao(LocalRentatix.Tabela, "SALA") }, Estado = { Codigo = Estado(EstadoRentatix.Status.ATIVO) } }.Inserir();
            // Table sales in this test are FRs.
            int fr = Tipo(Constante.TipoDocumentos.Factura_Recibo);

            // LancarProduto na mesa: Criar(op, ent, mesa) + AbrirMesa (mesa_conta ABERTO).
            DocumentoRentatix doc = DocumentoRentatix.Criar(fr, 2, mesa);
            // AbrirMesa returns the code of the table's account, linked to the document and to the
            // entity's name.
            int conta = MesasRentatix.AbrirMesa(mesa, doc.Codigo, doc.Entidade.Nome);
            // One AGUA at 114.
            doc.LancarSaidaStock(stock, "", Unidade(stock), 1, 0.00, false, false, 114, false, 0, 0.00);
            Assert.True(conta > 0);
            // VerificarMesaOcupada gives the table's account codes as strings; here there is only
            // the one just opened.
            Assert.Equal(new List<string> { conta.ToString() }, MesasRentatix.VerificarMesaOcupada(mesa));
            // The table's document is found by type and table.
            Assert.Equal(doc.Codigo, DocumentoRentatix.DocumentoMesaAberto(fr, mesa));
            // A table sale is not returned as the counter's open FR.
            Assert.Equal(0, DocumentoRentatix.DocumentoAberto(fr));

            // FecharVendaDinheiroCartao: FecharDocumento e FecharMesa.
            FecharPago(doc, "NUMERARIO", 114);
            // The table account is closed after the FR has been paid and closed.
            MesasRentatix.FecharMesa(conta, mesa, doc.Codigo);
            // No account is left on the table.
            Assert.Empty(MesasRentatix.VerificarMesaOcupada(mesa));
            // No open document is left on the table.
            Assert.Equal(0, DocumentoRentatix.DocumentoMesaAberto(fr, mesa));
            // The closed document keeps "MESA " plus the table's code.
            Assert.Equal("MESA " + mesa, new DocumentoRentatix(doc.Codigo).Get(0).Mesa);
        }

        /// <summary>
        /// Merging tables moves one table's order onto another until a single FR holds every line.
        /// </summary>
        [Fact]
        public void UnirMesas_OPedidoPassaAEscolhidaEFechaNumaFR()
        {
            StockRentatix stock = Loja(Constante.Modulos.HOTELARIA);
            new LocalRentatix { Descricao = "SALA" }.Inserir();
            // Tables "5", "7" and "9"; their codes are kept in that order.
            int[] mesas = new[] { "5", "7", "9" }.Select(n => new MesasRentatix { Numero = n, Lugares = 4, Local = { Codigo = Motor.BuscarCodigoPelaDescricao(LocalRentatix.Tabela, "SALA") }, Estado = { Codigo = Estado(EstadoRentatix.Status.ATIVO) } }.Inserir()).ToArray();
            int fr = Tipo(Constante.TipoDocumentos.Factura_Recibo);
            // LancarProduto nas mesas 5 e 9 (a 7 fica livre): Criar, AbrirMesa e uma linha.
            foreach (int mesa in new[] { mesas[0], mesas[2] })
            {
                // Tables 5 and 9 each get their own document, account and one AGUA.
                DocumentoRentatix doc = DocumentoRentatix.Criar(fr, 2, mesa);
                MesasRentatix.AbrirMesa(mesa, doc.Codigo, doc.Entidade.Nome);
                doc.LancarSaidaStock(stock, "", Unidade(stock), 1, 0.00, false, false, 114, false, 0, 0.00);
            }

            // btnUnir_Click → UnirMesas: o pedido da mesa actual vai para a escolhida (as linhas
            // para o pedido aberto nela, ou o pedido todo quando lá não há); só depois a conta da
            // mesa actual fecha.
            void Unir(int actual, int escolhida)
            {
                // The account of the table being merged away; it is closed after the move.
                int conta = Conversor.GetNumero(MesasRentatix.VerificarMesaOcupada(actual)[0]);
                // A table with no open document gives 0.
                int origem = DocumentoRentatix.DocumentoMesaAberto(fr, actual), destino = DocumentoRentatix.DocumentoMesaAberto(fr, escolhida);
                // If the chosen table has no document, an account is opened there pointing at the
                // origin document, so the whole order moves. Otherwise the origin's stock lines
                // get the destination's document code.
                Assert.True(destino == 0 ? MesasRentatix.AbrirMesa(escolhida, origem, "CONSUMIDOR FINAL") > 0
                    : Motor.Conexao.Update(StockSaidaRentatix.Tabela, new List<string> { Constante.Campo.CodDocumento }, new List<object> { destino }, Constante.Campo.CodDocumento, origem));
                // The account of the table left behind is closed only after its order has moved.
                MesasRentatix.FecharMesa(conta, actual, origem);
            }
            // Table 7 is free, so it takes table 5's document as it is.
            Unir(mesas[0], mesas[1]);
            // Table 5 has nothing left.
            Assert.Empty(MesasRentatix.VerificarMesaOcupada(mesas[0]));
            // Table 9 already has a document, so the line that came from table 5 is moved into it.
            Unir(mesas[1], mesas[2]);

            // FecharVendaDinheiroCartao na mesa 9: uma FR com as duas linhas; nenhuma mesa ocupada.
            int codigo = DocumentoRentatix.DocumentoMesaAberto(fr, mesas[2]);
            // Two lines of 114: 228.
            DocumentoRentatix fechada = FecharPago(new DocumentoRentatix(codigo).Get(1), "NUMERARIO", 228);
            // Table 9's account is closed after the payment.
            MesasRentatix.FecharMesa(Conversor.GetNumero(MesasRentatix.VerificarMesaOcupada(mesas[2])[0]), mesas[2], codigo);
            // Only one FR was closed, so it is number 1.
            Assert.Equal("FR " + Ano + "/1", fechada.NumDocumento);
            Assert.Equal(228, fechada.Total, 2);
            // Both lines now belong to table 9's document.
            Assert.Equal(2, StockSaidaRentatix.GetByDocumento(codigo).Rows.Count);
            // No table is left with an open account.
            Assert.Empty(MesasRentatix.MesasOcupadas());
            // Each of the two lines took one unit: 10 − 2 = 8.
            Assert.Equal(8, Qtdade(stock));
        }

        /// <summary>
        /// On the issued-documents screen only a closed FT or FR goes on to a return; a document
        /// still open does not.
        /// </summary>
        [Fact]
        public void Emitidos_OFechadoSegueParaDevolucaoEOAbertoNao()
        {
            StockRentatix stock = Loja();
            // A paid and closed FR.
            DocumentoRentatix fr = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1), "NUMERARIO", 114);
            // An FT that is never closed.
            DocumentoRentatix aberto = Vender(stock, Constante.TipoDocumentos.FACTURA, Cliente("ANA"), 1);

            // EmitidosPages.Anular_Click lê Get(2): só FT/FR fechados seguem para a nota de crédito.
            DocumentoRentatix lido = new DocumentoRentatix(fr.Codigo).Get(2);
            // The closed FR reads back as FECHADO.
            Assert.Equal(Estado(EstadoRentatix.Status.FECHADO), lido.Estado.Codigo);
            // The type description read back is the FR constant the screen compares with.
            Assert.Equal(Constante.TipoDocumentos.Factura_Recibo, lido.TipoDocumento.Descricao);
            // The open FT is not FECHADO.
            Assert.NotEqual(Estado(EstadoRentatix.Status.FECHADO), new DocumentoRentatix(aberto.Codigo).Get(2).Estado.Codigo);
        }

        /// <summary>
        /// DevolucaoProdutoPage.GerarNotaCredito com as linhas dadas escolhidas: a NC, a entrada e
        /// a linha de cada uma, o devolvido reposto nas entradas ligadas, a origem anulada quando
        /// toda creditada, e o reembolso (FR, documento DEBITO do operador com o método do primeiro
        /// pagamento) ou a baixa do em dívida.
        /// </summary>
        static DocumentoRentatix Devolver(int codDocumento, out DocumentoRentatix correcao, params int[] linhas)
        {
            // The origin is read once, before any change, for its total, entity, amount owed,
            // number and address.
            DocumentoRentatix documento = new DocumentoRentatix(codDocumento).Get(2);
            // total builds the credit note's value from price, tax and quantity; totalVolta holds
            // the refund built from each line's Total.
            double total = 0, totalVolta = 0;
            foreach (int l in linhas)
            {
                // TotalSelecionado: o total de cada linha com o seu IVA.
                StockSaidaRentatix linha = new StockSaidaRentatix(l).Get(0);
                // E.g. Total 1000 with Taxa 14: 1000 × 1.14 = 1140.0000000000002.
                totalVolta += linha.Total * (1 + linha.Taxa / 100);
            }
            // Mais do que o total do documento é recusado, comparados como dinheiro.
            correcao = null;
            // Both sides are rounded to 2 places, so 1140.0000000000002 against a 1140 total is
            // accepted. A larger return gives null with no credit note and no refund.
            if (System.Math.Round(documento.Total, 2) < System.Math.Round(totalVolta, 2))
                return null;
            // The credit note goes to the origin's customer.
            DocumentoRentatix nc = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.NOTA_DE_CREDITO), documento.Entidade.Codigo);
            foreach (int l in linhas)
            {
                StockSaidaRentatix saida = new StockSaidaRentatix(l).Get(4);
                // Net plus VAT, e.g. 1000 + 100 × 14 × 10 / 100 = 1140.
                total += saida.Total + saida.Preco * saida.Taxa * saida.Qtdade / 100;
                // Every entry link of the line; the first one gives the stock row for the credit
                // note's entry.
                DataTable ligacoes = Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + saida.Codigo);
                var entrada = new EvsaLin.Stock.StockSaidaEntradaRentatix(ligacoes.Rows[0]["Codigo"]).Get(2).StockEntrada;
                // The credit note's entry row takes the line's QtdadeNotaCredito at the line's net
                // Preco as cost.
                new StockEntradaRentatix { Documento = { Codigo = nc.Codigo }, ProdutoUnidade = { Codigo = saida.ProdutoUnidade.Codigo }, Stock = { Codigo = entrada.Stock.Codigo }, Custo = saida.Preco, Qtdade = saida.QtdadeNotaCredito, Descricao = saida.Descricao, Total = saida.Preco * saida.QtdadeNotaCredito, Abreviatura = Motor.Moeda, QtdadeUnidade = 1 }.Inserir();
                // The credit note's own line for the same quantity.
                nc.LancarSaidaStockNotaCredito(saida, saida.QtdadeNotaCredito);
                // Stock goes back per link, so a line drawn from two lots puts each lot's share
                // back into its own entry.
                foreach (DataRow r in ligacoes.Rows)
                {
                    var ligacao = new EvsaLin.Stock.StockSaidaEntradaRentatix(r["Codigo"]).Get(2);
                    // The link quantity goes through Motor.AdicionarQuantidadeUnidade, as in the
                    // cancel test.
                    double qtdade = Motor.AdicionarQuantidadeUnidade(saida.ProdutoUnidade.Codigo, ligacao.Qtdade);
                    StockEntradaRentatix.AumetarEntrada(ligacao.StockEntrada.Codigo, qtdade);
                    StockRentatix.AumetarStock(ligacao.StockEntrada.Stock.Codigo, qtdade);
                }
                // QtdadeNotaCredito is set to 0 and saved; the sum below selects the lines where
                // it is 0.
                saida.QtdadeNotaCredito = 0;
                saida.Actualizar();
            }
            // The origin's lines with qtdadenotacredito = 0, summed with VAT, as one value.
            double creditado = Conversor.GetDouble(Motor.Conexao.Select("SELECT sum(total + (total*taxa/100)) as total FROM stocksaida where CodDocumento=" + codDocumento + " and qtdadenotacredito = 0").Rows[0][0]);
            // The origin counts as annulled when its total equals that sum formatted with N2 and
            // read back, e.g. a 1140 FR with all its lines returned.
            bool anulada = documento.Total == Conversor.GetDouble(creditado.ToString("N2"));
            DocumentoRentatix doc = new DocumentoRentatix(codDocumento).Get(1);
            // Retificado is 1 only when the whole document was credited.
            doc.Retificado = anulada ? 1 : 0;
            if (anulada)
            {
                // A fully credited origin is also set to ANULADO.
                doc.Estado.Codigo = Estado(EstadoRentatix.Status.ANULADO);
                doc.Actualizar();
            }
            // A paid FR is refunded; any other type has its amount owed reduced instead.
            if (doc.TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.Factura_Recibo))
            {
                // The refund is a DEBITO document for the operator's entity.
                correcao = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.DEBITO), Motor.UtilizadorCodEntidade);
                // The refund's documentosaida row carries the observation "AVARIA".
                Motor.Conexao.Insert(Constante.Tabela.DocumentoSaida, new[] { Constante.Campo.CodDocumento, Constante.Campo.Observacao }, new object[] { correcao.Codigo, "AVARIA" });
                // The first payment of the origin decides which method the refund uses.
                DataRow pago = PagamentoRentatix.GetByDocumento(codDocumento).Rows[0];
                // The refund pays out exactly totalVolta.
                Assert.True(correcao.EfectuarPagamento(Conversor.GetNumero(pago["CodFormaPagamento"]), "", totalVolta, totalVolta, 0, 0, Motor.Moeda, false));
                // The refund is closed with the same amount.
                DocumentoRentatix.FecharDocumento(correcao.Codigo, totalVolta, "", "Devolução");
            }
            else
            {
                // E.g. owed 1140 − returned 1026 = 114.
                doc.PorPagar = documento.PorPagar - totalVolta;
                doc.Actualizar();
            }
            // The link row is "ANULAÇÃO" for a full credit and "RECTIFICAÇÃO" otherwise, citing
            // the origin's number.
            Motor.Conexao.Insert("DocumentoNotaCredito", new[] { "coddocumento", "codnotacredito", "descricao", "nota", "observacao" }, new object[] { codDocumento, nc.Codigo, anulada ? "ANULAÇÃO" : "RECTIFICAÇÃO", "Documento de Origem: " + documento.NumDocumento, "AVARIA" });
            // The credit note is closed last, with its total and the origin's address.
            DocumentoRentatix.FecharDocumento(nc.Codigo, total, documento.Morada, "");
            return nc;
        }

        /// <summary>
        /// Returning every line of a paid FR issues a credit note, a cash refund and annuls the FR.
        /// </summary>
        [Fact]
        public void DevolverFacturaRecibo_NotaDeCreditoReembolsoEOriginalAnulada()
        {
            StockRentatix stock = Loja();
            // 10 × 114: a soma com o IVA dá 1140.0000000000002.
            DocumentoRentatix fr = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 10), "NUMERARIO", 1140);

            // The FR's only line, all 10 units.
            DocumentoRentatix nc = Devolver(fr.Codigo, out DocumentoRentatix correcao, Conversor.GetNumero(StockSaidaRentatix.GetByDocumento(fr.Codigo).Rows[0]["Codigo"]));

            DocumentoRentatix lida = new DocumentoRentatix(nc.Codigo).Get(0);
            // The first credit note of the year is number 1.
            Assert.Equal("NC " + Ano + "/1", lida.NumDocumento);
            // The credit note totals 1140 with VAT.
            Assert.Equal(1140, lida.Total, 2);
            // All ten units are back: 0 + 10.
            Assert.Equal(10, Qtdade(stock));
            // Fully credited, the FR is annulled.
            Assert.Equal(Estado(EstadoRentatix.Status.ANULADO), new DocumentoRentatix(fr.Codigo).Get(0).Estado.Codigo);
            // The FR's credit, 1140, can be found from the FR's code.
            Assert.Equal(1140, DocumentoRentatix.GetNotaCredito(fr.Codigo), 2);
            // CreateRecibo guarda na linha do recibo a nota de crédito da factura.
            DataTable facturas = new DataTable();
            facturas.Columns.Add("Codigo");
            facturas.Rows.Add(fr.Codigo);
            // CreateRecibo takes a table of invoice codes and the refund's code as a string.
            Assert.True(DocumentoRentatix.CreateRecibo(facturas, correcao.Codigo.ToString()));
            // The receipt row for the FR carries the 1140 credit.
            Assert.Equal(1140, Conversor.GetDouble(Motor.Conexao.Select("SELECT NotaCredito FROM recibo WHERE CodFactura=" + fr.Codigo).Rows[0][0]), 2);
            // The refund paid 1140.
            Assert.Equal(1140, Conversor.GetDouble(PagamentoRentatix.GetByDocumento(correcao.Codigo).Rows[0]["Valor"]), 2);
            // The FR still has just its own payment; the refund sits on the DEBITO document.
            Assert.Single(PagamentoRentatix.GetByDocumento(fr.Codigo).Rows);
            // A FR anulada e o seu reembolso, ambos em numerário, contam no saldo: 1140 − 1140.
            Assert.Equal(0, FormaPagamentoRentatix.BuscarSaldoNumerario(), 2);
        }

        /// <summary>
        /// Partial returns, one from a paid FR and one from an FT still owed, both with VAT, and
        /// each unit is put back into stock once.
        /// </summary>
        [Fact]
        public void DevolucaoParcialComIva_ReembolsoEmDividaEStockUmaVez()
        {
            StockRentatix stock = Loja();
            // A service at 114 that takes no stock.
            StockRentatix servico = Produto("LAVAGEM", 1, 14);
            int cliente = Cliente("ANA");
            // Segundo lote de 10 (como EntradaPage).
            DocumentoRentatix compra = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.COMPRA), 3);
            // A second lot of 10, as in VendaEmDoisLotes.
            new StockEntradaRentatix { Documento = { Codigo = compra.Codigo }, ProdutoUnidade = { Codigo = Unidade(stock).Codigo }, Stock = { Codigo = stock.Codigo }, Custo = 50, Qtdade = 10, Actual = 10, Descricao = "AGUA", Total = 500, Abreviatura = "UN", QtdadeUnidade = 1, CodFornecedor = 3 }.Inserir();
            // 20 units on hand.
            StockRentatix.AumetarStock(stock.Codigo, 10);
            DocumentoRentatix.FecharDocumento(compra.Codigo, 500, "");
            int[] linhas = new int[2];
            DocumentoRentatix[] docs = new DocumentoRentatix[2];
            // i = 0 gives the paid FR, i = 1 the FT left owed.
            for (int i = 0; i < 2; i++)
            {
                // FR de 2 AGUA + 1 LAVAGEM (342) paga; FT de 9 AGUA (8 do 1.º lote, 1 do 2.º) +
                // 1 LAVAGEM (1140) em dívida.
                DocumentoRentatix doc = Vender(stock, i == 0 ? Constante.TipoDocumentos.Factura_Recibo : Constante.TipoDocumentos.FACTURA, cliente, i == 0 ? 2 : 9);
                // One LAVAGEM at its VAT-inclusive 114 on each document.
                ProdutoUnidadeRentatix pu = Unidade(servico);
                doc.LancarSaidaStock(servico, "", pu, 1, 0.00, false, false, pu.PrecoVenda, false, 0, 0.00);
                if (i == 0)
                    docs[i] = FecharPago(doc, "NUMERARIO", 342);
                else
                {
                    DocumentoRentatix emDivida = new DocumentoRentatix(doc.Codigo).Get(0);
                    // 9 × 114 + 114 = 1140 owed.
                    emDivida.PorPagar = TotalVenda(doc);
                    emDivida.Actualizar();
                    DocumentoRentatix.FecharDocumento(doc.Codigo, TotalVenda(doc), "LUANDA");
                    docs[i] = doc;
                }
                // Only the AGUA line's code is kept, picked out by DataTable.Select on Descricao.
                linhas[i] = Conversor.GetNumero(StockSaidaRentatix.GetByDocumento(doc.Codigo).Select("Descricao = 'AGUA'")[0]["Codigo"]);
            }
            // 20 − 2 − 9 = 9.
            Assert.Equal(9, Qtdade(stock));

            // Só as linhas de AGUA voltam: NC com IVA, reembolso igual à NC, em dívida baixado com IVA.
            DocumentoRentatix nc = Devolver(docs[0].Codigo, out DocumentoRentatix correcao, linhas[0]);
            // Two AGUA: 228 with VAT.
            Assert.Equal(228, new DocumentoRentatix(nc.Codigo).Get(0).Total, 2);
            // The refund equals the credit note.
            Assert.Equal(228, Conversor.GetDouble(PagamentoRentatix.GetByDocumento(correcao.Codigo).Rows[0]["Valor"]), 2);
            // 228 of 342 is not the whole document, so the FR stays FECHADO.
            Assert.Equal(Estado(EstadoRentatix.Status.FECHADO), new DocumentoRentatix(docs[0].Codigo).Get(0).Estado.Codigo);
            // The FT's AGUA line: 9 × 114 = 1026 returned.
            Devolver(docs[1].Codigo, out correcao, linhas[1]);
            // 1140 − 1026 = 114 still owed for the service.
            Assert.Equal(114, new DocumentoRentatix(docs[1].Codigo).Get(0).PorPagar, 2);

            // O devolvido entra uma vez, pela quantidade de cada lote: no stock e nas entradas.
            Assert.Equal(20, Qtdade(stock));
            // The Actual of the entries on closed documents also adds up to 20.
            Assert.Equal(20, Conversor.GetDouble(Motor.Conexao.Select("select sum(stockentrada.Actual) from stockentrada join documentos on documentos.Codigo = stockentrada.CodDocumento where stockentrada.CodStock = " + stock.Codigo + " and documentos.CodEstado = " + Estado(EstadoRentatix.Status.FECHADO)).Rows[0][0]), 2);
        }

        /// <summary>
        /// A partial receipt against an FT lowers the amount owed by the part received.
        /// </summary>
        [Fact]
        public void ReciboParcelar_BaixaOEmDividaDaFactura()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            // An FT of 2 AGUA: 228.
            DocumentoRentatix ft = Vender(stock, Constante.TipoDocumentos.FACTURA, cliente, 2);
            // POSWindows.Finalizar (FT): PorPagar = TotalVenda, depois o fecho.
            DocumentoRentatix emDivida = new DocumentoRentatix(ft.Codigo).Get(0);
            // The amount owed is set before the close, as the sale screen does for an FT.
            emDivida.PorPagar = TotalVenda(ft);
            emDivida.Actualizar();
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA");

            // ReciboPage.GerarReciboParcelar: 100 recebidos de 228 em dívida.
            DocumentoRentatix documento = new DocumentoRentatix(ft.Codigo).Get(1);
            // The receipt goes to the FT's customer.
            DocumentoRentatix recibo = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.RECIBO), documento.Entidade.Codigo);
            // 228 owed, 100 received. The last argument is true here, as the partial-payment
            // screens pass it; the parcel test also passes true.
            Assert.True(recibo.EfectuarPagamento(Forma("NUMERARIO"), "COMPROVATIVO", documento.PorPagar, 100, 0, 0, Motor.Moeda, true));
            // The receipt–invoice link reports the 100 received.
            Assert.Equal(100, DocumentoRentatix.GravarDocumentoRecibo(documento.Codigo, recibo.Codigo), 2);
            // 228 − 100 = 128, saved on the FT.
            documento.PorPagar = documento.PorPagar - 100;
            documento.Actualizar();
            // The receipt is closed for the 100 actually received.
            DocumentoRentatix.FecharDocumento(recibo.Codigo, 100, documento.Morada);

            // 128 still owed after the receipt.
            Assert.Equal(128, new DocumentoRentatix(ft.Codigo).Get(0).PorPagar, 2);
            // The first receipt of the year is number 1.
            Assert.Equal("RG " + Ano + "/1", new DocumentoRentatix(recibo.Codigo).Get(0).NumDocumento);
            DataRow pag = PagamentoRentatix.GetByDocumento(recibo.Codigo).Rows[0];
            Assert.Equal(100, Conversor.GetDouble(pag["Valor"]), 2);
            // No change even though 100 is below the amount owed.
            Assert.Equal(0, Conversor.GetDouble(pag["Troco"]), 2);
            // One receipt row for this receipt and this invoice.
            Assert.Equal(1, Motor.BuscarTabela_com_Criterio("recibo", "CodRecibo=" + recibo.Codigo + " and CodFactura=" + ft.Codigo).Rows.Count);
        }

        /// <summary>
        /// One supplier payment of 300 settles two purchases of 100 and 200.
        /// </summary>
        [Fact]
        public void PagamentoFornecedorTotal_SaldaCadaCompraListada()
        {
            Loja();
            int[] compras = new int[2];
            for (int i = 0; i < 2; i++)
            {
                // EntradaPage.Gravar: PorPagar = TotalGeral e fecho.
                DocumentoRentatix compra = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.COMPRA), 3);
                // 100 for the first purchase and 200 for the second.
                compra.PorPagar = 100 * (i + 1);
                compra.Actualizar();
                // Each purchase is closed for the amount it owes.
                DocumentoRentatix.FecharDocumento(compra.Codigo, 100 * (i + 1), "");
                compras[i] = compra.Codigo;
            }

            // PagamentoFornecedor.GerarRecibo (numerário): um pagamento de 300 e cada compra saldada.
            DocumentoRentatix documento = new DocumentoRentatix(compras[1]).Get();
            DocumentoRentatix pf = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.PAGAMENTO_FORNECEDOR), documento.Entidade.Codigo);
            // Method code 1, the cash method per the comment in the first test, for 300 = 100 +
            // 200.
            Assert.True(pf.EfectuarPagamento(1, "COMPROVATIVO", 300, 300, 0, 0, Motor.Moeda, false));
            // Each purchase is recorded with its own amount owed as the sum paid.
            foreach (int codigo in compras)
                DocumentoRentatix.GravarDocumentoPagamentoFornecedor(codigo, pf.Codigo, new DocumentoRentatix(codigo).Get(0).PorPagar);
            // The payment is closed for the 300.
            DocumentoRentatix.FecharDocumento(pf.Codigo, 300, documento.Morada, "");

            // Both purchases end with nothing owed.
            Assert.Equal(0, new DocumentoRentatix(compras[0]).Get(0).PorPagar, 2);
            Assert.Equal(0, new DocumentoRentatix(compras[1]).Get(0).PorPagar, 2);
            // The amounts handed over add up to the 300 paid.
            Assert.Equal(300, Conversor.GetDouble(Motor.Conexao.Select("select sum(Entregue) from pagamentofornecedor where CodRecibo=" + pf.Codigo).Rows[0][0]), 2);
            // The first supplier payment of the year is number 1.
            Assert.Equal("PF " + Ano + "/1", new DocumentoRentatix(pf.Codigo).Get(0).NumDocumento);
            // Sem valor dado, o pagamento parcelar continua a usar o total pago no recibo.
            DocumentoRentatix parcela = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.PAGAMENTO_FORNECEDOR), 3);
            // A 50 partial payment, with the final argument true.
            parcela.EfectuarPagamento(1, "", 50, 50, 0, 0, Motor.Moeda, true);
            // With no amount given, the link records the 50 from the payment document.
            Assert.Equal(50, DocumentoRentatix.GravarDocumentoPagamentoFornecedor(compras[0], parcela.Codigo), 2);
        }

        /// <summary>
        /// A deposit gives a customer a balance that an FR paid from the customer's account then
        /// spends.
        /// </summary>
        [Fact]
        public void DepositoContaCorrente_DaSaldoQueAContaClienteGasta()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            // BuscarEntidade_Click lista os clientes da empresa.
            DataTable entidades = Motor.Conexao.Select("SELECT entidades.Codigo, Nome, contribuinte as NumeroDeIdentificacao FROM entidades where entidades.status=1 and entidades.Codigo>3 and entidades.CodEmpresa = " + Motor.Empresa.Codigo);
            Assert.Equal("ANA", entidades.Select("Codigo = " + cliente)[0]["Nome"]);

            // DepositoContaCorrente.Depositar_Click → Deposito: pagamento de 7 argumentos e fecho.
            DocumentoRentatix dc = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.DEPOSITO_CONTA_CORRENTE), cliente);
            // The seven-argument overload; 500 is also passed as the fifth argument.
            Assert.True(dc.EfectuarPagamento(Forma("NUMERARIO"), "ADIANTAMENTO DE CLIENTES N.º DC", 500, 500, 500, 0, Motor.Moeda));
            // The address text is column 1 of the customer's address row.
            DocumentoRentatix.FecharDocumento(dc.Codigo, 500, Conversor.GetString(MoradaRentatix.BuscarMorada(cliente).Rows[0][1]));
            // The first deposit of the year is number 1.
            Assert.Equal("DC " + Ano + "/1", new DocumentoRentatix(dc.Codigo).Get(0).NumDocumento);
            // The whole 500 is available.
            Assert.Equal(500, DocumentoRentatix.SaldoDisponivel(cliente.ToString()), 2);

            // Uma FR paga com CONTA CLIENTE gasta o saldo.
            FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, cliente, 1), Constante.FormaPagemento.CONTA_CLIENTE, 114);
            // 500 − 114 = 386.
            Assert.Equal(386, DocumentoRentatix.SaldoDisponivel(cliente.ToString()), 2);
        }

        /// <summary>
        /// A payment note records a payment to a supplier, with its purpose and one payment.
        /// </summary>
        [Fact]
        public void NotaDePagamento_SaidaComFinalidadeEPagamento()
        {
            Loja();
            // The purpose is inserted and then found again by its description.
            new ObteTo.Business.Financeiro.FinalidadePagamentoRentatix { Descricao = "RENDA" }.Inserir();
            int finalidade = Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Finalidadepagamento, "RENDA");

            // NotaPagamentoPage.NotaPagamentoCash: documento do beneficiário escolhido (um
            // fornecedor, como FornecedoresAdd), documentosaida, pagamento 1, fecho.
            int beneficiario = Cliente("CASA DAS RENDAS");
            // The same entity also becomes a supplier.
            new FornecedorRentatix { Codigo = beneficiario }.Inserir();
            // The name the document should carry is set before Criar.
            Motor.Carrega.NomeCliente = "CASA DAS RENDAS";
            DocumentoRentatix np = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.NOTA_DE_PAGAMENTO), beneficiario);
            // The documentosaida row ties the note to its purpose.
            Assert.True(Motor.Conexao.Insert(Constante.Tabela.DocumentoSaida, new List<string> { Constante.Campo.CodDocumento, Constante.Campo.CodMotivo, Constante.Campo.Observacao }, new List<object> { np.Codigo, finalidade, "" }));
            // Method code 1 for 250.
            Assert.True(np.EfectuarPagamento(1, "", 250, 250, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(np.Codigo, 250, "", "");

            DocumentoRentatix lida = new DocumentoRentatix(np.Codigo).Get(1);
            // The first payment note of the year is number 1.
            Assert.Equal("NP " + Ano + "/1", lida.NumDocumento);
            Assert.Equal(250, lida.Total, 2);
            // The note keeps the beneficiary's entity.
            Assert.Equal(beneficiario, lida.Entidade.Codigo);
            // The note keeps the name that was set before Criar.
            Assert.Equal("CASA DAS RENDAS", lida.Nome);
            // The purpose is stored as CodMotivo.
            Assert.Equal(finalidade, Conversor.GetNumero(Motor.BuscarTabela_com_Criterio(Constante.Tabela.DocumentoSaida, "CodDocumento=" + np.Codigo).Rows[0]["CodMotivo"]));
            // The payment is stored as 250.
            Assert.Equal(250, Conversor.GetDouble(PagamentoRentatix.GetByDocumento(np.Codigo).Rows[0]["Valor"]), 2);
        }

        /// <summary>
        /// An energy contract followed by an FR for two months, each with a penalty.
        /// </summary>
        [Fact]
        public void ContratoDeEnergiaEFacturacaoMensalComMulta()
        {
            // The energy module.
            Loja(Constante.Modulos.ENERGIA);
            // A service at 114.
            StockRentatix servico = Produto("ENERGIA", 1, 14);
            int cliente = Cliente("ANA");

            // frmNovoContrato.btnGuardar_Click: documento CONTRATO fechado e a linha de contrato.
            DocumentoRentatix cb = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.CONTRATO), cliente);
            // The contract document is closed first, so that re-reading it gives a number for the
            // contract row.
            DocumentoRentatix.FecharDocumento(cb.Codigo, 114, "", "");
            // The re-read picks up the number given at the close.
            cb = cb.Get(2);
            // The contract row: start today, limit 1, duration 12, unit price and total 114,
            // linked to the CB document and its number.
            int contrato = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Contrato,
                new List<string> { Constante.Campo.CodEntidade, Constante.Campo.CodServico, Constante.Campo.CodDocumento, Constante.Campo.NumDocumento, Constante.Campo.DataInicio, Constante.Campo.Limite, Constante.Campo.Duracao, Constante.Campo.Precounitario, Constante.Campo.Total },
                new List<object> { cliente, servico.Produto.Codigo, cb.Codigo, cb.NumDocumento, Motor.getDataActual().Date, 1, 12, 114, 114 }));
            // The first contract document of the year is number 1.
            Assert.Equal("CB " + Ano + "/1", cb.NumDocumento);

            // frmPagamentos.btnFinalizar_Click para dois meses de 114 com multa 10.
            DocumentoRentatix fr = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Factura_Recibo), cliente);
            // The service's stock row and its unit, both needed by the line call.
            StockRentatix stock = new StockRentatix().GetFromCodProduto(2, servico.Produto.Codigo);
            ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProduto(servico.Produto.Codigo).Rows[0][0]).Get(2);
            double total = 0;
            foreach (string mes in new[] { "01/2026", "02/2026" })
            {
                // One unit per month at 114 with a penalty of 10; the month text goes in as the
                // line's description argument.
                fr.LancarSaidaStockMulta(stock, mes, pu, 1, 0, false, false, 114, false, 0, 0, 10);
                // One contract payment row per month: 114 + 10 = 124.
                Motor.Conexao.Insert(Constante.Tabela.PagamentoContrato, new List<string> { "CodRecibo", "CodContrato", "Multa", "Total", "Precounitario", Constante.Campo.NumDocumento }, new List<object> { fr.Codigo, contrato, 10, 124, 114, mes });
                total += 124;
            }
            // Two months: 2 × 124 = 248.
            Assert.True(fr.EfectuarPagamento(Forma("NUMERARIO"), "", total, total, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(fr.Codigo, total, "LUANDA");

            Assert.Equal("FR " + Ano + "/1", new DocumentoRentatix(fr.Codigo).Get(0).NumDocumento);
            // The FR total is the 248 it was closed with.
            Assert.Equal(248, new DocumentoRentatix(fr.Codigo).Get(0).Total, 2);
            // Both months are recorded against the contract.
            Assert.Equal(2, Motor.BuscarTabela_com_Criterio(Constante.Tabela.PagamentoContrato, "CodContrato=" + contrato).Rows.Count);
            // Uma linha de 1 por mês (100 sem IVA): com IVA e multa somam os 248 do documento.
            DataTable linhas = StockSaidaRentatix.GetByDocumento(fr.Codigo);
            Assert.Equal(2, linhas.Rows.Count);
            // Each month's line holds quantity 1 and a net total of 100; VAT and the penalty are
            // kept outside the line total.
            Assert.All(linhas.Rows.Cast<DataRow>(), l => Assert.Equal("1|100", Conversor.GetDouble(l["Qtdade"]) + "|" + Conversor.GetDouble(l["Total"])));
        }

        /// <summary>
        /// A laundry service order: pieces recorded against the order, then posted as lines and the
        /// order document closed.
        /// </summary>
        [Fact]
        public void OrdemDeServicoLavandaria_PecasLancadasEFechada()
        {
            Loja(Constante.Modulos.LAVANDARIA);
            // With iva 0 the tax is "ISENTO".
            StockRentatix servico = Produto("LAVAGEM", 1, 0);
            int cliente = Cliente("ANA");
            new ObteTo.Business.Lavandaria.PecasRentatix { Descricao = "CAMISA" }.Inserir();
            // The piece type is looked up by its description.
            int peca = Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Tipo_Pecas, "CAMISA");

            // frmNovaOrdem.btnIncluir_Click: documento e cabeçalho na primeira peça, uma linha por peça.
            DocumentoRentatix os = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.ORDEMSERVICO), cliente);
            // The order header points at the OS document and starts PENDENTE.
            int ordem = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Ordens_Servicos,
                new List<string> { Constante.Campo.CodEntidade, Constante.Campo.Dataentrada, Constante.Campo.DataPrevista, Constante.Campo.CodEstado, Constante.Campo.CodDocumento },
                new List<object> { cliente, Motor.getDataActual(), Motor.getDataActual(), Estado(EstadoRentatix.Status.PENDENTE), os.Codigo }));
            // Two entries for the same piece and service, 2 and 1 units at 30 each.
            foreach (double qtd in new[] { 2.0, 1.0 })
                Motor.Conexao.InsertGetCodigo(Constante.Tabela.Pecas_Ordem,
                    new List<string> { Constante.Campo.CodOrdem, Constante.Campo.CodPeca, Constante.Campo.CodServico, Constante.Campo.Quantiadade, Constante.Campo.Precounitario, Constante.Campo.Urgente, Constante.Campo.CodEstado },
                    new List<object> { ordem, peca, servico.Produto.Codigo, qtd, 30.0, 0, Motor.GetCodigoPelaDescricao(Constante.Tabela.EstadoPecas, Constante.EstadoPecas.PENDENTE) });

            // btnConcluir_Click: cada peça vira saída isenta de stock; o total soma as peças.
            double total = 0;
            // The quantities and prices are read back from pecas_ordem for the order.
            foreach (DataRow r in Motor.Conexao.Select("select Quantiadade, Precounitario from pecas_ordem where CodOrdem=" + ordem).Rows)
            {
                // Each entry becomes a stock-exempt line at 30 per unit.
                os.LancarSaidaStock(servico, "LAVAGEM", Unidade(servico), Conversor.GetDouble(r[0]), 0, true, false, Conversor.GetDouble(r[1]), false, 0, 0);
                // 2 × 30 + 1 × 30 = 90.
                total += Conversor.GetDouble(r[0]) * Conversor.GetDouble(r[1]);
            }
            // The document is closed with the summed 90.
            DocumentoRentatix.FecharDocumento(os.Codigo, total, "", "");

            DocumentoRentatix lida = new DocumentoRentatix(os.Codigo).Get(0);
            // The first service order of the year is number 1.
            Assert.Equal("OS " + Ano + "/1", lida.NumDocumento);
            Assert.Equal(90, lida.Total, 2);
            DataRow linha = StockSaidaRentatix.GetByDocumento(os.Codigo).Rows[0];
            // The two calls for the same service end up as one line of 2 + 1 = 3.
            Assert.Equal(3, Conversor.GetDouble(linha["Qtdade"]), 2);
            // Closing the document leaves the order header PENDENTE.
            Assert.Equal(Estado(EstadoRentatix.Status.PENDENTE), Conversor.GetNumero(Motor.BuscarTabela_com_Criterio(Constante.Tabela.Ordens_Servicos, "Codigo=" + ordem).Rows[0]["CodEstado"]));
        }
    }
}
