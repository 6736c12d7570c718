/*
 * Stores address text linked to an entity. Addresses can be loaded by their own code or by entity,
 * listed for an entity, or deleted for an entity. Get and GetPorCodEntidade copy one row into this
 * object. GetPorCodEntidade always loads the linked entity with a depth of 2. Inserir sends
 * existing records, those with a positive Codigo, to Actualizar. Both writes build their column
 * and value lists with GetCampos and GetValores, which must stay in the same order.
 */
using Comunicacao;
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using Definicoes = ObteTo.Definicoes;

namespace EvsaLin
{
    public class MoradaRentatix
    {
        public static string Tabela = Definicoes.Constante.Tabela.Moradas;

        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public EntidadeRentatix Entidade = new EntidadeRentatix();

        public static class Campos
        {
            public static string Codigo = Definicoes.Constante.Campo.Codigo;
            public static string Descricao = Definicoes.Constante.Campo.Descricao;
            public static string CodEntidade = Definicoes.Constante.Campo.CodEntidade;
        }

        public MoradaRentatix(){}

        public MoradaRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);

        }
        /// <summary>
        /// The entity's own data is loaded only when ciclos is positive. Otherwise only
        /// Entidade.Codigo is set. Failure cases return a new empty object, not this one.
        /// </summary>
        public MoradaRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo <= 0)
                    return new MoradaRentatix();
                DataTable table = Motor.BuscarTabela_com_Criterio(Tabela, Definicoes.Constante.Campo.Codigo + " = " + Codigo);
                if (table.Rows.Count > 0)
                {

                    Entidade.Codigo = Conversor.GetNumero(table.Rows[0][Campos.CodEntidade]);
                    Descricao = table.Rows[0][Campos.Descricao].ToString();

                    if (ciclos > 0)
                    {
                        Entidade.Get(ciclos);
                    }
                    return this;
                }
                return new MoradaRentatix();

            }
            catch (Exception)
            {
                return new MoradaRentatix();
            }
        }
        /// <summary>
        /// Only the first row is used when an entity has several addresses. BuscarMorada returns
        /// all of them. The entity is always loaded, passing 2 as its depth.
        /// </summary>
        public MoradaRentatix GetPorCodEntidade(object CodEntidade)
        {
            try
            {
                DataTable table = Motor.BuscarTabela_com_Criterio(Tabela, Definicoes.Constante.Campo.CodEntidade + " = " + Conversor.GetNumero(CodEntidade));
                if (table.Rows.Count > 0)
                {
                    Entidade.Codigo = Conversor.GetNumero(table.Rows[0][Campos.CodEntidade]);
                    Descricao = table.Rows[0][Campos.Descricao].ToString();
                    Entidade.Get(2);
                    return this;
                }
                return new MoradaRentatix();

            }
            catch (Exception)
            {
                return new MoradaRentatix();
            }
        }
        /// <summary>
        /// The description comes first and the entity code second, in both this method and
        /// GetValores, so that names and values pair up by index.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao))
                    Campos.Add(MoradaRentatix.Campos.Descricao);
                if (Entidade.Codigo > 0)
                    Campos.Add(MoradaRentatix.Campos.CodEntidade);

            }
            catch (Exception) { }
            return Campos;
        }
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao))
                    Valores.Add(Descricao);
                if (Entidade.Codigo>0)
                    Valores.Add(Entidade.Codigo);
            }
            catch (Exception) { }
            return Valores;
        }
        /// <summary>
        /// A positive Codigo leads to an update. Otherwise a new row is inserted, and the result is
        /// a boolean rather than the new key.
        /// </summary>
        public bool Inserir()
        {
            bool retorno = false;
            if (Codigo > 0)
                return Actualizar();
            
            try
            {
                retorno = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception)
            {
                return false;
            }
            return retorno;
        }
        public bool Actualizar()
        {
            bool retorno = false;
            try
            {
                retorno = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return retorno;
        }
        public static DataTable BuscarMorada(int CodEntidade)
        {
            DataTable dt = new DataTable();
            try
            {
                string qry = "select codigo, descricao FROM moradas where codentidade=" + CodEntidade;

                var Data = Motor.Conexao.Select(qry);
                dt = (DataTable)Data;
            }
            catch { }
            return dt;
        }
        /// <summary>
        /// Removes every address row whose entity code matches. Exceptions are swallowed and give
        /// false.
        /// </summary>
        public static bool EliminarPorEntidade(int CodEntidade)
        {
            bool retorno = false;
            try
            {
                retorno = Motor.Conexao.Delete(Tabela, Campos.CodEntidade + " = " + CodEntidade);
            }
            catch { }
            return retorno;
        }
    }
}
