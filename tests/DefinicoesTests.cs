/*
 * Tests the save paths of the settings pages against the shared database. Each test builds a
 * company and writes the same columns a page would, through Motor.Conexao Update or Insert. It
 * then reloads the matching static cache and checks the values it reads back. Most tests call
 * DoisModulos so each conf_* table holds one row per module, which lets an assertion show that
 * only the current module's row changed. Linha reads that row by company and module, so
 * Motor.Modulo must be set before GravarConfig and before any cache is loaded. The BaseDados
 * collection runs these tests one at a time with the other classes in it, since they all share
 * Motor's static state and the database.
 */
using System.Collections.Generic;
using System.Data;
using EvsaLin;
using EvsaLin.Financeiro;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using Rentatix.Cache;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// As páginas de Pages/Definicoes, pelas consultas e classes que os seus botões Salvar usam.
    /// </summary>
    [Collection("BaseDados")]
    public class DefinicoesTests
    {
        /// <summary>
        /// Uma empresa com as conf_* de COMERCIAL e de HOTELARIA; o módulo desta máquina é HOTELARIA.
        /// </summary>
        private static int DoisModulos()
        {
            // The company comes first, then GravarConfig runs once per module, each time after
            // Motor.Modulo is set, so every conf_* table gets one row for each module.
            ProdutoTests.EmpresaComArmazem();
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL);
            BdGerador.GravarConfig();
            // The COMERCIAL code is returned so callers can check that its rows stay untouched;
            // Motor.Modulo is left at HOTELARIA.
            int comercial = Motor.Modulo;
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.HOTELARIA);
            BdGerador.GravarConfig();
            return comercial;
        }

        /// <summary>
        /// O LoadDados das páginas: a linha da tabela para a empresa e o módulo.
        /// </summary>
        private static DataRow Linha(string tabela, int modulo)
        {
            // Rows[0] throws IndexOutOfRangeException when no row matches, so the module needs a
            // GravarConfig call first.
            return Motor.Conexao.Select($"SELECT * FROM {tabela} where CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {modulo}").Rows[0];
        }

        [Fact]
        public void Empresa_EditadaSemRepetirONif()
        {
            ProdutoTests.EmpresaComArmazem();
            new EmpresasRentatix { Descricao = "OUTRA EMPRESA", Nif = "5000000099", status = 1 }.Inserir();
            // The check reports the other company's NIF but not the current company's own, so
            // saving the current company with its NIF is not blocked.
            Assert.True(EmpresasRentatix.VerificarGeralNif("5000000099"));
            Assert.False(EmpresasRentatix.VerificarGeralNif(Motor.Empresa.Nif));

            EmpresasRentatix empr = new EmpresasRentatix(Motor.Empresa.Codigo).Get();
            // Text passes through RetirarCaracteresEspeciais, as on the page; the expected values
            // show letters and spaces come out unchanged.
            empr.Descricao = Motor.RetirarCaracteresEspeciais("Empresa Teste Lda");
            empr.Cidade = Motor.RetirarCaracteresEspeciais("Benguela");
            empr.Razao = "";
            empr.status = 1;
            // Inserir on an object loaded with its Codigo changes that row: the table still holds
            // two companies, and the NIF stays 5000000000.
            Assert.True(empr.Inserir());
            EmpresasRentatix lida = new EmpresasRentatix(Motor.Empresa.Codigo).Get();
            Assert.Equal(new[] { "Empresa Teste Lda", "Benguela", "5000000000" }, new[] { lida.Descricao, lida.Cidade, lida.Nif });
            Assert.Equal(2, Motor.BuscarTabela(EmpresasRentatix.Tabela).Rows.Count);
        }

        [Fact]
        public void Financas_GravadasNaLinhaDoModulo()
        {
            int comercial = DoisModulos();
            Motor.CacheFinanc.LoadCache(Motor.Empresa.Codigo);
            // The cache's Codigo must match the HOTELARIA row, because DoisModulos leaves
            // Motor.Modulo there.
            Assert.Equal(Conversor.GetNumero(Linha("conf_financa", Motor.Modulo)["Codigo"]), CacheFinanca.Codigo);

            // The values follow the column order below: retention rate 6.5, training rate 1.0,
            // retention value 25000, Retencaoinfo as a bool string, stamp 7, and the KWANZA
            // currency code as Secundaria.
            List<object> valores = new List<object> { 6.5, 1.0, 25000.0, Conversor.GetBoolToString(true), 7.0, Conversor.GetNumero(new MoedaRentatix().GetPorMoeda("KWANZA").Codigo) };
            Assert.True(Motor.Conexao.Update("conf_financa", new List<string> { "TaxaRetencao", "TaxaFormacao", "ValorRetencao", "Retencaoinfo", "SeloImposto", "Secundaria" },
                valores, "Codigo", CacheFinanca.Codigo));
            // The cache is reloaded because CacheFinanca exposes static values that are filled at
            // load time.
            Motor.CacheFinanc.LoadCache(Motor.Empresa.Codigo);
            Assert.Equal(25000, CacheFinanca.ValorRetencao);
            Assert.True(CacheFinanca.Retencaoinfo);
            // The COMERCIAL row keeps 20000, so the update reached only one module's row.
            Assert.Equal(20000, Conversor.GetDouble(Linha("conf_financa", comercial)["ValorRetencao"]));
        }

        [Fact]
        public void Impressoras_PrimeiraGravacaoFicaDaEmpresa()
        {
            ProdutoTests.EmpresaComArmazem();
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL);
            string select = $"SELECT Codigo FROM conf_print where CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {Motor.Modulo}";
            List<string> cols = new List<string> { "DescricaoA4", "Qualidade", "CopiasA4", "Cor", "DescricaoTicktet", "CopiasTictet", "Visualizar", "CodModulo", "Mensagem", "CodEmpresa" };

            // ImpressorasPage.InserAndUpdatePrinte: insere sem linha, depois actualiza a mesma.
            for (int copias = 1; copias <= 2; copias++)
            {
                // On the first pass there is no row, so it inserts; the second pass finds the row
                // and updates it by its Codigo with copias 2.
                DataTable existe = Motor.Conexao.Select(select);
                List<object> dados = new List<object> { "HP LaserJet", null, copias.ToString(), "N", "POS-80", "1", "S", Motor.Modulo.ToString(), "Obrigado", Motor.Empresa.Codigo };
                Assert.True(existe.Rows.Count == 0 ? Motor.Conexao.Insert("conf_print", cols, dados) : Motor.Conexao.Update("conf_print", cols, dados, Conversor.GetNumero(existe.Rows[0][0])));
            }
            // Exactly one row shows that the second pass updated the row instead of inserting a
            // duplicate.
            Assert.Single(Motor.Conexao.Select(select).Rows);
            Motor.CachePrin.LoadCache(Motor.Empresa.Codigo);
            Assert.Equal("HP LaserJet", CachePrint.DescricaoA4);
            // CopiasA4 reads back as the number 2, although it was written as the string "2".
            Assert.Equal(2, CachePrint.CopiasA4);
        }

        [Fact]
        public void Papel_GravadoPorDocumento()
        {
            int comercial = DoisModulos();
            // Codigo is read as a string and passed as the key value, as the page does.
            string idPapel = Linha("conf_papel", Motor.Modulo)["Codigo"].ToString();
            Assert.True(Motor.Conexao.Update("conf_papel", new List<string> { "FR", "FT", "RC", "ORC", "PF", "OT", "PD", "OS" },
                new List<object> { "2", "1", "3", "1", "1", "0", "0", "0" }, "Codigo", idPapel));
            // FR becomes 2 only in the current module's row, and the COMERCIAL row keeps 0.
            Assert.Equal(2, Conversor.GetNumero(Linha("conf_papel", Motor.Modulo)["FR"]));
            Assert.Equal(0, Conversor.GetNumero(Linha("conf_papel", comercial)["FR"]));
        }

        [Fact]
        public void PostoVenda_GravadoEmCacheComMultaEmCentimos()
        {
            DoisModulos();
            DataRow posto = Linha("conf_postovenda", Motor.Modulo);
            // The generated row starts with Modograde true.
            Assert.True(Conversor.GetStringToBool(posto["Modograde"].ToString()));
            string idPosto = posto["Codigo"].ToString();
            int documento = TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.FACTURA).Codigo;
            // Multa is the only non-string value, a nullable double 2500.5, so the fraction must
            // survive the round trip.
            Motor.Conexao.Update("conf_postovenda", new List<string> { "Altenativo", "Insufiente", "Modograde", "Leitorbarra", "Quantidade", "Ordenaralfabeto", "CodModulo", "Documento", "Prazo", "DiaMulta", "Multa", "Observacao" },
                new List<object> { "0", "0", "1", "1", "0", "0", Motor.Modulo.ToString(), documento.ToString(), "5", "2", (double?)2500.5, "" }, "Codigo", idPosto);
            // This cache loads by module and company, while the other caches here take only the
            // company.
            Motor.CachePostodevend.LoadCache(Motor.Modulo, Motor.Empresa.Codigo);
            Assert.True(CachePostodevenda.Leitorbarra);
            Assert.Equal(documento, CachePostodevenda.Documento);
            Assert.Equal(5, CachePostodevenda.Prazo);
            Assert.Equal(2500.5, CachePostodevenda.Multa);
        }

        [Fact]
        public void Seguranca_PoliticaDoModuloPassaAValer()
        {
            int comercial = DoisModulos();
            // SegurancaPage.LoadDados guarda a linha; UpdateDados grava nela e recarrega a cache.
            string idSeguranca = Linha("conf_seguranca", Motor.Modulo)["Codigo"].ToString();
            // Maiscula and Numero are set to 1, Menoscula and Especial to 0, and the expiry to 60
            // days.
            Assert.True(Motor.Conexao.Update("conf_seguranca", new List<string> { "Diaexpiracao", "Minimo", "Maiscula", "Menoscula", "Numero", "Especial", "Copiaauto" },
                new List<object> { "60", "1", "1", "0", "1", "0", "1" }, "Codigo", idSeguranca));
            Motor.CacheSeguranc.LoadCache(Motor.Empresa.Codigo);
            Assert.Equal(60, CacheSeguranca.Diaexpiracao);
            // Under this policy "Ab1", which has an uppercase letter and a digit, returns 1.
            // "abcdefg1", with no uppercase letter, returns 2, and "Abcdefg1" returns 0.
            Assert.Equal(1, CacheSeguranca.AlgoritmoPasssegura("Ab1", Motor.Empresa.Codigo));
            Assert.Equal(2, CacheSeguranca.AlgoritmoPasssegura("abcdefg1", Motor.Empresa.Codigo));
            Assert.Equal(0, CacheSeguranca.AlgoritmoPasssegura("Abcdefg1", Motor.Empresa.Codigo));
            // The COMERCIAL row keeps an expiry of 30.
            Assert.Equal("30", Linha("conf_seguranca", comercial)["Diaexpiracao"].ToString());

            // Switching Motor.Modulo and reloading shows that the cache picks the module's row
            // although LoadCache takes only the company: "abc" returns 0 under the COMERCIAL
            // policy.
            Motor.Modulo = comercial;
            Motor.CacheSeguranc.LoadCache(Motor.Empresa.Codigo);
            Assert.Equal(0, CacheSeguranca.AlgoritmoPasssegura("abc", Motor.Empresa.Codigo));
        }
    }
}
