using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using MySql.Data.MySqlClient;

namespace ObteTo.Database
{
    /// <summary>
    /// Acesso ao servidor MySQL/MariaDB. As consultas devolvem DataTable (vazia em caso de erro);
    /// Insert, Update e Delete devolvem se a operação correu bem. Os erros ficam em
    /// Definicoes.BdLogs.
    /// </summary>
    public class MySQL
    {
        public string StrConecao { get; set; }

        public void ConfigurarStringConexao()
        {
            StrConecao = StringConexao(Definicoes.ServidorBD, Definicoes.PortaBanco, Definicoes.UsuarioBD, Definicoes.SenhaBanco, Definicoes.BancoDadosNome);
        }

        public static string StringConexao(string servidor, string porta, string usuario, string senha, string banco)
        {
            MySqlConnectionStringBuilder b = new MySqlConnectionStringBuilder();
            b.Server = servidor;
            b.Port = Convert.ToUInt32(porta);
            b.UserID = usuario;
            b.Password = senha;
            b.Database = banco;
            b.SslMode = MySqlSslMode.None;
            b.CharacterSet = "utf8mb4";
            b.AllowUserVariables = true;
            b.ConvertZeroDateTime = true;
            b.AllowPublicKeyRetrieval = true;
            b.PersistSecurityInfo = true;
            return b.ConnectionString;
        }

        public bool CREATE_DATABASE(string nome)
        {
            MySqlConnectionStringBuilder b = new MySqlConnectionStringBuilder(StrConecao);
            b.Database = "";
            return Executar(b.ConnectionString, "CREATE DATABASE IF NOT EXISTS `" + nome.Replace("`", "") + "`", null) >= 0;
        }

        /// <summary>
        /// Os valores, quando os há, vão como parâmetros @p0, @p1...
        /// </summary>
        public DataTable Select(string sql, params object[] valores)
        {
            DataTable tabela = new DataTable();
            try
            {
                using (MySqlConnection con = new MySqlConnection(StrConecao))
                using (MySqlDataAdapter adapter = new MySqlDataAdapter(Comando(con, sql, valores)))
                {
                    adapter.Fill(tabela);
                }
            }
            catch (Exception e)
            {
                RegistarErro(sql, e);
            }
            return tabela;
        }

        public bool Insert(string tabela, IList<string> campos, IList<object> valores)
        {
            return Executar(StrConecao, ComandoInsert(tabela, campos), valores) > 0;
        }

        /// <summary>
        /// O Codigo da linha nova, em texto; vazio quando a inserção falha.
        /// </summary>
        public string InsertGetCodigo(string tabela, IList<string> campos, IList<object> valores)
        {
            try
            {
                using (MySqlConnection con = new MySqlConnection(StrConecao))
                using (MySqlCommand cmd = Comando(con, ComandoInsert(tabela, campos), valores))
                {
                    con.Open();
                    cmd.ExecuteNonQuery();
                    return cmd.LastInsertedId.ToString();
                }
            }
            catch (Exception e)
            {
                RegistarErro("insert " + tabela, e);
                return "";
            }
        }

        public bool Update(string tabela, IList<string> campos, IList<object> valores, int codigo)
        {
            List<string> sets = new List<string>();
            for (int i = 0; i < campos.Count; i++)
                sets.Add("`" + campos[i] + "` = @p" + i);
            List<object> todos = new List<object>(valores);
            todos.Add(codigo);
            return Executar(StrConecao, "UPDATE " + tabela + " SET " + string.Join(", ", sets) + " WHERE Codigo = @p" + campos.Count, todos) >= 0;
        }

        public bool Update(string sqlUpdate)
        {
            return Executar(StrConecao, sqlUpdate, null) >= 0;
        }

        public bool Delete(string tabela, string criterio)
        {
            return Executar(StrConecao, "DELETE FROM " + tabela + " WHERE " + criterio, null) >= 0;
        }

        private static string ComandoInsert(string tabela, IList<string> campos)
        {
            List<string> nomes = new List<string>();
            List<string> parametros = new List<string>();
            for (int i = 0; i < campos.Count; i++)
            {
                nomes.Add("`" + campos[i] + "`");
                parametros.Add("@p" + i);
            }
            return "INSERT INTO " + tabela + " (" + string.Join(", ", nomes) + ") VALUES (" + string.Join(", ", parametros) + ")";
        }

        private static MySqlCommand Comando(MySqlConnection con, string sql, IList<object> valores)
        {
            MySqlCommand cmd = new MySqlCommand(sql, con);
            if (valores != null)
                for (int i = 0; i < valores.Count; i++)
                    cmd.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>
        /// As linhas afectadas, ou -1 quando o comando falha.
        /// </summary>
        private static int Executar(string conexao, string sql, IList<object> valores)
        {
            try
            {
                using (MySqlConnection con = new MySqlConnection(conexao))
                using (MySqlCommand cmd = Comando(con, sql, valores))
                {
                    con.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                RegistarErro(sql, e);
                return -1;
            }
        }

        internal static void RegistarErro(string sql, Exception e)
        {
            try
            {
                File.AppendAllText(Definicoes.BdLogs, DateTime.Now + " | " + sql + " | " + e.Message + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
