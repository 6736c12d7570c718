using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using EvsaLin;
using Microsoft.Reporting.WinForms;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Pages.Relatorios;
using ObteTo.Report;
using ObteTo.Report.Print;
using ObteTo.Utilidades;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("BaseDados")]
    public class RelatoriosTests
    {
        static int Tipo(string descricao) => TipoDocumentoRentatix.GetByDescricao(descricao).Codigo;

        /// <summary>
        /// Empresa com morada, o admin com sessão no módulo COMERCIAL, as configurações que o login
        /// grava (GravarConfig), turno aberto e o produto AGUA (IVA 14%, 114) com uma compra fechada
        /// de 10. Devolve o stock do produto.
        /// </summary>
        static StockRentatix Loja()
        {
            ProdutoTests.EmpresaComArmazem();
            Motor.Conexao.Update("UPDATE empresas SET Provincia='LUANDA', Cidade='LUANDA', Rua='RUA 1', Edificio='1'");
            Motor.CarregarEmpresa(Motor.Empresa.Codigo);
            Assert.True(UsuariosRentatix.login("admin", "rentatix"));
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL);
            BdGerador.GravarConfig();
            Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(0).Codigo;
            return Produto("AGUA");
        }

        static StockRentatix Produto(string descricao, int familia = 0)
        {
            int armazem = ArmazemRentatix.GetArmazemPadrao();
            int unidadeBase = Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE");
            int produto = new ProdutoRentatix { Descricao = descricao, familia = { Codigo = familia }, Taxa = { Codigo = Motor.BuscarCodigoPelaDescricao(TaxaImpostoRentatix.Tabela, "IVA 14%") } }.Inserir();
            new StockRentatix { Produto = { Codigo = produto }, Armazem = { Codigo = armazem }, status = 1 }.Inserir();
            new ProdutoUnidadeRentatix { Produto = { Codigo = produto }, Unidade = { Codigo = unidadeBase }, Qtdade = 1, Preco = 100, PrecoVenda = 114 }.Inserir();
            int codStock = StockRentatix.GetByProdutoArmazem(produto, armazem);
            DocumentoRentatix compra = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.COMPRA), 3);
            new StockEntradaRentatix { Documento = { Codigo = compra.Codigo }, ProdutoUnidade = { Codigo = ProdutoUnidadeRentatix.GetByProdutoUnidade(produto, unidadeBase) }, Stock = { Codigo = codStock }, Custo = 50, Qtdade = 10, Actual = 10, Descricao = descricao, Total = 500, Abreviatura = "UN", QtdadeUnidade = 1, CodFornecedor = 3 }.Inserir();
            StockRentatix.AumetarStock(codStock, 10);
            DocumentoRentatix.FecharDocumento(compra.Codigo, 500, "");
            return new StockRentatix(codStock).Get(2);
        }

        /// <summary>
        /// Como o POS: uma factura-recibo de 2 unidades (228 com IVA), paga com 300 em numerário e
        /// fechada. Devolve o código do documento.
        /// </summary>
        static int Venda(StockRentatix stock, double quantidade = 2)
        {
            ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProduto(stock.Produto.Codigo).Rows[0][0]).Get(1);
            DocumentoRentatix doc = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Factura_Recibo), 2);
            doc.LancarSaidaStock(stock, "", pu, quantidade, 0.00, false, false, pu.PrecoVenda, false, 0, 0.00);
            double total = DocumentoRentatix.GetTotalIliquido(doc.Codigo) + DocumentoRentatix.GetTotalImposto(doc.Codigo);
            Assert.True(doc.EfectuarPagamento(new FormaPagamentoRentatix().Get("NUMERARIO").Codigo, "NUMERARIO", total, 300, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(doc.Codigo, total, "", "");
            return doc.Codigo;
        }

        /// <summary>
        /// O ReportViewer sem o seu controlo WinForms (que sob Mono pede um ecrã): só o LocalReport
        /// que Returndados preenche e frmRelatorioView desenha.
        /// </summary>
        static ReportViewer Visualizador()
        {
            ReportViewer rv = (ReportViewer)FormatterServices.GetUninitializedObject(typeof(ReportViewer));
            typeof(ReportViewer).GetField("<LocalReport>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rv, new LocalReport());
            return rv;
        }

        static string Fonte([CallerFilePath] string ficheiro = "") => ficheiro;

        static List<T> Dados<T>(ReportViewer rv, string nome)
        {
            return ((IList)((BindingSource)rv.LocalReport.DataSources.Single(d => d.Name == nome).Value).List).Cast<T>().ToList();
        }

        [Fact]
        public void ImprimirFacturaRecibo_DadosDoDocumentoNoPapelDaConfiguracao()
        {
            int doc = Venda(Loja());
            // PapelPage grava o papel da FR; frmPrintsetting lê conf_print ⋈ conf_papel do módulo.
            Motor.Conexao.Update("UPDATE conf_papel SET FR = " + (int)Defultpapel.TICKETNORMAL);
            System.Data.DataTable conf = Motor.Conexao.Select("SELECT * FROM conf_print inner join conf_papel on conf_print.CodModulo=conf_papel.CodModulo where conf_papel.CodModulo=" + Motor.Modulo);
            Defultpapel papel = (Defultpapel)Conversor.GetNumero(conf.Rows[0]["FR"]);

            // frmRelatorioView.escolhaDoc → Returndados.FacturaRecibo; RenderControl desenha.
            ReportViewer rv = Visualizador();
            new Returndados().FacturaRecibo(ref rv, doc.ToString(), papel);
            rv.LocalReport.Render("PDF");

            string numero = "FR " + Motor.getDataActual().Year + "/1";
            Assert.Equal("ObteTo.Report.Reports.OneClickFacturaReciboTicket.rdlc", rv.LocalReport.ReportEmbeddedResource);
            Assert.Equal("FR-TICKN-Impressão-" + numero.Replace("/", "-") + "_V1", rv.LocalReport.DisplayName);
            var cab = Dados<ObteTo.Report.CacheDatas.Documento.Cachedocumento>(rv, "Documento").Single();
            Assert.Equal(numero, cab.Ndoc);
            Assert.Equal("EMPRESA TESTE", cab.NomeEmpresa);
            Assert.Equal("5000000000", cab.ContribuenteEmpresa);
            Assert.NotEmpty(cab.Qrcord);
            var linha = Dados<ObteTo.Report.CacheDatas.Produto.Cacheproduto>(rv, "Produto").Single();
            Assert.Equal(new[] { "AGUA", "2", "100,00", "228,00" }, new[] { linha.Descricao, linha.quantidade, linha.precounitario, linha.total });
            var iva = Dados<ObteTo.Report.CacheDatas.Resumoiva.CacheResumoiva>(rv, "Resumoiva").Single();
            Assert.Equal(new[] { "14", "200,00", "28,00" }, new[] { iva.taxa, iva.incedencia, iva.valorimposto });
            var tot = Dados<ObteTo.Report.CacheDatas.Totalizador.CacheTotalizador>(rv, "Totalizador").Single();
            Assert.Equal(new[] { "228,00", "200,00", "28,00" }, new[] { tot.TOTAL, tot.TOTALLIQUIDO, tot.IMPOSTO });
            var pag = Dados<ObteTo.Report.CacheDatas.Pagamento.Cachepagamento>(rv, "Pagamento").Single();
            Assert.Equal(new[] { "300,00", "72,00" }, new[] { pag.ValorPago, pag.Troco });
            // Cada impressão conta mais uma via.
            Assert.Equal(2, Conversor.GetNumero(Motor.Conexao.Select("SELECT Via FROM documentos WHERE Codigo=" + doc).Rows[0][0]));
        }

        /// <summary>
        /// TurnoGeralPage imprime o movimento de um turno fechado (frmRelatorioView →
        /// Returndados.MovimentoTurno): cada documento do turno conta mais uma via, e nenhum outro.
        /// </summary>
        [Fact]
        public void ImprimirMovimentoDoTurno_UmaViaNosDocumentosDoTurno()
        {
            Venda(Loja());
            int turno = Motor.CodigoTurnoAberto;
            // Só um turno fechado tem os botões do relatório.
            Assert.True(TurnoVendedorRentatix.FechodeCaixa(228, 0, 228, turno, ""));
            string vias = "SELECT IFNULL(Via, 0) AS Via, CodTurno FROM documentos ORDER BY Codigo";
            var antes = Motor.Conexao.Select(vias).Rows.Cast<System.Data.DataRow>().Select(r => Conversor.GetNumero(r["Via"]) + (Conversor.GetNumero(r["CodTurno"]) == turno ? 1 : 0)).ToList();

            ReportViewer rv = Visualizador();
            new Returndados().MovimentoTurno(ref rv, turno.ToString());
            rv.LocalReport.Render("PDF");

            Assert.Contains(Dados<ObteTo.Report.CacheDatas.Documento.Cachedocumento>(rv, "Resumo"), d => d.Ndoc == "FR " + Motor.getDataActual().Year + "/1");
            Assert.Equal(antes, Motor.Conexao.Select(vias).Rows.Cast<System.Data.DataRow>().Select(r => Conversor.GetNumero(r["Via"])).ToList());
        }

        static DateTime Hoje => Motor.getDataActual().Date;

        /// <summary>
        /// O painel inicial (Home → DashboardViewModel): a compra de 500 e a venda de 228 do mesmo
        /// dia são um só ponto do gráfico de receitas e despesas.
        /// </summary>
        [Fact]
        public void Painel_ReceitasEDespesasDoDiaNumPonto()
        {
            Venda(Loja());

            var painel = new WPFModernVerticalMenu.Pages.DashboardViewModel(Hoje, Hoje).ReceitasDespesasVM;

            Assert.Single(painel.Labels);
            var pontos = painel.SeriesReceitasDespesas.Cast<LiveCharts.Wpf.Charts.Base.Series>().Select(s => ((IEnumerable<double>)s.Values).Single());
            Assert.Equal(new[] { 228.0, 500 }, pontos.Select(v => Math.Round(v, 2)));
        }

        /// <summary>
        /// As páginas de relatórios (via RelatoriosDados, com os filtros que a página passa) sobre
        /// uma compra de 10 e uma venda de 2 fechadas hoje.
        /// </summary>
        [Fact]
        public void RelatoriosDeVendas_LinhasETotaisDasPaginas()
        {
            Venda(Loja());
            string numero = "FR " + Hoje.Year + "/1";

            // Comércio, RESUMO DE VENDAS: o documento e a linha TOTAL GERAL, sem IVA.
            var resumo = RelatoriosDados.ResumoVendas(Hoje, Hoje).Rows;
            Assert.Equal(new object[] { numero, "TOTAL GERAL" }, new[] { resumo[0]["NumDocumento"], resumo[1]["Nome"] });
            Assert.Equal(new[] { 200.0, 28, 200, 28 }, new[] { resumo[0]["Total"], resumo[0]["Imposto"], resumo[1]["Total"], resumo[1]["Imposto"] }.Select(Conversor.GetDouble));
            Assert.Equal(1, RelatoriosDados.ResumoVendas(Hoje.AddDays(1), Hoje.AddDays(1)).Rows.Count);
            // Documentos, lista: a compra (DEBITO) e a venda (CREDITO); o filtro deixa só a venda.
            Assert.Equal(2, RelatoriosDados.ListaDocumentos(Hoje, Hoje, null).Rows.Count);
            Assert.Equal(numero, RelatoriosDados.ListaDocumentos(Hoje, Hoje, "CREDITO").Rows.Cast<System.Data.DataRow>().Single()["Ndoc"]);
            // Imposto, MAPA DE IVA.
            var iva = RelatoriosDados.MapaIva(Hoje, Hoje).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new object[] { numero, 28.0 }, new[] { iva["Ndoc"], Conversor.GetDouble(iva["Valor"]) });
            // Produtos, CURVA ABC: a única venda é 100% das vendas do período (GetTotalSaida).
            var abc = RelatoriosDados.CurvaAbc(Hoje, Hoje).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new object[] { "AGUA", "100,00", "100,00", "C" }, new[] { abc["descricao"], abc["Individual"], abc["Acumulada"], abc["Classificacao"] });
            // Armazém, VALORIZAÇÃO: o que resta da compra.
            var stock = RelatoriosDados.ValorizacaoMercadoria(null, null).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new[] { 8.0, 114, 50 }, new[] { stock["Qtdade"], stock["PrecoVenda"], stock["Custo"] }.Select(Conversor.GetDouble));
            // Finanças, CONTA CORRENTE do cliente: a factura-recibo (débito) e o seu pagamento.
            var conta = RelatoriosDados.ContaCorrente("2", Hoje, Hoje).Rows.Cast<System.Data.DataRow>().ToList();
            Assert.Equal(new[] { "CREDITO", "DÉBITO" }, conta.Select(r => r["TIPO"].ToString()).OrderBy(t => t));
            Assert.All(conta, r => Assert.Equal(228, Conversor.GetDouble(r["VALOR"])));
        }

        /// <summary>
        /// Uma transferência cria a linha de stock do produto no destino (TransferenciaPage.Gravar):
        /// as vendas feitas antes contam cada linha uma só vez nos relatórios de comércio.
        /// </summary>
        [Fact]
        public void RelatoriosDeVendas_DepoisDeUmaTransferencia_CadaLinhaUmaVez()
        {
            StockRentatix agua = Loja();
            Venda(agua, 10);
            // TransferenciaPage.Gravar: o destino LOJA ganha a sua linha de stock do produto.
            new ArmazemRentatix { Descricao = "LOJA", Empresa = { Codigo = Motor.Empresa.Codigo }, Padrao = 0 }.Inserir();
            new StockRentatix { Armazem = { Codigo = Motor.BuscarCodigoPelaDescricao(ArmazemRentatix.Tabela, "LOJA") }, Produto = { Codigo = agua.Produto.Codigo } }.Inserir();

            // Comércio, RESUMO DE VENDAS: a factura-recibo de 1 000 + IVA 140, e o TOTAL GERAL.
            var resumo = RelatoriosDados.ResumoVendas(Hoje, Hoje).Rows;
            Assert.Equal(new[] { 1000.0, 140, 1000, 140 }, new[] { resumo[0]["Total"], resumo[0]["Imposto"], resumo[1]["Total"], resumo[1]["Imposto"] }.Select(Conversor.GetDouble));
            // Comércio, TOP CLIENTES.
            var top = RelatoriosDados.TopClientes(Hoje, Hoje, 10).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new object[] { "CONSUMIDOR FINAL", 1000.0 }, new[] { top["Nome"], Conversor.GetDouble(top["quantidade"]) });
        }

        /// <summary>
        /// A consulta que o método da RelatorioComercioPage monta (querylistaginas), lida da fonte da
        /// página, com os valores que ela lhe dá.
        /// </summary>
        static System.Data.DataTable ConsultaDaPagina(string metodo, params object[] valores)
        {
            string fonte = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Fonte()), "..", "004_ObteTo", "src", "Pages", "Relatorios", "RelatorioComercioPage.xaml.cs"));
            string sql = Regex.Match(fonte.Substring(fonte.IndexOf("private void " + metodo + "(")), "querylistaginas = @\"((?:[^\"]|\"\")*)\"").Groups[1].Value;
            return Motor.Conexao.Select(string.Format(sql, valores));
        }

        /// <summary>
        /// Uma linha de venda tirada de duas compras (10 a custo 50, depois 5 a 60) conta uma vez
        /// nos separadores LUCRO e VENDIDO, com o custo da primeira entrada, e nos produtos do turno
        /// (frmMeuturnoDialog.LoadProdutos).
        /// </summary>
        [Fact]
        public void LucroVendidoEProdutosDoTurno_LinhaDeDuasComprasUmaVez()
        {
            StockRentatix agua = Loja();
            StockTests.Comprar(agua.Codigo, ProdutoUnidadeRentatix.GetByProdutoUnidade(agua.Produto.Codigo, Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE")), 5, 60);
            Venda(agua, 12);
            Assert.Equal(2, Motor.Conexao.Select("SELECT * FROM stocksaidaentrada").Rows.Count);

            int fechado = EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), factura = Tipo(Constante.TipoDocumentos.FACTURA), fr = Tipo(Constante.TipoDocumentos.Factura_Recibo);
            string inicio = Conversor.GetDataTimeMysqlStartAnd(Hoje, true), fim = Conversor.GetDataTimeMysqlStartAnd(Hoje, false);
            var lucro = ConsultaDaPagina("LoadDadosLucro", factura, fr, Motor.Empresa.Codigo, "", "", fechado, inicio, fim).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new[] { 12.0, 1200, 600, 50 }, new[] { lucro["QTDADE"], lucro["Total"], lucro["Lucro"], lucro["Custo"] }.Select(Conversor.GetDouble));
            // Sem custo gravado (NULL), o custo mostra 0 e o lucro conta-o como 0, em vez de NULL.
            Motor.Conexao.Update("UPDATE stocksaida SET Custo = NULL");
            lucro = ConsultaDaPagina("LoadDadosLucro", factura, fr, Motor.Empresa.Codigo, "", "", fechado, inicio, fim).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new[] { 0.0, 1200 }, new[] { lucro["Custo"], lucro["Lucro"] }.Select(Conversor.GetDouble));
            var vendido = ConsultaDaPagina("LoadDadosiniVendidos", fechado, factura, fr, Motor.Empresa.Codigo, "", "", inicio, fim).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new[] { 12.0, 1368 }, new[] { vendido["quantidade"], vendido["Total"] }.Select(Conversor.GetDouble));

            string turno = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Fonte()), "..", "004_ObteTo", "src", "Pages", "Dialogo", "frmMeuturnoDialog.xaml.cs"));
            string sql = Regex.Match(turno.Substring(turno.IndexOf("private void LoadProdutos(")), "string sql = string.Format\\(@\"((?:[^\"]|\"\")*)\"").Groups[1].Value;
            var produto = Motor.Conexao.Select(string.Format(sql, Motor.CodigoTurnoAberto, fechado)).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new[] { 12.0, 1200 }, new[] { produto["QUANTIDADE"], produto["TOTAL"] }.Select(Conversor.GetDouble));

            // Duas linhas no mesmo grupo do LUCRO (mesma descrição, custo, preço e desconto): o
            // desconto é o das duas, 10 × 12 + 10 × 3.
            Venda(agua, 3);
            Motor.Conexao.Update("UPDATE stocksaida SET Custo = 50, Desconto = 10");
            lucro = ConsultaDaPagina("LoadDadosLucro", factura, fr, Motor.Empresa.Codigo, "", "", fechado, inicio, fim).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new[] { 15.0, 150 }, new[] { lucro["QTDADE"], lucro["Desconto"] }.Select(Conversor.GetDouble));

            // O desconto é o valor (preço × 10 % × quantidade) e o VENDIDO conta o preço cobrado
            // (líquido mais 14 % de taxa), não o preço de venda mudado depois.
            Motor.Conexao.Update("UPDATE stocksaida SET Preco = 1000");
            Motor.Conexao.Update("UPDATE produtounidade SET PrecoVenda = 2000");
            lucro = ConsultaDaPagina("LoadDadosLucro", factura, fr, Motor.Empresa.Codigo, "", "", fechado, inicio, fim).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(1500, Conversor.GetDouble(lucro["Desconto"]));
            vendido = ConsultaDaPagina("LoadDadosiniVendidos", fechado, factura, fr, Motor.Empresa.Codigo, "", "", inicio, fim).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new[] { 15.0, 17100, 1500 }, new[] { vendido["quantidade"], vendido["Total"], vendido["Desconto"] }.Select(Conversor.GetDouble));
        }

        /// <summary>
        /// O cabeçalho do aviso de vencimento (Returndados.AvisoVencimento, LoadData.LoadDocumento
        /// pela entidade) leva a morada da entidade.
        /// </summary>
        [Fact]
        public void AvisoVencimento_CabecalhoComAMoradaDaEntidade()
        {
            StockRentatix agua = Loja();
            int cliente = new Comunicacao.EntidadeRentatix { Nome = "ANA", TipoEntidade = { Codigo = 1 }, Empresas = { Codigo = Motor.Empresa.Codigo } }.Inserir();
            new MoradaRentatix { Descricao = "BENGUELA", Entidade = { Codigo = cliente } }.Inserir();
            Assert.Equal("BENGUELA", new LoadData().LoadDocumento((object)cliente).Single().Enderecoentidade);
            // Sem documentos vencidos nem movimentos no período, o aviso e o extracto saem vazios.
            Assert.Empty(new LoadData().LoadAvisovendimento(Hoje, Hoje, cliente.ToString()));
            Assert.Empty(new LoadData().LoadContacorrente(cliente.ToString(), Hoje, Hoje));

            // Uma factura de 1 140 vencida ontem e por pagar entra no aviso.
            ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProduto(agua.Produto.Codigo).Rows[0][0]).Get(1);
            DocumentoRentatix ft = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.FACTURA), cliente);
            ft.LancarSaidaStock(agua, "", pu, 10, 0.00, false, false, pu.PrecoVenda, false, 0, 0.00);
            DocumentoRentatix.FecharDocumento(ft.Codigo, 1140, "", "");
            Motor.Conexao.Update("UPDATE documentos SET DataVencimento = NOW() - INTERVAL 1 DAY, PorPagar = 1140 WHERE Codigo = " + ft.Codigo);
            var aviso = new LoadData().LoadAvisovendimento(Hoje, Hoje, cliente.ToString()).Single();
            Assert.Equal(new[] { "1 140,00", "1 140,00" }, new[] { aviso.Valororigem, aviso.ValorpendenteAll }.Select(v => v.Replace('\u00A0', ' ')));
        }

        /// <summary>
        /// O saldo da conta (DocumentCustom.SaldoConta, sem facturas) de um cliente cuja factura
        /// recibo de 1 140 foi paga em duas formas conta o documento uma vez: nada a dever.
        /// </summary>
        [Fact]
        public void SaldoConta_FacturaReciboPagaEmDuasFormas()
        {
            StockRentatix agua = Loja();
            ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProduto(agua.Produto.Codigo).Rows[0][0]).Get(1);
            DocumentoRentatix doc = DocumentoRentatix.Criar(Tipo(Constante.TipoDocumentos.Factura_Recibo), 2);
            doc.LancarSaidaStock(agua, "", pu, 10, 0.00, false, false, pu.PrecoVenda, false, 0, 0.00);
            Assert.True(doc.EfectuarPagamento(new FormaPagamentoRentatix().Get("NUMERARIO").Codigo, "NUMERARIO", 600, 600, 0, 0, Motor.Moeda, false));
            Assert.True(doc.EfectuarPagamento(new FormaPagamentoRentatix().Get("MULTICAIXA").Codigo, "MULTICAIXA", 540, 540, 0, 0, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(doc.Codigo, 1140, "", "");
            Assert.Equal(0, DocumentCustom.SaldoConta("2"), 2);
        }

        [Fact]
        public void ListaDeProdutos_TodasAsFamilias()
        {
            Loja();
            FamiliaRentatix.Gravar()("BEBIDAS");
            Produto("SUMO", Motor.BuscarCodigoPelaDescricao(FamiliaRentatix.Tabela, "BEBIDAS"));
            // RelatorioProdutosPage.LoadListaProdutos (Todos) com TODAS em CboFamilia (sem filtro de
            // família) e o primeiro armazém de Cmbarmazem, como LoadFiltros os deixa.
            object armazem = Motor.Conexao.Select($"SELECT Codigo as IdArmazem, Descricao FROM armazem where CodEmpresa = {Motor.Empresa.Codigo} ").Rows[0]["IdArmazem"];
            string familia = "";
            string sql = $@" SELECT produtos.codigo as CodProduto, produtos.Descricao,
                    sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,
                    stock.Codigo as CodStock, produtounidade.PrecoVenda, produtounidade.Preco, produtounidade.custo
                    FROM produtos
                    join produtounidade on produtounidade.CodProduto = produtos.Codigo
                    join stock on stock.CodProduto = produtos.Codigo
                    join armazem on armazem.Codigo = stock.Codarmazem
                    left join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo and stockentrada.CodStock = stock.Codigo
                    where produtos.Servico=0 and stock.CodArmazem={armazem} and  stock.status = 1
                    and armazem.Codempresa = {Motor.Empresa.Codigo}
                    {familia}   group by produtos.Codigo, stock.Codigo
                    order by produtos.Descricao asc  ";
            var linhas = Motor.Conexao.Select(sql).Rows.Cast<System.Data.DataRow>();
            Assert.Equal(new[] { "AGUA", "SUMO" }, linhas.Select(r => r["Descricao"].ToString()));
            Assert.All(linhas, r => Assert.Equal(10, Conversor.GetDouble(r["Quantidade"])));
        }

        [Fact]
        public void RelatoriosLavandariaEEnergia_LinhasDoPeriodo()
        {
            StockRentatix servico = Loja();
            int doc = Venda(servico);
            // frmNovaOrdem: a ordem e as suas peças (3 × 500 e 2 × 250).
            int ordem = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Ordens_Servicos,
                new List<string> { Constante.Campo.CodEntidade, Constante.Campo.Dataentrada, Constante.Campo.DataPrevista, Constante.Campo.CodEstado, Constante.Campo.CodDocumento },
                new List<object> { 2, Motor.getDataActual(), Motor.getDataActual().AddDays(2), EstadoRentatix.GetIdEstado(EstadoRentatix.Status.PENDENTE), doc }));
            foreach (var (qtd, preco) in new[] { (3, 500.0), (2, 250.0) })
                Motor.Conexao.InsertGetCodigo(Constante.Tabela.Pecas_Ordem,
                    new List<string> { Constante.Campo.CodOrdem, Constante.Campo.CodServico, Constante.Campo.Quantiadade, Constante.Campo.Precounitario, Constante.Campo.Urgente, Constante.Campo.CodEstado },
                    new List<object> { ordem, servico.Produto.Codigo, qtd, preco, 0, Motor.GetCodigoPelaDescricao(Constante.Tabela.EstadoPecas, Constante.EstadoPecas.PENDENTE) });
            var dia = RelatoriosDados.FaturacaoLavandaria(Hoje, Hoje).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new[] { 1.0, 5, 2000 }, new[] { dia["TotalPedidos"], dia["TotalPecas"], dia["TotalFaturado"] }.Select(Conversor.GetDouble));

            // frmPagamentos: o mês pago de um contrato fica com o mês como NumDocumento (MM/aaaa).
            int contrato = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Contrato,
                new List<string> { Constante.Campo.CodEntidade, Constante.Campo.NumDocumento, Constante.Campo.DataInicio, Constante.Campo.Precounitario },
                new List<object> { 2, "CB 1", Motor.getDataActual(), 1000 }));
            Motor.Conexao.Insert(Constante.Tabela.PagamentoContrato, new List<string> { "CodRecibo", "CodContrato", "Multa", "Total", "Precounitario", Constante.Campo.NumDocumento },
                new List<object> { doc, contrato, 0, 1000, 1000, string.Format("{0:D2}/{1}", Hoje.Month, Hoje.Year) });
            var pago = RelatoriosDados.PagamentosEnergia(Hoje.Month, Hoje.Year).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(new object[] { "CB 1", 1000.0 }, new[] { pago["ficha"], Conversor.GetDouble(pago["VALOR"]) });
        }

        [Fact]
        public void ImprimirEtiquetas_UmaPorProdutoDoArmazemComCodigoDeBarras()
        {
            Loja();
            Produto("SUMO");
            // frmEtiquetas → frmRelatorioView(tipo, true, produtos, armazém) → LoadEtiquetas.
            ReportViewer rv = Visualizador();
            new Returndados().EtiquetaProdutos(ref rv, EtiquetaType.Etiqueta38mmx13mm, true, true, ArmazemRentatix.GetArmazemPadrao().ToString());
            rv.LocalReport.Render("PDF");

            Assert.Equal("ObteTo.Report.Reports.Etiquetas.OneClickEtiq38mmx13mm.rdlc", rv.LocalReport.ReportEmbeddedResource);
            Assert.Equal("Etiqueta 38mm x 13mm-Impressão-" + DateTime.Now.ToString("dd_MM_yyyy"), rv.LocalReport.DisplayName);
            var etiquetas = Dados<ObteTo.Report.CacheDatas.Produto.CacheprodutoEtiqueta>(rv, "Produtoetiqueta");
            // Dois produtos da mesma família e do mesmo preço dão duas etiquetas.
            Assert.Equal(new[] { "AGUA", "SUMO" }, etiquetas.Select(x => x.Descricao));
            Assert.All(etiquetas, x => Assert.Equal(new[] { "114,00", "IVA: 14%" }, new[] { x.Preco, x.Imposto }));
            Assert.All(etiquetas, x => Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, x.Barcod.Take(4)));
            // Os serviços do armazém não têm etiqueta de produto.
            rv = Visualizador();
            new Returndados().EtiquetaProdutos(ref rv, EtiquetaType.Etiqueta38mmx13mm, true, false, ArmazemRentatix.GetArmazemPadrao().ToString());
            Assert.Empty(Dados<ObteTo.Report.CacheDatas.Produto.CacheprodutoEtiqueta>(rv, "Produtoetiqueta"));
        }

        [Fact]
        public void ExportarRelatorio_PdfEDocxComTituloFiltrosELinhas()
        {
            string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf"), docx = Path.ChangeExtension(pdf, ".docx");
            var linhas = new List<string[]> { new[] { "FR 2026/1", "228,00" }, new[] { "TOTAL GERAL", "228,00" } };
            try
            {
                ExportadorPDF.ExportarTabelaParaPDF(pdf, "RESUMO DE VENDAS", new[] { "Inicio : 01/01/2026" }, new[] { "DOCUMENTO", "VALOR" }, linhas);
                ExportadorDOCX.ExportarTabelaParaDOCX(docx, "RESUMO DE VENDAS", new[] { "Inicio : 01/01/2026" }, new[] { "DOCUMENTO", "VALOR" }, linhas);
                var lido = PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                Assert.Equal(1, lido.PageCount);
                Assert.Equal("RESUMO DE VENDAS", lido.Info.Title);
                using (var d = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(docx, false))
                {
                    string texto = d.MainDocumentPart.Document.Body.InnerText;
                    Assert.Equal("RESUMO DE VENDASInicio : 01/01/2026DOCUMENTOVALORFR 2026/1228,00TOTAL GERAL228,00", texto);
                }
            }
            finally
            {
                File.Delete(pdf);
                File.Delete(docx);
            }
        }

        /// <summary>
        /// Cada definição que o código de impressão carrega (Returndados por método, frmRelatorio)
        /// é um recurso do programa, e cada conjunto de dados que ela nomeia é dado pelo método.
        /// </summary>
        [Fact]
        public void DefinicoesCarregadas_ExistemEComOsConjuntosQueOCodigoDa()
        {
            string src = Path.Combine(Path.GetDirectoryName(Fonte()), "..", "004_ObteTo", "src");
            var partes = Regex.Split(File.ReadAllText(Path.Combine(src, "Returndados.cs")), @"public void \w+\(").Skip(1)
                .Append(File.ReadAllText(Path.Combine(src, "Report", "frmRelatorio.xaml.cs"))).ToList();
            Assembly programa = typeof(Returndados).Assembly;
            var carregadas = new HashSet<string>();
            foreach (string parte in partes)
            {
                var dados = Regex.Matches(parte, @"(?:\.Name = |ReportDataSource\()""(\w+)""").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                foreach (string recurso in Regex.Matches(parte, @"ReportEmbeddedResource = ""([^""]+)""").Cast<Match>().Select(m => m.Groups[1].Value).Distinct())
                {
                    using (Stream s = programa.GetManifestResourceStream(recurso))
                    {
                        Assert.True(s != null, recurso + " não é um recurso do programa");
                        var nomes = XDocument.Load(s).Descendants().Where(e => e.Name.LocalName == "DataSet").Select(e => (string)e.Attribute("Name"));
                        Assert.All(nomes, n => Assert.True(dados.Contains(n), recurso + ": " + n + " sem fonte"));
                    }
                    carregadas.Add(recurso);
                }
            }
            // E cada definição que o programa leva é carregada por alguém.
            Assert.Equal(programa.GetManifestResourceNames().Where(n => n.EndsWith(".rdlc")).OrderBy(n => n), carregadas.OrderBy(n => n));
        }
    }
}
