/*
 * Stock-management pages are replayed here by calling the same classes with the same values the
 * pages pass. Helpers open a session, create products with a UNIDADE of a given size, buy through
 * Comprar, add a CAIXA of 12, record write-offs and add a LOJA warehouse. Quantities given in a
 * unit are turned into base units by Motor.AdicionarQuantidadeUnidade; for example, 2 boxes of 12
 * become 24. Lot details travel through the static Motor.StockEntrada, so Lote must be called
 * before Comprar for a lot product. The tests cover a purchase with a lot, a resumed write-off,
 * inventory counts per warehouse, a transfer that copies lots, and expiry notices.
 */
using System;
using System.Data;
using System.Linq;
using Comunicacao;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Pages.Relatorios;
using ObteTo.Report.Print;
using ObteTo.Utilidades;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Gestão de stock (Pages/GestaaStock): cada teste segue o que a página faz, pelas classes que
    /// ela chama e com os valores que lhe passa.
    /// </summary>
    [Collection("BaseDados")]
    public class StockTests
    {
        /// <summary>
        /// Empresa com o armazém padrão, o administrador com sessão no módulo COMERCIAL e um turno
        /// aberto, como o login e TurnoVendedorRentatix.AberturaCaixa os deixam.
        /// </summary>
        static void Sessao()
        {
            ProdutoTests.EmpresaComArmazem();
            // The login must succeed before any document is created.
            Assert.True(UsuariosRentatix.login("admin", "rentatix"));
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL);
            Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(0).Codigo;
        }

        static int Tipo(string descricao) => TipoDocumentoRentatix.GetByDescricao(descricao).Codigo;

        /// <summary>
        /// Um produto com stock no armazém padrão e uma unidade de porUnidade unidades base.
        /// Devolve { produto, stock, produtounidade }.
        /// </summary>
        static int[] Produto(string nome, double porUnidade, int lote = 0)
        {
            // Lote above 0 marks the product as lot-tracked, and Comprar checks exactly that.
            int codigo = new ProdutoRentatix { Descricao = nome, Lote = lote }.Inserir();
            int armazem = ArmazemRentatix.GetArmazemPadrao();
            new StockRentatix { Armazem = { Codigo = armazem }, Produto = { Codigo = codigo } }.Inserir();
            // Qtdade is the number of base units in one UNIDADE. Sale price 150 is the amount that
            // write-off lines are valued at.
            new ProdutoUnidadeRentatix { Produto = { Codigo = codigo }, Unidade = { Codigo = Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE") }, Qtdade = porUnidade, Preco = 100, PrecoVenda = 150 }.Inserir();
            // Taking the first row works because the product has only one unit at this point.
            return new[] { codigo, StockRentatix.GetByProdutoArmazem(codigo, armazem), Motor.BuscarTabela_com_Criterio(ProdutoUnidadeRentatix.Tabela, "CodProduto = " + codigo).Rows[0]["Codigo"].GetNumero() };
        }

        /// <summary>
        /// EntradaPage: InserirProdutos (a COMPRA do fornecedor, a linha e, para produtos com lote,
        /// o lote que frmLoteproduto deixou em Motor.StockEntrada) e depois Gravar.
        /// </summary>
        internal static int Comprar(int codStock, int codProdutoUnidade, double qtdade, double custo)
        {
            // Each call inserts a new supplier entity.
            int fornecedor = new EntidadeRentatix { Nome = "FORNECEDOR LDA", Contribuinte = "5417000000", status = 1 }.Inserir();
            // The supplier's name is set in Motor before the document is created.
            Motor.Carrega.NomeCliente = "FORNECEDOR LDA";
            DocumentoRentatix documento = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.COMPRA), fornecedor);
            ProdutoUnidadeRentatix prodUnid = new ProdutoUnidadeRentatix(codProdutoUnidade).Get(1);
            StockEntradaRentatix linha = new StockEntradaRentatix
            {
                Custo = custo, Taxa = 0, PrecoCompra = custo, Qtdade = qtdade, Descricao = prodUnid.Produto.Descricao, Total = custo * qtdade,
                Abreviatura = prodUnid.Unidade.Unidade, QtdadeUnidade = prodUnid.Qtdade, Actual = Motor.AdicionarQuantidadeUnidade(prodUnid.Codigo, qtdade), Revendedor = 0, CodFornecedor = fornecedor,
                Documento = { Codigo = documento.Codigo }, ProdutoUnidade = { Codigo = codProdutoUnidade }, Stock = { Codigo = codStock },
            };
            // The lot row is written only when the line was saved and the product is lot-tracked.
            // Its values are whatever Lote last left in Motor.StockEntrada.
            if (linha.Inserir() && prodUnid.Produto.Lote > 0)
                new StockEntradaLoteRentatix { Descricao = Motor.StockEntrada.Lote, Entrada = { Codigo = linha.Codigo }, Dias = Motor.StockEntrada.DiasLote, DataExpiracao = Motor.StockEntrada.DataExpiracao, DataFabrico = Motor.StockEntrada.DataFabrico }.Inserir();

            // Gravar: o valor em dívida, o custo da unidade e o stock de cada linha, e o fecho.
            DataTable linhas = StockEntradaRentatix.GetByDocumento(documento.Codigo, "");
            double totalGeral = 0;
            foreach (DataRow r in linhas.Rows) totalGeral += Conversor.GetDouble(r[StockEntradaRentatix.Campos.Total]);
            DocumentoRentatix aberto = new DocumentoRentatix(documento.Codigo).Get(0);
            // The amount owed is the sum of the line totals, for example 1200 for the boxed
            // yogurt.
            aberto.PorPagar = totalGeral;
            aberto.Actualizar();
            foreach (DataRow r in linhas.Rows)
            {
                StockEntradaRentatix entrada = new StockEntradaRentatix(r["Codigo"]).Get(1);
                ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(entrada.ProdutoUnidade.Codigo).Get(0);
                // The unit's cost becomes the latest entry cost, which is 600 per box in the first
                // test.
                pu.Custo = entrada.Custo;
                pu.Actualizar();
                // The stock is raised in base units, converted from the line's quantity and unit.
                StockRentatix.AumetarStock(entrada.Stock.Codigo, Motor.AdicionarQuantidadeUnidade(Conversor.GetNumero(r["CodProdutoUnidade"]), Conversor.GetDouble(r["Qtdade"])));
            }
            // The document is closed with the same total that was set as owed.
            DocumentoRentatix.FecharDocumento(documento.Codigo, totalGeral, "", "");
            return documento.Codigo;
        }

        /// <summary>
        /// frmProdutoUnidadeAdd: uma unidade CAIXA de 12 do produto. Devolve o produtounidade.
        /// </summary>
        static int Caixa(int produto)
        {
            // The CAIXA unit is created anew on every call, and each test calls Caixa only once.
            new UnidadeRentatix { Descricao = "CAIXA", Unidade = "CX" }.Inserir();
            int caixa = Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "CAIXA");
            // One CAIXA holds 12 base units.
            new ProdutoUnidadeRentatix { Produto = { Codigo = produto }, Unidade = { Codigo = caixa }, Qtdade = 12, Preco = 1000, PrecoVenda = 1500 }.Inserir();
            return ProdutoUnidadeRentatix.GetByProdutoUnidade(produto, caixa);
        }

        /// <summary>
        /// BaixaPage.GradeProdutos_CellDoubleClick: o documento é criado só se a página não tem
        /// nenhum; a saída vem da entrada escolhida em frmTransferirquantificador, na unidade
        /// (UNIDADE) em que o diálogo conferiu a quantidade.
        /// </summary>
        static DocumentoRentatix Baixar(DocumentoRentatix documento, int codStock, double qtdade)
        {
            // A document is created only when none is passed in. A resumed document keeps its
            // code, so the new line goes into it.
            if (documento.Codigo == 0)
            {
                Motor.Carrega.NomeCliente = new EntidadeRentatix(Motor.UtilizadorCodEntidade).Get(0).Nome;
                documento = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.BAIXA), Motor.UtilizadorCodEntidade).Get(3);
            }
            // The oldest entry of the stock supplies the quantity.
            int entrada = PrimeiraEntrada(codStock);
            StockEntradaRentatix stockEntrada = new StockEntradaRentatix(entrada).Get(2);
            // The line uses the product's UNIDADE, which is 1 base unit in every test that writes
            // off stock.
            ProdutoUnidadeRentatix unidade = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(stockEntrada.Stock.Produto.Codigo, Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"))).Get(1);
            // Lines are valued at the unit's sale price, so 3 units give 3 × 150 = 450.
            documento.LancarSaidaStock(stockEntrada.Stock, unidade, qtdade, 0, false, false, unidade.PrecoVenda, false, "", entrada);
            return documento;
        }

        /// <summary>O armazém LOJA da empresa, além do padrão.</summary>
        static int Loja()
        {
            // Padrao = 0 leaves the existing warehouse as the default.
            new ArmazemRentatix { Descricao = "LOJA", Empresa = { Codigo = Motor.Empresa.Codigo }, Padrao = 0 }.Inserir();
            return Motor.BuscarCodigoPelaDescricao(ArmazemRentatix.Tabela, "LOJA");
        }

        /// <summary>
        /// Ordering by Codigo returns the oldest entry of the stock.
        /// </summary>
        static int PrimeiraEntrada(int codStock) => Motor.BuscarTabela_com_Criterio(StockEntradaRentatix.Tabela, "CodStock = " + codStock + " ORDER BY Codigo").Rows[0]["Codigo"].GetNumero();

        static double Stock(int codStock) => new StockRentatix(codStock).Get(0).Qtdade;

        static void Lote(string lote, int dias, DateTime validade)
        {
            Motor.StockEntrada.Lote = lote;
            Motor.StockEntrada.DiasLote = dias;
            // The manufacture date is always one month before today, and only the lot name, the
            // days and the expiry date vary.
            Motor.StockEntrada.DataFabrico = DateTime.Today.AddMonths(-1);
            Motor.StockEntrada.DataExpiracao = validade;
        }

        static void Fechado(int codDocumento, string abreviatura)
        {
            DocumentoRentatix d = new DocumentoRentatix(codDocumento).Get(1);
            Assert.Equal(EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), d.Estado.Codigo);
            // The document number starts with the type abbreviation followed by a space, for
            // example "CP ".
            Assert.StartsWith(abreviatura + " ", d.NumDocumento);
        }

        [Fact]
        public void Entrada_CompraEmCaixasComLote_SobeOStockEmUnidadesBase()
        {
            Sessao();
            // Here one UNIDADE holds 12 base units and the product is lot-tracked.
            int[] iogurte = Produto("IOGURTE", 12, lote: 1);
            Lote("L-0425", 10, DateTime.Today.AddMonths(2));

            // Buying 2 units of 12 at 600 gives a total of 1200 and 24 base units in stock.
            int compra = Comprar(iogurte[1], iogurte[2], 2, 600);

            Fechado(compra, "CP");
            DocumentoRentatix documento = new DocumentoRentatix(compra).Get(0);
            Assert.Equal(1200, documento.Total);
            Assert.Equal(1200, documento.PorPagar);
            StockEntradaRentatix entrada = new StockEntradaRentatix(PrimeiraEntrada(iogurte[1])).Get(0);
            Assert.Equal(compra, entrada.Documento.Codigo);
            Assert.Equal(24, entrada.Actual);
            Assert.Equal(24, Stock(iogurte[1]));
            // The unit cost takes the entry cost per 12-unit UNIDADE, not a per-base-unit figure.
            Assert.Equal(600, new ProdutoUnidadeRentatix(iogurte[2]).Get(0).Custo);
            DataTable lote = Motor.BuscarTabela_com_Criterio(StockEntradaLoteRentatix.Tabela, "CodEntrada = " + entrada.Codigo);
            Assert.Equal("L-0425", lote.Rows[0]["Descricao"]);
            // Dias is stored in the DiaLote column and DataExpiracao in DataVencimento.
            Assert.Equal(10, lote.Rows[0]["DiaLote"].GetNumero());
            Assert.Equal(DateTime.Today.AddMonths(2), Conversor.GetDateTime(lote.Rows[0]["DataVencimento"]));
        }

        [Fact]
        public void Baixa_RetomadaFechaUmaVezComPrecoVezesQuantidade()
        {
            Sessao();
            int[] arroz = Produto("ARROZ", 1), cafe = Produto("CAFE", 1);
            Comprar(arroz[1], arroz[2], 10, 50);
            // Coffee is bought as 2 boxes of 12, which is 24 base units.
            Comprar(cafe[1], Caixa(cafe[0]), 2, 600);

            // Uma baixa deixada pendente; a página reaberta retoma-a (LoadProdutobaixados carrega
            // o documento) e a linha seguinte, 5 cafés em unidades, entra nela.
            int baixa = Baixar(new DocumentoRentatix(), arroz[1], 3).Codigo;
            // The pending document is reloaded from the report of pending write-offs, and 5
            // coffees are added to it.
            DocumentoRentatix retomado = Baixar(new DocumentoRentatix(RelatoriosDados.BaixasPendentes().Rows[0]["CodDocumento"]).Get(3), cafe[1], 5);

            // Gravar_Click: fecha com o total das linhas pendentes.
            DocumentoRentatix.FecharDocumento(retomado.Codigo, Conversor.GetDouble(RelatoriosDados.BaixasPendentes().Compute("sum(Total)", "Total>0")), "", "");

            Assert.Equal(baixa, retomado.Codigo);
            Fechado(baixa, "BX");
            Assert.Equal(3 * 150 + 5 * 150, new DocumentoRentatix(baixa).Get(0).Total);
            Assert.Equal(0, RelatoriosDados.BaixasPendentes().Rows.Count);
            // Rice drops from 10 to 10 − 3 = 7, both in the entry and in the stock.
            Assert.Equal(7, new StockEntradaRentatix(PrimeiraEntrada(arroz[1])).Get(0).Actual);
            Assert.Equal(7, Stock(arroz[1]));
            // Coffee drops from 24 to 24 − 5 = 19.
            Assert.Equal(19, new StockEntradaRentatix(PrimeiraEntrada(cafe[1])).Get(0).Actual);
            Assert.Equal(19, Stock(cafe[1]));
        }

        [Fact]
        public void Inventario_QuantidadeContadaPassaASerOStock()
        {
            Sessao();
            int[] feijao = Produto("FEIJAO", 1), cafe = Produto("CAFE", 1);
            Comprar(feijao[1], feijao[2], 10, 50);
            Comprar(cafe[1], Caixa(cafe[0]), 2, 600);
            int loja = Loja();
            new StockRentatix { Armazem = { Codigo = loja }, Produto = { Codigo = feijao[0] } }.Inserir();
            // LOJA gets its own stock row of 4 beans, separate from the 10 in the default
            // warehouse.
            Comprar(StockRentatix.GetByProdutoArmazem(feijao[0], loja), feijao[2], 4, 50);

            // InventarioPage: a lista de cada armazém mostra o stock das suas entradas, em unidades
            // (o CAFE das 2 caixas de 12 numa linha de 24).
            string padrao = ArmazemRentatix.GetArmazemPadrao().ToString();
            Assert.Equal(4, Conversor.GetDouble(RelatoriosDados.ProdutosInventario(loja.ToString()).Rows[0]["Quantidade"]));

            // InventarioPage.Lancar, na linha da lista com stock do armazém escolhido, na unidade UNIDADE.
            void Contar(DocumentoRentatix inventario, string armazem, int[] p, double contado)
            {
                // The first listed row of the product with positive quantity in that warehouse is
                // used. Its CodArmazem then selects the stock row.
                DataRow lista = RelatoriosDados.ProdutosInventario(armazem).Select("CodProduto = " + p[0] + " AND Quantidade > 0")[0];
                StockRentatix stock = new StockRentatix(StockRentatix.GetByProdutoArmazem(p[0], lista["CodArmazem"].GetNumero())).Get(3);
                StockInventarioRentatix contagem = new StockInventarioRentatix { Descricao = stock.Produto.Descricao, StockFisico = Conversor.GetDouble(lista["Quantidade"]), Qtdade = contado, Total = 0, Observacao = "RUPTURA" };
                // Diferenca equals counted minus recorded: 7 − 10 = −3 for beans and 20 − 24 = −4
                // for coffee.
                contagem.Diferenca = -1 * (contagem.StockFisico - contagem.Qtdade);
                contagem.Documento.Codigo = inventario.Codigo;
                contagem.Stock.Codigo = stock.Codigo;
                contagem.produtoUnidade.Codigo = ProdutoUnidadeRentatix.GetByProdutoUnidade(p[0], Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"));
                Assert.True(contagem.Inserir());
                stock.Inventario = 1;
                stock.Actualizar();
            }
            // Gravar_Click (Finalizar): cada contagem feita stock, e o fecho.
            void Finalizar(int documento)
            {
                // Every counted line of the document is applied to the stock before the document
                // is closed.
                foreach (DataRow r in Motor.Conexao.Select("SELECT * FROM stockinventario where CodDocumento=" + documento).Rows)
                {
                    StockInventarioRentatix linha = new StockInventarioRentatix(r[0]).Get(1);
                    StockInventarioRentatix.FazerInventario(documento, linha.Stock.Codigo, linha.produtoUnidade.Codigo, linha.Qtdade, linha.Descricao);
                }
                // An inventory closes with a total of 0.
                DocumentoRentatix.FecharDocumento(documento, 0, "", "");
            }

            // 7 FEIJAO contados contra os 10 e 20 CAFE contra os 24.
            Motor.Carrega.NomeCliente = new EntidadeRentatix(Motor.UtilizadorCodEntidade).Get(0).Nome;
            DocumentoRentatix inventario = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.INVENTARIO), Motor.UtilizadorCodEntidade);
            Contar(inventario, padrao, feijao, 7);
            Contar(inventario, padrao, cafe, 20);

            // O inventário aberto retomado.
            DocumentoRentatix aberto = new DocumentoRentatix(DocumentoRentatix.DocumentoAberto(Tipo(Constante.TipoDocumentos.INVENTARIO))).Get(1);
            Assert.Equal(inventario.Codigo, aberto.Codigo);
            DataTable contados = StockInventarioRentatix.BuscarProdutoInventario(aberto.Codigo);
            Assert.Equal(new[] { feijao[0], cafe[0] }, new[] { contados.Rows[0]["CodProduto"].GetNumero(), contados.Rows[1]["CodProduto"].GetNumero() });
            foreach (int i in new[] { 0, 1 })
                Assert.Equal(i == 0 ? new[] { 10.0, -3, 7 } : new[] { 24.0, -4, 20 }, new[] { "estoque", "diferenca", "info" }.Select(c => Conversor.GetDouble(contados.Rows[i][c])));
            Finalizar(aberto.Codigo);

            Fechado(aberto.Codigo, "IV");
            StockRentatix depois = new StockRentatix(feijao[1]).Get(0);
            Assert.Equal(7, depois.Qtdade);
            Assert.Equal(0, depois.Inventario);
            DataTable entradas = Motor.BuscarTabela_com_Criterio(StockEntradaRentatix.Tabela, "CodStock = " + feijao[1] + " ORDER BY Codigo");
            // The counted quantity is not subtracted from the old entry. The old entry is emptied,
            // and the 7 counted beans become a new entry of the inventory document.
            Assert.Equal(0, Conversor.GetDouble(entradas.Rows[0]["Actual"]));
            Assert.Equal(7, Conversor.GetDouble(entradas.Rows[1]["Actual"]));
            Assert.Equal(aberto.Codigo, entradas.Rows[1]["CodDocumento"].GetNumero());
            // O CAFE fica com os 20 contados, também na lista.
            Assert.Equal(20, Stock(cafe[1]));
            Assert.Equal(20, Conversor.GetDouble(RelatoriosDados.ProdutosInventario(padrao).Compute("sum(Quantidade)", "CodProduto = " + cafe[0])));

            // Um segundo inventário, na LOJA: os 4 FEIJAO dela contados como 3 ficam na LOJA, e o
            // armazém padrão mantém os 7.
            DocumentoRentatix naLoja = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.INVENTARIO), Motor.UtilizadorCodEntidade);
            Contar(naLoja, loja.ToString(), feijao, 3);
            // The count is taken in LOJA, so the saved line belongs to that warehouse and
            // finalising leaves the default stock untouched.
            Assert.Equal(loja, StockInventarioRentatix.BuscarProdutoInventario(naLoja.Codigo).Rows[0]["CodArmazem"].GetNumero());
            Finalizar(naLoja.Codigo);
            Assert.Equal(3, Stock(StockRentatix.GetByProdutoArmazem(feijao[0], loja)));
            Assert.Equal(7, Stock(feijao[1]));
        }

        [Fact]
        public void Transferencia_CadaLinhaChegaAoDestinoEmUnidadesComOLote()
        {
            Sessao();
            int origem = ArmazemRentatix.GetArmazemPadrao(), destino = Loja();
            int[] sumo = Produto("SUMO", 1), iogurte = Produto("IOGURTE", 1, lote: 1);
            Comprar(sumo[1], sumo[2], 10, 40);
            Lote("L-0601", 10, DateTime.Today.AddDays(5));
            int compra = Comprar(iogurte[1], Caixa(iogurte[0]), 2, 600);

            // TransferenciaPage.InserirProdutos, uma linha por produto, com a entrada e a
            // quantidade (em unidades) vindas de frmTransferirquantificador, na unidade UNIDADE.
            Motor.Carrega.NomeCliente = new EntidadeRentatix(Motor.UtilizadorCodEntidade).Get(0).Nome;
            DocumentoRentatix documento = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Transferencia), Motor.UtilizadorCodEntidade);
            // The quantities are in UNIDADE, which is 1 base unit for both products here.
            foreach (var (p, qtdade) in new[] { (sumo, 4.0), (iogurte, 6.0) })
            {
                int entrada = PrimeiraEntrada(p[1]);
                TransferenciaProdutoArmazemRentatix t = new TransferenciaProdutoArmazemRentatix { Qtdade = qtdade, Descricao = new ProdutoRentatix(p[0]).Get(0).Descricao };
                t.Entrada.Codigo = entrada;
                t.Documento.Codigo = documento.Codigo;
                t.ProdutoUnidade.Codigo = ProdutoUnidadeRentatix.GetByProdutoUnidade(p[0], Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"));
                t.ArmazemOrigem.Codigo = origem;
                t.ArmazemDestino.Codigo = destino;
                // Stock leaves the origin entry only when the transfer line was saved.
                if (t.Inserir())
                    DocumentoRentatix.ReduzirStock(entrada, qtdade);
            }

            // Gravar: cada linha do documento entra no destino (stock criado se falta, a entrada
            // com o custo da origem na unidade da linha e o lote da origem, o stock aumentado), e o fecho.
            foreach (DataRow linha in TransferenciaProdutoArmazemRentatix.BuscarTransferencia(documento.Codigo).Rows)
            {
                TransferenciaProdutoArmazemRentatix ts = new TransferenciaProdutoArmazemRentatix(linha[0]).Get(2);
                // Neither product has a stock row in LOJA before this loop. The row is written
                // here and then read back to get its code.
                StockRentatix s = new StockRentatix(StockRentatix.GetByProdutoArmazem(ts.Entrada.Stock.Produto.Codigo, ts.ArmazemDestino.Codigo)).Get(0);
                s.Armazem.Codigo = ts.ArmazemDestino.Codigo;
                s.Produto.Codigo = ts.Entrada.Stock.Produto.Codigo;
                Assert.True(s.Inserir());
                StockRentatix sok = new StockRentatix(StockRentatix.GetByProdutoArmazem(ts.Entrada.Stock.Produto.Codigo, ts.ArmazemDestino.Codigo)).Get(0);
                ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ts.ProdutoUnidade.Codigo).Get(1);
                double custo = StockEntradaRentatix.GetCustoEntrada(ts.Entrada, ts.ProdutoUnidade);
                StockEntradaRentatix se = new StockEntradaRentatix
                {
                    Documento = { Codigo = documento.Codigo }, ProdutoUnidade = { Codigo = pu.Codigo }, Stock = { Codigo = sok.Codigo }, Custo = custo, Qtdade = ts.Qtdade,
                    Descricao = ts.Descricao, Total = custo * ts.Qtdade, Abreviatura = pu.Unidade.Descricao, QtdadeUnidade = pu.Qtdade, Actual = Motor.AdicionarQuantidadeUnidade(pu.Codigo, ts.Qtdade),
                };
                if (se.Inserir())
                {
                    // Only the first lot row of the origin entry is copied onto the new entry.
                    DataTable lote = Motor.Conexao.Select("SELECT Codigo FROM " + StockEntradaLoteRentatix.Tabela + " WHERE CodEntrada = @p0", ts.Entrada.Codigo);
                    if (lote.Rows.Count > 0)
                    {
                        StockEntradaLoteRentatix l = new StockEntradaLoteRentatix(lote.Rows[0]["Codigo"]).Get(0);
                        new StockEntradaLoteRentatix { Descricao = l.Descricao, Entrada = { Codigo = se.Codigo }, Dias = l.Dias, DataExpiracao = l.DataExpiracao, DataFabrico = l.DataFabrico }.Inserir();
                    }
                }
                // The destination stock rises by the line quantity converted to base units.
                StockRentatix.AumetarStock(sok.Codigo, Motor.AdicionarQuantidadeUnidade(ts.ProdutoUnidade.Codigo, ts.Qtdade));
            }
            DocumentoRentatix.FecharDocumento(documento.Codigo, 0, "", "Transfêrencia de produtos para o armazém LOJA");

            Fechado(documento.Codigo, "TF");
            // The origin keeps 10 − 4 = 6 juice and 24 − 6 = 18 yogurt.
            Assert.Equal(6, Stock(sumo[1]));
            Assert.Equal(18, Stock(iogurte[1]));
            Assert.Equal(4, Stock(StockRentatix.GetByProdutoArmazem(sumo[0], destino)));
            Assert.Equal(6, Stock(StockRentatix.GetByProdutoArmazem(iogurte[0], destino)));
            Assert.Equal(4, new StockEntradaRentatix(PrimeiraEntrada(StockRentatix.GetByProdutoArmazem(sumo[0], destino))).Get(0).Actual);
            StockEntradaRentatix chegada = new StockEntradaRentatix(PrimeiraEntrada(StockRentatix.GetByProdutoArmazem(iogurte[0], destino))).Get(0);
            Assert.Equal(6, chegada.Actual);
            Assert.Equal(50, chegada.Custo);
            DataTable loteLoja = Motor.BuscarTabela_com_Criterio(StockEntradaLoteRentatix.Tabela, "CodEntrada = " + chegada.Codigo);
            Assert.Equal("L-0601", loteLoja.Rows[0]["Descricao"]);
            Assert.Equal(DateTime.Today.AddDays(5), Conversor.GetDateTime(loteLoja.Rows[0]["DataVencimento"]));
            // The count expects 2 lots, the origin lot and its copy in LOJA, both expiring five
            // days ahead.
            Assert.Equal(2, ProdutoRentatix.TotalPorExpirar());

            // A compra reimpressa (LoadData.LoadProdutoEntrada) continua com a sua única linha.
            Assert.Single(new LoadData().LoadProdutoEntrada(compra.ToString()));
        }

        [Fact]
        public void Lotes_ExpiradosEPorExpirar_ContamNasNotificacoes()
        {
            Sessao();
            int[] iogurte = Produto("IOGURTE", 1, lote: 1);
            // PERTO expires in 5 days and LONGE in 60, with 6 units bought in each lot.
            Lote("PERTO", 10, DateTime.Today.AddDays(5));
            Comprar(iogurte[1], iogurte[2], 6, 100);
            Lote("LONGE", 10, DateTime.Today.AddDays(60));
            Comprar(iogurte[1], iogurte[2], 6, 100);

            // MainWindow: os avisos contam os lotes com stock; Limpar marca os por expirar já vistos.
            Assert.Equal(0, ProdutoRentatix.TotalExpirados());
            // Only PERTO counts as close to expiry, while LONGE at 60 days does not.
            Assert.Equal(1, ProdutoRentatix.TotalPorExpirar());
            // Clearing must succeed and marks the lot as seen, so the count then drops to 0.
            Assert.True(ProdutoRentatix.LimparPorExpirar());
            Assert.Equal(0, ProdutoRentatix.TotalPorExpirar());

            Lote("VENCIDO", 10, DateTime.Today.AddDays(-1));
            Comprar(iogurte[1], iogurte[2], 6, 100);
            // A lot that expired yesterday counts as expired.
            Assert.Equal(1, ProdutoRentatix.TotalExpirados());

            // O aviso abre RelatorioProdutosPage, "Prestes a expirar": o lote PERTO e os dias que faltam.
            DataTable prestes = RelatoriosDados.PrestesExpirar(ArmazemRentatix.GetArmazemPadrao(), "0");
            // PERTO is still listed in the report after it was cleared from the notice count.
            Assert.Equal(1, prestes.Rows.Count);
            Assert.Equal("PERTO", prestes.Rows[0]["lote"]);
            // The range accepts both ways of counting the days left to an expiry five days ahead.
            Assert.InRange((int)prestes.Rows[0]["Diasutil"], 4, 5);
        }
    }
}
