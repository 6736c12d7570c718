using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using EvsaLin;
using ObteTo.Utilidades;
using static ObteTo.Definicoes.Constante;

namespace ObteTo.Business
{
    /// <summary>
    /// Fachada estática do programa: as ligações à base de dados, a empresa e o utilizador da
    /// sessão, e as consultas e datas que as classes de negócio partilham.
    /// </summary>
    public static class Motor
    {
        #region Ligações

        public static Database.MySQL Conexao { get; set; } = NovaConexao();

        /// <summary>
        /// Servidor remoto das licenças (Database.Definicoes.*Remoto).
        /// </summary>
        public static Database.MySQL MySql_Remoto { get; set; } = new Database.MySQL
        {
            StrConecao = Database.MySQL.StringConexao(Database.Definicoes.ServidorBDRemoto, Database.Definicoes.PortaBancoRemoto, Database.Definicoes.UsuarioBDRemoto, Database.Definicoes.SenhaBancoRemoto, Database.Definicoes.BancoDadosNomeRemoto)
        };

        private static Database.MySQL NovaConexao()
        {
            Database.MySQL conexao = new Database.MySQL();
            conexao.ConfigurarStringConexao();
            return conexao;
        }

        #endregion

        #region Sessão

        public static EmpresasRentatix Empresa { get; set; } = new EmpresasRentatix();
        public static int Modulo { get; set; }
        public static int UtilizadorCodigo { get; set; }
        public static int UtilizadorCodEntidade { get; set; }
        public static int UtizadorCodPerfil { get; set; }
        public static int UtilizadorPerfilCodEstado { get; set; }
        public static string UtilizadorNome { get; set; }
        public static string UtilizadorSenha { get; set; }
        public static string UtilizadorPerfil { get; set; }
        public static Image UtilizadorFoto { get; set; }
        public static UsuariosRentatix Utilizador { get; set; }
        public static int CodigoTurnoAberto { get; set; }
        public static string Moeda { get; set; } = "Kz";
        public static string CurrentCodMoeda { get; set; } = "AOA";
        public static string NifGenerico { get; set; } = "999999999";
        public static string NIFRentatix { get; set; } = "<SOFTWARE_PRODUCER_NIF>";
        public static string Rentatix { get; set; } = "Rentatix";
        public static string CodigoValidacaoSoftware { get; set; } = global::Rentatix.Cache.CacheRentatix.Certificacao;
        /// <summary>
        /// Identificação desta máquina (ComputerInfo.GetComputerId2), gravada em chaveserver.
        /// </summary>
        public static string Maquina { get; set; }
        public static bool Carregando { get; set; }
        public static bool GerarEtiquetaTroco { get; set; }
        public static string ValorExtenso { get; set; } = "";
        public static string MensagemA4 { get { return global::Rentatix.Cache.CacheRentatix.Processo; } }

        /// <summary>
        /// O administrador ainda sem número de contribuinte (NIF) na sua entidade: vazio, ou o
        /// "ADMINISTRADOR" que BdGerador lá põe.
        /// </summary>
        public static bool ContribuinteAdmin
        {
            get
            {
                if (UtizadorCodPerfil != 1) return false;
                DataTable dt = Conexao.Select("SELECT Contribuinte FROM " + Tabela.Entidades + " WHERE Codigo = @p0", UtilizadorCodEntidade);
                return dt.Rows.Count > 0 && (string.IsNullOrWhiteSpace(Conversor.GetString(dt.Rows[0][0])) || Conversor.GetString(dt.Rows[0][0]) == "ADMINISTRADOR");
            }
        }

        /// <summary>
        /// O utilizador da sessão ainda não respondeu às perguntas de segurança.
        /// </summary>
        public static bool PerguntasSegunca
        {
            get { return Conexao.Select("SELECT CodUsuario FROM " + Tabela.Perguntas + " WHERE CodUsuario = @p0", UtilizadorCodigo).Rows.Count == 0; }
        }

        /// <summary>
        /// A palavra-passe activa do utilizador (passowordexpis, estado ATIVO) já expirou.
        /// </summary>
        public static bool PalavraPasseExpirada
        {
            get
            {
                return Conexao.Select("SELECT Codigo FROM " + Tabela.Passowordexpi + " WHERE CodUsuario = @p0 AND CodEstado = @p1 AND DataExpiracao <= @p2",
                    UtilizadorCodigo, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO), getDataActual().Date).Rows.Count > 0;
            }
        }

