/*
 * Stores records that pair a description with a module number and an active flag, and switches
 * those flags. Get loads a record by Codigo. Inserir creates a record as active, or hands over to
 * Actualizar when Codigo is set, using GetCampos and GetValores as parallel column and value
 * lists. Desativar, Ativar, VerificarModuloAtivo and GetForDescricaoModulo instead build SQL text
 * around Descricao, pass it through Escapar and match it with LIKE.
 */
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace ObteTo.Business
{
    public class MaquinaModuloRentatix
    {
        public static string Tabela = Constante.Tabela.MaquinaModulo;

        public static class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
            public static string Modulo = Constante.Campo.Modulo;
            public static string Status = Constante.Campo.status;
        }
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public int Modulo { get; set; }
        public int status { get; set; }

        public MaquinaModuloRentatix()
        {

        }

        public MaquinaModuloRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Returns this filled from the first matching row. It returns a new empty instance when
        /// Codigo is 0 or less, when no row matches or when reading throws. ciclos does not change
        /// what is loaded.
        /// </summary>
        public MaquinaModuloRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo <= 0) return new MaquinaModuloRentatix();
                DataTable Tab = Motor.BuscarTabela_com_Criterio(Constante.Tabela.MaquinaModulo, Constante.Campo.Codigo + " = " + Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new MaquinaModuloRentatix();
                this.Descricao = Tab.Rows[0][MaquinaModuloRentatix.Campos.Descricao].ToString();
                this.Modulo = Conversor.GetNumero(Tab.Rows[0][MaquinaModuloRentatix.Campos.Modulo]);
                this.status = Conversor.GetNumero(Tab.Rows[0][MaquinaModuloRentatix.Campos.Status]);
                if (ciclos <= 0) return this;
                return this;
            }
            catch (Exception )
            {
                return new MaquinaModuloRentatix();
            }
        }
        /// <summary>
        /// Columns are added only for values that are set: a non-empty Descricao, a positive Modulo
        /// and a status of 0 or more. GetValores applies the same tests in the same order. For
        /// example, Descricao "" with Modulo 3 and status 1 gives columns [Modulo, Status] and
        /// values [3, 1].
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> lista = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) lista.Add(MaquinaModuloRentatix.Campos.Descricao);
                if (Modulo > 0) lista.Add(MaquinaModuloRentatix.Campos.Modulo);
                if (status >= 0) lista.Add(MaquinaModuloRentatix.Campos.Status);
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
                if (!string.IsNullOrEmpty(Descricao)) lista.Add(Descricao);
                if (Modulo > 0) lista.Add(Modulo);
                if (status >= 0) lista.Add(status);
            }
            catch (Exception)
            {

            }
            return lista;
        }
        /// <summary>
        /// A positive Codigo turns the call into an update. For a new row, status is forced to 1
        /// before the lists are built, so the row is always inserted as active. The code returned
        /// by InsertGetCodigo is parsed into Codigo, and success means it came back positive.
        /// </summary>
        public bool Inserir()
        {
            bool existe = false;
            try
            {
                if (Codigo > 0) return Actualizar();
                status = 1;
                string ret = Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores());
                Codigo = Conversor.GetNumero(ret);
                if (Codigo > 0)
                {
                    existe = true;

                }

            }
            catch (Exception )
            {
                return false;
            }
            return existe;

        }
        /// <summary>
        /// Empty or zero fields are left out of the lists, so they are not sent in the update.
        /// </summary>
        public bool Actualizar()
        {
            bool existe = false;
            try
            {
                existe = Motor.Conexao.Update(MaquinaModuloRentatix.Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception )
            {
                return false;
            }
            return existe;
        }
        /// <summary>
        /// Sets status 0 on every row whose description matches, whatever its module, and returns
        /// false if the update throws. Because LIKE is used, a % or _ inside Descricao acts as a
        /// wildcard.
        /// </summary>
        public bool Desativar()
        {
            bool existe = false;
            try
            {
                existe = Motor.Conexao.Update("update " + Tabela + " set " + MaquinaModuloRentatix.Campos.Status + " = 0 where " + MaquinaModuloRentatix.Campos.Descricao + " like '" + Escapar(Descricao) + "'; ");
            }
            catch
            {

                
            }
            return existe;
        }
        /// <summary>
        /// Unlike Desativar, this only activates rows that match both the description and this
        /// Modulo.
        /// </summary>
        public bool Ativar()
        {
            bool existe = false;
            try
            {
                existe = Motor.Conexao.Update(string.Format("update {0} set {1} = 1 where {2} like '{3}' and {4} = {5}; ", Tabela, MaquinaModuloRentatix.Campos.Status, MaquinaModuloRentatix.Campos.Descricao, Escapar(Descricao), MaquinaModuloRentatix.Campos.Modulo, Modulo));
            }
            catch
            {


            }
            return existe;
        }
        /// <summary>
        /// Looks for an active row with this description, returns its module number and also stores
        /// it in Modulo. Returns 0 when there is no such row or the query throws, leaving Modulo
        /// unchanged.
        /// </summary>
        public int VerificarModuloAtivo()
        {
            int Codigo = 0;
            try
            {
                DataTable dt = Motor.Conexao.Select("select " + MaquinaModuloRentatix.Campos.Modulo + " from " + Tabela + " where " + MaquinaModuloRentatix.Campos.Descricao + " like '" + Escapar(Descricao) + "' and " + MaquinaModuloRentatix.Campos.Status + " = 1; ");
                if (dt.Rows.Count > 0)
                {
                    Codigo = Conversor.GetNumero(dt.Rows[0][0]);
                    this.Modulo = Codigo;
                }
            }
            catch
            {

            }
            return Codigo;
        }
        /// <summary>
        /// Finds the code of the row that matches both Descricao and Modulo and stores it in
        /// this.Codigo; the local Codigo shadows the property. It then reloads the other fields
        /// with Get. Returns 0 when nothing matches or the query throws.
        /// </summary>
        public int GetForDescricaoModulo()
        {
            int Codigo = 0;
            try
            {
                DataTable dt = Motor.Conexao.Select(string.Format("select {0} from {1} where {2} like '{3}' and {4} = {5}; ", MaquinaModuloRentatix.Campos.Codigo, MaquinaModuloRentatix.Tabela, MaquinaModuloRentatix.Campos.Descricao, Escapar(Descricao), MaquinaModuloRentatix.Campos.Modulo, Modulo));
                if (dt.Rows.Count > 0)
                {
                    Codigo = Conversor.GetNumero(dt.Rows[0][0]);
                    this.Codigo = Codigo;
                    this.Get(Codigo);
                }
            }
            catch
            {

            }
            return Codigo;
        }
        /// <summary>
        /// Doubles each backslash and each single quote so the value can be placed inside a quoted
        /// SQL literal; for example, O'Neil becomes O''Neil. A null input comes back as null, which
        /// string concatenation and string.Format both render as empty text.
        /// </summary>
        private static string Escapar(string valor)
        {
            if (valor == null) return null;
            return valor.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
