/*
 * Represents a supplier as a row that points to an entity, and provides a filtered supplier list
 * for the current company. Get reads the entity's code from the supplier row and, when ciclos is
 * positive, loads the entity through EntidadeRentatix.Get. Inserir and Actualizar write that
 * single code column and report success by returning Codigo. GetListaFornecedores builds a SQL
 * query that joins suppliers, entities and entity types.
 */
using EvsaLin;
using Comunicacao;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System;

namespace ObteTo.Business
{
    /// <summary>
    /// Supplier row that only holds the code of its entity; details come from EntidadeRentatix.
    /// </summary>
    public class FornecedorRentatix
    {
        public static string Tabela = Constante.Tabela.Fornecedor;

        public int Codigo { get; set; }
        public EntidadeRentatix Entidade = new EntidadeRentatix();
        public class Campos
        {
            /// <summary>
            /// The only column this class writes is CodEntidade, exposed here under the name
            /// Codigo.
            /// </summary>
            public static string Codigo = Constante.Campo.CodEntidade;
        }
        public FornecedorRentatix()
        {

        }
        public FornecedorRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// ciclos sets how deep loading goes: 0 or less stops once the entity's code is set, and
        /// any positive value is passed on to Entidade.Get. Returns this on success. Returns a new
        /// empty instance when Codigo is 0, when no row matches or when anything throws; in the
        /// last case a message box is shown first.
        /// </summary>
        public FornecedorRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo == 0) return new FornecedorRentatix();
                // The row is matched on the Codigo column, while the entity's code is read from
                // CodEntidade.
                DataTable Tab = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new FornecedorRentatix();
                this.Entidade.Codigo = Conversor.GetNumero(Tab.Rows[0][FornecedorRentatix.Campos.Codigo].ToString());
                if (ciclos <= 0) return this;
                this.Entidade.Get(ciclos);
                return this;

            }
            catch (Exception ex)
            {

                MessageBox.Show("erro ao carregar funcionario " + ex);
                return new FornecedorRentatix();
            }

        }
        /// <summary>
        /// Both lists are empty when Codigo is 0 or less, so the write receives no columns.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> lista = new List<string>();
            try
            {
                if (Codigo > 0) lista.Add(FornecedorRentatix.Campos.Codigo);
            }
            catch (Exception)
            {
            }
            return lista;
        }
        private List<object> GetValores()
        {
            List<object> lista = new List<object>();
            try
            {
                if (Codigo > 0) lista.Add(Codigo);
            }
            catch (Exception)
            {

            }
            return lista;
        }
        public static DataTable GetContratos(int Codigo)
        {
            DataTable dt = new DataTable();
            try
            {
                string query = "";
                object resultado = Motor.Conexao.Select(query);
                dt = (DataTable)resultado;
            }
            catch (Exception)
            {

            }
            return dt;
        }
        /// <summary>
        /// Returns Codigo when the Insert succeeds and keeps it as the record key; 0 means failure.
        /// </summary>
        public int Inserir()
        {
            int existe = 0;

            try
            {
                existe = Conversor.GetNumero(Motor.Conexao.Insert(Tabela, GetCampos(), GetValores()));
                if (existe > 0) existe = Codigo;
            }
            catch (Exception ex)
            {
                MessageBox.Show("erro " + ex.Message);
                return 0;
            }
            return existe;

        }
        /// <summary>
        /// Same contract as Inserir: returns Codigo when the update reports a positive result, and
        /// 0 otherwise or on an exception.
        /// </summary>
        public int Actualizar()
        {
            int existe = 0;
            try
            {
                existe = Conversor.GetNumero(Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo));
                if (existe > 0)
                {
                    existe = Codigo;

                }
            }
            catch (Exception)
            {
                return 0;
            }
            return existe;
        }
        /// <summary>
        /// Returns active entities (status 1) of the current company, Motor.Empresa.Codigo, whose
        /// name or Contribuinte contains the given text. On any error an empty table comes back.
        /// </summary>
        public static DataTable GetListaFornecedores(string nome, Object tipo)
        {
            DataTable dt = new DataTable();
            try
            {
                // Backslashes and single quotes are doubled so the text can sit inside the quoted
                // LIKE patterns. A null name formats as an empty string, giving '%%'.
                string filtro = nome == null ? null : nome.Replace("\\", "\\\\").Replace("'", "''");
                string query = string.Format("SELECT * FROM fornecedor\r\n             join entidades on entidades.Codigo=fornecedor.CodEntidade\r\n             join tipoentidades on tipoentidades.Codigo = entidades.CodTipoEntidade\r\n             where  entidades.status = 1 and (entidades.nome like '%{0}%' or entidades.Contribuinte like '%{1}%')  and entidades.CodEmpresa = {2} ", filtro, filtro, Motor.Empresa.Codigo);
                // "-1" means no type filter. Otherwise the value is shifted by one, so tipo 0
                // filters on CodTipoEntidade = 1. A null tipo throws here and ends in the empty
                // result.
                if (tipo.ToString() != "-1")
                {
                    query += string.Format(" and entidades.CodTipoEntidade = {0} ;", Conversor.GetNumero(tipo) + 1);
                }
                object resultado = Motor.Conexao.Select(query);
                dt = (DataTable)resultado;
            }
            catch (Exception)
            {

            }
            return dt;
        }
    }
}
