/*
 * Exercises the register screens against a fresh MariaDB database. Each test first prepares the
 * database through ProdutoTests.EmpresaComArmazem or BaseDados.Nova. It then calls the same
 * business classes and Motor.Conexao queries that the list and Add windows call, with the values
 * those screens pass, and asserts what is stored or listed. The helpers Gravar and GravarEntidade
 * replay the save sequences of the product and entity windows and return the new or edited code,
 * or 0 where the screen refuses. The tests share the static state in Motor and Definicoes and
 * belong to the xUnit collection BaseDados, whose tests xUnit runs one at a time. Decimal strings
 * such as "12,5" are read with the pt-PT culture that BaseDados sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using EvsaLin;
using EvsaLin.Financeiro;
using ObteTo.Business;
using ObteTo.Business.Financeiro;
using ObteTo.Business.Lavandaria;
using ObteTo.Business.Restaurante;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using Xunit;
using Entidade = Comunicacao.EntidadeRentatix;

namespace BackEnd.Tests
{
    /// <summary>
    /// Os cadastros (C1–C18): as listas e as janelas Add, pelas classes que os seus botões chamam,
    /// com os valores que os ecrãs passam.
    /// </summary>
    [Collection("BaseDados")]
    public class CadastrosTests
    {
        /// <summary>
        /// Looks a unit up by its description. For a description that does not exist this gives 0,
        /// as the last assertion of the unit test expects after CAIXA is removed.
        /// </summary>
        static int Unidade(string descricao) => Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, descricao);

        /// <summary>
        /// ProdutosAdd.Gravar / ServicosAdd.Gravar com IVA 14%: as verificações de descrição e de
        /// código de barras, e depois o produto, o stock, a unidade e a entrada (novo) ou o stock,
        /// o preço de venda e o produto (editar). Devolve o código, ou 0 quando o ecrã recusa.
        /// </summary>
        static int Gravar(int codigo, string descricao, string barra, string preco, int servico = 0)
        {
            // The lookup uses the upper-cased description, so "SUMO DE MUCUA" finds the product
            // saved earlier as "Sumo de Múcua", and the second save of it is refused.
            int procura = Motor.BuscarCodigoPelaDescricao(ProdutoRentatix.Tabela, descricao.ToUpper());
            // A match on the product's own code is allowed, so an edit may keep its description;
            // only another product of the company with that description makes the screen refuse.
            if (procura > 0 && procura != codigo && ProdutoRentatix.VerificarProdutoNaEmpresa(procura))
                return 0;
            // The barcode check is given the code being saved, so an edited product keeps its own
            // barcode. A second "5601" on a new product returns 0.
            if (ProdutoRentatix.VerificarBarraNaEmpresa(barra, codigo))
                return 0;
            ProdutoRentatix pro = new ProdutoRentatix
            {
                Codigo = codigo, Descricao = Motor.RetirarCaracteresEspeciais(descricao.ToUpper()), Barra = barra, Internacional = "", Servico = servico,
                Taxa = { Codigo = Motor.ProcurarCodigo(TaxaImpostoRentatix.Tabela, "'14.00'", TaxaImpostoRentatix.Campos.Codigo, TaxaImpostoRentatix.Campos.Taxa) },
                familia = { Codigo = Motor.GetCodigoPelaDescricao(FamiliaRentatix.Tabela, "BEBIDAS") },
            };
            // A third check on the built product; when it is true the screen also refuses and
            // nothing is written.
            if (pro.VerificarCodigoBarra())
                return 0;
            // The sale price carries 14% IVA. For example "200" read under pt-PT is 200, and 200 ×
            // 1.14 = 228, the Preco the product list shows after the edit.
            double venda = Conversor.GetDouble(preco) * 1.14;
            int armazem = ArmazemRentatix.GetArmazemPadrao();
            if (codigo == 0)
                codigo = pro.Inserir();
            // Reads this product's stock in the default warehouse by way of GetByProdutoArmazem,
            // then sets warehouse, product and status 1 and saves it through Inserir. This happens
            // for new and edited products alike, so an edit leaves the stock active.
            StockRentatix s = new StockRentatix((object)StockRentatix.GetByProdutoArmazem(codigo, armazem)).Get(1);
            s.Armazem.Codigo = armazem;
            s.Produto.Codigo = codigo;
            s.status = 1;
            s.Inserir();
            ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(codigo, Unidade("UNIDADE"))).Get(2);
            // No UNIDADE row for the product means it is new: the unit row, its reread and the
            // stock entry are written. Otherwise only the sale price and the product itself are
            // updated.
            if (pu.Codigo == 0)
            {
                new ProdutoUnidadeRentatix { Produto = { Codigo = codigo }, Unidade = { Codigo = Unidade("UNIDADE") }, Qtdade = 1, Preco = Conversor.GetDouble(preco), PrecoVenda = venda }.Inserir();
                // Reread after the insert to get the unit row's Codigo and its Unidade
                // abbreviation and quantity, which the stock entry needs.
                pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(codigo, Unidade("UNIDADE"))).Get(1);
                new StockEntradaRentatix { ProdutoUnidade = { Codigo = pu.Codigo }, Stock = { Codigo = StockRentatix.GetByProdutoArmazem(codigo, armazem) }, Descricao = descricao, Abreviatura = pu.Unidade.Unidade, QtdadeUnidade = pu.Qtdade }.Inserir();
            }
            else
            {
                // Only PrecoVenda changes on an edit; the unit's base Preco stays as first saved.
                pu.PrecoVenda = venda;
                pu.Actualizar();
                // Writes the edited description and barcode; the barcode "7890" set this way is
                // what the list search finds afterwards.
                pro.Actualizar();
            }
            return codigo;
        }

        /// <summary>
        /// The first row of the default warehouse's product list filtered by the text; servico
        /// switches between the goods list and the services list. An empty result throws
        /// IndexOutOfRangeException from Rows[0].
        /// </summary>
        static DataRow Lista(string texto, bool servico = false) =>
            StockRentatix.BuscarListaProduto(ArmazemRentatix.GetArmazemPadrao(), texto, servico, "").Rows[0];

        [Fact]
        public void Produto_BarraEditarEliminar()
        {
            // Gravar looks up the family BEBIDAS, so it is recorded before any product is saved.
            ProdutoTests.EmpresaComArmazem();
            FamiliaRentatix.Gravar()("BEBIDAS");
            int sumo = Gravar(0, "Sumo de Múcua", "", "100,00");
            // Um segundo artigo sem código de barras grava-se; um código repetido é recusado.
            int gasosa = Gravar(0, "Gasosa", "", "50");
            Assert.True(sumo > 0 && gasosa > 0);
            Assert.True(Gravar(0, "Cola", "5601", "80") > 0);
            Assert.Equal(0, Gravar(0, "Cola Zero", "5601", "80"));
            // Refused by the description check, since upper-casing and the stored form without
            // accents make it the same product as the first one.
            Assert.Equal(0, Gravar(0, "SUMO DE MUCUA", "", "100"));

            // Editar: o mesmo código, com outro preço; a lista (ProdutoListPage) mostra-o.
            Assert.Equal(sumo, Gravar(sumo, "Sumo de Múcua", "7890", "200"));
            DataRow linha = Lista("7890");
            Assert.Equal("SUMO DE MUCUA", linha["Descricao"]);
            // 200 × 1.14 = 228.
            Assert.Equal(228, Conversor.GetDouble(linha["Preco"]));

            // ProdutoListPage.Eliminar: com stock não; sem stock o stock fica status 0 e sai da lista.
            StockRentatix stock = new StockRentatix(linha[0]).Get(0);
            // Raising the stock by 2 gives a positive quantity, the case where ProdutoListPage
            // refuses to remove the product; lowering by 2 brings it back to zero.
            StockRentatix.AumetarStock(stock.Codigo, 2);
            Assert.True(new StockRentatix(linha[0]).Get(0).Qtdade > 0);
            StockRentatix.AumetarStock(stock.Codigo, -2);
            StockRentatix oStock = new StockRentatix((object)new StockRentatix(linha[0]).Get(0).Codigo).Get(0);
            // With no stock left, removal only sets the stock's status to 0, and the product then
            // drops out of the list searched by "MUCUA".
            oStock.status = 0;
            oStock.Actualizar();
            Assert.Equal(0, StockRentatix.BuscarListaProduto(ArmazemRentatix.GetArmazemPadrao(), "MUCUA", false, "").Rows.Count);
        }

        [Fact]
        public void Produto_UnidadeEPreco_UnidadesCadastro()
        {
            ProdutoTests.EmpresaComArmazem();
            FamiliaRentatix.Gravar()("BEBIDAS");
            // UnidadesAdd: nova e editada.
            Assert.True(new UnidadeRentatix("0") { Descricao = "CAIXA", Unidade = "CX" }.Inserir());
            Assert.True(new UnidadeRentatix(Unidade("CAIXA")) { Descricao = "CAIXA", Unidade = "CX12" }.Inserir());
            Assert.Equal("CX12", new UnidadeRentatix(Unidade("CAIXA")).Get().Unidade);

            int agua = Gravar(0, "Agua", "", "100");
            // The stock is loaded with its product and tax, which the CAIXA price below reads.
            StockRentatix stock = new StockRentatix(Lista("AGUA")[0]).Get(2);
            // frmProdutoUnidadeAdd: CAIXA de 12 a 1000 sem IVA; a mesma unidade outra vez não.
            Assert.False(ProdutoUnidadeRentatix.VerificarUnidade(stock.Produto.Codigo, Unidade("CAIXA"), 0));
            double preco = Conversor.GetDouble("1000");
            // Sale price = 1000 + 14 × 1000 / 100 = 1140, using the 14% tax that Gravar gave the
            // product.
            Assert.True(new ProdutoUnidadeRentatix { Produto = { Codigo = agua }, Unidade = { Codigo = Unidade("CAIXA") }, Qtdade = 12, Preco = preco, PrecoVenda = preco + (stock.Produto.Taxa.Taxa * preco) / 100 }.Inserir());
            Assert.True(ProdutoUnidadeRentatix.VerificarUnidade(agua, Unidade("CAIXA"), 0));
            int caixa = ProdutoUnidadeRentatix.GetByProdutoUnidade(agua, Unidade("CAIXA"));
            Assert.Equal(1140, new ProdutoUnidadeRentatix(caixa).Get(0).PrecoVenda);

            // AlterarPreco → frmAlterarPrecoDialog: a entrada da UNIDADE leva a sua unidade a 150.
            DataTable entradas = Motor.BuscarTabela_com_Criterio(StockEntradaRentatix.Tabela, "CodStock = " + stock.Codigo);
            StockEntradaRentatix entrada = new StockEntradaRentatix(entradas.Rows[0][0]).Get(2);
            entrada.ProdutoUnidade.Preco = 150;
            // 150 × 1.14 = 171, the price GetPrecoUnidadePadrao then gives for the product.
            entrada.ProdutoUnidade.PrecoVenda = 171;
            entrada.ProdutoUnidade.Actualizar();
            Assert.Equal(171, ProdutoUnidadeRentatix.GetPrecoUnidadePadrao(agua));

            // UnidadesListPage: em uso não se elimina; frmProdutoUnidade remove a CAIXA e então sim.
            Assert.Equal(1, Motor.Conexao.Select("select * from produtounidade where produtounidade.CodUnidade = @p0 limit 1", Unidade("CAIXA")).Rows.Count);
            // Deleting the product's CAIXA row frees the unit, and only then is Eliminar expected
            // to succeed.
            Assert.True(Motor.Conexao.Delete(ProdutoUnidadeRentatix.Tabela, $"Codigo={caixa}"));
            Assert.True(new UnidadeRentatix(Unidade("CAIXA")).Eliminar());
            Assert.Equal(0, Unidade("CAIXA"));
        }

        [Fact]
        public void Produto_Importar()
        {
            ProdutoTests.EmpresaComArmazem();
            string ficheiro = Path.GetTempFileName();
            // A semicolon-separated file with a header row and two products, numbers written with
            // decimal commas.
            File.WriteAllLines(ficheiro, new[] { "Família;Descrição;Quantidade;Preço;Custo", "Bebidas;Água 1,5L;10;114,00;60", "Mercearia;Arroz;0;228;150" });
            try
            {
                // The first import adds both products; importing the same file again adds none.
                Assert.Equal(2, Motor.Conexao.ImportarProduto(ficheiro, true));
                Assert.Equal(0, Motor.Conexao.ImportarProduto(ficheiro, true));
            }
            finally
            {
                // The temporary file is removed even when an assertion above fails.
                File.Delete(ficheiro);
            }
            // Na lista de produtos com o preço de venda e o stock; Preco sem IVA, como ProdutosAdd.
            DataRow agua = Lista("1,5L");
            Assert.Equal(10, Conversor.GetDouble(agua["Qtdade"]));
            // The list shows the sale price from the file, 114. The stored unit price is 100, that
            // is 114 / 1.14 with the 14% tax removed, and the cost is kept as given.
            Assert.Equal(114, Conversor.GetDouble(agua["Preco"]));
            StockRentatix stock = new StockRentatix(agua[0]).Get(2);
            ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(stock.Produto.Codigo, Unidade("UNIDADE"))).Get(1);
            Assert.Equal(100, pu.Preco);
            Assert.Equal(60, pu.Custo);
            Assert.Equal(14, pu.Produto.Taxa.Taxa);
            // The family name "Bebidas" from the file is stored upper-cased.
            Assert.Equal("BEBIDAS", pu.Produto.familia.Descricao);
            // Arroz, imported with quantity 0, is expected to have Orcamento set to 1.
            Assert.Equal(1, new StockRentatix(Lista("ARROZ")[0]).Get(1).Produto.Orcamento);
        }

        [Fact]
        public void Servico_RegistarEditarEliminar()
        {
            ProdutoTests.EmpresaComArmazem();
            FamiliaRentatix.Gravar()("BEBIDAS");
            // Servico = 1 puts the item in the services list only, so the goods list searched by
            // "CORTE" is empty.
            int corte = Gravar(0, "Corte de cabelo", "", "1000", 1);
            Assert.True(corte > 0);
            Assert.Equal(0, StockRentatix.BuscarListaProduto(ArmazemRentatix.GetArmazemPadrao(), "CORTE", false, "").Rows.Count);
            DataRow linha = Lista("CORTE", true);
            // 1000 × 1.14 = 1140; the edit with 2000 gives 2280.
            Assert.Equal(1140, Conversor.GetDouble(linha["Preco"]));
            Assert.Equal(corte, Gravar(corte, "Corte de cabelo", "", "2000", 1));
            Assert.Equal(2280, Conversor.GetDouble(Lista("CORTE", true)["Preco"]));
            // ServicoListPage.Eliminar: o stock do serviço fica status 0.
            StockRentatix s = new StockRentatix(linha[0]).Get(0);
            s.status = 0;
            s.Actualizar();
            Assert.Equal(0, StockRentatix.BuscarListaProduto(ArmazemRentatix.GetArmazemPadrao(), "CORTE", true, "").Rows.Count);
        }

        /// <summary>
        /// ClientesAdd / FornecedoresAdd / TecnicoAdd / UtilizadoresAdd: a entidade (com a
        /// verificação do NIF) e a morada. Devolve o código da entidade.
        /// </summary>
        static int GravarEntidade(int codigo, string nome, string nif, string morada)
        {
            // The NIF check is given the entity's own code, so an edit keeps its NIF while another
            // entity with it gets 0.
            if (Entidade.VerificarNif(nif, codigo))
                return 0;
            Entidade e = new Entidade { Codigo = codigo, Nome = nome, Email = "", Contribuinte = nif.Trim(), Telefone = "923000000", status = 1, Foto = ConversorImagens.byteparaImagem(null) };
            // Every entity saved here is of type SINGULAR and belongs to the current company in
            // Motor.Empresa.
            e.TipoEntidade.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.TipoEntidadeRentatix.Tabela, "SINGULAR");
            e.Empresas.Codigo = Motor.Empresa.Codigo;
            // Inserir returns the entity's code, the same one when editing, as the edit assertions
            // expect.
            codigo = e.Inserir();
            if (codigo > 0)
            {
                // Takes the entity's highest address code. On an edit the existing address is
                // therefore saved over, leaving one address, as checked afterwards. For a new
                // entity with no address, max gives NULL and GetNumero decides the code.
                int cod = Conversor.GetNumero(Motor.Conexao.Select("select max(Codigo) from moradas where CodEntidade=" + codigo).Rows[0][0]);
                new MoradaRentatix { Codigo = cod, Entidade = { Codigo = codigo }, Descricao = morada }.Inserir();
            }
            return codigo;
        }

        [Fact]
        public void ClienteEFornecedor_RegistarEditarEliminar()
        {
            ProdutoTests.EmpresaComArmazem();
            int cliente = GravarEntidade(0, "Ana Manuel", "5417000001", "LUANDA");
            // As the screen does, a clientes row is added only when none exists yet for the
            // entity; the same applies to Fornecedor below.
            if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.cliente, "CodEntidade=" + cliente).Rows.Count == 0)
                new ClientesRentatix { Codigo = cliente }.Inserir();
            int fornecedor = GravarEntidade(0, "Distribuidora Kwanza", "5417000002", "VIANA");
            if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.Fornecedor, "CodEntidade=" + fornecedor).Rows.Count == 0)
                new FornecedorRentatix { Codigo = fornecedor }.Inserir();
            // Same NIF as the client, so GravarEntidade returns 0.
            Assert.Equal(0, GravarEntidade(0, "Outra", "5417000001", "X"));

            // Editar: a mesma entidade e a mesma morada, actualizadas.
            Assert.Equal(cliente, GravarEntidade(cliente, "Ana Manuel Silva", "5417000001", "BENGUELA"));
            Assert.Equal("Ana Manuel Silva", new Entidade(cliente).Get(0).Nome);
            Assert.Equal(1, MoradaRentatix.BuscarMorada(cliente).Rows.Count);
            Assert.Equal("BENGUELA", new MoradaRentatix().GetPorCodEntidade(cliente).Descricao);
            DataTable lista = FornecedorRentatix.GetListaFornecedores("Kwanza", -1);
            Assert.Equal(fornecedor, Conversor.GetNumero(lista.Rows[0]["CodEntidade"]));

            // ClienteListPage / FornecedorListPage.btnEliminar sem documentos: a cadeia inteira.
            Assert.True(Motor.Conexao.Delete("clientes", "CodEntidade = " + cliente) && Motor.Conexao.Delete("moradas", "CodEntidade = " + cliente) && Motor.Conexao.Delete("entidades", "Codigo = " + cliente));
            Assert.True(Motor.Conexao.Delete("Fornecedor", "CodEntidade = " + fornecedor) && Motor.Conexao.Delete("moradas", "CodEntidade = " + fornecedor) && Motor.Conexao.Delete("entidades", "Codigo = " + fornecedor));
            // Get on a deleted entity yields Codigo 0.
            Assert.Equal(0, new Entidade(cliente).Get(0).Codigo);
            Assert.Equal(0, FornecedorRentatix.GetListaFornecedores("", -1).Rows.Count);
        }

        [Fact]
        public void Cliente_ContaCorrente()
        {
            ProdutoTests.EmpresaComArmazem();
            // Sets the session in Motor, meaning the logged-in user, the COMERCIAL module and an
            // open shift, before any document is created.
            Assert.True(UsuariosRentatix.login("admin", "rentatix"));
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL);
            Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(0).Codigo;
            int cliente = GravarEntidade(0, "Ana Manuel", "5417000001", "LUANDA");
            new ClientesRentatix { Codigo = cliente }.Inserir();
            // Uma factura por pagar (POSWindows.Finalizar: PorPagar = total) e uma factura-recibo paga.
            DocumentoRentatix ft = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.FACTURA).Codigo, cliente);
            DocumentoRentatix doc = new DocumentoRentatix(ft.Codigo).Get(0);
            // PorPagar set to the full total leaves the invoice unpaid, as POSWindows.Finalizar
            // does; it is then closed with 114.
            doc.PorPagar = 114;
            doc.Actualizar();
            DocumentoRentatix.FecharDocumento(ft.Codigo, 114, "LUANDA");
            DocumentoRentatix fr = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.Factura_Recibo).Codigo, cliente);
            // Pays the invoice-receipt in full with 228 in cash.
            Assert.True(fr.EfectuarPagamento(new FormaPagamentoRentatix().Get("NUMERARIO").Codigo, "NUMERARIO", 228, 228, 0, 0, "AOA"));
            DocumentoRentatix.FecharDocumento(fr.Codigo, 228, "LUANDA");

            // ClienteContaCorrente: os documentos (débito) e os pagamentos (crédito) do dia.
            object[] extrato = ObteTo.Report.Print.DocumentCustom.Extrato(cliente.ToString(), DateTime.Now, DateTime.Now);
            // Extrato returns the credit table first and the debit table second.
            DataTable credito = (DataTable)extrato[0], debito = (DataTable)extrato[1];
            Assert.Equal(2, debito.Rows.Count);
            // Debit total 114 + 228 = 342; credit only has the 228 payment.
            Assert.Equal(342, Conversor.GetDouble(debito.Compute("sum(VALOR)", "VALOR>0")));
            Assert.Equal(228, Conversor.GetDouble(credito.Compute("sum(VALOR)", "VALOR>0")));
            // The balance available to the client is expected to be 0.
            Assert.Equal(0, DocumentoRentatix.SaldoDisponivel(cliente.ToString()));
        }

        [Fact]
        public void UtilizadorETecnico_RegistarEditarEliminar()
        {
            ProdutoTests.EmpresaComArmazem();
            // Inserir returns the new profile's code.
            int caixa = new PerfilRentatix { Descricao = "CAIXA", Status = 1 }.Inserir();
            int municipio = Motor.GetCodigoPelaDescricao(Comunicacao.MunicipiosRentatix.Tabela, "AMBRIZ");
            int armazem = ArmazemRentatix.GetArmazemPadrao();

            // UtilizadoresAdd.btnGuardar: entidade e morada, funcionário, utilizador, perguntas, armazéns.
            int entidade = GravarEntidade(0, "Joao Pedro", "004512378LA041", "CAZENGA");
            int funcionario = new FuncionariosRentatix { Entidade = { Codigo = entidade }, DataNascimento = Conversor.GetDateTime("01/01/1990"), Municipio = { Codigo = municipio }, EstadoCivil = { Codigo = 1 }, Sexo = { Codigo = 1 }, Email = "", Telefone = "923000000", Telefone2 = "" }.Inserir();
            // The password is stored through EncryptN; the login below passes the plain
            // "rentatix".
            UsuariosRentatix novo = new UsuariosRentatix(0) { Funcionario = { Codigo = funcionario }, Username = "joao", Password = RentatixCryptography.EncryptN("rentatix"), Perfil = { Codigo = caixa }, SomentePOS = "N", StatusPass = 1, Status = 1 };
            int utilizador = novo.Inserir();
            Assert.True(utilizador > 0);
            string[] campos = { Constante.Campo.Pergunta1, Constante.Campo.Pergunta2, Constante.Campo.Pergunta3, Constante.Campo.Resposta1, Constante.Campo.Resposta2, Constante.Campo.Resposta3, Constante.Campo.CodUsuario };
            // Stores the three security questions and answers, with the user's code last to match
            // the field list.
            Assert.True(Motor.Conexao.Insert(Constante.Tabela.Perguntas, campos, new object[] { "P1", "P2", "P3", "R1", "R2", "R3", utilizador }));
            // The warehouse links are cleared before being written again, as the screen does on
            // each save.
            Motor.Conexao.Delete("usuarioarmazem", "codusuario = " + utilizador);
            Assert.True(Motor.Conexao.Insert("usuarioarmazem", new List<string> { "CodUsuario", "Codarmazem", "status" }, new List<object> { utilizador.ToString(), armazem.ToString(), "1" }));

            // Editar (UtilizadoresAdd com o código): tudo regravado, a palavra-passe fica.
            UsuariosRentatix lido = new UsuariosRentatix(utilizador).Get(2);
            Assert.Equal(entidade, GravarEntidade(lido.Funcionario.Entidade.Codigo, "Joao Pedro Neto", "004512378LA041", "CAZENGA"));
            // A FuncionariosRentatix carrying the existing Codigo is saved over that employee.
            new FuncionariosRentatix { Codigo = lido.Funcionario.Codigo, Entidade = { Codigo = entidade }, Municipio = { Codigo = municipio }, EstadoCivil = { Codigo = 2 }, Sexo = { Codigo = 1 }, Telefone = "923000001" }.Inserir();
            // Username and Password are left empty on the edit. The later login with "joao" and
            // "rentatix" is expected to succeed, so both stored values stay.
            UsuariosRentatix edicao = new UsuariosRentatix(lido.Codigo) { Funcionario = { Codigo = lido.Funcionario.Codigo }, Username = "", Password = "", Perfil = { Codigo = caixa }, SomentePOS = "S", StatusPass = 1, Status = 1 };
            Assert.Equal(utilizador, edicao.Inserir());

            Assert.True(UsuariosRentatix.login("joao", "rentatix"));
            Assert.Equal("Joao Pedro Neto", new UsuariosRentatix(utilizador).Get(2).Funcionario.Entidade.Nome);
            // The only warehouse listed for the company is the default one linked above.
            Assert.Equal(armazem, Conversor.GetNumero(ArmazemRentatix.MostrarArmazemEmpresa().Rows[0]["Codigo"]));

            // TecnicoAdd (Tecnico = 1) e TecnicoListPage.btnEliminar: sai o funcionário, a entidade fica inactiva.
            int tecEntidade = GravarEntidade(0, "Maria Tecnica", "004512379LA042", "MAIANGA");
            // Tecnico = 1 marks the employee as a technician, which the reread checks.
            int tecnico = new FuncionariosRentatix { Entidade = { Codigo = tecEntidade }, Municipio = { Codigo = municipio }, EstadoCivil = { Codigo = 1 }, Sexo = { Codigo = 2 }, Telefone = "923", Tecnico = 1 }.Inserir();
            FuncionariosRentatix f = new FuncionariosRentatix(tecnico.ToString()).Get(2);
            Assert.Equal(1, f.Tecnico);
            // Eliminar removes the employee, but the entity row stays with status 0. Reading the
            // removed employee gives Codigo 0.
            Assert.True(f.Eliminar());
            f.Entidade.status = 0;
            f.Entidade.Actualizar();
            Assert.Equal(0, new Entidade(tecEntidade).Get(0).status);
            Assert.Equal(0, new FuncionariosRentatix(tecnico).Get(0).Codigo);
        }

        [Fact]
        public void Utilizador_GerenteDepoisDeUmTecnicoEliminado_NifUnico()
        {
            ProdutoTests.EmpresaComArmazem();
            // CAIXA is inserted before GERENTE, so GERENTE takes the profile code 3 that the login
            // check expects.
            new PerfilRentatix { Descricao = "CAIXA", Status = 1 }.Inserir();
            int gerente = new PerfilRentatix { Descricao = "GERENTE", Status = 1 }.Inserir();
            int municipio = Motor.GetCodigoPelaDescricao(Comunicacao.MunicipiosRentatix.Tabela, "AMBRIZ");
            int armazem = ArmazemRentatix.GetArmazemPadrao();
            // TecnicoAdd e TecnicoListPage.btnEliminar: o funcionário sai.
            int tecEntidade = GravarEntidade(0, "Maria Tecnica", "004512379LA042", "MAIANGA");
            // The technician is inserted and removed at once; its entity, with another NIF, stays
            // in the database.
            Assert.True(new FuncionariosRentatix(new FuncionariosRentatix { Entidade = { Codigo = tecEntidade }, Municipio = { Codigo = municipio }, EstadoCivil = { Codigo = 1 }, Sexo = { Codigo = 2 }, Telefone = "923", Tecnico = 1 }.Inserir()).Eliminar());

            // UtilizadoresAdd.btnGuardar com o perfil GERENTE (3) e o armazém marcado.
            int entidade = GravarEntidade(0, "Pedro Gerente", "004512378LA041", "CAZENGA");
            int funcionario = new FuncionariosRentatix { Entidade = { Codigo = entidade }, DataNascimento = Conversor.GetDateTime("01/01/1990"), Municipio = { Codigo = municipio }, EstadoCivil = { Codigo = 1 }, Sexo = { Codigo = 1 }, Email = "", Telefone = "923000000", Telefone2 = "" }.Inserir();
            int utilizador = new UsuariosRentatix(0) { Funcionario = { Codigo = funcionario }, Username = "pedro", Password = RentatixCryptography.EncryptN("rentatix"), Perfil = { Codigo = gerente }, SomentePOS = "N", StatusPass = 1, Status = 1 }.Inserir();
            Assert.True(utilizador > 0);
            Assert.True(Motor.Conexao.Insert("usuarioarmazem", new List<string> { "CodUsuario", "Codarmazem", "status" }, new List<object> { utilizador.ToString(), armazem.ToString(), "1" }));
            Assert.True(UsuariosRentatix.login("pedro", "rentatix"));
            // Login sets UtizadorCodPerfil to the user's profile, here GERENTE.
            Assert.Equal(3, Motor.UtizadorCodPerfil);
            Assert.Equal(armazem, Conversor.GetNumero(ArmazemRentatix.MostrarArmazemEmpresa().Rows[0]["Codigo"]));

            // Outro utilizador ou técnico com o mesmo NIF é recusado.
            Assert.Equal(0, GravarEntidade(0, "Outro Pedro", "004512378LA041", "VIANA"));
        }

        [Fact]
        public void ArmazemFamilia_RegistarEditarEliminar()
        {
            ProdutoTests.EmpresaComArmazem();
            Assert.True(UsuariosRentatix.login("admin", "rentatix"));
            int padrao = ArmazemRentatix.GetArmazemPadrao();
            // ArmazemAdd: um segundo armazém não é o padrão; editar o padrão deixa-o padrão.
            Assert.True(new ArmazemRentatix("0") { Descricao = "LOJA", Localizacao = "VIANA", Empresa = { Codigo = Motor.Empresa.Codigo } }.Inserir());
            ArmazemRentatix carregado = new ArmazemRentatix(padrao.ToString()).Get();
            Assert.True(new ArmazemRentatix(padrao.ToString()) { Descricao = "CENTRAL", Localizacao = "LUANDA", Empresa = { Codigo = Motor.Empresa.Codigo }, Padrao = carregado.Padrao }.Inserir());
            Assert.Equal(padrao, ArmazemRentatix.GetArmazemPadrao());
            Assert.Equal(2, ArmazemRentatix.MostrarArmazemEmpresa().Rows.Count);
            int loja = Motor.BuscarCodigoPelaDescricao(ArmazemRentatix.Tabela, "LOJA");
            // LOJA has no products, so the plain delete is what the list does.
            Assert.True(Motor.Conexao.Delete("armazem", "Codigo = " + loja));

            // FamiliaAdd e FamiliaListPage: repetida recusada, editada, em uso não se elimina.
            Assert.True(new FamiliaRentatix("0") { Descricao = "BEBIDAS" }.Inserir());
            // True while a family with that description exists under another code than the one
            // given; with its own code it is false, which allows the edit.
            Assert.True(FamiliaRentatix.Verificar("BEBIDAS", 0));
            int bebidas = Motor.BuscarCodigoPelaDescricao(FamiliaRentatix.Tabela, "BEBIDAS");
            Assert.False(FamiliaRentatix.Verificar("BEBIDAS", bebidas));
            Assert.True(new FamiliaRentatix(bebidas.ToString()) { Descricao = "REFRIGERANTES" }.Inserir());
            Assert.Equal(1, FamiliaRentatix.Mostrar("REFRI").Rows.Count);
            // A product in the family makes the in-use query return a row, the case where
            // FamiliaListPage refuses to delete.
            new ProdutoRentatix { Descricao = "COLA", familia = { Codigo = bebidas } }.Inserir();
            Assert.Equal(1, Motor.Conexao.Select("SELECT * FROM produtos where CodFamilia = " + bebidas + " limit 1").Rows.Count);
            Assert.True(new FamiliaRentatix("0") { Descricao = "DOCES" }.Inserir());
            // DOCES has no products, so it is deleted and no longer listed.
            Assert.True(Motor.Conexao.Delete("Familias", "Codigo = " + Motor.BuscarCodigoPelaDescricao(FamiliaRentatix.Tabela, "DOCES")));
            Assert.Equal(0, FamiliaRentatix.Mostrar("DOCES").Rows.Count);
        }

        [Fact]
        public void Veiculo_RegistarEditarEliminar()
        {
            // A new database with the default data, which supplies the BOM state and the GASOLEO
            // fuel looked up below.
            BaseDados.Nova(true);
            // VeiculosAdd.btnGuardar com "12,5" toneladas e o estado e o combustível escolhidos.
            List<string> colunas = new List<string> { "CodEstado", "Descricao", "Matricula", "KmHoras", "CapacidadeToneladas", "AnoFabrico", "Modelo", "Marca", "Cor", "CodCombustivel" };
            // Column order follows colunas. "1200" is stored as text of its number and "12,5" is
            // read under pt-PT as 12.5. Indexes 1 and 2, description and registration, are changed
            // below.
            List<object> valores = new List<object> { Motor.GetCodigoPelaDescricao(Constante.Tabela.Estado, "BOM"), "CAMIAO", "LD-12-34-AB", Conversor.GetDouble("1200").ToString(), Conversor.GetDouble("12,5"), "01/01/2020", "FH", "VOLVO", "BRANCO", Motor.GetCodigoPelaDescricao(Constante.Tabela.Combustivel, "GASOLEO") };
            Assert.True(Motor.Conexao.Insert(Constante.Tabela.Veiculos, colunas, valores));
            int veiculo = Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Veiculos, "CAMIAO");
            // VeiculosAdd.editloadDados lê-o de volta; o Update grava a edição.
            DataTable dt = Motor.Conexao.Select(" SELECT * FROM veiculos  inner join combustivel on veiculos.CodCombustivel=combustivel.Codigo  inner join  estado on veiculos.CodEstado=estado.Codigo  where veiculos.Codigo=" + veiculo);
            Assert.Equal(12.5, Conversor.GetDouble(dt.Rows[0]["CapacidadeToneladas"]));
            valores[1] = "CAMIAO GRANDE";
            // Update takes the same columns and values and the vehicle's code.
            Assert.True(Motor.Conexao.Update(Constante.Tabela.Veiculos, colunas, valores, veiculo));
            Assert.Equal("CAMIAO GRANDE", Motor.GetPorCodigo(Constante.Tabela.Veiculos, veiculo, "Descricao"));
            Assert.True(Motor.Conexao.Delete("veiculos", "Codigo = " + veiculo));
            Assert.Equal(0, Motor.BuscarTabela(Constante.Tabela.Veiculos).Rows.Count);
            // VeiculoListPage.CarregarVeiculos com o texto da pesquisa, na descrição ou na matrícula.
            foreach (string[] v in new[] { new[] { "CAMIAO", "LD-12-34-AB" }, new[] { "CARRINHA", "LD-56-78-CD" } })
            {
                valores[1] = v[0];
                valores[2] = v[1];
                Assert.True(Motor.Conexao.Insert(Constante.Tabela.Veiculos, colunas, valores));
            }
            // The one parameter @p0 is matched against both description and registration.
            string lista = " SELECT veiculos.Codigo, veiculos.Descricao, estado.Descricao as Estado FROM veiculos  inner join combustivel on veiculos.CodCombustivel=combustivel.Codigo  inner join  estado on veiculos.CodEstado=estado.codigo  where veiculos.Descricao like @p0 or veiculos.Matricula like @p0   ORDER BY veiculos.Descricao ASC";
            Assert.Equal("CAMIAO", Assert.Single(Motor.Conexao.Select(lista, "%CAMIAO%").Select())["Descricao"]);
            // "%56-78%" matches only the CARRINHA's registration; "%%" matches both vehicles.
            Assert.Equal("CARRINHA", Assert.Single(Motor.Conexao.Select(lista, "%56-78%").Select())["Descricao"]);
            Assert.Equal(2, Motor.Conexao.Select(lista, "%%").Rows.Count);
        }

        [Fact]
        public void MoedaCambio_RegistarEditarEliminar()
        {
            BaseDados.Nova(true);
            // MoedaAdd: nova e editada (MeadaLisPage lista as que não são a 1).
            Assert.True(new MoedaRentatix("0") { Localizacao = "EUA", Moeda = "DOLAR", MoedaPlural = "DOLARES", Sigla = "USD", Simbolo = "$", UnidadeFracionaria = "CENTIMO", UnidadeFracionariaPlural = "CENTIMOS" }.Inserir() > 0);
            int dolar = Motor.ProcurarCodigo(Constante.Tabela.Moeda, "'DOLAR'", "Codigo", "Moeda");
            new MoedaRentatix(dolar.ToString()) { Localizacao = "ESTADOS UNIDOS", Moeda = "DOLAR", MoedaPlural = "DOLARES", Sigla = "USD", Simbolo = "US$", UnidadeFracionaria = "CENTIMO", UnidadeFracionariaPlural = "CENTIMOS" }.Inserir();
            Assert.Equal("US$", new MoedaRentatix(dolar).Get().Simbolo);

            // CambiosAdd: 1 USD = 900 Kz, editado para 950; CambioPage elimina-o.
            CambioRentatix cambio = new CambioRentatix("0") { ValorOrigem = Conversor.GetDouble("1,00"), ValorPretendido = Conversor.GetDouble("900,00") };
            cambio.MoedaOrigem.Codigo = Motor.ProcurarCodigo(Constante.Tabela.Moeda, "'DOLAR'", "Codigo", "Moeda");
            cambio.MoedaDestino.Codigo = Motor.ProcurarCodigo(Constante.Tabela.Moeda, "'KWANZA'", "Codigo", "Moeda");
            int codigo = cambio.Inserir();
            Assert.True(codigo > 0);
            // The edit sets only the values; the reread still has KWANZA, with sigla AOA, as
            // destination.
            new CambioRentatix(codigo.ToString()) { ValorOrigem = 1, ValorPretendido = 950 }.Inserir();
            CambioRentatix lido = new CambioRentatix(codigo).Get(1);
            Assert.Equal(950, lido.ValorPretendido);
            Assert.Equal("AOA", lido.MoedaDestino.Sigla);
            // The rate is found through its destination currency.
            Assert.Equal(codigo, CambioRentatix.GetCodigoCambioMoeda(lido.MoedaDestino.Codigo));
            Assert.True(new CambioRentatix(codigo).Eliminar());
            Assert.Equal(0, new CambioRentatix(codigo).Get(0).Codigo);
            // The dollar is deleted only after the rate that uses it is removed.
            Assert.True(Motor.Conexao.Delete(Constante.Tabela.Moeda, "Codigo=" + dolar));
        }

        [Fact]
        public void BancoContaFormaFinalidade_RegistarEditarEliminar()
        {
            ProdutoTests.EmpresaComArmazem();
            // BancosAdd, FormaPagamentoAdd e FinalidadePagamentoAdd: novos, repetidos recusados, editados.
            Assert.True(new BancoRentatix("0") { Descricao = "BANCO KEVE" }.Inserir());
            int banco = Motor.BuscarCodigoPelaDescricao(BancoRentatix.Tabela, "BANCO KEVE");
            Assert.True(new BancoRentatix(banco.ToString()) { Descricao = "BANCO KEVE SA" }.Inserir());
            // MULTICAIXA already exists in the prepared database, so Verificar is true for a new
            // entry with that name.
            Assert.True(FormaPagamentoRentatix.Verificar("MULTICAIXA", 0));
            Assert.True(new FormaPagamentoRentatix("0") { Descricao = "CHEQUE" }.Inserir());
            Assert.True(new FinalidadePagamentoRentatix("0") { Descricao = "RENDA" }.Inserir());
            int renda = Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Finalidadepagamento, "RENDA");
            Assert.True(FinalidadePagamentoRentatix.Verificar("RENDA", 0));
            Assert.True(new FinalidadePagamentoRentatix(renda.ToString()) { Descricao = "RENDA DA LOJA" }.Inserir());
            Assert.Equal("RENDA DA LOJA", new FinalidadePagamentoRentatix(renda).Get().Descricao);

            // ContasAdd: a conta e as suas ligações às formas com Codigo > 1 (GravarForma).
            ContaBancariaRentatix conta = new ContaBancariaRentatix("0") { Iban = "AO06 0051 0000 5555 5555 5101 3", Descricao = "123456789", Banco = { Codigo = banco }, Empresa = { Codigo = Motor.Empresa.Codigo }, Status = 1 };
            Assert.True(conta.Inserir() > 0);
            // Only payment forms with Codigo above 1 get a link to the account.
            DataTable formas = Motor.BuscarTabela_com_Criterio(FormaPagamentoRentatix.Tabela, "Codigo > 1");
            foreach (DataRow forma in formas.Rows)
            {
                // Looks up the link for this account and form; for a new account there is none
                // yet. The link is filled in and saved with status 1, giving one link per form.
                FormaPagamentoContaRentatix ligacao = new FormaPagamentoContaRentatix(FormaPagamentoContaRentatix.GetCodigoFormaPagamentoConta(conta.Codigo, Conversor.GetNumero(forma["Codigo"]))).Get(0);
                ligacao.ContaBancaria.Codigo = conta.Codigo;
                ligacao.FormaPagamento.Codigo = Conversor.GetNumero(forma["Codigo"]);
                ligacao.status = 1;
                ligacao.Inserir();
            }
            Assert.Equal(formas.Rows.Count, FormaPagamentoRentatix.BuscarFormaPagamentoConta(conta.Codigo).Rows.Count);
            Assert.Equal(1, ContaBancariaRentatix.BuscarContaBancaria().Rows.Count);

            // BancoListPage: o banco com conta não se elimina. ContaListPage: a conta com um
            // pagamento não; sem pagamentos, Eliminar leva as ligações e a conta; depois o banco.
            Assert.Equal(1, Motor.Conexao.Select("select * from contabancaria where contabancaria.CodBanco = @p0 limit 1", banco).Rows.Count);
            string usada = "select pagamentoconta.* from pagamentoconta join formapagamentocontabancaria on formapagamentocontabancaria.Codigo = pagamentoconta.CodFormaConta where formapagamentocontabancaria.CodConta = @p0 limit 1";
            // No payment uses the account's links, the case in which ContaListPage allows removal.
            Assert.Equal(0, Motor.Conexao.Select(usada, conta.Codigo).Rows.Count);
            Assert.True(new ContaBancariaRentatix(conta.Codigo).Eliminar());
            Assert.Equal(0, ContaBancariaRentatix.BuscarContaBancaria().Rows.Count);
            // With its account gone, the bank row is deleted directly.
            Assert.True(Motor.Conexao.Delete("bancos", "Codigo = " + banco));

            // FormaPagamentoListPage e FinalidadePagamentoListPage eliminam.
            Assert.True(new FormaPagamentoRentatix().Get("CHEQUE").Eliminar());
            Assert.True(Motor.Conexao.Delete(Constante.Tabela.Finalidadepagamento, "Codigo=" + renda));
            // After removal neither CHEQUE nor RENDA DA LOJA is reported as existing.
            Assert.False(FormaPagamentoRentatix.Verificar("CHEQUE", 0) || FinalidadePagamentoRentatix.Verificar("RENDA DA LOJA", 0));
        }

        [Fact]
        public void MesaLocalPecaMarca_RegistarEditarEliminar()
        {
            ProdutoTests.EmpresaComArmazem();
            // LocalAdd e MesaAdd (estado ATIVO, o local pela descrição).
            Assert.True(new LocalRentatix("0") { Descricao = "ESPLANADA" }.Inserir());
            Assert.True(LocalRentatix.Verificar("ESPLANADA", 0));
            // The description is passed with its quotes to ProcurarCodigo.
            int local = Motor.ProcurarCodigo(Constante.Tabela.Local, "'ESPLANADA'", "Codigo", "Descricao");
            // Tables take the ATIVO state and the local found by description.
            MesasRentatix mesa = new MesasRentatix("0") { Numero = "10", Lugares = Conversor.GetNumero(4.0), Local = { Codigo = local }, Estado = { Codigo = EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO) } };
            int codigo = mesa.Inserir();
            new MesasRentatix("0") { Numero = "3", Lugares = 2, Local = { Codigo = local }, Estado = { Codigo = EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO) } }.Inserir();

            // MesaListPage: a primeira coluna é o Codigo, que MesaAdd edita e btnEliminar apaga.
            DataTable lista = Motor.Conexao.Select(string.Format("SELECT mesas.Codigo, mesas.Numero, mesas.Lugares, local.Descricao as Local FROM mesas join  local on local.Codigo = mesas.CodLocal where mesas.CodEmpresa = {0} and mesas.Numero like '%{1}%'", Motor.Empresa.Codigo, "10"));
            Assert.Equal(codigo, Conversor.GetNumero(lista.Rows[0][0]));
            Assert.Equal("10", lista.Rows[0]["Numero"]);
            // A table built with the listed Codigo is saved over that table.
            new MesasRentatix(lista.Rows[0][0].ToString()) { Numero = "10A", Lugares = 6, Local = { Codigo = local }, Estado = { Codigo = EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO) } }.Inserir();
            // Loaded with the descriptions of its local and state.
            MesasRentatix lida = new MesasRentatix(codigo).Get(1);
            Assert.Equal("10A", lida.Numero);
            Assert.Equal("ESPLANADA", lida.Local.Descricao);
            Assert.Equal("ATIVO", lida.Estado.Descricao);
            Assert.True(Motor.Conexao.Delete(Constante.Tabela.Mesas, "Codigo=" + lista.Rows[0][0]));
            // Only table "3" remains after the delete.
            Assert.Equal("3", Motor.BuscarTabela(Constante.Tabela.Mesas).Rows[0]["Numero"]);
            // Table "3" still uses ESPLANADA, so Eliminar is expected to fail.
            Assert.False(new LocalRentatix(local).Get().Eliminar());

            // PecasAdd e MarcasAdd (lavandaria): novo, repetido, editado, eliminado.
            Assert.True(new PecasRentatix("0") { Descricao = "CAMISA" }.Inserir());
            Assert.True(new MarcasRentatix("0") { Descricao = "ZARA" }.Inserir());
            Assert.True(PecasRentatix.Verificar("CAMISA", 0) && MarcasRentatix.Verificar("ZARA", 0));
            PecasRentatix peca = new PecasRentatix(Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Tipo_Pecas, "CAMISA")).Get();
            // The piece is renamed through a PecasRentatix carrying its code; then the piece and
            // the brand are removed, and neither name is found any more.
            Assert.True(new PecasRentatix(peca.Codigo.ToString()) { Descricao = "CAMISA SOCIAL" }.Inserir());
            MarcasRentatix marca = new MarcasRentatix(Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Marcas, "ZARA")).Get();
            Assert.True(new PecasRentatix(peca.Codigo).Get().Eliminar() && marca.Eliminar());
            Assert.False(PecasRentatix.Verificar("CAMISA SOCIAL", 0) || MarcasRentatix.Verificar("ZARA", 0));
        }
    }
}
