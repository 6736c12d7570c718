/*
 * Tests Motor and Conversor helpers on edge input. Missing rows or tables give 0, false or an
 * empty table. Unit quantities are multiplied by the unit's Qtdade, and numbers and booleans parse
 * from the program's text formats. EncryptN gives the same output for the same input and DecryptN
 * restores it.
 */
using System.Data;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("BaseDados")]
    public class MotorTests
    {
        [Fact]
        public void LinhaEmFalta_DaZeroOuTabelaVazia()
        {
            BaseDados.Nova();
            Assert.Equal(0, Motor.BuscarCodigoPelaDescricao(FamiliaRentatix.Tabela, "NAO EXISTE"));
            Assert.Equal(0, Motor.BuscarTabela_com_Criterio(FamiliaRentatix.Tabela, "Codigo = 99").Rows.Count);
            // A table that does not exist still gives a non-null, empty DataTable.
            DataTable erro = Motor.BuscarTabela_com_Criterio("tabela_inexistente", "1 = 1");
            Assert.NotNull(erro);
            Assert.Equal(0, erro.Rows.Count);
            Assert.False(Motor.VerificarTurnoAberto());
        }

        [Fact]
        public void QuantidadeNaUnidade_ConverteParaUnidadesBase()
        {
            BaseDados.Nova();
            ProdutoUnidadeRentatix caixa = new ProdutoUnidadeRentatix { Qtdade = 12 };
            caixa.Inserir();
            int codigo = Motor.BuscarTabela(ProdutoUnidadeRentatix.Tabela).Rows[0]["Codigo"].GetNumero();
            // The unit holds 12 base units: 2 in gives 24, and 3 out gives 36.
            Assert.Equal(24, Motor.AdicionarQuantidadeUnidade(codigo, 2));
            Assert.Equal(36, Motor.AdicionarQuantidadeUnidadeSaida(codigo, 3));
        }

        [Fact]
        public void Conversor_LeNumerosEBooleanosDoPrograma()
        {
            Assert.Equal(6.5, "6,5".GetDouble());
            // Dot groups thousands, comma marks decimals and the trailing currency text is
            // ignored: 1234.56.
            Assert.Equal(1234.56, Conversor.GetDouble("1.234,56 Kz"), 6);
            Assert.Equal(0, Conversor.GetNumero(System.DBNull.Value));
            // The signature format uses a dot and two decimals: 1234.5 becomes "1234.50".
            Assert.Equal("1234.50", Conversor.GetDoubleAssinatura(1234.5));
            // Both a char '1' and a string "0" are accepted as input.
            Assert.True(Conversor.GetStringToBool('1'));
            Assert.False(Conversor.GetStringToBool("0"));
        }

        [Fact]
        public void Cifra_EReversivelEDeterminista()
        {
            string cifrado = RentatixCryptography.EncryptN("Conceição");
            Assert.Equal(cifrado, RentatixCryptography.EncryptN("Conceição"));
            Assert.NotEqual("Conceição", cifrado);
            Assert.Equal("Conceição", RentatixCryptography.DecryptN(cifrado));
            // Decrypting with a different key gives an empty string rather than throwing.
            Assert.Equal("", RentatixCryptography.DecryptN(cifrado, "outra chave"));
        }
    }
}
