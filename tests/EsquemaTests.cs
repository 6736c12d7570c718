/*
 * Checks the schema a fresh test database gets. It counts the tables in information_schema for the
 * configured database, requires each of five key tables once under its lower-case name, and reads
 * which table provincias.CodPais references, expecting paises.
 */
using System.Data;
using Xunit;
using static ObteTo.Definicoes.Constante;

namespace BackEnd.Tests
{
    [Collection("BaseDados")]
    public class EsquemaTests
    {
        [Fact]
        public void CriarBaseDados_CriaTodasAsTabelasEChaves()
        {
            var conexao = BaseDados.Nova();
            string banco = ObteTo.Database.Definicoes.BancoDadosNome;

            DataTable tabelas = conexao.Select("select table_name from information_schema.tables where table_schema = '" + banco + "'");
            // The rule is a lower bound of 90, so adding tables keeps the test passing, and the
            // real count goes into the failure message.
            Assert.True(tabelas.Rows.Count >= 90, "tabelas criadas: " + tabelas.Rows.Count);
            foreach (string nome in new[] { Tabela.versaobd, Tabela.Empresas, Tabela.Produtos, Tabela.Documentos, Tabela.PagamentoContrato })
                Assert.Single(tabelas.Select("table_name = '" + nome.ToLower() + "'"));

            DataTable chave = conexao.Select("select referenced_table_name from information_schema.key_column_usage where table_schema = '" + banco
                + "' and table_name = 'provincias' and column_name = 'CodPais'");
            Assert.Equal("paises", chave.Rows[0][0].ToString().ToLower());
        }
    }
}
