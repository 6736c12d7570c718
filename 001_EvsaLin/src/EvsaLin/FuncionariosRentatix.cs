/*
 * Loads, saves and deletes employee records, and runs employee searches that return DataTables for
 * the current company. Get copies one row into this object and, when ciclos is positive, also
 * loads the linked entity, municipality, sex and marital status. GetCampos and GetValores build
 * matching column-name and value lists from the fields that are set. Inserir and Actualizar pass
 * those lists to the connection. Inserir stores the new key in Codigo, so the next Inserir call
 * updates instead of inserting. The static search methods build SQL text and return an empty table
 * or 0 on any exception.
 */
using Comunicacao;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace EvsaLin
{
    public class FuncionariosRentatix
    {
        public static string Tabela = Constante.Tabela.Funcionarios;
        public int Codigo { get; set; }
        /// <summary>
        /// The linked objects are created up front so that Get and GetCampos can read and write
        /// their Codigo without null checks.
        /// </summary>
        public EntidadeRentatix Entidade = new EntidadeRentatix();
        public DateTime DataNascimento { get; set; }
        public MunicipiosRentatix Municipio = new MunicipiosRentatix();
        public EstadoCivilRentatix EstadoCivil = new EstadoCivilRentatix();
        public SexosRentatix Sexo = new SexosRentatix();        
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string Telefone2 { get; set; }
        public int Tecnico { get; set; }
        public string SegurancaSocial { get; set; }

        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string CodEntidade = Constante.Campo.CodEntidade;
            public static string CodTipoFuncionario = Constante.Campo.CodTipoFuncionario;
            public static string CodGrauAcademico = Constante.Campo.CodGrauAcademico;
            public static string CodInstituicaoAcademica = Constante.Campo.CodInstituicaoAcademica;
            public static string DataNascimento = Constante.Campo.DataNascimento;
            public static string CodMunicipio = Constante.Campo.CodMunicipio;
            public static string CodEstadoCivil = Constante.Campo.CodEstadoCivil;
            public static string CodSexo = Constante.Campo.CodSexo;
            public static string Email = Constante.Campo.Email;
            public static string Telefone = Constante.Campo.Telefone;
            public static string Telefone2= Constante.Campo.Telefone2;
            public static string Tecnico = Constante.Campo.Tecnico;
            public static string SegurancaSocial = Constante.Campo.SegurancaSocial;
        }
        public FuncionariosRentatix() { }
        public FuncionariosRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Only the linked objects' codes are filled from the row. Their own fields are loaded only
        /// when ciclos is greater than 0, and the same ciclos value is passed on to Entidade and
        /// Municipio. A zero code or a missing row returns a new empty object rather than this one.
        /// </summary>
        public FuncionariosRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo == 0)
                    return new FuncionariosRentatix();
                DataTable table = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo);
                if (table.Rows.Count > 0)
                {
                    Entidade.Codigo = Conversor.GetNumero(table.Rows[0][Campos.CodEntidade].ToString());
                    DataNascimento = Conversor.GetDate(table.Rows[0][Campos.DataNascimento]);
                    Sexo.Codigo = Conversor.GetNumero(table.Rows[0][Campos.CodSexo]);
                    Municipio.Codigo = Conversor.GetNumero(table.Rows[0][Campos.CodMunicipio]);
                    EstadoCivil.Codigo = Conversor.GetNumero(table.Rows[0][Campos.CodEstadoCivil]);
                    Email = table.Rows[0][Campos.Email].ToString();
                    Telefone = table.Rows[0][Campos.Telefone].ToString();
                    Telefone2 = table.Rows[0][Campos.Telefone2].ToString();
                    Tecnico = Conversor.GetNumero(table.Rows[0][Campos.Tecnico]);
                    SegurancaSocial = table.Rows[0][Campos.SegurancaSocial].ToString();

                    if (ciclos > 0)
                    {
                        Entidade.Get(ciclos);
                        Municipio.Get(ciclos);
                        Sexo.Get();
                        EstadoCivil.Get();
                    }
                    return this;
                }
                return new FuncionariosRentatix();
            }
            catch(Exception ex)
            {
                // Errors are shown to the user and then swallowed, so the caller only sees an
                // empty object with Codigo 0.
                MessageBox.Show("erro ao carregar funcionario " + ex.ToString());
                return new FuncionariosRentatix();
            }
        }
        /// <summary>
        /// This list must stay in step with GetValores: the same conditions in the same order, so
        /// that column i pairs with value i. Adding or reordering a field in only one of the two
        /// methods misaligns every later column.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();

            try
            {
                if (Entidade.Codigo > 0)
                    Campos.Add(FuncionariosRentatix.Campos.CodEntidade);

                // A DateTime that was never set equals new DateTime() (year 1), so an unset birth
                // date is left out of the write rather than stored.
                if (DataNascimento != new DateTime())
                    Campos.Add(FuncionariosRentatix.Campos.DataNascimento);

                if (Sexo.Codigo > 0)
                    Campos.Add(FuncionariosRentatix.Campos.CodSexo);

                if (Municipio.Codigo > 0)
                    Campos.Add(FuncionariosRentatix.Campos.CodMunicipio);

                if (EstadoCivil.Codigo > 0)
                    Campos.Add(FuncionariosRentatix.Campos.CodEstadoCivil);

                if (!string.IsNullOrEmpty(Email))
                    Campos.Add(FuncionariosRentatix.Campos.Email);

                if (!string.IsNullOrEmpty(Telefone))
                    Campos.Add(FuncionariosRentatix.Campos.Telefone);

                if (!string.IsNullOrEmpty(Telefone2))
                    Campos.Add(FuncionariosRentatix.Campos.Telefone2);

                // Tecnico defaults to 0, which passes this test, so the column is written on every
                // insert and update unless the value is set negative.
                if (Tecnico >= 0)
                    Campos.Add(FuncionariosRentatix.Campos.Tecnico);

                if (!string.IsNullOrEmpty(SegurancaSocial))
                    Campos.Add(FuncionariosRentatix.Campos.SegurancaSocial);

            }
            catch (Exception) { }
            return Campos;
        }
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();

            try
            {
                if (Entidade.Codigo > 0)
                    Valores.Add(Entidade.Codigo);

                if (DataNascimento != new DateTime())
                    Valores.Add(DataNascimento);

                if (Sexo.Codigo > 0)
                    Valores.Add(Sexo.Codigo);

                if (Municipio.Codigo > 0)
                    Valores.Add(Municipio.Codigo);

                if (EstadoCivil.Codigo > 0)
                    Valores.Add(EstadoCivil.Codigo);

                if (!string.IsNullOrEmpty(Email))
                    Valores.Add(Email);

                if (!string.IsNullOrEmpty(Telefone))
                    Valores.Add(Telefone);

                if (!string.IsNullOrEmpty(Telefone2))
                    Valores.Add(Telefone2);

                if (Tecnico >= 0)
                    Valores.Add(Tecnico);

                if (!string.IsNullOrEmpty(SegurancaSocial))
                    Valores.Add(SegurancaSocial);
            }
            catch (Exception) { }
            return Valores;
        }
        public static DataTable GetContratos(int Codigo)
        {
            DataTable dt = new DataTable();
            try
            {
                string QRY = "";

                var Datatable = Motor.Conexao.Select(QRY);
                dt = (DataTable)Datatable;
            }
            catch (Exception) { }
            return dt;
        }
        /// <summary>
        /// A positive Codigo sends the call to Actualizar. Otherwise the returned key is converted,
        /// stored in Codigo and returned. A failure shows a message and yields 0.
        /// </summary>
        public int Inserir()
        {
            int retorno = 0;

            if (Codigo > 0)
                return Actualizar();

            try
            {
                retorno = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));
                Codigo = retorno;
            }
            catch (Exception ex)
            {
                MessageBox.Show("erro " + ex.Message);
                return 0;
            }
            return retorno;
        }

        /// <summary>
        /// The converted result of Update is checked. A positive value is replaced by Codigo, so on
        /// success callers get the record key, just as Inserir returns it. Exceptions give 0.
        /// </summary>
        public int Actualizar()
        {
            int retorno = 0;
            try
            {
                retorno = Conversor.GetNumero(Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo));
                if (retorno > 0)
                {
                    retorno = Codigo;
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return retorno;
        }
        /// <summary>
        /// Deletes the single row whose Codigo matches. Exceptions give false.
        /// </summary>
        public bool Eliminar()
        {
            bool retorno = true;
            try
            {
                retorno = Motor.Conexao.Delete(Tabela, Campos.Codigo + " = " + Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return retorno;
        }
        public static DataTable BuscarFuncionario(string Descricao, string filtro = null)
        {
            DataTable dt = new DataTable();
            try
            {
                string Qry = "";
                if (string.IsNullOrEmpty(filtro) || filtro == "Todos")
                {
                    Qry = "select funcionarios.codigo, entidades.nome, entidades.contribuinte from entidades";
                    // The name is upper-cased and escaped, then wrapped in % for a substring
                    // match. For example, d'ana becomes '%D''ANA%'.
                    Qry += " join funcionarios on funcionarios.Codentidade = entidades.codigo where entidades.codempresa=" + Motor.Empresa.Codigo + " and entidades.status = 1 and entidades.nome like '%" + Descricao.ToUpper().Replace("\\", "\\\\").Replace("'", "''") + "%'";
                    Qry += " order by entidades.nome asc";
                }
                else if (filtro == "Com Contrato")
                {
                    // The inner join keeps only employees with at least one contract of status 1.
                    // GROUP BY collapses several such contracts into one row per employee.
                    Qry = string.Format(
                        @"select funcionarios.codigo, entidades.nome, entidades.contribuinte from entidades
                                join funcionarios on funcionarios.Codentidade = entidades.codigo 
							    join FuncionarioContrato on FuncionarioContrato.CodFuncionario = Funcionarios.Codigo
                                where entidades.codempresa={0} and entidades.status = 1 
                                and entidades.nome like '%{1}%' 
                                and FuncionarioContrato.status = 1
							    group by funcionarios.codigo, entidades.nome, entidades.contribuinte 
								    order by entidades.nome asc", Motor.Empresa.Codigo, Descricao.ToUpper().Replace("\\", "\\\\").Replace("'", "''"));
                }
                else if (filtro == "Sem Contrato")
                {
                    // The status test sits in the join condition, so the left join only matches
                    // active contracts. "is null" then keeps employees with no active contract,
                    // including those that have only inactive ones.
                    Qry = string.Format(
                        @"select funcionarios.codigo, entidades.nome, entidades.contribuinte from entidades
                                join funcionarios on funcionarios.Codentidade = entidades.codigo 
							    left join FuncionarioContrato on FuncionarioContrato.CodFuncionario = Funcionarios.Codigo and FuncionarioContrato.status = 1
                                where entidades.codempresa={0} and entidades.status = 1 
                                and entidades.nome like '%{1}%' 
                                and FuncionarioContrato.CodFuncionario is null
							    group by funcionarios.codigo, entidades.nome, entidades.contribuinte 
								    order by entidades.nome asc", Motor.Empresa.Codigo, Descricao.ToUpper().Replace("\\", "\\\\").Replace("'", "''"));
                }
                // The result of Select is cast to DataTable. If Select or the cast throws, dt
                // remains the empty table created above.
                var Datatable = Motor.Conexao.Select(Qry);
                dt = (DataTable)Datatable;

            }
            catch (Exception) { }
            return dt;
        }
        /// <summary>
        /// Returns the entity code, under the alias Codigo, for employees of the current company.
        /// The left join with professores plus "is NULL" drops employees that have a professores
        /// row. Entity codes of 3 or less are also excluded.
        /// </summary>
        public static DataTable BuscarEntidade(string Descricao)
        {
            DataTable dt = new DataTable();
            try
            {
                string Qry = "select funcionarios.CodEntidade as Codigo, entidades.nome, entidades.contribuinte from funcionarios";                
                Qry += " left join professores on professores.CodFuncionario=funcionarios.Codigo ";
                Qry += " join entidades on entidades.codigo = funcionarios.codentidade where entidades.codigo > 3 and entidades.codempresa=" + Motor.Empresa.Codigo + " and professores.CodFuncionario is NULL and entidades.status = 1 and entidades.nome like '%" + Descricao.ToUpper().Replace("\\", "\\\\").Replace("'", "''") + "%'";

                var Datatable = Motor.Conexao.Select(Qry);
                dt = (DataTable)Datatable;
            }
            catch { }
            return dt;
        }
        /// <summary>
        /// Returns the first employee code linked to the entity. Any exception, including Rows[0]
        /// on an empty result, gives 0.
        /// </summary>
        public static int BuscarPorCodEntidade(int CodEntidade)
        {
            DataTable dt = new DataTable();
            try
            {
                string Qry = "select funcionarios.Codigo from " + Tabela + " where " + Campos.CodEntidade + " = " + CodEntidade;

                var Datatable = Motor.Conexao.Select(Qry);
                dt = (DataTable)Datatable;
                return Conversor.GetNumero(dt.Rows[0][Constante.Campo.Codigo]);
            }
            catch (Exception) { return 0; }
        }
        /// <summary>
        /// Like BuscarPorCodEntidade, but it also requires the entity to belong to the current
        /// company, to have status 1 and to have a code above 3. The string argument is converted
        /// to a number before it is put into the SQL.
        /// </summary>
        public static int BuscarCodFuncionario(string codEntidade)
        {
            DataTable dt = new DataTable();
            try
            {
                string Qry = "select funcionarios.Codigo from " + Tabela;
                Qry += " join entidades on entidades.codigo = funcionarios.codEntidade where entidades.codigo > 3 and entidades.codempresa=" + Motor.Empresa.Codigo + " and entidades.status = 1 and entidades.codigo=" + Conversor.GetNumero(codEntidade);

                var Datatable = Motor.Conexao.Select(Qry);
                dt = (DataTable)Datatable;

            }
            catch (Exception) { }            
            // Rows.Count is checked here, so an empty or failed query gives 0 instead of throwing.
            return dt.Rows.Count > 0 ? Conversor.GetNumero(dt.Rows[0][Campos.Codigo]) : 0;
        }
    }
}
