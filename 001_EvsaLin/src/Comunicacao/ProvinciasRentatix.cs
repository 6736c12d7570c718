/*
 * Loads and saves rows of the province table, each linked to a country by code. Get fills the
 * description, abbreviation and country code from the row, then loads the country unless Ciclo is
 * 0. Inserir creates the row and keeps the code it gets back, or updates when a code already
 * exists; both build parallel column and value lists from the set fields.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;

namespace Comunicacao
{
    public class ProvinciasRentatix
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Abreviatura { get; set; }
        /// <summary>
        /// Holds only the country code until Get loads the country.
        /// </summary>
        public PaisesRentatix Pais = new PaisesRentatix();
        public ProvinciasRentatix()
        {

        }
        public ProvinciasRentatix(object Codigo)
        {
            this.Codigo = Codigo.GetNumero();
        }
        public class Campos
        {
            public static string Codigo = Campo.Codigo;
            public static string Descricao = Campo.Descricao;
            public static string CodPais = Campo.CodPais;
            public static string Abreviatura = Campo.Abreviatura;
        }
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Provincias;


        /// <summary>
        /// Returns this instance when its row exists, otherwise a new blank one;
        /// MunicipiosRentatix.Get ignores the result and relies on this instance being filled. Any
        /// nonzero Ciclo loads the country, and the value is not passed further.
        /// </summary>
        public ProvinciasRentatix Get(int Ciclo)
        {
            try
            {
                if (Codigo == 0) return new ProvinciasRentatix();
                DataTable Dados = Motor.BuscarTabela_com_Criterio(Tabela, Campo.Codigo + " =" + Codigo.ToString());
                if (Dados.Rows.Count > 0)
                {
                    Descricao = Dados.Rows[0][Campos.Descricao].ToString();
                    Pais.Codigo = Conversor.GetNumero(Dados.Rows[0][Campos.CodPais].ToString());
                    Abreviatura = Dados.Rows[0][Campos.Abreviatura].ToString();
                    if (Ciclo == 0)
                        return this;
                    Pais.Get();
                    return this;
                }
                return new ProvinciasRentatix();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return new ProvinciasRentatix();
            }
        }

        /// <summary>
        /// Parallel to GetValores: both test the same fields in the same order, so each value lands
        /// in its column.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) Campos.Add(ProvinciasRentatix.Campos.Descricao);
                if (Pais.Codigo > 0) Campos.Add(ProvinciasRentatix.Campos.CodPais);
                if (!string.IsNullOrEmpty(Abreviatura)) Campos.Add(ProvinciasRentatix.Campos.Abreviatura);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Campos;
        }
        List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) Valores.Add(Descricao);
                if (Pais.Codigo > 0) Valores.Add(Pais.Codigo);
                if (!string.IsNullOrEmpty(Abreviatura)) Valores.Add(Abreviatura);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Valores;
        }

        /// <summary>
        /// Returns true only when the insert yields a code above zero, which is kept in Codigo so a
        /// later Inserir updates that row instead of adding another. An instance that already has a
        /// code goes straight to Actualizar.
        /// </summary>
        public bool Inserir()
        {
            bool Resposta = false;
            if (Codigo > 0) return Actualizar();
            try
            {
                Codigo = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));
                if (Codigo > 0)
                {
                    Resposta = true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
            return Resposta;
        }
        /// <summary>
        /// Updates the row with code Codigo from the set fields; fields left empty keep their
        /// stored values.
        /// </summary>
        public bool Actualizar()
        {
            bool Resposta = false;
            try
            {
                Resposta = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
            return Resposta;
        }
    }
}
