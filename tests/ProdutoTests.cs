/*
 * Registers a product the way the product form does and reads it back. EmpresaComArmazem is the
 * shared setup other test classes call: a seeded database, one company loaded and a default
 * warehouse. The product test then adds a family, the product, its stock row in the default
 * warehouse and a unit with prices. Finally it checks lookup by description, the loaded family,
 * company membership and the default price.
 */
using EvsaLin;
using ObteTo.Business;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("BaseDados")]
    public class ProdutoTests
    {
        /// <summary>
        /// Uma base com os dados padrão, uma empresa carregada e o seu armazém padrão.
        /// </summary>
        public static void EmpresaComArmazem()
        {
            BaseDados.Nova(true);
            new EmpresasRentatix { Descricao = "EMPRESA TESTE", Nif = "5000000000", status = 1 }.Inserir();
            // The company is looaded by its description, so its code need not be known.
            Motor.CarregarEmpresa(Motor.BuscarCodigoPelaDescricao(EmpresasRentatix.Tabela, "EMPRESA TESTE"));
            // Padrao comes from TornarPadrao, and GetArmazemPadrao later returns this warehouse.
            new ArmazemRentatix { Descricao = "ARMAZEM", Empresa = { Codigo = Motor.Empresa.Codigo }, Padrao = ArmazemRentatix.TornarPadrao() }.Inserir();
        }

        [Fact]
        public void RegistarProduto_EncontraDeNovo()
        {
            EmpresaComArmazem();
            // Gravar() returns something that is then called with the family name.
            FamiliaRentatix.Gravar()("BEBIDAS");

            // Como ProdutosAdd.Gravar: o produto, o seu stock no armazém padrão e a unidade.
            ProdutoRentatix pro = new ProdutoRentatix
            {
                Descricao = Motor.RetirarCaracteresEspeciais("ÁGUA MINERAL"),
                Barra = "5601234567890",
                familia = { Codigo = Motor.BuscarCodigoPelaDescricao(FamiliaRentatix.Tabela, "BEBIDAS") },
            };
            // The barcode is not yet in use.
            Assert.False(pro.VerificarCodigoBarra());
            int codigo = pro.Inserir();
            Assert.True(codigo > 0);
            int armazem = ArmazemRentatix.GetArmazemPadrao();
            // Loads any stock row for this product and warehouse, then sets its fields before
            // inserting.
            StockRentatix s = new StockRentatix((object)StockRentatix.GetByProdutoArmazem(codigo, armazem)).Get(1);
            s.Armazem.Codigo = armazem;
            s.Produto.Codigo = codigo;
            s.status = 1;
            s.Inserir();
            new ProdutoUnidadeRentatix { Produto = { Codigo = codigo }, Unidade = { Codigo = Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE") }, Qtdade = 1, Preco = 100, PrecoVenda = 150 }.Inserir();

            // Accents were removed, so the lookup uses AGUA MINERAL.
            Assert.Equal(codigo, Motor.BuscarCodigoPelaDescricao(ProdutoRentatix.Tabela, "AGUA MINERAL"));
            ProdutoRentatix lido = new ProdutoRentatix(codigo).Get(1);
            Assert.Equal("AGUA MINERAL", lido.Descricao);
            Assert.Equal("BEBIDAS", lido.familia.Descricao);
            Assert.True(ProdutoRentatix.VerificarProdutoNaEmpresa(codigo));
            // The default unit price is the PrecoVenda of 150, not the cost of 100.
            Assert.Equal(150, ProdutoUnidadeRentatix.GetPrecoUnidadePadrao(codigo));
        }
    }
}
