/*
 * Replays first start and login against a real MySQL database, calling the business classes the
 * startup screens use and checking the rows and static state they leave. Most tests first reset
 * the database through BaseDados or ProdutoTests.EmpresaComArmazem. Much of the state is static on
 * Motor and the cache classes: company, module, user, profile and password policy. Sharing the
 * xUnit "BaseDados" collection makes these tests run one after another. The private helpers each
 * replay one screen's steps, and Arranque must run before any login that relies on the module,
 * configuration, accesses and policy being in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using Rentatix.Cache;
using Rentatix.DataBase.Restore;
using Xunit;
using Constante = ObteTo.Definicoes.Constante;

namespace BackEnd.Tests
{
    /// <summary>
    /// O primeiro arranque e a entrada: servidor, base, empresa, módulo, licença, palavra-passe,
    /// perfis e menu, pelas classes que os ecrãs de Inicio, Usuarios e MainWindow chamam.
    /// </summary>
    [Collection("BaseDados")]
    public class InicioTests
    {
        /// <summary>
        /// Os passos de frmLoginNew depois da escolha do módulo: empresa carregada, módulo
        /// COMERCIAL, conf_* e acessos gravados e a política de palavras-passe em cache.
        /// </summary>
        internal static void Arranque()
        {
            // Starts from a seeded database with one company loaded and a default warehouse.
            ProdutoTests.EmpresaComArmazem();
            // The module is set first because GravarConfig and GravarAcessos write rows under
            // Motor.Modulo, and later checks query by CodModulo = Motor.Modulo.
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.COMERCIAL);
            BdGerador.GravarConfig();
            AcessoRentatix.GravarAcessos();
            // Loads the password policy for the loaded company; tests then read
            // CacheSeguranca.Diaexpiracao (30 with seeded data) and AlgoritmoPasssegura from this
            // cache.
            Motor.CacheSeguranc.LoadCache(Motor.Empresa.Codigo);
        }

        /// <summary>
        /// frmEmpresaInicio.btnSalvar_Click com os campos preenchidos.
        /// </summary>
        private static bool RegistarEmpresa(string nome, string nif, string cidade)
        {
            // A NIF already on record makes registration return false before anything is inserted;
            // PrimeiraEmpresa relies on this for its second call with the same NIF.
            if (EmpresasRentatix.VerificarGeralNif(nif, true))
                return false;
            EmpresasRentatix e = new EmpresasRentatix().Get();
            // Special characters are removed, so a name with ç and ã is stored and loaded back
            // without accents, as PrimeiraEmpresa asserts.
            e.Descricao = Motor.RetirarCaracteresEspeciais(nome);
            e.NomeComercial = e.Descricao;
            e.Nif = nif;
            e.Registo = "RC-1";
            e.Razao = "";
            e.Regime = Constante.Regime.RegimeGeral;
            e.Telefone = "923000000";
            e.Email = "";
            e.Site = "";
            // The province is fixed and only the city varies, so every company's loaded address
            // starts with LUANDA, as EmpresaEscolhida checks for the Huambo company.
            e.Provincia = "Luanda";
            e.Cidade = Motor.RetirarCaracteresEspeciais(cidade);
            e.Rua = "Rua 1";
            e.Edifico = "Predio 2";
            e.status = 1;
            // The insert's own success flag is what callers assert as true or false.
            return e.Inserir();
        }

        /// <summary>
        /// frmModulos.*_Click para esta máquina.
        /// </summary>
        private static void EscolherModulo(string maquina, string modulo)
        {
            // Turns the module description into its code from the module table.
            int codmodulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, modulo);
            MaquinaModuloRentatix m = new MaquinaModuloRentatix { Descricao = maquina, Modulo = codmodulo };
            // Loads this machine's row for this module if one exists, deactivates the machine's
            // rows and inserts again with status 1; three choices over two modules leave two rows,
            // so a repeated module reuses its row.
            m.GetForDescricaoModulo();
            m.Desativar();
            m.status = 1;
            m.Inserir();
            // The session module follows the last choice, and VerificarModuloAtivo is compared
            // against it.
            Motor.Modulo = codmodulo;
        }

        /// <summary>
        /// A troca de palavra-passe de frmSenhaexpirada, frmReposicaosenha e AlterarSenhaPage:
        /// usuarios.Password, a linha activa de passowordexpis passa a 7 e entra a nova (estado 5).
        /// </summary>
        private static bool TrocarSenha(int codUsuario, string nova, int dias)
        {
            // The new password is stored encrypted with EncryptN, the same form
            // Motor.UtilizadorSenha holds after login.
            Motor.Conexao.Update("Usuarios", new List<string> { "Password" }, new List<object> { RentatixCryptography.EncryptN(nova) }, "Codigo", codUsuario);
            // All of this user's rows move to state 7 before the new row goes in, so only the new
            // row has state 5; AlterarMinhaSenha counts exactly one.
            Motor.Conexao.Update("passowordexpis", new List<string> { "CodEstado" }, new List<object> { "7" }, "CodUsuario", codUsuario);
            // The expiry is now plus dias in MySQL date form; with 30 days it reads back as today
            // plus 30. The method returns the insert's result.
            return Motor.Conexao.Insert("passowordexpis", new List<string> { "CodUsuario", "CodEstado", "Senha", "DataExpiracao" },
                new List<object> { codUsuario, "5", RentatixCryptography.EncryptN(nova), Conversor.GetDataMysql(DateTime.Now.AddDays(dias).ToString()) });
        }

        [Fact]
        public void Servidor_GravadoEmFrmConexaoELidoNoArranque()
        {
            BaseDados.Nova();
            // The path of the file holding the server address; the finally block deletes it so
            // other tests start without it.
            string ficheiro = Motor.ConfiguracaoServidor.Servidor;
            try
            {
                // frmConexao.Button_ClickAsync: um servidor que não responde, depois o certo.
                Motor.ServidorBD("127.0.0.2");
                // Each ServidorBD change is followed by ConfigurarStringConexao before
                // BancoDadosExiste is checked.
                Motor.Conexao.ConfigurarStringConexao();
                Assert.False(Motor.Conexao.BancoDadosExiste());

                Motor.ServidorBD("127.0.0.1");
                Motor.Conexao.ConfigurarStringConexao();
                Assert.True(Motor.Conexao.BancoDadosExiste());
                Directorio.txt_GravarArquivo(ficheiro, "127.0.0.1");

                // O arranque seguinte (frmLoginNew) lê o ficheiro.
                ObteTo.Database.Definicoes.ServidorBD = "127.0.0.2";
                string lido = Directorio.txt_LerArquivo(ficheiro);
                // An empty or missing value falls back to GetServidorName, as on startup.
                Motor.ServidorBD(string.IsNullOrEmpty(lido) ? Motor.GetServidorName() : lido);
                Motor.Conexao.ConfigurarStringConexao();
                Assert.True(Motor.Conexao.BancoDadosExiste());
            }
            finally
            {
                File.Delete(ficheiro);
            }
        }

        [Fact]
        public void BaseDados_CriadaEActualizadaAteAVersaoDoPrograma()
        {
            // A random 12-character name from a GUID gives a database that surely does not exist
            // yet.
            BaseDados.Configurar("teste_" + Guid.NewGuid().ToString("N").Substring(0, 12));
            Assert.False(Motor.Conexao.BancoDadosExiste());

            // Two passes: the first against no database, the second against one whose version was
            // set back at the end of the first.
            for (int vez = 0; vez < 2; vez++)
            {
                // frmLoginNew abre frmLoadBD.CriarBD: sem base, depois com uma de versão anterior.
                Assert.True(Constante.VersaoApp > Motor.VersaoBD);
                Assert.True(Motor.Conecta());
                // Table creation, the BdGerador scripts and the version update run in this order,
                // after which the stored version equals VersaoApp.
                Controller.CriarTabelas();
                Assert.True(BdGerador.Executar());
                Motor.ActualizarVersaoBD();
                Assert.Equal(Constante.VersaoApp, Motor.VersaoBD);
                // Sets the stored version back, so the second pass runs the upgrade from an older
                // database instead of a fresh create.
                Motor.Conexao.Update("UPDATE versaobd SET Versao = 26");
            }
            // After setup the last-access check passes and exactly one user row exists.
            Assert.True(VersaoRentatix.VerificarUltimoAcesso());
            Assert.Single(Motor.BuscarTabela(UsuariosRentatix.Tabela).Rows);
        }

        [Fact]
        public void PrimeiraEmpresa_RegistadaECarregada()
        {
            BaseDados.Nova(true);
            // An empty session company, so registration runs as on a first start with no company
            // loaded.
            Motor.Empresa = new EmpresasRentatix();
            Assert.Empty(Motor.BuscarTabela(EmpresasRentatix.Tabela).Rows);

            Assert.True(RegistarEmpresa("Padaria Conceição", "5417000001", "Luanda"));
            // Same NIF, different name and city: refused, and the table still holds one company.
            Assert.False(RegistarEmpresa("Outra Padaria", "5417000001", "Benguela"));

            DataTable empresas = Motor.BuscarTabela(EmpresasRentatix.Tabela);
            Assert.Single(empresas.Rows);
            // CarregarEmpresa also fills CacheEmpresa, read back below.
            Motor.CarregarEmpresa(Conversor.GetNumero(empresas.Rows[0]["Codigo"]));
            Assert.Equal("Padaria Conceicao", Motor.Empresa.Descricao);
            Assert.Equal("5417000001", CacheEmpresa.Nif);
            // The address is province, city, street and building in upper case, joined by a comma
            // and a space.
            Assert.Equal("LUANDA, LUANDA, RUA 1, PREDIO 2", CacheEmpresa.Endereco);
            // A segunda empresa, pelo menu de definições, com o NIF da empresa carregada.
            Assert.False(RegistarEmpresa("Outra Padaria", "5417000001", "Benguela"));
        }

        [Fact]
        public void EmpresaEscolhida_PassaAEmpresaDaSessao()
        {
            BaseDados.Nova(true);
            Motor.Empresa = new EmpresasRentatix();
            RegistarEmpresa("Loja do Huambo", "5417000002", "Huambo");
            RegistarEmpresa("Loja do Lobito", "5417000003", "Lobito");

            // frmEmpresaSelecionar: o cartão tem o Codigo em texto.
            foreach (DataRow cartao in Motor.BuscarTabela(EmpresasRentatix.Tabela).Rows.Cast<DataRow>().Reverse())
            {
                // Cards are visited last first, so the company left loaded is the first one
                // registered; the code goes through text and GetNumero as it does on the card.
                Motor.CarregarEmpresa(cartao[EmpresasRentatix.Campos.Codigo].ToString().GetNumero());
                Assert.Equal(cartao["Descricao"].ToString(), Motor.Empresa.Descricao);
                Assert.Equal(Motor.Empresa.Codigo, CacheEmpresa.Codigo);
                Assert.Equal(cartao["Nif"].ToString(), CacheEmpresa.Nif);
            }
            // The Huambo company is loaded last because the rows were reversed.
            Assert.Equal("Loja do Huambo", CacheEmpresa.Nome);
            // The province stays LUANDA for every company made by RegistarEmpresa; only the city
            // differs.
            Assert.StartsWith("LUANDA, HUAMBO", CacheEmpresa.Endereco);
        }

        [Fact]
        public void Modulo_UmActivoPorMaquinaComConfiguracaoEAcessos()
        {
            ProdutoTests.EmpresaComArmazem();
            MaquinaModuloRentatix caixa = new MaquinaModuloRentatix { Descricao = "PC-CAIXA-1" };
            // A machine with no chosen module reports 0.
            Assert.Equal(0, caixa.VerificarModuloAtivo());

            EscolherModulo("PC-CAIXA-1", Constante.Modulos.COMERCIAL);
            EscolherModulo("PC-ESCRITORIO", Constante.Modulos.LAVANDARIA);
            // Switching PC-CAIXA-1 to another module leaves only the latest one active for it.
            EscolherModulo("PC-CAIXA-1", Constante.Modulos.HOTELARIA);
            Assert.Equal(Motor.Modulo, caixa.VerificarModuloAtivo());
            EscolherModulo("PC-CAIXA-1", Constante.Modulos.COMERCIAL);
            Assert.Equal(Motor.Modulo, caixa.VerificarModuloAtivo());
            // Three choices over two distinct modules leave two rows for this machine.
            Assert.Equal(2, Motor.BuscarTabela_com_Criterio(MaquinaModuloRentatix.Tabela, "Descricao = 'PC-CAIXA-1'").Rows.Count);
            // The other machine keeps its own module, untouched by PC-CAIXA-1's choices.
            Assert.Equal(Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.LAVANDARIA),
                new MaquinaModuloRentatix { Descricao = "PC-ESCRITORIO" }.VerificarModuloAtivo());

            // frmDefinicoesLogin.btnModulo_Click, depois de frmModulos.
            BdGerador.GravarConfig();
            AcessoRentatix.GravarAcessos();
            // Configuration rows are keyed by company and module, and one row is expected for the
            // current pair.
            string doModulo = "CodEmpresa = " + Motor.Empresa.Codigo + " and CodModulo = " + Motor.Modulo;
            Assert.Single(Motor.BuscarTabela_com_Criterio(Constante.Tabela.Conf_seguranca, doModulo).Rows);
            // USUARIOS must appear once as a root entry (Parente = 0) of the current module.
            Assert.Single(Motor.BuscarTabela_com_Criterio(AcessoRentatix.Tabela, "Parente = 0 and Descricao = 'USUARIOS' and CodModulo = " + Motor.Modulo).Rows);
        }

        [Fact]
        public void Licenca_SemServidorRemotoNaoActivaNemRecupera()
        {
            ProdutoTests.EmpresaComArmazem();
            // The remote server is the local address here; with that, the checks below expect
            // activation and recovery to fail and the Licencas table to stay empty.
            Assert.Equal("127.0.0.1", ObteTo.Database.Definicoes.ServidorBDRemoto);

            // frmAtivarLicenca e frmLicencaMain.btnRecuperar_Click.
            Assert.False(EmpresasRentatix.VerificarLicenca("RTX-2024-0001"));
            EmpresasRentatix.EnviarDados("RTX-2024-0001");
            Assert.False(EmpresasRentatix.RecuperarLicenca());
            Assert.Empty(Motor.BuscarTabela(Constante.Tabela.Licencas).Rows);
        }

        [Fact]
        public void Entrar_ComASenhaCifradaEGuardaOAcesso()
        {
            Arranque();
            // Reset first, so the failed login can be shown to leave the user code at 0.
            Motor.UtilizadorCodigo = 0;
            Assert.False(UsuariosRentatix.login("admin", "errada"));
            Assert.Equal(0, Motor.UtilizadorCodigo);

            // The seeded admin password logs in and fills Motor's user fields, with the password
            // kept in encrypted form.
            Assert.True(UsuariosRentatix.login("admin", "rentatix"));
            Assert.Equal(1, Motor.UtilizadorPerfilCodEstado);
            Assert.Equal("admin", Motor.Utilizador.Username);
            Assert.Equal(RentatixCryptography.EncryptN("rentatix"), Motor.UtilizadorSenha);
            Assert.False(Conversor.GetStringToBool(Motor.Utilizador.SomentePOS));

            // btnEntrar_Click depois dos passos obrigatórios.
            VersaoRentatix v = new VersaoRentatix(1).Get();
            // The last-access date is stored encrypted, and VerificarUltimoAcesso accepts it.
            v.UltimoAcesso = RentatixCryptography.EncryptN(Motor.getDataActual().ToString());
            Assert.True(v.Actulizar());
            Assert.True(VersaoRentatix.VerificarUltimoAcesso());
            // Logs the access with a date 30 days ahead; exactly one row is then expected for the
            // session user.
            new LogUsuarioRentatix { Senha = RentatixCryptography.EncryptN(Motor.UtilizadorSenha), Data = Motor.getDataActual().AddDays(30) }.Inserir();
            Assert.Single(Motor.BuscarTabela_com_Criterio(LogUsuarioRentatix.Tabela, "CodUsuario = " + Motor.UtilizadorCodigo).Rows);

            // Um utilizador "só POS" (UtilizadoresAdd grava 'S') entra no POSWindows.
            Motor.Conexao.Update("UPDATE usuarios SET SomentePOS = 'S' WHERE Codigo = 1");
            UsuariosRentatix.login("admin", "rentatix");
            Assert.True(Conversor.GetStringToBool(Motor.Utilizador.SomentePOS));

            // Uma senha guardada sem cifra (loginNormal) abre a sessão desse utilizador.
            new UsuariosRentatix { Username = "pedro", Password = "1234", Funcionario = { Codigo = 1 }, Perfil = { Codigo = 1 } }.Inserir();
            Assert.True(UsuariosRentatix.login("pedro", "1234"));
            Assert.Equal("pedro", Motor.Utilizador.Username);
        }

        [Fact]
        public void PrimeiraEntrada_PedeNifPerguntasESenhaNova()
        {
            Arranque();
            // frmLoginNew.Window_Loaded sem logusuario: a senha do admin nasce expirada.
            Motor.Conexao.Insert(Constante.Tabela.Passowordexpi, new List<string> { "CodUsuario", "CodEstado", "Senha", "DataExpiracao" },
                new List<object> { 1, 5, RentatixCryptography.EncryptN("rentatix"), Motor.GetDataMysql(Motor.getDataActual().AddDays(-1)) });
            // Login succeeds even though the password row expired yesterday; the flags checked
            // next decide the follow-up screens.
            Assert.True(UsuariosRentatix.login("admin", "rentatix"));

            // frmContribuinte
            Assert.True(Motor.ContribuinteAdmin);
            UsuariosRentatix user = new UsuariosRentatix(Motor.UtilizadorCodigo).Get(2);
            // The number is checked before saving, and false is expected for this one.
            Assert.False(Comunicacao.EntidadeRentatix.VerificarNif("004512345LA041", user.Funcionario.Entidade.Codigo));
            user.Funcionario.Entidade.Contribuinte = "004512345LA041";
            user.Funcionario.Entidade.Actualizar();
            Assert.False(Motor.ContribuinteAdmin);

            // frmPergunta
            Assert.True(Motor.PerguntasSegunca);
            Assert.True(Motor.Conexao.Insert(Constante.Tabela.Perguntas,
                new List<string> { "Pergunta1", "Pergunta2", "Pergunta3", "Resposta1", "Resposta2", "Resposta3", "CodUsuario" },
                new List<object> { "Professor?", "Carro?", "Brinquedo?", "Ana", "Fiat", "Bola", Motor.UtilizadorCodigo }));
            Assert.False(Motor.PerguntasSegunca);

            // frmSenhaexpirada
            Assert.True(Motor.PalavraPasseExpirada);
            Motor.CacheSeguranc.LoadCache(Motor.Empresa.Codigo);
            // The cache is reloaded so the new password is checked against the current policy; 0
            // is the expected result for this password.
            Assert.Equal(0, CacheSeguranca.AlgoritmoPasssegura("Nova#2024", Motor.Empresa.Codigo));
            Assert.Equal(RentatixCryptography.EncryptN("rentatix"), Motor.UtilizadorSenha);
            // After the swap the new row, 30 days ahead, clears the expired flag, and only the new
            // password logs in.
            Assert.True(TrocarSenha(Motor.UtilizadorCodigo, "Nova#2024", 30));
            Assert.False(Motor.PalavraPasseExpirada);
            Assert.False(UsuariosRentatix.login("admin", "rentatix"));
            Assert.True(UsuariosRentatix.login("admin", "Nova#2024"));
        }

        [Fact]
        public void Recuperacao_PorNifEPerguntasDaNovaSenhaEUtilizador()
        {
            Arranque();
            // Gives entity 1 the taxpayer number the recovery query searches; the join leads from
            // that entity through its employee to the user.
            Motor.Conexao.Update("UPDATE entidades SET Contribuinte = '004512345LA041' WHERE Codigo = 1");
            Motor.Conexao.Insert(Constante.Tabela.Perguntas, new List<string> { "Pergunta1", "Pergunta2", "Pergunta3", "Resposta1", "Resposta2", "Resposta3", "CodUsuario" },
                new List<object> { "Professor?", "Carro?", "Brinquedo?", "Ana", "Fiat", "Bola", 1 });

            // frmRecuperacao, frmPerguntarecuperacao
            string id = Motor.Conexao.Select(@" SELECT usuarios.Codigo FROM usuarios
               inner join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
               inner join entidades on funcionarios.CodEntidade = entidades.Codigo
               where Contribuinte='004512345LA041'").Rows[0][0].ToString();
            // The answers are read back in the order 1, 2, 3 and compared as stored.
            DataRow respostas = Motor.Conexao.Select("SELECT * FROM perguntas where CodUsuario='" + id + "'").Rows[0];
            Assert.Equal(new[] { "Ana", "Fiat", "Bola" }, new[] { respostas["Resposta1"], respostas["Resposta2"], respostas["Resposta3"] }.Select(r => r.ToString()));

            // frmReposicaosenha, com a validade da política; frmReposicaouser
            Assert.True(TrocarSenha(Conversor.GetNumero(id), "Recuperada1", CacheSeguranca.Diaexpiracao));
            // Renaming the user keeps the password, so the new name logs in with the recovered
            // password and is not expired.
            Motor.Conexao.Update("Usuarios", new List<string> { "Username" }, new List<object> { "gerente" }, "Codigo", id);
            Assert.True(UsuariosRentatix.login("gerente", "Recuperada1"));
            Assert.False(Motor.PalavraPasseExpirada);
        }

        [Fact]
        public void AlterarMinhaSenha_GravaANovaComAValidadeDaPolitica()
        {
            Arranque();
            UsuariosRentatix.login("admin", "rentatix");
            Motor.CacheSeguranc.LoadCache(Motor.Empresa.Codigo);
            // The seeded policy gives 30 days.
            Assert.Equal(30, CacheSeguranca.Diaexpiracao);

            Assert.True(TrocarSenha(Motor.UtilizadorCodigo, "Minha#2025", CacheSeguranca.Diaexpiracao));
            // After TrocarSenha, exactly one row of this user has state 5.
            DataTable linhas = Motor.BuscarTabela_com_Criterio(Constante.Tabela.Passowordexpi, "CodUsuario = 1 and CodEstado = 5");
            Assert.Single(linhas.Rows);
            // The expiry is read back as a date: today plus the 30 policy days.
            Assert.Equal(DateTime.Today.AddDays(30), Conversor.GetDateTime(linhas.Rows[0]["DataExpiracao"]));
            Assert.True(UsuariosRentatix.login("admin", "Minha#2025"));
        }

        [Fact]
        public void Importacao_PassaAsListasDaCopiaParaAEmpresa()
        {
            ProdutoTests.EmpresaComArmazem();
            // Builds the source data: one product, one service (Servico = 1), one client and one
            // bank account, one row for each of the four lists imported later.
            int familia = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo("familias", new[] { "Descricao" }, new object[] { "BEBIDAS" }));
            string[] colunas = { "Descricao", "CodFamilia", "CodTaxa", "Servico" };
            int agua = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo("produtos", colunas, new object[] { "AGUA", familia, 5, 0 }));
            Motor.Conexao.Insert("produtos", colunas, new object[] { "LAVAGEM", familia, 5, 1 });
            // Sale price 150 is what the imported product must report as its default unit price.
            Motor.Conexao.Insert("produtounidade", new[] { "CodProduto", "CodUnidade", "Qtdade", "Preco", "PrecoVenda" }, new object[] { agua, 1, 1, 100, 150 });
            int joao = new Comunicacao.EntidadeRentatix { Nome = "JOAO", Contribuinte = "004512345LA041", status = 1 }.Inserir();
            Motor.Conexao.Insert("clientes", new[] { "CodEntidade" }, new object[] { joao });
            Motor.Conexao.Insert("contabancaria", new[] { "Descricao", "CodBanco", "CodEmpresa", "Iban", "status" }, new object[] { "BAI CONTA 1", 1, Motor.Empresa.Codigo, "AO06004000001", 1 });
            // The backup file sits in the temp folder, named after the test database.
            string ficheiro = Path.Combine(Path.GetTempPath(), ObteTo.Database.Definicoes.BancoDadosNome + ".dylbackup");
            using (var cmd = new MySql.Data.MySqlClient.MySqlCommand())
            using (var con = new MySql.Data.MySqlClient.MySqlConnection(Motor.Conexao.StrConecao))
            using (var mb = new MySql.Data.MySqlClient.MySqlBackup(cmd))
            {
                // MySqlBackup uses this command, so its connection is set and opened before the
                // export.
                cmd.Connection = con;
                con.Open();
                mb.ExportToFile(ficheiro);
            }

            // frmImportarList noutra instalação: carregar, ver, guardar as quatro listas.
            ProdutoTests.EmpresaComArmazem();
            Assert.True(Importacao.Carregar(ficheiro));
            Assert.Equal("LAVAGEM", Importacao.Ver(Importacao.SERVICOS).Rows[0]["Descricao"]);
            int armazem = ArmazemRentatix.GetArmazemPadrao();
            foreach (string lista in new[] { Importacao.PRODUTOS, Importacao.SERVICOS, Importacao.CLIENTES, Importacao.CONTAS })
                Assert.Equal(1, Importacao.Importar(lista, Motor.Empresa.Codigo, armazem));
            // Importing products a second time adds nothing and returns 0.
            Assert.Equal(0, Importacao.Importar(Importacao.PRODUTOS, Motor.Empresa.Codigo, armazem));
            Importacao.Descarregar();

            int codigo = Motor.BuscarCodigoPelaDescricao(ProdutoRentatix.Tabela, "AGUA");
            // The imported product keeps its sale price and is linked to the new company.
            Assert.Equal(150, ProdutoUnidadeRentatix.GetPrecoUnidadePadrao(codigo));
            Assert.True(ProdutoRentatix.VerificarProdutoNaEmpresa(codigo));
            // The client is found through its entity, now owned by the new company.
            Assert.Single(Motor.Conexao.Select("SELECT e.Codigo FROM entidades e JOIN clientes c ON c.CodEntidade = e.Codigo WHERE e.Nome = 'JOAO' AND e.CodEmpresa = @p0", Motor.Empresa.Codigo).Rows);
            Assert.Single(Motor.BuscarTabela_com_Criterio("contabancaria", "Descricao = 'BAI CONTA 1' and CodEmpresa = " + Motor.Empresa.Codigo).Rows);
            File.Delete(ficheiro);
        }

        /// <summary>
        /// PerfilAdd: o perfil criado por "…" e os nós USUARIOS e ALTERAR SENHA marcados na árvore.
        /// </summary>
        private static PerfilRentatix PerfilCaixa()
        {
            // Inserts the profile, then loads it to get its code.
            PerfilRentatix loc = new PerfilRentatix { Descricao = "CAIXA", Status = 1 };
            loc.Inserir();
            PerfilRentatix perfil = loc.Get();
            // Single throws unless USUARIOS is exactly one root entry of the current module.
            AcessoRentatix usuarios = AcessoRentatix.GetListaPrincipais(Motor.Modulo).Single(a => a.Descricao == "USUARIOS");
            PerfilAcessoRentatix.Check(perfil.Codigo, usuarios.Codigo, true);
            // Every child of USUARIOS is checked, then PERFIL DE USUARIOS is unchecked, so the
            // profile has one sub-entry it cannot open.
            foreach (AcessoRentatix filho in AcessoRentatix.GetByParente(usuarios.Codigo))
                PerfilAcessoRentatix.Check(perfil.Codigo, filho.Codigo, true);
            PerfilAcessoRentatix.Check(perfil.Codigo, AcessoRentatix.GetParente("PERFIL DE USUARIOS"), false);
            return perfil;
        }

        [Fact]
        public void Perfil_CriadoComAcessosMarcadosRenomeadoEEliminado()
        {
            Arranque();
            PerfilRentatix perfil = PerfilCaixa();
            Assert.True(PerfilAcessoRentatix.Checked(perfil.Codigo, AcessoRentatix.GetParente("USUARIOS")));
            Assert.True(PerfilAcessoRentatix.Checked(perfil.Codigo, AcessoRentatix.GetParente("ALTERAR SENHA")));
            Assert.False(PerfilAcessoRentatix.Checked(perfil.Codigo, AcessoRentatix.GetParente("PERFIL DE USUARIOS")));

            // PerfilAdd.btnGuardar_Click
            perfil.Descricao = "CAIXA PRINCIPAL";
            // Saving a profile that already has a code returns that same code and keeps Status 1,
            // so a rename updates the row in place.
            Assert.Equal(perfil.Codigo, perfil.Inserir());
            Assert.Equal("CAIXA PRINCIPAL", new PerfilRentatix(perfil.Codigo).Get().Descricao);
            Assert.Equal(1, new PerfilRentatix(perfil.Codigo).Get().Status);

            // PerfilPage.btnEliminar_Click: enquanto um utilizador o tem, o perfil fica com os seus
            // acessos; sem utilizadores, sai com eles.
            int acessos = Motor.BuscarTabela_com_Criterio(PerfilAcessoRentatix.Tabela, "CodPerfil = " + perfil.Codigo).Rows.Count;
            // A user on this profile blocks its deletion.
            int utilizador = new UsuariosRentatix { Username = "pedro", Password = RentatixCryptography.EncryptN("1234"), Funcionario = { Codigo = 1 }, Perfil = { Codigo = perfil.Codigo } }.Inserir();
            Assert.False(perfil.Eliminar());
            // The refused delete leaves the access rows as they were.
            Assert.Equal(acessos, Motor.BuscarTabela_com_Criterio(PerfilAcessoRentatix.Tabela, "CodPerfil = " + perfil.Codigo).Rows.Count);
            Assert.True(Motor.Conexao.Delete(UsuariosRentatix.Tabela, "Codigo = " + utilizador));
            // With the user gone, deleting removes both the profile and all of its access rows.
            Assert.True(perfil.Eliminar());
            Assert.Empty(Motor.BuscarTabela_com_Criterio(PerfilRentatix.Tabela, "Codigo = " + perfil.Codigo).Rows);
            Assert.Empty(Motor.BuscarTabela_com_Criterio(PerfilAcessoRentatix.Tabela, "CodPerfil = " + perfil.Codigo).Rows);
        }

        [Fact]
        public void Perfil_ModuloEnergia_RelatoriosDaoAAbaEnergia()
        {
            Arranque();
            // Switches to the ENERGIA module and writes its access tree before the profile is
            // built under it.
            Motor.Modulo = Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.ENERGIA);
            AcessoRentatix.GravarAcessos();
            PerfilRentatix perfil = PerfilCaixa();
            // The session now runs as user 2 on the new profile, so the access check reads this
            // profile's rows.
            Motor.UtilizadorCodigo = 2;
            Motor.UtizadorCodPerfil = perfil.Codigo;

            // PerfilAdd com toda a árvore RELATORIOS marcada; MainRelatorios mostra a aba Energia.
            AcessoRentatix relatorios = AcessoRentatix.GetListaPrincipais(Motor.Modulo).Single(a => a.Descricao == AcessoRentatix.Acessos.Relatorios.RELATORIOS);
            PerfilAcessoRentatix.Check(perfil.Codigo, relatorios.Codigo, true);
            foreach (AcessoRentatix filho in AcessoRentatix.GetByParente(relatorios.Codigo))
                PerfilAcessoRentatix.Check(perfil.Codigo, filho.Codigo, true);
            // With the whole RELATORIOS tree checked, the ENERGIA entry under it is granted.
            Assert.True(AcessoRentatix.TemAcessoPrincipal(AcessoRentatix.Acessos.Relatorios.RELATORIOS, AcessoRentatix.Acessos.Relatorios.ENERGIA));
        }

        [Fact]
        public void Menu_MostraSoOQueOPerfilPode()
        {
            Arranque();
            PerfilRentatix perfil = PerfilCaixa();
            // The session uses the CAIXA profile built above.
            Motor.UtilizadorCodigo = 1;
            Motor.UtizadorCodPerfil = perfil.Codigo;

            // MainWindow.CarregarPermissoes, UsuariosPage, TurnoPage e FinancasPages.
            Assert.True(AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "USUARIOS"));
            Assert.True(AcessoRentatix.TemAcesso("USUARIOS", "ALTERAR SENHA"));
            Assert.False(AcessoRentatix.TemAcesso("USUARIOS", "PERFIL DE USUARIOS"));
            // Every other root menu stays unchecked; the menu name is the failure message.
            foreach (string menu in new[] { "DOCUMENTOS", "FINANÇAS", "CADASTROS", "GESTÃO STOCK", "TURNO", "RELATORIOS", "DEFINICOES" })
                Assert.False(AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, menu), menu);
            Assert.False(AcessoRentatix.TemAcesso("TURNO", "MEU TURNO"));
            Assert.False(AcessoRentatix.TemAcesso("FINANÇAS", "TRANSFERENCIA DE VALORES"));

            // MainDefinicoes: a aba IMPRESSORAS pela entrada raiz DEFINICOES, não pelo "DEFINIÇÕES" do POS.
            AcessoRentatix definicoes = AcessoRentatix.GetListaPrincipais(Motor.Modulo).Single(a => a.Descricao == "DEFINICOES");
            // Checks IMPRESSORAS under the root DEFINICOES entry of this module; Single throws if
            // it is missing or repeated.
            PerfilAcessoRentatix.Check(perfil.Codigo, AcessoRentatix.GetByParente(definicoes.Codigo).Single(a => a.Descricao == "IMPRESSORAS").Codigo, true);
            Assert.True(AcessoRentatix.TemAcessoPrincipal("DEFINICOES", "IMPRESSORAS"));
            // Only the checked child is granted; PAPEL stays closed.
            Assert.False(AcessoRentatix.TemAcessoPrincipal("DEFINICOES", "PAPEL"));

            // Profile 1 from the seeded data grants the root DEFINICOES entry.
            Motor.UtizadorCodPerfil = 1;
            Assert.True(AcessoRentatix.TemAcesso(AcessoRentatix.Acessos.Principal, "DEFINICOES"));
        }

        /// <summary>
        /// A janela de arranque do App.xaml e cada página que o código abre por URI ("Pages/...xaml")
        /// estão compiladas no programa com esse nome (ObteTo.g.resources).
        /// </summary>
        [Fact]
        public void Paginas_AbertasPorUriEstaoNoPrograma()
        {
            var paginas = new HashSet<string>();
            // Collects the resource names compiled into the assembly that contains Returndados.
            using (Stream s = typeof(ObteTo.Report.Print.Returndados).Assembly.GetManifestResourceStream("ObteTo.g.resources"))
            using (var leitor = new ResourceReader(s))
                foreach (System.Collections.DictionaryEntry e in leitor)
                    paginas.Add((string)e.Key);
            // The source folder is found from this test file's own path, given by Fonte.
            string src = Path.Combine(Path.GetDirectoryName(Fonte()), "..", "004_ObteTo", "src");
            // Gathers every .xaml path passed to new Uri( or StartupUri= in the .cs and .xaml
            // sources, without duplicates.
            var uris = Directory.GetFiles(src, "*.*", SearchOption.AllDirectories).Where(f => f.EndsWith(".cs") || f.EndsWith(".xaml"))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"(?:new Uri\(|StartupUri=)""([^""]+\.xaml)""").Cast<Match>().Select(m => m.Groups[1].Value))
                .Distinct().ToList();
            Assert.Contains("Inicio/frmLoginNew.xaml", uris);
            // The login window and more than 40 URIs must be found, so an empty scan cannot pass
            // the next check.
            Assert.True(uris.Count > 40);
            // Compiled pages are stored in lower case with .baml, so Inicio/frmLoginNew.xaml is
            // looked up as inicio/frmloginnew.baml.
            Assert.All(uris, u => Assert.True(paginas.Contains(u.ToLowerInvariant().Replace(".xaml", ".baml")), u + " não está no programa"));
        }

        /// <summary>
        /// CallerFilePath fills in the compile-time path of this source file.
        /// </summary>
        static string Fonte([CallerFilePath] string ficheiro = "") => ficheiro;
    }
}