        /// <summary>
        /// As contas bancárias activas da empresa, uma por linha: banco, conta e IBAN.
        /// </summary>
        public static string ContasBancarias
        {
            get
            {
                DataTable dt = Conexao.Select("SELECT bancos.Descricao AS Banco, contabancaria.Descricao AS Conta, contabancaria.Iban FROM contabancaria"
                    + " JOIN bancos ON bancos.Codigo = contabancaria.CodBanco WHERE contabancaria.status = 1 AND contabancaria.CodEmpresa = @p0", Empresa.Codigo);
                return string.Join(Environment.NewLine, dt.Rows.Cast<DataRow>().Select(r => r["Banco"] + " - " + r["Conta"] + " - " + r["Iban"]));
            }
        }

        #endregion

        #region Servidor e versão

        public static class ConfiguracaoServidor
        {
            /// <summary>
            /// Ficheiro, ao lado do programa, com o nome do servidor da base de dados.
            /// </summary>
            public static string Servidor = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "servidor.txt");
        }

        public static void ServidorBD(string servidor)
        {
            Database.Definicoes.ServidorBD = servidor;
        }

        public static string GetServidorName()
        {
            return "localhost";
        }

        /// <summary>
        /// Cria a base de dados configurada, se não existe; false quando o servidor não responde.
        /// </summary>
        public static bool Conecta()
        {
            Conexao.ConfigurarStringConexao();
            return Conexao.CREATE_DATABASE(Database.Definicoes.BancoDadosNome) && Conexao.BancoDadosExiste();
        }

        /// <summary>
        /// A versão gravada em versaobd; 0 sem base ou sem linha.
        /// </summary>
        public static int VersaoBD
        {
            get
            {
                DataTable dt = Conexao.Select("SELECT Versao FROM " + Tabela.versaobd + " ORDER BY Codigo LIMIT 1");
                return dt.Rows.Count > 0 ? Conversor.GetNumero(dt.Rows[0][0]) : 0;
            }
        }

        public static void ActualizarVersaoBD()
        {
            Conexao.Update("UPDATE " + Tabela.versaobd + " SET Versao = " + ObteTo.Definicoes.Constante.VersaoApp);
        }

        #endregion

        #region Consultas

        public static int GetCodigoPelaDescricao(string tabela, object descricao)
        {
            return BuscarCodigoPelaDescricao(tabela, Conversor.GetString(descricao));
        }

        public static int GetCodigoPeloNome(string tabela, string nome)
        {
            return BuscarCodigoPeloNome(tabela, nome);
        }

        /// <summary>
        /// O valor de campo na linha com o Codigo dado; vazio quando não existe.
        /// </summary>
        public static string GetPorCodigo(string tabela, object codigo, string campo)
        {
            DataTable dt = Conexao.Select("SELECT " + campo + " FROM " + tabela + " WHERE Codigo = @p0", Conversor.GetNumero(codigo));
            return dt.Rows.Count > 0 ? Conversor.GetString(dt.Rows[0][0]) : "";
        }

        /// <summary>
        /// O campoRetorno da linha cujo campoProcura é o valor dado, escrito como literal SQL entre
        /// plicas ('texto'); 0 quando não existe.
        /// </summary>
        public static int ProcurarCodigo(string tabela, string valor, string campoRetorno, string campoProcura)
        {
            if (valor.Length >= 2 && valor.StartsWith("'") && valor.EndsWith("'"))
                valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
            DataTable dt = Conexao.Select("SELECT " + campoRetorno + " FROM " + tabela + " WHERE " + campoProcura + " = @p0 LIMIT 1", valor);
            return dt.Rows.Count > 0 ? Conversor.GetNumero(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// Se há uma linha com campo igual ao valor.
        /// </summary>
        public static bool CheckAllMain(string tabela, string campo, string valor)
        {
            return Conexao.Select("SELECT 1 FROM " + tabela + " WHERE " + campo + " = @p0 LIMIT 1", valor).Rows.Count > 0;
        }

        /// <summary>
        /// O cabeçalho de um documento para impressão: o documento, o seu tipo, estado e entidade.
        /// </summary>
        public static DataTable CabecalhoRelatorio(int codDocumento)
        {
            return Conexao.Select("SELECT documentos.*, tipodocumento.Descricao AS TipoDocumento, estado.Descricao AS Estado, entidades.Nome AS NomeEntidade,"
                + " entidades.Contribuinte, entidades.Telefone, entidades.Email FROM documentos"
                + " JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento LEFT JOIN estado ON estado.Codigo = documentos.CodEstado"
                + " LEFT JOIN entidades ON entidades.Codigo = documentos.CodEntidade WHERE documentos.Codigo = @p0", codDocumento);
        }

        /// <summary>
        /// Antes do SAF-T: os valores nulos das linhas dos documentos passam a 0.
        /// </summary>
        public static void EntradasNulas()
        {
            foreach (string campo in new[] { Campo.Qtdade, Campo.Preco, Campo.Desconto, Campo.Taxa })
                Conexao.Update("set SQL_SAFE_UPDATES = 0; UPDATE " + Tabela.StockSaida + " SET " + campo + " = 0 WHERE " + campo + " IS NULL; set SQL_SAFE_UPDATES = 1;");
        }

        public static DataTable BuscarTabela(string tabela)
        {
            return Conexao.Select("SELECT * FROM " + tabela);
        }

        public static DataTable BuscarTabela_com_Criterio(string tabela, string criterio)
        {
            return Conexao.Select("SELECT * FROM " + tabela + " WHERE " + criterio);
        }

        /// <summary>
        /// O Codigo da linha cuja Descricao é a dada; 0 quando não existe.
        /// </summary>
        public static int BuscarCodigoPelaDescricao(string tabela, string descricao)
        {
            return BuscarCodigo(tabela, Campo.Descricao, descricao);
        }

        public static int BuscarCodigoPeloNome(string tabela, string nome)
        {
            return BuscarCodigo(tabela, Campo.Nome, nome);
        }

        private static int BuscarCodigo(string tabela, string campo, string valor)
        {
            DataTable dt = Conexao.Select("SELECT Codigo FROM " + tabela + " WHERE " + campo + " = @p0 LIMIT 1", valor);
            return dt.Rows.Count > 0 ? Conversor.GetNumero(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// Quantidade numa unidade do produto (caixa, pacote...) convertida para unidades base.
        /// </summary>
        public static double AdicionarQuantidadeUnidade(int codProdutoUnidade, double qtd)
        {
            ProdutoUnidadeRentatix unidade = new ProdutoUnidadeRentatix(codProdutoUnidade).Get(0);
            return unidade.Qtdade > 0 ? qtd * unidade.Qtdade : qtd;
        }

        public static double AdicionarQuantidadeUnidadeSaida(int codProdutoUnidade, double qtd)
        {
            return AdicionarQuantidadeUnidade(codProdutoUnidade, qtd);
        }

        public static object RetornaPar(bool ok, string mensagem)
        {
            return new KeyValuePair<bool, string>(ok, mensagem);
        }

        #endregion

        #region Datas e textos

        public static DateTime getDataActual()
        {
            return DateTime.Now;
        }

        public static string GetDataMysql(DateTime data)
        {
            return data.ToString("yyyy-MM-dd");
        }

        public static string GetDataTimeMysql(string data)
        {
            return Conversor.GetDateTime(data).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Tira os acentos e os caracteres que não são letras, algarismos, espaço ou pontuação
        /// simples.
        /// </summary>
        public static string RetirarCaracteresEspeciais(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;
            StringBuilder sb = new StringBuilder();
            foreach (char c in texto.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                    continue;
                if (char.IsLetterOrDigit(c) || " .,-/()&:".IndexOf(c) >= 0)
                    sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        #endregion

        #region Turno e empresa

        /// <summary>
        /// Se o utilizador da sessão tem um turno ABERTO nesta empresa.
        /// </summary>
        public static bool VerificarTurnoAberto()
        {
            return CodigoTurno() > 0;
        }

        public static void CarregarTurno()
        {
            CodigoTurnoAberto = CodigoTurno();
        }

        private static int CodigoTurno()
        {
            DataTable dt = Conexao.Select("SELECT Codigo FROM " + Tabela.TurnoVendedor + " WHERE CodUsuario = @p0 AND CodEmpresa = @p1 AND Estado = 'ABERTO' ORDER BY Codigo DESC LIMIT 1",
                UtilizadorCodigo, Empresa.Codigo);
            return dt.Rows.Count > 0 ? Conversor.GetNumero(dt.Rows[0][0]) : 0;
        }

        public static void CarregarEmpresa(int codEmpresa)
        {
            Empresa = new EmpresasRentatix(codEmpresa).Get();
            CacheEmpres.LoadCache(codEmpresa);
        }

        #endregion

        #region Caches

        public static class Carrega
        {
            public static string NomeCliente { get; set; }
            public static string MensagemProcessamento { get; set; }
            public static string Codigo { get; set; }
            public static bool Alterou { get; set; }
            public static int CodigoFamilia { get; set; }
            public static int CodigoMesa { get; set; }
            public static int CodigoMesaConta { get; set; }
            public static int CodigoUnidade { get; set; }
            public static string Descricao { get; set; }
            public static string Mesa { get; set; }
            public static double Numerario { get; set; }
            public static double NumerarioFornecedor { get; set; }
            public static string Obs { get; set; }
            public static TipoDocumentoRentatix TipoDocumento { get; set; }
        }

        /// <summary>
        /// O lote da entrada em stock que está a ser lançada (frmLoteproduto, EntradaPage,
        /// TransferenciaPage).
        /// </summary>
        public static class StockEntrada
        {
            public static string Lote { get; set; }
            public static int DiasLote { get; set; }
            public static DateTime DataFabrico { get; set; }
            public static DateTime DataExpiracao { get; set; }
            public static int CodEntrada { get; set; }
            public static int CodProdutoUnidade { get; set; }
            public static string Descricao { get; set; }
        }

        public static class StockStockSaida
        {
            public static StockSaidaRentatix StockSauda { get; set; }
        }

        public static class CacheEmpres
        {
            public static void LoadCache(int codEmpresa)
            {
                EmpresasRentatix empresa = new EmpresasRentatix(codEmpresa).Get();
                global::Rentatix.Cache.CacheEmpresa.LoadCache(Conexao.Select("SELECT * FROM " + Tabela.Empresas + " WHERE Codigo = @p0", codEmpresa), empresa.Logotipo);
            }
        }

        public static class CacheSeguranc
        {
            public static void LoadCache(int codEmpresa)
            {
                global::Rentatix.Cache.CacheSeguranca.LoadCache(codEmpresa, Linha(Tabela.Conf_seguranca, codEmpresa, Modulo));
            }
        }

        public static class CachePrin
        {
            public static void LoadCache(int codEmpresa)
            {
                ObteTo.Definicoes.CachePrint.LoadCache(Linha(Tabela.Conf_print, codEmpresa, Modulo));
            }
        }

        public static class CacheFinanc
        {
            public static void LoadCache(int codEmpresa)
            {
                global::Rentatix.Cache.CacheFinanca.LoadCache(Linha(Tabela.Conf_financa, codEmpresa, Modulo));
            }
        }

        public static class CachePostodevend
        {
            public static void LoadCache(int codModulo, int codEmpresa)
            {
                global::Rentatix.Cache.CachePostodevenda.LoadCache(codModulo, codEmpresa, Linha(Tabela.Conf_postovenda, codEmpresa, codModulo));
            }
        }

        public static class CacheSistemadesempenh
        {
            public static void LoadCache(int codEmpresa)
            {
                global::Rentatix.Cache.CacheSistemadesempenho.LoadCache(codEmpresa, Linha(Tabela.Conf_sistemdesempenho, codEmpresa, Modulo));
            }
        }

        /// <summary>
        /// A linha de configuração (conf_*) da empresa e do módulo, como GravarConfig as grava e as
        /// páginas das definições as lêem.
        /// </summary>
        private static DataTable Linha(string tabela, int codEmpresa, int codModulo)
        {
            return Conexao.Select("SELECT * FROM " + tabela + " WHERE CodEmpresa = @p0 AND CodModulo = @p1 LIMIT 1", codEmpresa, codModulo);
        }

        #endregion
    }
}
