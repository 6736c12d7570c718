/*
 * Turns a name and a list of fields into one CREATE TABLE IF NOT EXISTS statement, with the
 * foreign-key constraints after all the columns, and sends it through MySQL.Update on a connection
 * built from Definicoes.
 */
using System.Collections.Generic;

namespace ObteTo.Database
{
    /// <summary>
    /// Uma tabela do esquema que GerardorBD descreve: Criar() cria-a na base
    /// Definicoes.BancoDadosNome com os seus campos e chaves estrangeiras. Herda os nomes das
    /// tabelas de Constante.Tabela, que GerardorBD lê como Tabela.X.
    /// </summary>
    public class Tabela : ObteTo.Definicoes.Constante.Tabela
    {
        public string Nome;
        public List<Campo> Campos = new List<Campo>();

        public Tabela(string Nome)
        {
            this.Nome = Nome;
        }

        public void Criar()
        {
            List<string> linhas = new List<string>();
            List<string> chaves = new List<string>();
            foreach (Campo campo in Campos)
            {
                string linha = "`" + campo.Nome + "` " + campo.Tipo;
                // A primary key is always NOT NULL, whatever its _Null flag says.
                if (!campo._Null || campo.ChavePrimaria) linha += " NOT NULL";
                if (campo.AutoIncremento) linha += " AUTO_INCREMENT";
                if (campo.ChavePrimaria) linha += " PRIMARY KEY";
                if (campo.Unique) linha += " UNIQUE";
                // A null or empty default adds nothing, and single quotes are doubled, so a
                // default of it's becomes DEFAULT 'it''s'.
                if (campo.Default != null && campo.Default.ToString() != "")
                    linha += " DEFAULT '" + campo.Default.ToString().Replace("'", "''") + "'";
                linhas.Add(linha);

                ChaveEstrangeira chave = campo._ChaveEstrangeira;
                if (chave != null && chave.Valida)
                {
                    chave.TabelaLocal = Nome;
                    chave.CampoLocal = campo.Nome;
                    // The shared counter keeps constraint names distinct across tables. With the
                    // counter at 3, field CodFamilia gets fk_CodFamilia_3 and the counter moves to
                    // 4.
                    chave.Nome = string.Format("fk_{0}_{1}", campo.Nome, Definicoes.BdIndexCount++);
                    chaves.Add("CONSTRAINT `" + chave.Nome + "` FOREIGN KEY (`" + chave.CampoLocal + "`) REFERENCES `" + chave.TabelaEstrangeira + "` (`" + chave.CampoEstrangeiro + "`)");
                }
            }
            linhas.AddRange(chaves);

            MySQL dados = new MySQL();
            dados.ConfigurarStringConexao();
            // A table that already exists is left unchanged, so fields added to Campos later don't
            // reach it.
            dados.Update("CREATE TABLE IF NOT EXISTS `" + Nome + "` (" + string.Join(", ", linhas) + ") DEFAULT CHARSET=utf8mb4");
        }
    }
}
