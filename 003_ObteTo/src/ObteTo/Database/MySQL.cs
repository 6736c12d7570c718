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

        /// <summary>
        /// A palavra-passe do servidor (Definicoes.SenhaBanco), dada ao root da rede.
        /// </summary>
        public static string Senha { get { return Definicoes.SenhaBanco; } }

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
        /// <summary>
        /// Se o servidor responde e tem a base de dados configurada.
        /// </summary>
        public bool BancoDadosExiste()
        {
            try
            {
                MySqlConnectionStringBuilder b = new MySqlConnectionStringBuilder(StrConecao);
                string banco = b.Database;
                b.Database = "";
                using (MySqlConnection con = new MySqlConnection(b.ConnectionString))
                using (MySqlCommand cmd = Comando(con, "SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @p0", new object[] { banco }))
                {
                    con.Open();
                    return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
                }
            }
            catch (Exception e)
            {
                RegistarErro("BancoDadosExiste", e);
                return false;
            }
        }

        /// <summary>
        /// Se o servidor da base de dados é esta máquina.
        /// </summary>
        public bool MaquinaServidor()
        {
            string servidor = new MySqlConnectionStringBuilder(StrConecao).Server;
            return servidor == "localhost" || servidor == "127.0.0.1" || servidor == "::1" || servidor.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        public bool Execute(string sql)
        {
            return Executar(StrConecao, sql, null) >= 0;
        }

        /// <summary>
        /// O maior valor de campo na tabela; 0 quando está vazia.
        /// </summary>
        public int MaxId(string tabela, string campo)
        {
            DataTable dt = Select("SELECT MAX(" + campo + ") FROM " + tabela);
            return dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value ? Convert.ToInt32(dt.Rows[0][0]) : 0;
        }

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
            return Update(tabela, campos, valores, "Codigo", codigo);
        }

        /// <summary>
        /// UPDATE das linhas cujo campoChave é o valor dado.
        /// </summary>
        public bool Update(string tabela, IList<string> campos, IList<object> valores, string campoChave, object codigo)
        {
            List<string> sets = new List<string>();
            for (int i = 0; i < campos.Count; i++)
                sets.Add("`" + campos[i] + "` = @p" + i);
            List<object> todos = new List<object>(valores);
            todos.Add(codigo);
            return Executar(StrConecao, "UPDATE " + tabela + " SET " + string.Join(", ", sets) + " WHERE `" + campoChave + "` = @p" + campos.Count, todos) >= 0;
        }

        public bool Update(string sqlUpdate)
        {
            return Executar(StrConecao, sqlUpdate, null) >= 0;
        }

        public bool Delete(string tabela, string criterio)
        {
            return Executar(StrConecao, "DELETE FROM " + tabela + " WHERE " + criterio, null) >= 0;
        }

        /// <summary>
        /// Importa produtos de um ficheiro de texto, uma linha por produto, com as colunas
        /// separadas por ';' (ou por tabulação ou vírgula): [0] família, [1] descrição,
        /// [2] quantidade (zero: produto para orçamento), [3] preço de venda, [4] custo. Cria a
        /// família que falte e, para cada produto novo, a unidade base "UNIDADE" (como ProdutosAdd:
        /// PrecoVenda o preço de venda com IVA, Preco o mesmo sem o IVA de 14%), o stock no
        /// armazém padrão e a entrada inicial (com a quantidade do ficheiro se incluirQtd). As
        /// linhas que não têm preço (por exemplo o cabeçalho) e os produtos que já existem são
        /// saltados. Devolve quantos produtos entraram.
        /// </summary>
        public int ImportarProduto(string caminho, bool incluirQtd)
        {
            int importados = 0;
            int unidade = CodigoDe("SELECT Codigo FROM Unidades WHERE Descricao = @p0", "UNIDADE");
            int armazem = CodigoDe("SELECT Codigo FROM Armazem WHERE Padrao = 1 ORDER BY Codigo LIMIT 1");
            int taxa = CodigoDe("SELECT Codigo FROM ImpostoTaxa WHERE Taxa = 14 ORDER BY Codigo LIMIT 1");
            foreach (string linha in File.ReadAllLines(caminho))
            {
                char separador = linha.Contains(";") ? ';' : linha.Contains("\t") ? '\t' : ',';
                string[] c = linha.Split(separador);
                double preco, qtd, custo;
                if (c.Length < 5 || !Numero(c[3], out preco) || !Numero(c[2], out qtd) || !Numero(c[4], out custo))
                    continue;
                string familia = c[0].Trim().ToUpper(), descricao = c[1].Trim().ToUpper();
                if (descricao == "" || CodigoDe("SELECT Codigo FROM Produtos WHERE Descricao = @p0", descricao) > 0)
                    continue;
                int codFamilia = CodigoDe("SELECT Codigo FROM Familias WHERE Descricao = @p0", familia);
                if (codFamilia == 0)
                    codFamilia = Convert.ToInt32("0" + InsertGetCodigo("Familias", new[] { "Descricao" }, new object[] { familia }));
                int produto = Convert.ToInt32("0" + InsertGetCodigo("Produtos",
                    new[] { "Descricao", "CodFamilia", "CodTaxa", "Servico", "ServicoTecnico", "Lote", "Serie", "Balanca", "Orcamento", "ServicoVariavel", "Dimensao", "TaxaFormacao", "Revendedor", "Kit", "Interno", "Cozinha" },
                    new object[] { descricao, codFamilia, taxa > 0 ? (object)taxa : null, 0, 0, 0, 0, 0, qtd == 0 ? 1 : 0, 0, 0, 0, 0, 0, 0, 0 }));
                if (produto == 0)
                    continue;
                int produtoUnidade = Convert.ToInt32("0" + InsertGetCodigo("ProdutoUnidade", new[] { "CodProduto", "CodUnidade", "Qtdade", "Preco", "PrecoVenda", "Custo" },
                    new object[] { produto, unidade, 1, taxa > 0 ? Math.Round(preco / 1.14, 2) : preco, preco, custo }));
                double quantidade = incluirQtd ? qtd : 0;
                int stock = Convert.ToInt32("0" + InsertGetCodigo("Stock", new[] { "CodProduto", "CodArmazem", "Qtdade", "Inventario", "status" },
                    new object[] { produto, armazem, quantidade, 0, 1 }));
                Insert("StockEntrada", new[] { "CodStock", "CodProdutoUnidade", "Descricao", "Custo", "Qtdade", "Actual", "Total", "Abreviatura", "QtdadeUnidade" },
                    new object[] { stock, produtoUnidade, descricao, custo, quantidade, quantidade, custo * quantidade, "UN", 1 });
                importados++;
            }
            return importados;
        }

        private int CodigoDe(string sql, params object[] valores)
        {
            DataTable dt = Select(sql, valores);
            return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// Aceita vírgula ou ponto decimal ("1.234,50", "1234.5").
        /// </summary>
        private static bool Numero(string texto, out double valor)
        {
            texto = texto.Trim();
            if (texto.Contains(","))
                texto = texto.Replace(".", "").Replace(",", ".");
            return double.TryParse(texto, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out valor);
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
