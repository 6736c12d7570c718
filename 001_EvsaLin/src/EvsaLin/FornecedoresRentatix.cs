/*
 * Wraps one supplier row, keyed by an entity code, together with an EntidadeRentatix that can be
 * loaded in turn. Get reads the row from the supplier table. It returns either this instance or a
 * fresh empty one, so callers test Codigo or Entidade.Codigo before using the result. Inserir and
 * Actualizar write the row back through the parallel field and value lists built by GetCampos and
 * GetValores. BuscarEntidade is a separate static search by name over active entities of the
 * current company.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObteTo.Utilidades;
using dyc = Comunicacao;

namespace EvsaLin
{
    public class FornecedoresRentatix
    {
        public int Codigo { get; set; }
        public dyc.EntidadeRentatix Entidade = new dyc.EntidadeRentatix();

        public FornecedoresRentatix()
        {

        }

        /// <summary>
        /// Both the supplier key and the entity code come from the same argument through GetNumero,
        /// so they start out equal.
        /// </summary>
        public FornecedoresRentatix(object Codigo)
        {
            this.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Codigo);
            this.Entidade.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Codigo);
        }

        public FornecedoresRentatix Get(int ciclos)
        {
            try
            {

                if (Codigo > 0)
                {
                    // The criterion compares Campos.Codigo, the entity-code column, so Codigo here
                    // is an entity code rather than a separate supplier number.
                    DataTable Dt = ObteTo.Business.Motor.BuscarTabela_com_Criterio(ObteTo.Definicoes.Constante.Tabela.Fornecedor, Campos.Codigo + " = " + Codigo);

                    if (Dt.Rows.Count > 0)
                    {

                        this.Entidade.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Dt.Rows[0][Campos.Codigo]);

                        // With ciclos at 0 only the code is set; with a positive value the entity
                        // loads itself and receives ciclos to decide how far to go.
                        if (ciclos > 0)
                        {
                            this.Entidade.Get(ciclos);
                        }
                        return this;
                    }
                }

                // A missing row, or a Codigo of 0 or less, gives a new empty instance rather than
                // this one; a caught exception does the same.
                return new FornecedoresRentatix();
            }
            catch (Exception)
            {

                return new FornecedoresRentatix();
            }
        }

        /// <summary>
        /// GetCampos and GetValores must add entries in the same order and under the same
        /// condition, because the insert and the update pair names with values by index. With
        /// Entidade.Codigo at 0 both lists are empty.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();

            try
            {
                if (this.Entidade.Codigo > 0) Campos.Add(FornecedoresRentatix.Campos.Codigo);

            }
            catch (Exception)
            {


            }
            return Campos;
        }

        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();

            try
            {
                if (this.Entidade.Codigo > 0) Valores.Add(this.Entidade.Codigo);

            }
            catch (Exception)
            {


            }

            return Valores;
        }


        /// <summary>
        /// A positive Codigo means the row is taken to exist, so the call becomes an update.
        /// Otherwise a new row is inserted, and Codigo is left as it was.
        /// </summary>
        public bool Inserir()
        {
            bool Retorno = false;
            if (this.Codigo > 0)
            {
                return Actualizar();

            }
            else
            {
                try
                {
                    Retorno = ObteTo.Business.Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
                }
                catch (Exception ex)
                {

                    return false;
                }

                return Retorno;
            }
        }

        /// <summary>
        /// This returns whatever Update reports, or false on an exception.
        /// </summary>
        public bool Actualizar()
        {

            bool Retorno = false;

            try
            {
                // this.Codigo is the key of the row to update.
                Retorno = ObteTo.Business.Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), this.Codigo);

                return Retorno;
            }
            catch (Exception ex)
            {

                return false;
            }


        }

        public static DataTable BuscarEntidade(string Descricao)
        {
            DataTable Dt = new DataTable();
            try
            {
                String Sql = "select Fornecedores.CodEntidade as Codigo, entidades.nome, entidades.contribuinte from Fornecedores";

                // The name is uppercased, and backslashes and single quotes are doubled before it
                // goes into the LIKE pattern, so d'ar becomes '%D''AR%'. A null Descricao throws
                // inside the try, and the method then returns the empty table.
                Sql = Sql + " join entidades on entidades.codigo = fornecedores.codentidade where entidades.codigo > 3 and entidades.codempresa=" + ObteTo.Business.Motor.Empresa.Codigo + " and entidades.status = 1 and entidades.nome like '%" + Descricao.ToUpper().Replace("\\", "\\\\").Replace("'", "''") + "%'";

                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)resultado;

            }
            catch (Exception)
            {
            }
            return Dt;
        }

        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Fornecedor;

        public static class Campos
        {
            public static string Codigo = ObteTo.Definicoes.Constante.Campo.CodEntidade;

        }
    }
}
