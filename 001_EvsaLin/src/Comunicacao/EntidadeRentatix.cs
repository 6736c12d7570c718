/*
 * Loads, saves and searches rows of the entity table for the company held in Motor.Empresa, and
 * generates the zero-padded numeric identifiers those rows carry. Get fills an instance from one
 * row and, when asked, also loads the linked type, company and sex records by their codes. Inserir
 * and Actualizar build parallel column and value lists from whichever properties are set and hand
 * them to Motor.Conexao. The static search and check methods build SQL text directly, passing
 * string input through Escapar first. Each method catches its own exceptions and returns a blank
 * instance, 0, false or an empty table instead.
 */
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;

namespace Comunicacao
{
    public class EntidadeRentatix : ObteTo.Definicoes.BaseRentatix
    {
        public int Codigo { get; set; }
        public string Contribuinte { get; set; }
        public string Telefone { get; set; }
        public string Identificador { get; set; }
        public string Serie { get; set; }
        public string Potencia { get; set; }
        public string Ficha { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public DateTime DataNascimento { get; set; }
        /// <summary>
        /// Inserir sets this to 1 on new rows, and the checks and searches below only count rows
        /// whose status is 1.
        /// </summary>
        public int status { get; set; }
        public Image Foto { get; set; }
        /// <summary>
        /// The linked records start with code 0 and hold only the codes read by Get, unless Get is
        /// called with ciclos above zero.
        /// </summary>
        public TipoEntidadeRentatix TipoEntidade = new TipoEntidadeRentatix();
        public EvsaLin.EmpresasRentatix Empresas = new EvsaLin.EmpresasRentatix();
        public EvsaLin.SexosRentatix Sexo = new EvsaLin.SexosRentatix();
        public EntidadeRentatix()
        {

        }
        /// <summary>
        /// Only sets the code; call Get afterwards to load the rest of the row.
        /// </summary>
        public EntidadeRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Maps each property to its column name; Get reads columns through these names and
        /// GetCampos writes them.
        /// </summary>
        public static class Campos
        {
            public static string Codigo = Campo.Codigo;
            public static string Identificador = Campo.Identificador;
            public static string Serie = Campo.Serie;
            public static string Potencia = Campo.Potencia;
            public static string Ficha = Campo.Ficha;
            public static string Nome = Campo.Nome;
            public static string Email = Campo.Email;
            public static string Contribuinte = Campo.Contribuinte;
            public static string Telefone = Campo.Telefone;
            public static string CodTipoEntidade = Campo.CodTipoEntidade;
            public static string CodEmpresa = Campo.CodEmpresa;
            public static string DataNascimento = Campo.DataNascimento;
            public static string CodSexo = Campo.CodSexo;
            public static string Foto = Campo.Foto;
            public static string status = Campo.status;
        }
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Entidades;

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a quoted SQL literal;
        /// for example O'Neil becomes O''Neil. Null stays null, and concatenating null into the SQL
        /// gives an empty literal.
        /// </summary>
        private static string Escapar(string Valor)
        {
            if (Valor == null) return null;
            return Valor.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns this instance filled from the row whose code is Codigo, or a new blank instance
        /// when Codigo is zero or less, no row matches or the read throws, so callers should use
        /// the returned object. The ciclos argument only decides whether the linked records are
        /// loaded too.
        /// </summary>
        public EntidadeRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo <= 0) return new EntidadeRentatix();
                DataTable Dados = Motor.BuscarTabela_com_Criterio(Tabela, Campo.Codigo + " = " + Codigo.ToString());
                if (Dados.Rows.Count > 0)
                {
                    TipoEntidade.Codigo = Conversor.GetNumero(Dados.Rows[0][Campos.CodTipoEntidade]);
                    Empresas.Codigo = Conversor.GetNumero(Dados.Rows[0][Campos.CodEmpresa]);
                    Contribuinte = Dados.Rows[0][Campos.Contribuinte].ToString();
                    Potencia = Dados.Rows[0][Campos.Potencia].ToString();
                    Ficha = Dados.Rows[0][Campos.Ficha].ToString();
                    Serie = Dados.Rows[0][Campos.Serie].ToString();
                    Telefone = Dados.Rows[0][Campos.Telefone].ToString();
                    Identificador = Dados.Rows[0][Campos.Identificador].ToString();
                    Nome = Dados.Rows[0][Campos.Nome].ToString();
                    Email = Dados.Rows[0][Campos.Email].ToString();
                    Foto = Conversor.ImageFromBytes(Dados.Rows[0][Campos.Foto]);
                    DataNascimento = Conversor.GetDate(Dados.Rows[0][Campos.DataNascimento]);
                    Sexo.Codigo = Conversor.GetNumero(Dados.Rows[0][Campos.CodSexo]);
                    status = Conversor.GetNumero(Dados.Rows[0][Campos.status]);
                    // With ciclos at zero or below, the linked records keep only the codes set
                    // just above.
                    if (ciclos <= 0)
                        return this;
                    // The return values are ignored; each Get fills its linked object itself when
                    // the row is found.
                    TipoEntidade.Get();
                    Empresas.Get();
                    Sexo.Get();
                    return this;
                }
                return new EntidadeRentatix();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return new EntidadeRentatix();
            }
        }

