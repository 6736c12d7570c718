/*
 * Tests the cashier shift lifecycle against a shared database: opening a shift, closing it with
 * counted cash, closing after refunds, confirming and recounting a closed shift, and moving cash
 * into a bank account. Each test first calls Sessao to seed a company, log in an operator and
 * select the module. It then opens a shift and stores its code in the static
 * Motor.CodigoTurnoAberto, which later document and balance calls read. Emitir creates each sale
 * or movement and pays it in full within that shift. The tests then check the cash and bank
 * balances and the stored shift row.
 */
using System.Collections.Generic;
using Comunicacao;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which matters here because every test
    /// writes to the same database and to static Motor state.
    /// </summary>
    [Collection("BaseDados")]
    public class TurnoTests
    {
        /// <summary>
        /// Empresa e sessão no módulo COMERCIAL, como o login a deixa, de um operador cujos códigos
        /// de utilizador (2), funcionário (3) e entidade (5) diferem todos.
        /// </summary>
        public static void Sessao()
        {
            ProdutoTests.EmpresaComArmazem();
            // The supervisor is inserted before the operator, so the operator's funcionario and
            // entidade rows do not take the lowest codes. That lets later assertions tell the
            // user, funcionario and entidade codes apart.
            new FuncionariosRentatix { Entidade = { Codigo = new EntidadeRentatix { Nome = "SUPERVISOR", status = 1 }.Inserir() } }.Inserir();
            int operador = new FuncionariosRentatix { Entidade = { Codigo = new EntidadeRentatix { Nome = "OPERADOR", status = 1 }.Inserir() } }.Inserir();
            new UsuariosRentatix { Username = "caixa", Password = RentatixCryptography.EncryptN("1234"), Funcionario = { Codigo = operador }, Perfil = { Codigo = 1 } }.Inserir();
            Assert.True(UsuariosRentatix.login("caixa", "1234"));
            // The login must succeed before the module is set, because the tests read
            // Motor.Utilizador and its codes afterwards.
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL);
        }

        /// <summary>
        /// Um documento pago por inteiro e fechado no turno aberto, como os ecrãs de venda e de
        /// transferência: Criar, EfectuarPagamento, FecharDocumento.
        /// </summary>
        public static int Emitir(string tipo, double valor, string forma = "NUMERARIO", int formaConta = 0, int entidade = 2)
        {
            // The document is created in the shift whose code is in Motor.CodigoTurnoAberto, so
            // callers must set that field first.
            DocumentoRentatix doc = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(tipo).Codigo, entidade);
            // The payment is made in the document type's own currency form for the whole value, so
            // nothing is left owing when the document is closed on the next line.
            Assert.True(doc.EfectuarPagamento(Motor.GetCodigoPelaDescricao(FormaPagamentoRentatix.Tabela, forma), tipo, valor, valor, formaConta, 1, Motor.Moeda, false));
            DocumentoRentatix.FecharDocumento(doc.Codigo, valor, "", "");
            return doc.Codigo;
        }

        [Fact]
        public void AbrirTurno_FicaAbertoComOValorInicial()
        {
            Sessao();
            // A freshly seeded session has no open shift, so this guards against a shift left over
            // from another test.
            Assert.False(Motor.VerificarTurnoAberto());

            // frmAbrirturno.Confirm_Click: AberturaCaixa com o valor do teclado; o código fica na sessão.
            TurnoVendedorRentatix turno = TurnoVendedorRentatix.AberturaCaixa(Conversor.GetDouble("100,00"));
            // AberturaCaixa only returns the shift; the session code is assigned by hand, as the
            // open-shift screen does.
            Assert.True(turno.Codigo > 0);
            Motor.CodigoTurnoAberto = turno.Codigo;

            // MeuTurnoPage: CarregarTurno e LoadInformacoes.
            Motor.CarregarTurno();
            Assert.Equal(turno.Codigo, Motor.CodigoTurnoAberto);
            TurnoVendedorRentatix lido = new TurnoVendedorRentatix(Motor.CodigoTurnoAberto).Get(1);
            Assert.Equal("ABERTO", lido.Estado);
            // The text "100,00" uses a decimal comma and is expected to read back as exactly 100.
            Assert.Equal(100, lido.ValorInicial);
            Assert.Equal("caixa", lido.usuario.Username);
            Assert.True(DocumentoRentatix.VerificarTurno());
        }

        [Fact]
        public void FecharTurno_GuardaSaldoQuebraENumero()
        {
            Sessao();
            int turno = Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(100).Codigo;
            Emitir(Constante.TipoDocumentos.Factura_Recibo, 500);
            Emitir(Constante.TipoDocumentos.Factura_Recibo, 300, "MULTICAIXA");
            // Cash is 500 minus the 50 debit, which gives 450, and the MULTICAIXA sale gives 300
            // in the bank. The opening 100 is in neither balance.
            Emitir(Constante.TipoDocumentos.DEBITO, 50);

            // frmFecharturno: os saldos do turno nas caixas, o valor contado, e FechodeCaixa.
            double cash = FormaPagamentoRentatix.BuscarSaldoNumerario(turno);
            double bank = FormaPagamentoRentatix.BuscarSaldoBancarioTurno(turno);
            Assert.Equal(450, cash);
            Assert.Equal(300, bank);
            // Counted 800 against an expected 100 + 450 + 300 = 850 gives the 50 shortfall
            // asserted below as Quebra. Saldo holds only 450 + 300 = 750.
            Assert.True(TurnoVendedorRentatix.FechodeCaixa(cash, bank, 800, turno, ""));

            TurnoVendedorRentatix lido = new TurnoVendedorRentatix(turno).Get(0);
            Assert.Equal("FECHADO", lido.Estado);
            Assert.Equal(750, lido.Saldo);
            Assert.Equal(50, lido.Quebra);
            Assert.Equal(0, lido.Excesso);
            Assert.Equal(450, lido.Numerario);
            Assert.Equal(300, lido.ValorFinalBank);
            // The closing number is expected to be the first one of the current year for this
            // shift sequence.
            Assert.Equal("Rentatix|" + Motor.getDataActual().Year + "/1", lido.Numero);
            Motor.CarregarTurno();
            // After the close, reloading the session finds no open shift and resets the code to 0.
            Assert.Equal(0, Motor.CodigoTurnoAberto);
        }

        [Fact]
        public void FecharTurnoDepoisDeDevolucoes_AnuladasEReembolsosNosSaldos()
        {
            Sessao();
            int turno = Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(2000).Codigo;
            Emitir(Constante.TipoDocumentos.Factura_Recibo, 1368);
            // DevolucaoProdutoPage: cada reembolso é um DEBITO no método da venda; a venda toda
            // creditada fica anulada. Em numerário em dois passos, por MULTICAIXA de uma vez.
            int conta = new ContaBancariaRentatix { Descricao = "CONTA", Iban = "AO06000000001", Banco = { Codigo = 1 }, Empresa = { Codigo = Motor.Empresa.Codigo } }.Inserir();
            int multicaixa = Motor.GetCodigoPelaDescricao(FormaPagamentoRentatix.Tabela, "MULTICAIXA");
            new FormaPagamentoContaRentatix { ContaBancaria = { Codigo = conta }, FormaPagamento = { Codigo = multicaixa }, status = 1 }.Inserir();
            int formaConta = FormaPagamentoContaRentatix.GetCodigoFormaPagamentoConta(conta, multicaixa);
            // Both sales are emitted before the loop starts, and each loop pass refunds one of
            // them and then annuls it.
            foreach (int devolvida in new[] { Emitir(Constante.TipoDocumentos.Factura_Recibo, 570), Emitir(Constante.TipoDocumentos.Factura_Recibo, 1140, "MULTICAIXA", formaConta) })
            {
                DocumentoRentatix venda = new DocumentoRentatix(devolvida).Get(1);
                // The branch is chosen by the Total read back from the stored document. 570 is
                // refunded in cash in two parts (228 + 342 = 570), and 1140 is refunded by
                // MULTICAIXA in one debit.
                if (venda.Total == 570)
                {
                    Emitir(Constante.TipoDocumentos.DEBITO, 228);
                    Emitir(Constante.TipoDocumentos.DEBITO, 342);
                }
                else
                    Emitir(Constante.TipoDocumentos.DEBITO, 1140, "MULTICAIXA", formaConta);
                venda.Estado.Codigo = EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ANULADO);
                Assert.True(venda.Actualizar());
            }

            // frmFecharturno: contados 3 368 (2 000 de abertura e a venda que ficou), sem diferença.
            double cash = FormaPagamentoRentatix.BuscarSaldoNumerario(turno);
            double bank = FormaPagamentoRentatix.BuscarSaldoBancarioTurno(turno);
            // Cash nets to 1368 + 570 − 570 = 1368 and the bank to 1140 − 1140 = 0, so the
            // annulled sales and their refunds cancel out.
            Assert.Equal(1368, cash, 2);
            Assert.Equal(0, bank, 2);
            Assert.Equal(0, FormaPagamentoRentatix.BuscarSaldoBancario(conta), 2);
            // Counting 3368 matches the 2000 opening plus the 1368 cash, so neither Excesso nor
            // Quebra is expected.
            Assert.True(TurnoVendedorRentatix.FechodeCaixa(cash, bank, 3368, turno, ""));
            TurnoVendedorRentatix lido = new TurnoVendedorRentatix(turno).Get(0);
            Assert.Equal(0, lido.Excesso);
            Assert.Equal(0, lido.Quebra);
        }

        [Fact]
        public void ConfirmarEReajustarTurno_SupervisorEFuncionario()
        {
            Sessao();
            int turno = Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(0).Codigo;
            Emitir(Constante.TipoDocumentos.Factura_Recibo, 200);
            Assert.True(TurnoVendedorRentatix.FechodeCaixa(200, 0, 200, turno, ""));

            // ConfirmacaoTurnoPage.btnConfirmacao_Click: confirmarturno.CodSupervisor referencia
            // funcionarios; TurnoGeralPage e o relatório lêem-no como funcionário.
            Assert.True(Motor.Conexao.Insert("confirmarturno", new List<string> { "CodTurno", "Data", "CodSupervisor" },
                new List<object> { turno.ToString(), Conversor.GetDataTimeMysql(Motor.getDataActual().ToString()), Motor.Utilizador.Funcionario.Codigo.ToString() }));
            // CodSupervisor stores the funcionario code, not the user code. This check ties that
            // funcionario back to the session's entidade code.
            Assert.Equal(Motor.UtilizadorCodEntidade, new FuncionariosRentatix(Motor.Utilizador.Funcionario.Codigo).Get(0).Entidade.Codigo);

            // btnReajustar_Click → frmFecharturno sobre o turno fechado: novo valor contado.
            Assert.True(TurnoVendedorRentatix.FechodeCaixa(200, 0, 150, turno, ""));
            Assert.Equal(50, new TurnoVendedorRentatix(turno).Get(0).Quebra);
        }

        [Fact]
        public void TransferirDoNumerarioParaAConta_MoveOSaldo()
        {
            Sessao();
            Motor.CodigoTurnoAberto = TurnoVendedorRentatix.AberturaCaixa(0).Codigo;
            Emitir(Constante.TipoDocumentos.Factura_Recibo, 500);
            // ContasAdd: a conta da empresa e a sua forma TRANSFERENCIA.
            int conta = new ContaBancariaRentatix { Descricao = "CONTA", Iban = "AO06000000001", Banco = { Codigo = 1 }, Empresa = { Codigo = Motor.Empresa.Codigo } }.Inserir();
            new FormaPagamentoContaRentatix { ContaBancaria = { Codigo = conta }, FormaPagamento = { Codigo = 3 }, status = 1 }.Inserir();

            // Origem numerário, destino conta: txtSaldo mostra o saldo em numerário, que cobre o valor.
            double valor = 200;
            // This uses the overload without a shift code, the same balance the transfer screen
            // shows.
            Assert.True(FormaPagamentoRentatix.BuscarSaldoNumerario() >= valor);

            // Concluir_Click: o documento da transferência, o crédito na conta, o débito no
            // numerário, a linha de transferenciavalor e o fecho.
            int doc = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.TRANSFERENCIADEVALOR).Codigo, Motor.UtilizadorCodEntidade).Codigo;
            Emitir(Constante.TipoDocumentos.TransferenciaCredito, valor, "TRANSFERENCIA", FormaPagamentoContaRentatix.CodFormaPagamentoContaTransferencia(conta), Motor.UtilizadorCodEntidade);
            // MaxId is read right after each Emitir, so the credit and debit payment codes are the
            // latest rows. Swapping or merging these steps would link the wrong payments.
            string credito = Motor.Conexao.MaxId("pagamentos", "Codigo").ToString();
            Emitir(Constante.TipoDocumentos.TransferenciaDebito, valor, "NUMERARIO", 0, Motor.UtilizadorCodEntidade);
            string debito = Motor.Conexao.MaxId("pagamentos", "Codigo").ToString();
            Assert.True(Motor.Conexao.Insert("transferenciavalor", new List<string> { "CodDocumento", "CodpagamentoCredito", "CodpagamentoDebito", "ContaCredito", "ContaDebito" },
                new List<object> { doc.ToString(), credito, debito, "CONTA - AO06000000001", "NUMERÁRIO" }));
            DocumentoRentatix.FecharDocumento(doc, valor, "", "");

            // The 500 cash sale less the 200 transfer leaves 300 in cash, and the account receives
            // 200.
            Assert.Equal(300, FormaPagamentoRentatix.BuscarSaldoNumerario());
            Assert.Equal(200, FormaPagamentoRentatix.BuscarSaldoBancario(conta));
            Assert.Equal(EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), new DocumentoRentatix(doc).Get(0).Estado.Codigo);
        }
    }
}
