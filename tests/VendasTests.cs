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
    /// Os trabalhos de venda e pagamento (D1–D10), pelas classes que os ecrãs chamam, com os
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
            ProdutoTests.EmpresaComArmazem();
            Assert.True(UsuariosRentatix.login("admin", "rentatix"));
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, modulo ?? Constante.Modulos.COMERCIAL);
            Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(0).Codigo;
            StockRentatix stock = Produto("AGUA", 0, 14);
            // Como EntradaPage: a compra, a linha de entrada, o stock e o fecho.
            DocumentoRentatix compra = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.COMPRA), 3);
            new StockEntradaRentatix { Documento = { Codigo = compra.Codigo }, ProdutoUnidade = { Codigo = Unidade(stock).Codigo }, Stock = { Codigo = stock.Codigo }, Custo = 50, Qtdade = 10, Actual = 10, Descricao = "AGUA", Total = 500, Abreviatura = "UN", QtdadeUnidade = 1, CodFornecedor = 3 }.Inserir();
            StockRentatix.AumetarStock(stock.Codigo, 10);
            DocumentoRentatix.FecharDocumento(compra.Codigo, 500, "");
            return new StockRentatix(stock.Codigo).Get(2);
        }

        /// <summary>
        /// Como ProdutosAdd/ServicosAdd: produto, stock no armazém padrão, a unidade com PrecoVenda
        /// = 100 × (1 + IVA) e a entrada de quantidade 0.
        /// </summary>
        static StockRentatix Produto(string nome, int servico, int iva)
        {
            int produto = new ProdutoRentatix { Descricao = nome, Servico = servico, Taxa = { Codigo = Motor.BuscarCodigoPelaDescricao(TaxaImpostoRentatix.Tabela, iva == 0 ? "ISENTO" : "IVA " + iva + "%") } }.Inserir();
            new StockRentatix { Produto = { Codigo = produto }, Armazem = { Codigo = ArmazemRentatix.GetArmazemPadrao() }, status = 1 }.Inserir();
            new ProdutoUnidadeRentatix { Produto = { Codigo = produto }, Unidade = { Codigo = Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE") }, Qtdade = 1, Preco = 100, PrecoVenda = 100 + iva }.Inserir();
            StockRentatix stock = new StockRentatix(StockRentatix.GetByProdutoArmazem(produto, ArmazemRentatix.GetArmazemPadrao())).Get(2);
            new StockEntradaRentatix { ProdutoUnidade = { Codigo = Unidade(stock).Codigo }, Stock = { Codigo = stock.Codigo }, Descricao = nome, Abreviatura = "UN", QtdadeUnidade = 1 }.Inserir();
            return stock;
        }

        static ProdutoUnidadeRentatix Unidade(StockRentatix stock) =>
            new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProduto(stock.Produto.Codigo).Rows[0][0]).Get(1);

        static int Tipo(string descricao) => TipoDocumentoRentatix.GetByDescricao(descricao).Codigo;

        static int Forma(string descricao) => new FormaPagamentoRentatix().Get(descricao).Codigo;

        /// <summary>Como ClientesAdd: a entidade da empresa e a sua morada.</summary>
        static int Cliente(string nome)
        {
            int codigo = new Entidade { Nome = nome, Contribuinte = "5417000000", TipoEntidade = { Codigo = 1 }, Empresas = { Codigo = Motor.Empresa.Codigo } }.Inserir();
            new MoradaRentatix { Descricao = "LUANDA", Entidade = { Codigo = codigo } }.Inserir();
            return codigo;
        }

        /// <summary>
        /// POSWindows.LancarProduto: o documento nasce com a primeira linha, e a linha leva o
        /// preço com IVA da unidade.
        /// </summary>
        static DocumentoRentatix Vender(StockRentatix stock, string tipo, int entidade, double qtd, bool isento = false)
        {
            DocumentoRentatix doc = DocumentoRentatix.Criar(Tipo(tipo), entidade);
            Assert.True(doc.Codigo > 0);
            ProdutoUnidadeRentatix pu = Unidade(stock);
            doc.LancarSaidaStock(stock, "", pu, qtd, 0.00, isento, false, pu.PrecoVenda, false, 0, 0.00);
            return doc;
        }

        /// <summary>POSWindows.Calcular sem retenção: linhas + IVA.</summary>
        static double TotalVenda(DocumentoRentatix doc) =>
            DocumentoRentatix.GetTotalIliquido(doc.Codigo) + DocumentoRentatix.GetTotalImposto(doc.Codigo);

        /// <summary>frmPagamentopos.Finalizar para um método, depois FecharDocumento.</summary>
        static DocumentoRentatix FecharPago(DocumentoRentatix doc, string forma, double recebido)
        {
            double total = TotalVenda(doc);
            Assert.True(doc.EfectuarPagamento(Forma(forma), "", total, recebido, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(doc.Codigo, total, "", "");
            return new DocumentoRentatix(doc.Codigo).Get(1);
        }

        static string Ano => Motor.getDataActual().Year.ToString();

        static int Estado(EstadoRentatix.Status s) => EstadoRentatix.GetIdEstado(s);

        static double Qtdade(StockRentatix stock) => new StockRentatix(stock.Codigo).Get(0).Qtdade;

        [Fact]
        public void D1_VenderNoPos_FacturaReciboNumeradaAssinadaComStockEPagamento()
        {
            StockRentatix stock = Loja();
            DocumentoRentatix doc = Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 2);
            Assert.Equal(228, TotalVenda(doc), 2);

            DocumentoRentatix fr = FecharPago(doc, "NUMERARIO", 300);

            Assert.Equal("FR " + Ano + "/1", fr.NumDocumento);
            Assert.Equal(Estado(EstadoRentatix.Status.FECHADO), fr.Estado.Codigo);
            Assert.Equal(228, fr.Total, 2);
            Assert.False(string.IsNullOrEmpty(fr.Hash));
            Assert.Equal(8, Qtdade(stock));
            DataRow pag = PagamentoRentatix.GetByDocumento(fr.Codigo).Rows[0];
            Assert.Equal(72, Conversor.GetDouble(pag["Troco"]), 2);
            // NUMERARIO (frmPagamentopos procura-o pela descrição) é o código 1 das páginas de numerário.
            Assert.Equal(1, Conversor.GetNumero(pag["CodFormaPagamento"]));
        }

        /// <summary>
        /// Preços de milhares: o "N2" pt escreve "10 000,00" (espaço inseparável) e a linha lê-o de
        /// volta (LancarSaidaStock), como as caixas dos ecrãs com GetDouble.
        /// </summary>
        [Fact]
        public void D1_VendaDeMilhares_PrecosETotaisGuardados()
        {
            StockRentatix agua = Loja();
            Assert.Equal(25000.50, Conversor.GetDouble(25000.50.ToString("N2")), 2);
            StockRentatix entrega = Produto("ENTREGA", 1, 14);
            DocumentoRentatix doc = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Factura_Recibo), 2);
            doc.LancarSaidaStock(agua, "", Unidade(agua), 1, 0.00, false, false, 11400, false, 0, 0.00);
            doc.LancarSaidaStock(entrega, "", Unidade(entrega), 1, 0.00, false, false, 1140, false, 0, 0.00);

            DocumentoRentatix fr = FecharPago(doc, "NUMERARIO", 13000);

            var linhas = StockSaidaRentatix.GetByDocumento(fr.Codigo).Rows.Cast<DataRow>().Select(l => new StockSaidaRentatix(l["Codigo"]).Get(0)).OrderBy(l => l.Preco).ToList();
            Assert.Equal(new[] { 1000.0, 10000.0 }, linhas.Select(l => l.Preco));
            Assert.Equal(new[] { 1000.0, 10000.0 }, linhas.Select(l => l.Total));
            Assert.Equal(12540, fr.Total, 2);
        }

        [Fact]
        public void Numeracao_PorTipoEAnoECadeiaDeHashAssinada()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            DocumentoRentatix fr1 = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1), "NUMERARIO", 114);
            DocumentoRentatix ft = Vender(stock, Constante.TipoDocumentos.FACTURA, cliente, 1);
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA");
            DocumentoRentatix fr2 = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1), "NUMERARIO", 114);

            Assert.Equal("FT " + Ano + "/1", new DocumentoRentatix(ft.Codigo).Get(0).NumDocumento);
            Assert.Equal("FR " + Ano + "/2", fr2.NumDocumento);
            // Cada FR assina data, hora, número e total com o hash da FR anterior, mesmo no mesmo segundo.
            Assert.Equal(InvoiceF.CriarHash(Conversor.FormatoData(fr2.Data), SaftMotor.FormatData(fr2.Hora), fr2.NumDocumento, fr2.Total, fr1.Hash), fr2.Hash);
            Assert.Equal(InvoiceF.CriarHash(Conversor.FormatoData(fr1.Data), SaftMotor.FormatData(fr1.Hora), fr1.NumDocumento, fr1.Total, ""), fr1.Hash);
        }

        [Fact]
        public void D1_NotaDeDebito_RetomaOReferenciadoEFicaEmDivida()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            DocumentoRentatix ft = Vender(stock, Constante.TipoDocumentos.FACTURA, cliente, 1);
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA");

            // LancarProduto (ND): frmSelectDocumento dá a referência; o cliente é o dela; a ligação fica gravada.
            DocumentoRentatix referencia = new DocumentoRentatix(ft.Codigo).Get(1);
            DocumentoRentatix nd = Vender(stock, Constante.TipoDocumentos.NOTA_DE_DEBITO, referencia.Entidade.Codigo, 1);
            Assert.True(new ObteTo.Business.DocumentoNotaDebitoRentatix { NotaDebito = { Codigo = nd.Codigo }, Documento = { Codigo = referencia.Codigo } }.Inserir());

            // LerVendaAberta ao reabrir a janela: a ND aberta e o seu documento de referência.
            Assert.Equal(nd.Codigo, DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.NOTA_DE_DEBITO)));
            var ligacao = new ObteTo.Business.DocumentoNotaDebitoRentatix { NotaDebito = { Codigo = nd.Codigo } }.GetPorNotaDebito();
            Assert.Equal(ft.Codigo, ligacao.Documento.Codigo);

            // Finalizar: referência FT, logo PorPagar = TotalVenda; o fecho cita a referência.
            DocumentoRentatix d = new DocumentoRentatix(nd.Codigo).Get(0);
            d.PorPagar = TotalVenda(nd);
            d.Actualizar();
            DocumentoRentatix.FecharDocumento(nd.Codigo, TotalVenda(nd), "LUANDA", "Documento emitido com base no documento nº " + ligacao.Documento.NumDocumento + " (" + ligacao.Documento.TipoDocumento.Descricao + ")");
            DocumentoRentatix lida = new DocumentoRentatix(nd.Codigo).Get(0);
            Assert.Equal("ND " + Ano + "/1", lida.NumDocumento);
            Assert.Equal(114, lida.PorPagar, 2);
            Assert.Contains("FT " + Ano + "/1", lida.Observacao);
            Assert.Equal(8, Qtdade(stock));
        }

        [Fact]
        public void D1b_CancelarVenda_DevolveStockEApagaDocumento()
        {
            StockRentatix stock = Loja();
            DocumentoRentatix doc = Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 3);
            Assert.Equal(7, Qtdade(stock));

            // POSWindows.btnCancelar_Click: por linha, o stock volta por cada ligação à entrada.
            foreach (DataRow linha in StockSaidaRentatix.GetByDocumento(doc.Codigo).Rows)
            {
                StockSaidaRentatix saida = new StockSaidaRentatix(Conversor.GetNumero(linha["Codigo"])).Get(4);
                foreach (DataRow l in Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + saida.Codigo).Rows)
                {
                    var ligacao = new EvsaLin.Stock.StockSaidaEntradaRentatix(l["Codigo"]).Get(2);
                    double qtd = Motor.AdicionarQuantidadeUnidade(saida.ProdutoUnidade.Codigo, ligacao.Qtdade);
                    StockEntradaRentatix.AumetarEntrada(ligacao.StockEntrada.Codigo, qtd);
                    StockRentatix.AumetarStock(ligacao.StockEntrada.Stock.Codigo, qtd);
                }
                Motor.Conexao.Delete(Constante.Tabela.StockSaidaEntrada, "CodStockSaida=" + saida.Codigo);
                Motor.Conexao.Delete(StockSaidaRentatix.Tabela, "Codigo=" + saida.Codigo);
            }
            Assert.True(DocumentoRentatix.AnularDocumentoSaidaStock(doc.Codigo));

            Assert.Equal(10, Qtdade(stock));
            Assert.Equal(0, new DocumentoRentatix(doc.Codigo).Get(0).Codigo);
            Assert.Equal(0, DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.Factura_Recibo)));
        }

        [Fact]
        public void D1c_DeixarPendenteERetomar_FechaComoVendaNormal()
        {
            StockRentatix stock = Loja();
            DocumentoRentatix doc = Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1);
            Assert.Equal(doc.Codigo, DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.Factura_Recibo)));

            // btnDeixarPendente_Click: Pendente = 1 e estado PENDENTE; a janela começa nova venda.
            DocumentoRentatix pendente = new DocumentoRentatix(doc.Codigo).Get(0);
            pendente.Pendente = 1;
            pendente.Estado.Codigo = Estado(EstadoRentatix.Status.PENDENTE);
            Assert.True(pendente.Actualizar());
            Assert.Equal(0, DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.Factura_Recibo)));

            // DocumentosPendentes_Click retoma pelo código; mais uma linha e o fecho.
            DocumentoRentatix retomado = new DocumentoRentatix(doc.Codigo).Get(2);
            retomado.LancarSaidaStock(stock, "", Unidade(stock), 1, 0.00, false, false, 114, false, 0, 0.00);
            DocumentoRentatix fr = FecharPago(retomado, "NUMERARIO", 228);

            Assert.Equal("FR " + Ano + "/1", fr.NumDocumento);
            Assert.Equal(0, fr.Pendente);
            Assert.Equal(228, fr.Total, 2);
            Assert.Equal(8, Qtdade(stock));
        }

        [Fact]
        public void D1d_ConverterProforma_FacturaComAsLinhasDaOrigemEOrigemFacturada()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            // A proforma é isenta de stock (TipoDocumento.Stock = ISENTO).
            DocumentoRentatix pp = Vender(stock, Constante.TipoDocumentos.PROFORMA, cliente, 4, true);
            DocumentoRentatix.FecharDocumento(pp.Codigo, TotalVenda(pp), "LUANDA");
            Assert.Equal(10, Qtdade(stock));

            // ConverterDocumento_Click → LancarProformaOrcamento → FecharVendaDinheiroCartao.
            DocumentoRentatix prof = new DocumentoRentatix(pp.Codigo).Get(1);
            DocumentoRentatix ft = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.FACTURA), prof.Entidade.Codigo);
            foreach (DataRow linha in StockSaidaRentatix.GetByDocumento(pp.Codigo).Rows)
                ft.LancarSaidaStockDocumento(new StockSaidaRentatix(linha[0]).Get(1), false);
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA", "Documento emitido com base no documento nº " + prof.NumDocumento);
            prof.Facturado = 1;
            prof.Actualizar();

            Assert.Equal(456, new DocumentoRentatix(ft.Codigo).Get(0).Total, 2);
            Assert.Equal("FT " + Ano + "/1", new DocumentoRentatix(ft.Codigo).Get(0).NumDocumento);
            Assert.Equal(6, Qtdade(stock));
            Assert.Equal(1, new DocumentoRentatix(pp.Codigo).Get(0).Facturado);
        }

        [Fact]
        public void D1e_DuplicarDocumento_LinhaComOMesmoPrecoLiquido()
        {
            StockRentatix stock = Loja();
            DocumentoRentatix origem = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 2), "NUMERARIO", 228);
            StockSaidaRentatix saida = new StockSaidaRentatix(StockSaidaRentatix.GetByDocumento(origem.Codigo).Rows[0]["Codigo"]).Get(2);

            // DuplicarDocumentoSelecionado: o preço líquido volta a levar o IVA (100 + 100·14/100).
            DocumentoRentatix copia = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Factura_Recibo), origem.Entidade.Codigo);
            copia.LancarSaidaStock(stock, "", saida.ProdutoUnidade, saida.Qtdade, 0.00, false, false, saida.Preco + saida.Preco * stock.Produto.Taxa.Taxa / 100, false, 0, 0.00);

            StockSaidaRentatix linha = new StockSaidaRentatix(StockSaidaRentatix.GetByDocumento(copia.Codigo).Rows[0]["Codigo"]).Get(0);
            Assert.Equal(saida.Preco, linha.Preco, 2);
            Assert.Equal(TotalVenda(origem), TotalVenda(copia), 2);
            Assert.Equal(6, Qtdade(stock));
        }

        [Fact]
        public void D2_RestauranteMesa_ContaAbertaAteAoFecho()
        {
            StockRentatix stock = Loja(Constante.Modulos.HOTELARIA);
            LocalRentatix local = new LocalRentatix { Descricao = "SALA" };
            local.Inserir();
            int mesa = new MesasRentatix { Numero = "5", Lugares = 4, Local = { Codigo = Motor.BuscarCodigoPelaDescricao(LocalRentatix.Tabela, "SALA") }, Estado = { Codigo = Estado(EstadoRentatix.Status.ATIVO) } }.Inserir();
            int fr = Tipo(Constante.TipoDocumentos.Factura_Recibo);

            // LancarProduto na mesa: Criar(op, ent, mesa) + AbrirMesa (mesa_conta ABERTO).
            DocumentoRentatix doc = DocumentoRentatix.Criar(fr, 2, mesa);
            int conta = MesasRentatix.AbrirMesa(mesa, doc.Codigo, doc.Entidade.Nome);
            doc.LancarSaidaStock(stock, "", Unidade(stock), 1, 0.00, false, false, 114, false, 0, 0.00);
            Assert.True(conta > 0);
            Assert.Equal(new List<string> { conta.ToString() }, MesasRentatix.VerificarMesaOcupada(mesa));
            Assert.Equal(doc.Codigo, DocumentoRentatix.DocumentoMesaAberto(fr, mesa));
            Assert.Equal(0, DocumentoRentatix.DocumentoAberto(fr));

            // FecharVendaDinheiroCartao: FecharDocumento e FecharMesa.
            FecharPago(doc, "NUMERARIO", 114);
            MesasRentatix.FecharMesa(conta, mesa, doc.Codigo);
            Assert.Empty(MesasRentatix.VerificarMesaOcupada(mesa));
            Assert.Equal(0, DocumentoRentatix.DocumentoMesaAberto(fr, mesa));
            Assert.Equal("MESA " + mesa, new DocumentoRentatix(doc.Codigo).Get(0).Mesa);
        }

        [Fact]
        public void D3_Emitidos_OFechadoSegueParaDevolucaoEOAbertoNao()
        {
            StockRentatix stock = Loja();
            DocumentoRentatix fr = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 1), "NUMERARIO", 114);
            DocumentoRentatix aberto = Vender(stock, Constante.TipoDocumentos.FACTURA, Cliente("ANA"), 1);

            // EmitidosPages.Anular_Click lê Get(2): só FT/FR fechados seguem para a nota de crédito.
            DocumentoRentatix lido = new DocumentoRentatix(fr.Codigo).Get(2);
            Assert.Equal(Estado(EstadoRentatix.Status.FECHADO), lido.Estado.Codigo);
            Assert.Equal(Constante.TipoDocumentos.Factura_Recibo, lido.TipoDocumento.Descricao);
            Assert.NotEqual(Estado(EstadoRentatix.Status.FECHADO), new DocumentoRentatix(aberto.Codigo).Get(2).Estado.Codigo);
        }

        [Fact]
        public void D4_DevolverFacturaRecibo_NotaDeCreditoReembolsoEOriginalAnulada()
        {
            StockRentatix stock = Loja();
            DocumentoRentatix fr = FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, 2, 2), "NUMERARIO", 228);

            // DevolucaoProdutoPage.GerarNotaCredito com a linha toda escolhida.
            DocumentoRentatix nc = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.NOTA_DE_CREDITO), fr.Entidade.Codigo);
            StockSaidaRentatix saida = new StockSaidaRentatix(StockSaidaRentatix.GetByDocumento(fr.Codigo).Rows[0]["Codigo"]).Get(4);
            double total = saida.Total + saida.Preco * saida.Taxa * saida.Qtdade / 100, totalVolta = saida.Total;
            new StockEntradaRentatix { Documento = { Codigo = nc.Codigo }, ProdutoUnidade = { Codigo = saida.ProdutoUnidade.Codigo }, Stock = { Codigo = stock.Codigo }, Custo = saida.Preco, Qtdade = saida.QtdadeNotaCredito, Descricao = saida.Descricao, Total = saida.Preco * saida.QtdadeNotaCredito, Abreviatura = Motor.Moeda, QtdadeUnidade = 1, Actual = saida.QtdadeNotaCredito }.Inserir();
            nc.LancarSaidaStockNotaCredito(saida, saida.QtdadeNotaCredito);
            foreach (DataRow l in Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + saida.Codigo).Rows)
            {
                var ligacao = new EvsaLin.Stock.StockSaidaEntradaRentatix(l["Codigo"]).Get(2);
                StockEntradaRentatix.AumetarEntrada(ligacao.StockEntrada.Codigo, ligacao.StockSaida.Qtdade);
                StockRentatix.AumetarStock(ligacao.StockEntrada.Stock.Codigo, ligacao.StockSaida.Qtdade);
            }
            saida.QtdadeNotaCredito = 0;
            saida.Actualizar();
            DocumentoRentatix doc = new DocumentoRentatix(fr.Codigo).Get(1);
            doc.Retificado = 1;
            doc.Estado.Codigo = Estado(EstadoRentatix.Status.ANULADO);
            doc.Actualizar();
            // FR já paga: o reembolso sai num documento DEBITO do operador, com o método do pagamento original (numerário, sem conta).
            DocumentoRentatix correcao = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.DEBITO), Motor.UtilizadorCodEntidade);
            Motor.Conexao.Insert(Constante.Tabela.DocumentoSaida, new[] { Constante.Campo.CodDocumento, Constante.Campo.Observacao }, new object[] { correcao.Codigo, "AVARIA" });
            DataRow pago = PagamentoRentatix.GetByDocumento(fr.Codigo).Rows[0];
            Assert.True(correcao.EfectuarPagamento(Conversor.GetNumero(pago["CodFormaPagamento"]), "", totalVolta, totalVolta, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(correcao.Codigo, totalVolta, "", "Devolução");
            Motor.Conexao.Insert("DocumentoNotaCredito", new[] { "coddocumento", "codnotacredito", "descricao", "nota", "observacao" }, new object[] { fr.Codigo, nc.Codigo, "ANULAÇÃO", "Documento de Origem: " + fr.NumDocumento, "AVARIA" });
            DocumentoRentatix.FecharDocumento(nc.Codigo, total, "", "");

            DocumentoRentatix lida = new DocumentoRentatix(nc.Codigo).Get(0);
            Assert.Equal("NC " + Ano + "/1", lida.NumDocumento);
            Assert.Equal(228, lida.Total, 2);
            Assert.Equal(10, Qtdade(stock));
            Assert.Equal(Estado(EstadoRentatix.Status.ANULADO), new DocumentoRentatix(fr.Codigo).Get(0).Estado.Codigo);
            Assert.Equal(228, DocumentoRentatix.GetNotaCredito(fr.Codigo), 2);
            Assert.Equal(200, Conversor.GetDouble(PagamentoRentatix.GetByDocumento(correcao.Codigo).Rows[0]["Valor"]), 2);
            Assert.Single(PagamentoRentatix.GetByDocumento(fr.Codigo).Rows);
        }

        [Fact]
        public void D5_ReciboParcelar_BaixaOEmDividaDaFactura()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");
            DocumentoRentatix ft = Vender(stock, Constante.TipoDocumentos.FACTURA, cliente, 2);
            // POSWindows.Finalizar (FT): PorPagar = TotalVenda, depois o fecho.
            DocumentoRentatix emDivida = new DocumentoRentatix(ft.Codigo).Get(0);
            emDivida.PorPagar = TotalVenda(ft);
            emDivida.Actualizar();
            DocumentoRentatix.FecharDocumento(ft.Codigo, TotalVenda(ft), "LUANDA");

            // ReciboPage.GerarReciboParcelar: 100 recebidos de 228 em dívida.
            DocumentoRentatix documento = new DocumentoRentatix(ft.Codigo).Get(1);
            DocumentoRentatix recibo = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.RECIBO), documento.Entidade.Codigo);
            Assert.True(recibo.EfectuarPagamento(Forma("NUMERARIO"), "COMPROVATIVO", documento.PorPagar, 100, 0, 0, Motor.Moeda, true));
            Assert.Equal(100, DocumentoRentatix.GravarDocumentoRecibo(documento.Codigo, recibo.Codigo), 2);
            documento.PorPagar = documento.PorPagar - 100;
            documento.Actualizar();
            DocumentoRentatix.FecharDocumento(recibo.Codigo, 100, documento.Morada);

            Assert.Equal(128, new DocumentoRentatix(ft.Codigo).Get(0).PorPagar, 2);
            Assert.Equal("RG " + Ano + "/1", new DocumentoRentatix(recibo.Codigo).Get(0).NumDocumento);
            DataRow pag = PagamentoRentatix.GetByDocumento(recibo.Codigo).Rows[0];
            Assert.Equal(100, Conversor.GetDouble(pag["Valor"]), 2);
            Assert.Equal(0, Conversor.GetDouble(pag["Troco"]), 2);
            Assert.Equal(1, Motor.BuscarTabela_com_Criterio("recibo", "CodRecibo=" + recibo.Codigo + " and CodFactura=" + ft.Codigo).Rows.Count);
        }

        [Fact]
        public void D6_PagamentoFornecedorTotal_SaldaCadaCompraListada()
        {
            Loja();
            int[] compras = new int[2];
            for (int i = 0; i < 2; i++)
            {
                // EntradaPage.Gravar: PorPagar = TotalGeral e fecho.
                DocumentoRentatix compra = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.COMPRA), 3);
                compra.PorPagar = 100 * (i + 1);
                compra.Actualizar();
                DocumentoRentatix.FecharDocumento(compra.Codigo, 100 * (i + 1), "");
                compras[i] = compra.Codigo;
            }

            // PagamentoFornecedor.GerarRecibo (numerário): um pagamento de 300 e cada compra saldada.
            DocumentoRentatix documento = new DocumentoRentatix(compras[1]).Get();
            DocumentoRentatix pf = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.PAGAMENTO_FORNECEDOR), documento.Entidade.Codigo);
            Assert.True(pf.EfectuarPagamento(1, "COMPROVATIVO", 300, 300, 0, 0, Motor.Moeda, false));
            foreach (int codigo in compras)
                DocumentoRentatix.GravarDocumentoPagamentoFornecedor(codigo, pf.Codigo, new DocumentoRentatix(codigo).Get(0).PorPagar);
            DocumentoRentatix.FecharDocumento(pf.Codigo, 300, documento.Morada, "");

            Assert.Equal(0, new DocumentoRentatix(compras[0]).Get(0).PorPagar, 2);
            Assert.Equal(0, new DocumentoRentatix(compras[1]).Get(0).PorPagar, 2);
            Assert.Equal(300, Conversor.GetDouble(Motor.Conexao.Select("select sum(Entregue) from pagamentofornecedor where CodRecibo=" + pf.Codigo).Rows[0][0]), 2);
            Assert.Equal("PF " + Ano + "/1", new DocumentoRentatix(pf.Codigo).Get(0).NumDocumento);
            // Sem valor dado, o pagamento parcelar continua a usar o total pago no recibo.
            DocumentoRentatix parcela = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.PAGAMENTO_FORNECEDOR), 3);
            parcela.EfectuarPagamento(1, "", 50, 50, 0, 0, Motor.Moeda, true);
            Assert.Equal(50, DocumentoRentatix.GravarDocumentoPagamentoFornecedor(compras[0], parcela.Codigo), 2);
        }

        [Fact]
        public void D7_DepositoContaCorrente_DaSaldoQueAContaClienteGasta()
        {
            StockRentatix stock = Loja();
            int cliente = Cliente("ANA");

            // DepositoContaCorrente.Depositar_Click → Deposito: pagamento de 7 argumentos e fecho.
            DocumentoRentatix dc = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.DEPOSITO_CONTA_CORRENTE), cliente);
            Assert.True(dc.EfectuarPagamento(Forma("NUMERARIO"), "ADIANTAMENTO DE CLIENTES N.º DC", 500, 500, 500, 0, Motor.Moeda));
            DocumentoRentatix.FecharDocumento(dc.Codigo, 500, Conversor.GetString(MoradaRentatix.BuscarMorada(cliente).Rows[0][1]));
            Assert.Equal("DC " + Ano + "/1", new DocumentoRentatix(dc.Codigo).Get(0).NumDocumento);
            Assert.Equal(500, DocumentoRentatix.SaldoDisponivel(cliente.ToString()), 2);

            // Uma FR paga com CONTA CLIENTE gasta o saldo.
            FecharPago(Vender(stock, Constante.TipoDocumentos.Factura_Recibo, cliente, 1), Constante.FormaPagemento.CONTA_CLIENTE, 114);
            Assert.Equal(386, DocumentoRentatix.SaldoDisponivel(cliente.ToString()), 2);
        }

        [Fact]
        public void D8_NotaDePagamento_SaidaComFinalidadeEPagamento()
        {
            Loja();
            new ObteTo.Business.Financeiro.FinalidadePagamentoRentatix { Descricao = "RENDA" }.Inserir();
            int finalidade = Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Finalidadepagamento, "RENDA");

            // NotaPagamentoPage.NotaPagamentoCash: documento do operador, documentosaida, pagamento 1, fecho.
            DocumentoRentatix np = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.NOTA_DE_PAGAMENTO), Motor.UtilizadorCodEntidade);
            Assert.True(Motor.Conexao.Insert(Constante.Tabela.DocumentoSaida, new List<string> { Constante.Campo.CodDocumento, Constante.Campo.CodMotivo, Constante.Campo.Observacao }, new List<object> { np.Codigo, finalidade, "" }));
            Assert.True(np.EfectuarPagamento(1, "", 250, 250, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(np.Codigo, 250, "", "");

            DocumentoRentatix lida = new DocumentoRentatix(np.Codigo).Get(1);
            Assert.Equal("NP " + Ano + "/1", lida.NumDocumento);
            Assert.Equal(250, lida.Total, 2);
            Assert.Equal(finalidade, Conversor.GetNumero(Motor.BuscarTabela_com_Criterio(Constante.Tabela.DocumentoSaida, "CodDocumento=" + np.Codigo).Rows[0]["CodMotivo"]));
            Assert.Equal(250, Conversor.GetDouble(PagamentoRentatix.GetByDocumento(np.Codigo).Rows[0]["Valor"]), 2);
        }

        [Fact]
        public void D9_ContratoDeEnergiaEFacturacaoMensalComMulta()
        {
            Loja(Constante.Modulos.ENERGIA);
            StockRentatix servico = Produto("ENERGIA", 1, 14);
            int cliente = Cliente("ANA");

            // frmNovoContrato.btnGuardar_Click: documento CONTRATO fechado e a linha de contrato.
            DocumentoRentatix cb = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.CONTRATO), cliente);
            DocumentoRentatix.FecharDocumento(cb.Codigo, 114, "", "");
            cb = cb.Get(2);
            int contrato = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Contrato,
                new List<string> { Constante.Campo.CodEntidade, Constante.Campo.CodServico, Constante.Campo.CodDocumento, Constante.Campo.NumDocumento, Constante.Campo.DataInicio, Constante.Campo.Limite, Constante.Campo.Duracao, Constante.Campo.Precounitario, Constante.Campo.Total },
                new List<object> { cliente, servico.Produto.Codigo, cb.Codigo, cb.NumDocumento, Motor.getDataActual().Date, 1, 12, 114, 114 }));
            Assert.Equal("CB " + Ano + "/1", cb.NumDocumento);

            // frmPagamentos.btnFinalizar_Click para dois meses de 114 com multa 10.
            DocumentoRentatix fr = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Factura_Recibo), cliente);
            StockRentatix stock = new StockRentatix().GetFromCodProduto(2, servico.Produto.Codigo);
            ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProduto(servico.Produto.Codigo).Rows[0][0]).Get(2);
            double total = 0;
            foreach (string mes in new[] { "01/2026", "02/2026" })
            {
                fr.LancarSaidaStockMulta(stock, mes, pu, 1, 0, false, false, 114, false, 0, 0, 10);
                Motor.Conexao.Insert(Constante.Tabela.PagamentoContrato, new List<string> { "CodRecibo", "CodContrato", "Multa", "Total", "Precounitario", Constante.Campo.NumDocumento }, new List<object> { fr.Codigo, contrato, 10, 124, 114, mes });
                total += 124;
            }
            Assert.True(fr.EfectuarPagamento(Forma("NUMERARIO"), "", total, total, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(fr.Codigo, total, "LUANDA");

            Assert.Equal("FR " + Ano + "/1", new DocumentoRentatix(fr.Codigo).Get(0).NumDocumento);
            Assert.Equal(248, new DocumentoRentatix(fr.Codigo).Get(0).Total, 2);
            Assert.Equal(2, Motor.BuscarTabela_com_Criterio(Constante.Tabela.PagamentoContrato, "CodContrato=" + contrato).Rows.Count);
            Assert.Equal(2, StockSaidaRentatix.GetByDocumento(fr.Codigo).Rows.Count);
        }

        [Fact]
        public void D10_OrdemDeServicoLavandaria_PecasLancadasEFechada()
        {
            Loja(Constante.Modulos.LAVANDARIA);
            StockRentatix servico = Produto("LAVAGEM", 1, 0);
            int cliente = Cliente("ANA");
            new ObteTo.Business.Lavandaria.PecasRentatix { Descricao = "CAMISA" }.Inserir();
            int peca = Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Tipo_Pecas, "CAMISA");

            // frmNovaOrdem.btnIncluir_Click: documento e cabeçalho na primeira peça, uma linha por peça.
            DocumentoRentatix os = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.ORDEMSERVICO), cliente);
            int ordem = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Ordens_Servicos,
                new List<string> { Constante.Campo.CodEntidade, Constante.Campo.Dataentrada, Constante.Campo.DataPrevista, Constante.Campo.CodEstado, Constante.Campo.CodDocumento },
                new List<object> { cliente, Motor.getDataActual(), Motor.getDataActual(), Estado(EstadoRentatix.Status.PENDENTE), os.Codigo }));
            foreach (double qtd in new[] { 2.0, 1.0 })
                Motor.Conexao.InsertGetCodigo(Constante.Tabela.Pecas_Ordem,
                    new List<string> { Constante.Campo.CodOrdem, Constante.Campo.CodPeca, Constante.Campo.CodServico, Constante.Campo.Quantiadade, Constante.Campo.Precounitario, Constante.Campo.Urgente, Constante.Campo.CodEstado },
                    new List<object> { ordem, peca, servico.Produto.Codigo, qtd, 30.0, 0, Motor.GetCodigoPelaDescricao(Constante.Tabela.EstadoPecas, Constante.EstadoPecas.PENDENTE) });

            // btnConcluir_Click: cada peça vira saída isenta de stock; o total soma as peças.
            double total = 0;
            foreach (DataRow r in Motor.Conexao.Select("select Quantiadade, Precounitario from pecas_ordem where CodOrdem=" + ordem).Rows)
            {
                os.LancarSaidaStock(servico, "LAVAGEM", Unidade(servico), Conversor.GetDouble(r[0]), 0, true, false, Conversor.GetDouble(r[1]), false, 0, 0);
                total += Conversor.GetDouble(r[0]) * Conversor.GetDouble(r[1]);
            }
            DocumentoRentatix.FecharDocumento(os.Codigo, total, "", "");

            DocumentoRentatix lida = new DocumentoRentatix(os.Codigo).Get(0);
            Assert.Equal("OS " + Ano + "/1", lida.NumDocumento);
            Assert.Equal(90, lida.Total, 2);
            DataRow linha = StockSaidaRentatix.GetByDocumento(os.Codigo).Rows[0];
            Assert.Equal(3, Conversor.GetDouble(linha["Qtdade"]), 2);
            Assert.Equal(Estado(EstadoRentatix.Status.PENDENTE), Conversor.GetNumero(Motor.BuscarTabela_com_Criterio(Constante.Tabela.Ordens_Servicos, "Codigo=" + ordem).Rows[0]["CodEstado"]));
        }
    }
}
