/*
 * Checks that a new database, once the generator runs, holds the default rows: one schema-version
 * row, the invoice document type abbreviated "FT", an ADMINISTRADOR profile and exactly one user.
 */
using System.Data;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("BaseDados")]
    public class DadosPadraoTests
    {
        [Fact]
        public void BaseNova_RecebeOsDadosPadrao()
        {
            BaseDados.Nova();
            Assert.True(BdGerador.Executar());

            Assert.Equal(1, Motor.BuscarTabela(Constante.Tabela.versaobd).Rows.Count);
            Assert.Equal("FT", TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.FACTURA).Abreviatura);
            Assert.True(Motor.BuscarCodigoPelaDescricao(PerfilRentatix.Tabela, "ADMINISTRADOR") > 0);
            DataTable admin = Motor.BuscarTabela(UsuariosRentatix.Tabela);
            Assert.Equal(1, admin.Rows.Count);
        }
    }
}