        /// <summary>
        /// True when an active entity of the current company, other than CodEntidade, has this
        /// contributor number, compared with like and no added wildcards. Passing the entity's own
        /// code lets an edit keep its number; any error gives false.
        /// </summary>
        public static bool VerificarNif(string Nif, int CodEntidade)
        {
            bool Resposta = false;
            try
            {
                string Sql = "select*from entidades where contribuinte like '" + Escapar(Nif) + "' and Codigo != " + CodEntidade.ToString() + " and codempresa = " + Motor.Empresa.Codigo.ToString() + " and status = 1 ";
                DataTable Dados = Motor.Conexao.Select(Sql);
                if (Dados.Rows.Count > 0)
                {
                    Resposta = true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Resposta;
        }
        /// <summary>
        /// Same check as VerificarNif, against the serie column.
        /// </summary>
        public static bool VerificarSerie(string Serie, int CodEntidade)
        {
            bool Resposta = false;
            try
            {
                string Sql = "select*from entidades where serie like '" + Escapar(Serie) + "' and Codigo != " + CodEntidade.ToString() + " and codempresa = " + Motor.Empresa.Codigo.ToString() + " and status = 1 ";
                DataTable Dados = Motor.Conexao.Select(Sql);
                if (Dados.Rows.Count > 0)
                {
                    Resposta = true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Resposta;
        }
        /// <summary>
        /// Same check as VerificarNif, against the ficha column, with the value passed in as Serie.
        /// </summary>
        public static bool VerificarFicha(string Serie, int CodEntidade)
        {
            bool Resposta = false;
            try
            {
                string Sql = "select*from entidades where ficha like '" + Escapar(Serie) + "' and Codigo != " + CodEntidade.ToString() + " and codempresa = " + Motor.Empresa.Codigo.ToString() + " and status = 1 ";
                DataTable Dados = Motor.Conexao.Select(Sql);
                if (Dados.Rows.Count > 0)
                {
                    Resposta = true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Resposta;
        }

        /// <summary>
        /// Lists the column of each property that counts as set: non-empty strings, codes above
        /// zero, a photo, a date other than default, and status at zero or more. GetValores must
        /// test the same conditions in the same order so each value lines up with its column; a
        /// change to one needs the same change in the other.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Identificador)) Campos.Add(EntidadeRentatix.Campos.Identificador);
                if (!string.IsNullOrEmpty(Serie)) Campos.Add(EntidadeRentatix.Campos.Serie);
                if (!string.IsNullOrEmpty(Potencia)) Campos.Add(EntidadeRentatix.Campos.Potencia);
                if (!string.IsNullOrEmpty(Ficha)) Campos.Add(EntidadeRentatix.Campos.Ficha);
                if (!string.IsNullOrEmpty(Nome)) Campos.Add(EntidadeRentatix.Campos.Nome);
                if (!string.IsNullOrEmpty(Email)) Campos.Add(EntidadeRentatix.Campos.Email);
                if (TipoEntidade.Codigo > 0) Campos.Add(EntidadeRentatix.Campos.CodTipoEntidade);
                if (Empresas.Codigo > 0) Campos.Add(EntidadeRentatix.Campos.CodEmpresa);
                if (!string.IsNullOrEmpty(Contribuinte)) Campos.Add(EntidadeRentatix.Campos.Contribuinte);
                if (!string.IsNullOrEmpty(Telefone)) Campos.Add(EntidadeRentatix.Campos.Telefone);
                if (Foto != null) Campos.Add(EntidadeRentatix.Campos.Foto);
                if (DataNascimento != default(DateTime)) Campos.Add(EntidadeRentatix.Campos.DataNascimento);
                if (Sexo.Codigo > 0) Campos.Add(EntidadeRentatix.Campos.CodSexo);
                // status is 0 unless set, so it is included on most saves.
                if (status >= 0) Campos.Add(EntidadeRentatix.Campos.status);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Campos;
        }
        /// <summary>
        /// Produces the values for GetCampos in its order; the photo is turned into bytes here.
        /// </summary>
        List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(Identificador)) Valores.Add(Identificador);
                if (!string.IsNullOrEmpty(Serie)) Valores.Add(Serie);
                if (!string.IsNullOrEmpty(Potencia)) Valores.Add(Potencia);
                if (!string.IsNullOrEmpty(Ficha)) Valores.Add(Ficha);
                if (!string.IsNullOrEmpty(Nome)) Valores.Add(Nome);
                if (!string.IsNullOrEmpty(Email)) Valores.Add(Email);
                if (TipoEntidade.Codigo > 0) Valores.Add(TipoEntidade.Codigo);
                if (Empresas.Codigo > 0) Valores.Add(Empresas.Codigo);
                if (!string.IsNullOrEmpty(Contribuinte)) Valores.Add(Contribuinte);
                if (!string.IsNullOrEmpty(Telefone)) Valores.Add(Telefone);
                if (Foto != null) Valores.Add(Conversor.ImagemParaByte(Foto));
                if (DataNascimento != default(DateTime)) Valores.Add(DataNascimento);
                if (Sexo.Codigo > 0) Valores.Add(Sexo.Codigo);
                if (status >= 0) Valores.Add(status);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Valores;
        }

        /// <summary>
        /// Saves a new row and returns its new code, which is also stored in Codigo; an instance
        /// that already has a code is updated instead. Returns 0 on failure.
        /// </summary>
        public int Inserir()
        {
            int Resposta = 0;
            if (Codigo > 0) return Actualizar();
            // Set before the lists are built so the new row is stored as active.
            status = 1;
            try
            {
                Resposta = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));
                Codigo = Resposta;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return 0;
            }
            return Resposta;
        }
        /// <summary>
        /// Writes the set properties to the row with code Codigo; properties left empty are not in
        /// the lists, so their columns keep their stored values. A positive converted result from
        /// Update is replaced by Codigo, so callers get the entity code; otherwise that result is
        /// returned, or 0 when an exception is thrown.
        /// </summary>
        public int Actualizar()
        {
            int Resposta = 0;
            try
            {
                Resposta = Conversor.GetNumero(Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo));
                if (Resposta > 0)
                {
                    Resposta = Codigo;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return 0;
            }
            return Resposta;
        }
        /// <summary>
        /// Deletes the row with this Codigo and returns the result of Delete, or false on an
        /// exception.
        /// </summary>
        public bool Eliminar()
        {
            bool Resposta = true;
            try
            {
                Resposta = Motor.Conexao.Delete(Tabela, Campos.Codigo + " = " + Codigo.ToString());
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
            return Resposta;
        }

        /// <summary>
        /// Name and phone of every entity of the current company that has a phone, whatever its
        /// status.
        /// </summary>
        public static DataTable GetListaTelefonica()
        {
            DataTable Dados = new DataTable();
            try
            {
                string Sql = "SELECT Nome, Telefone from entidades where telefone is not null and codempresa=" + Motor.Empresa.Codigo.ToString();
                Dados = Motor.Conexao.Select(Sql);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Dados;
        }
        /// <summary>
        /// As above, limited to names containing text.
        /// </summary>
        public static DataTable GetListaTelefonica(string text)
        {
            DataTable Dados = new DataTable();
            try
            {
                string Sql = string.Format("SELECT Nome,Telefone from entidades where telefone is not null and Nome like '%{0}%' and codempresa={1}", Escapar(text), Motor.Empresa.Codigo);
                Dados = Motor.Conexao.Select(Sql);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Dados;
        }
        /// <summary>
        /// Active entities of the current company whose name contains Descricao, upper-cased first,
        /// sorted by name, with codes 3 and below left out. A null Descricao throws inside the try,
        /// so an empty table is returned.
        /// </summary>
        public static DataTable BuscarEntidade(string Descricao)
        {
            DataTable Dados = new DataTable();
            try
            {
                string Sql = "select entidades.codigo, entidades.nome, entidades.contribuinte from entidades";
                Sql = Sql + " where entidades.codigo > 3 and entidades.codempresa=" + Motor.Empresa.Codigo.ToString() + " and entidades.status = 1 and entidades.nome like '%" + Escapar(Descricao.ToUpper()) + "%' order by entidades.nome asc";
                Dados = Motor.Conexao.Select(Sql);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Dados;
        }
        /// <summary>
        /// Code of the first active entity of the current company whose identifier matches, codes 3
        /// and below excluded; 0 when none matches or the query fails.
        /// </summary>
        public static int BuscarCodigoEntidadePorIdentificador(string Identificador)
        {
            int Resposta = 0;
            DataTable Dados = new DataTable();
            try
            {
                string Sql = "select entidades.codigo, entidades.nome, entidades.contribuinte from entidades";
                Sql = Sql + " where entidades.codigo > 3 and entidades.codempresa=" + Motor.Empresa.Codigo.ToString() + " and entidades.status = 1 and entidades.Identificador like '" + Escapar(Identificador) + "' order by entidades.nome asc";
                Dados = Motor.Conexao.Select(Sql);
                if (Dados.Rows.Count > 0)
                {
                    Resposta = Conversor.GetNumero(Dados.Rows[0][0]);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Resposta;
        }
        /// <summary>
        /// Returns the EntidadeCartao code, not the entity code, of the first link whose card
        /// description or barcode matches Descricao; 0 when nothing matches or the query fails.
        /// </summary>
        public static int GetCartaoEntidade(string Descricao)
        {
            int Resposta = 0;
            try
            {
                string Sql = "select EntidadeCartao.Codigo, CartaoCliente.Descricao, CartaoCliente.Saldo from EntidadeCartao";
                Sql += " join Entidades on Entidades.Codigo=EntidadeCartao.CodEntidade join CartaoCliente on CartaoCliente.Codigo=EntidadeCartao.CodCartao";
                Sql = Sql + " where CartaoCliente.Descricao like '" + Escapar(Descricao) + "' or CartaoCliente.Barra like '" + Escapar(Descricao) + "'";
                DataTable Dados = Motor.Conexao.Select(Sql);
                if (Dados.Rows.Count > 0)
                {
                    Resposta = Conversor.GetNumero(Dados.Rows[0][0]);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Resposta;
        }

        /// <summary>
        /// Gives an identifier to each entity with code above 3 that has none, loading it with
        /// Get(2) and saving it with Actualizar. Errors are swallowed, so a failure ends the pass
        /// at that entity and the ones after it keep a null identifier.
        /// </summary>
        public static void InserirIdentificador()
        {
            try
            {
                string Sql = "select * from entidades where identificador is null and codigo > 3;";
                DataTable Dados = Motor.Conexao.Select(Sql);
                for (int i = 0; i < Dados.Rows.Count; i++)
                {
                    EntidadeRentatix Entidade = new EntidadeRentatix(Dados.Rows[i]["Codigo"]).Get(2);
                    Entidade.Identificador = GerarIdentificador(Entidade.Codigo);
                    Entidade.Actualizar();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns the stored identifier when the code has one, "" for codes up to 3 other than 0,
        /// and otherwise the first free zero-padded number counting from the code minus 3. Codigo 0
        /// counts from the highest code above 3, minus 3. Example: Codigo 10 with no identifier
        /// gives Numero 6 and tries "000007"; if that exists the loop tries "000008". Codigo 4
        /// gives Numero 0 and "000001".
        /// </summary>
        public static string GerarIdentificador(int Codigo = 0)
        {
            string Resultado = "000001";
            try
            {
                string Prefixo;
                string Sql = "";
                int Numero = 0;
                if (Codigo == 0)
                {
                    Sql = "select (Max(Codigo)) as numero  from entidades where codigo > 3";
                    DataTable Dados = Motor.Conexao.Select(Sql);
                    Numero = Conversor.GetNumero(Dados.Rows[0]["numero"]) - 4;
                }
                else
                {
                    if (Codigo <= 3)
                    {
                        return "";
                    }
                    Sql = string.Format("select identificador  from entidades where codigo = {0}", Codigo);
                    DataTable Dados = Motor.Conexao.Select(Sql);
                    // A code with no row makes Rows[0] throw, and the outer catch returns
                    // Resultado as it stands, "000001".
                    if (!string.IsNullOrEmpty(Conversor.GetString(Dados.Rows[0]["identificador"])))
                    {
                        return Conversor.GetString(Dados.Rows[0]["identificador"]);
                    }
                    Numero = Codigo - 4;
                }
                do
                {
                    if (Numero == 0)
                    {
                        Resultado = "000001";
                    }
                    else
                    {
                        try
                        {
                            // Keeps the leading zeros of the previous result so the length stays
                            // six: for 7, "000001" minus one digit leaves "00000". Once the number
                            // has seven digits Substring gets a negative length and throws, so the
                            // number is used without padding.
                            Prefixo = Resultado.Substring(0, Resultado.Length - (Numero + 1).ToString().Length);
                        }
                        catch (Exception)
                        {
                            Prefixo = "";
                        }
                        Resultado = Prefixo + (Numero + 1).ToString();
                    }
                    // Advances before the existence check, so each pass of the loop tries the next
                    // number.
                    Numero++;
                } while (IdentiFicadoJaExiste(Resultado, 0));
            }
            catch
            {
            }
            return Resultado;
        }
        /// <summary>
        /// True when an entity with code above 3, other than codEntidade, has exactly this
        /// identifier; errors give false, which also ends the loop in GerarIdentificador.
        /// </summary>
        public static bool IdentiFicadoJaExiste(string Ident, int codEntidade = 0)
        {
            bool Resposta = false;
            try
            {
                string Sql = string.Format("select * from entidades where codigo > 3 and Identificador = '{0}' and codigo != {1};", Escapar(Ident), codEntidade);
                DataTable Dados = Motor.Conexao.Select(Sql);
                if (Dados.Rows.Count > 0)
                {
                    Resposta = true;
                }
            }
            catch
            {
            }
            return Resposta;
        }
    }
}
