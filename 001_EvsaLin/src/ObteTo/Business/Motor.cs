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

        #endregion

        #region Consultas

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
                global::Rentatix.Cache.CacheEmpresa.LoadCache(Linha(Tabela.Empresas, codEmpresa, "Codigo"), empresa.Logotipo);
            }
        }

        public static class CacheFinanc
        {
            public static void LoadCache(int codEmpresa)
            {
                global::Rentatix.Cache.CacheFinanca.LoadCache(Linha(Tabela.Conf_financa, codEmpresa));
            }
        }

        public static class CachePostodevend
        {
            public static void LoadCache(int codModulo, int codEmpresa)
            {
                global::Rentatix.Cache.CachePostodevenda.LoadCache(codModulo, codEmpresa, Linha(Tabela.Conf_postovenda, codEmpresa));
            }
        }

        public static class CacheSistemadesempenh
        {
            public static void LoadCache(int codEmpresa)
            {
                global::Rentatix.Cache.CacheSistemadesempenho.LoadCache(codEmpresa, Linha(Tabela.Conf_sistemdesempenho, codEmpresa));
            }
        }

        private static DataTable Linha(string tabela, int codEmpresa, string campo = "CodEmpresa")
        {
            return Conexao.Select("SELECT * FROM " + tabela + " WHERE " + campo + " = @p0 LIMIT 1", codEmpresa);
        }

        #endregion
    }
}
