/*
 * Loads a backup dump into a separate import database, lets the screen preview its lists and
 * copies a chosen list into the program's database. Carregar must run first, because Ver and
 * Importar read tables qualified with the Base prefix, while unqualified names refer to the
 * program's own tables. Codes from the copy are not inserted: families, units, taxes, entity
 * types, sexes and banks are matched by description. The new rows are then found by comparing
 * codes or counts with values taken before the inserts.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using ObteTo.Database;

namespace Rentatix.DataBase.Restore
{
    /// <summary>
    /// A "Importação" de frmBackupMain: de uma cópia de segurança (o .dylbackup de
    /// Backup.BackupAutomatico, por exemplo de outra máquina) passam para a base do programa as
    /// listas escolhidas em frmImportarList. A cópia é carregada numa base à parte (Base) e dela
    /// entram só as linhas que ainda cá não estão: produtos e serviços pela descrição, clientes pelo
    /// nome e contribuinte, contas pela descrição. Famílias, unidades, taxas, tipos, sexos e bancos
    /// são procurados pela descrição; os produtos novos ficam com stock 0 no armazém dado.
    /// </summary>
    public static class Importacao
    {
        public const string PRODUTOS = "PRODUTOS";
        public const string SERVICOS = "SERVICOS";
        public const string CLIENTES = "CLIENTES";
        public const string CONTAS = "CONTAS";

        /// <summary>
        /// A base onde a cópia é carregada: a do programa com "_importacao".
        /// </summary>
        public static string Base { get { return Definicoes.BancoDadosNome + "_importacao"; } }

        /// <summary>
        /// Each call builds a fresh MySQL object, with the connection string taken from Definicoes
        /// at that moment.
        /// </summary>
        private static MySQL Dados()
        {
            MySQL dados = new MySQL();
            dados.ConfigurarStringConexao();
            return dados;
        }

        /// <summary>
        /// Carrega o ficheiro na base de importação, que é criada de novo; false se não o lê.
        /// </summary>
        public static bool Carregar(string ficheiro)
        {
            MySQL dados = Dados();
            // Dropping the import base first means rows from an earlier load can't mix with the
            // new file.
            Descarregar();
            if (!dados.CREATE_DATABASE(Base))
                return false;
            try
            {
                // The server and credentials stay those of the program, and only the database is
                // switched to the import base, so the dump's statements land there.
                MySqlConnectionStringBuilder b = new MySqlConnectionStringBuilder(dados.StrConecao) { Database = Base };
                using (MySqlCommand cmm = new MySqlCommand())
                using (MySqlConnection con = new MySqlConnection(b.ConnectionString))
                using (MySqlBackup mb = new MySqlBackup(cmm))
                {
                    cmm.Connection = con;
                    con.Open();
                    // MySqlBackup needs the command to carry an open connection before
                    // ImportFromFile runs the dump's statements.
                    mb.ImportFromFile(ficheiro);
                }
                return true;
            }
            catch (Exception e)
            {
                // If the file can't be read, the partly filled import base stays in place until
                // the next Carregar or Descarregar.
                MySQL.RegistarErro("importar " + ficheiro, e);
                return false;
            }
        }

        public static void Descarregar()
        {
            Dados().Execute("DROP DATABASE IF EXISTS `" + Base + "`");
        }

        /// <summary>
        /// A lista, tal como está na cópia carregada, para o botão "Ver".
        /// </summary>
        public static DataTable Ver(string lista)
        {
            string i = "`" + Base + "`.";
            switch (lista)
            {
                // Products and services share the produtos table, and a null Servico counts as 0,
                // so that row lists as a product.
                case PRODUTOS:
                case SERVICOS:
                    return Dados().Select("SELECT p.Descricao, f.Descricao AS Familia, p.Barra FROM " + i + "produtos p LEFT JOIN " + i + "familias f ON f.Codigo = p.CodFamilia"
                        + " WHERE IFNULL(p.Servico, 0) = @p0 ORDER BY p.Descricao", lista == SERVICOS ? 1 : 0);
                case CLIENTES:
                    return Dados().Select("SELECT e.Nome, e.Contribuinte, e.Telefone, e.Email FROM " + i + "entidades e JOIN " + i + "clientes c ON c.CodEntidade = e.Codigo ORDER BY e.Nome");
                case CONTAS:
                    return Dados().Select("SELECT c.Descricao, b.Descricao AS Banco, c.Iban FROM " + i + "contabancaria c LEFT JOIN " + i + "bancos b ON b.Codigo = c.CodBanco ORDER BY c.Descricao");
            }
            return new DataTable();
        }

        /// <summary>
        /// Passa a lista da cópia carregada para a base do programa; devolve quantas linhas entraram.
        /// Os INSERT ... SELECT vão por Select, que aceita os valores como parâmetros.
        /// </summary>
        public static int Importar(string lista, int codEmpresa, int codArmazem)
        {
            MySQL dados = Dados();
            string i = "`" + Base + "`.";
            switch (lista)
            {
                case PRODUTOS:
                case SERVICOS:
                    // New products take codes above this value, and later statements use Codigo >
                    // @p1 to reach only the rows inserted now. The count returned is the rise in
                    // the maximum: 120 before and 135 after gives 15.
                    int ultimo = dados.MaxId("produtos", "Codigo");
                    // The same array goes to every statement: @p0 is the service flag, @p1 the
                    // last code and @p2 the warehouse. Each statement uses only the placeholders
                    // it names.
                    object[] valores = { lista == SERVICOS ? 1 : 0, ultimo, codArmazem };
                    // INSERT IGNORE lets the statement pass over rows the server rejects, such as
                    // an existing description under a unique key, instead of failing the whole
                    // insert.
                    dados.Select("INSERT IGNORE INTO familias (Descricao) SELECT DISTINCT f.Descricao FROM " + i + "produtos p JOIN " + i + "familias f ON f.Codigo = p.CodFamilia"
                        + " WHERE IFNULL(p.Servico, 0) = @p0", valores);
                    // Units are taken from every produtounidade row in the copy, not only from the
                    // selected products. A unit is skipped when one with the same description
                    // already exists.
                    dados.Select("INSERT INTO unidades (Descricao, Unidade) SELECT DISTINCT u.Descricao, u.Unidade FROM " + i + "produtounidade pu JOIN " + i + "unidades u ON u.Codigo = pu.CodUnidade"
                        + " WHERE NOT EXISTS (SELECT 1 FROM unidades x WHERE x.Descricao = u.Descricao)");
                    // Tax and family are mapped through the copy's description to the local code,
                    // and become NULL when no local row matches. Products whose description
                    // already exists are skipped, and ORDER BY gives the new codes in the copy's
                    // order.
                    dados.Select("INSERT INTO produtos (Descricao, Barra, CodTaxa, CodFamilia, Servico, ServicoTecnico, Lote, Serie, Balanca, Orcamento, ServicoVariavel, Dimensao, TaxaFormacao,"
                        + " Revendedor, Internacional, Kit, Interno, Cozinha, Foto, TaxaUrgente, SuperTaxaUrgente, CodIsencaoIva)"
                        + " SELECT p.Descricao, p.Barra, (SELECT t.Codigo FROM impostotaxa t JOIN " + i + "impostotaxa x ON x.Descricao = t.Descricao WHERE x.Codigo = p.CodTaxa LIMIT 1),"
                        + " (SELECT f.Codigo FROM familias f JOIN " + i + "familias x ON x.Descricao = f.Descricao WHERE x.Codigo = p.CodFamilia LIMIT 1), p.Servico, p.ServicoTecnico, p.Lote,"
                        + " p.Serie, p.Balanca, p.Orcamento, p.ServicoVariavel, p.Dimensao, p.TaxaFormacao, p.Revendedor, p.Internacional, p.Kit, p.Interno, p.Cozinha, p.Foto, p.TaxaUrgente,"
                        + " p.SuperTaxaUrgente, p.CodIsencaoIva FROM " + i + "produtos p WHERE IFNULL(p.Servico, 0) = @p0"
                        + " AND NOT EXISTS (SELECT 1 FROM produtos x WHERE x.Descricao = p.Descricao) ORDER BY p.Codigo", valores);
                    // Each unit row of the copy is attached to the newly inserted product with the
                    // same description. The n.Codigo > @p1 filter keeps units off products that
                    // were already here.
                    dados.Select("INSERT INTO produtounidade (CodProduto, CodUnidade, Qtdade, Preco, PrecoVenda, status, Custo) SELECT n.Codigo,"
                        + " (SELECT u.Codigo FROM unidades u JOIN " + i + "unidades x ON x.Descricao = u.Descricao WHERE x.Codigo = pu.CodUnidade LIMIT 1), pu.Qtdade, pu.Preco, pu.PrecoVenda,"
                        + " pu.status, pu.Custo FROM " + i + "produtounidade pu JOIN " + i + "produtos p ON p.Codigo = pu.CodProduto JOIN produtos n ON n.Descricao = p.Descricao"
                        + " WHERE n.Codigo > @p1", valores);
                    // Every product inserted now gets one stock row with quantity 0 in the given
                    // warehouse.
                    dados.Select("INSERT INTO stock (CodProduto, CodArmazem, Qtdade, Inventario, status) SELECT Codigo, @p2, 0, 0, 1 FROM produtos WHERE Codigo > @p1", valores);
                    return dados.MaxId("produtos", "Codigo") - ultimo;
                case CLIENTES:
                    // Only entities linked to a client in the copy are taken, and each is put
                    // under codEmpresa. Codes above this value mark the ones just added.
                    int ultima = dados.MaxId("entidades", "Codigo");
                    // The null-safe <=> makes two missing contributor numbers count as equal, so a
                    // name without a number is not added twice.
                    string mesma = "n.Nome = e.Nome AND n.Contribuinte <=> e.Contribuinte";
                    dados.Select("INSERT INTO entidades (Identificador, Nome, Email, Contribuinte, Telefone, CodTipoEntidade, Foto, Serie, Potencia, Ficha, DataNascimento, CodSexo, CodEmpresa, status)"
                        + " SELECT e.Identificador, e.Nome, e.Email, e.Contribuinte, e.Telefone,"
                        + " (SELECT t.Codigo FROM tipoentidades t JOIN " + i + "tipoentidades x ON x.Descricao = t.Descricao WHERE x.Codigo = e.CodTipoEntidade LIMIT 1), e.Foto, e.Serie,"
                        + " e.Potencia, e.Ficha, e.DataNascimento, (SELECT s.Codigo FROM sexos s JOIN " + i + "sexos x ON x.Descricao = s.Descricao WHERE x.Codigo = e.CodSexo LIMIT 1),"
                        + " @p0, e.status FROM " + i + "entidades e JOIN " + i + "clientes c ON c.CodEntidade = e.Codigo"
                        + " WHERE NOT EXISTS (SELECT 1 FROM entidades n WHERE " + mesma + ") ORDER BY e.Codigo", codEmpresa);
                    // Every entity just inserted becomes a client. Its addresses are then found
                    // again through the same name and contributor match.
                    dados.Select("INSERT INTO clientes (CodEntidade) SELECT Codigo FROM entidades WHERE Codigo > @p0", ultima);
                    dados.Select("INSERT INTO moradas (Descricao, CodEntidade) SELECT m.Descricao, n.Codigo FROM " + i + "moradas m JOIN " + i + "entidades e ON e.Codigo = m.CodEntidade"
                        + " JOIN entidades n ON " + mesma + " WHERE n.Codigo > @p0", ultima);
                    return dados.MaxId("entidades", "Codigo") - ultima;
                case CONTAS:
                    // Accounts are counted rather than compared by maximum code, and they are
                    // matched by description only.
                    int antes = dados.Select("SELECT Codigo FROM contabancaria").Rows.Count;
                    dados.Select("INSERT INTO contabancaria (Descricao, CodBanco, CodEmpresa, Iban, status) SELECT c.Descricao,"
                        + " (SELECT b.Codigo FROM bancos b JOIN " + i + "bancos x ON x.Descricao = b.Descricao WHERE x.Codigo = c.CodBanco LIMIT 1), @p0, c.Iban, c.status"
                        + " FROM " + i + "contabancaria c WHERE NOT EXISTS (SELECT 1 FROM contabancaria x WHERE x.Descricao = c.Descricao)", codEmpresa);
                    return dados.Select("SELECT Codigo FROM contabancaria").Rows.Count - antes;
            }
            // Any other list name imports nothing.
            return 0;
        }
    }
}
