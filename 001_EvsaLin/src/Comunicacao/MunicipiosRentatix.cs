/*
 * Loads and saves rows of the municipality table, each linked to a province by code. Get fills the
 * instance from its row and, unless Ciclo is 0, passes Ciclo on to the province's Get, which in
 * turn loads the country. Inserir and Actualizar send the set fields to Motor.Conexao as parallel
 * column and value lists, logging errors and returning false.
 */
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace Comunicacao
{
    public class MunicipiosRentatix
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Holds only the province code until Get runs with a nonzero Ciclo.
        /// </summary>
        public ProvinciasRentatix Provincia = new ProvinciasRentatix();
        public MunicipiosRentatix()
        {

        }
        public MunicipiosRentatix(object Codigo)
        {
            this.Codigo = Codigo.GetNumero();
        }
        public class Campos
        {
            public static string Codigo = Campo.Codigo;
            public static string Descricao = Campo.Descricao;
            public static string CodProvincia = Campo.CodProvincia;
        }
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Municipios;

        /// <summary>
        /// Returns this instance filled from its row, or a new blank instance when Codigo is 0, no
        /// row is found or the read throws. Only a Ciclo of exactly 0 skips the province, so
        /// negative values load it too.
        /// </summary>
        public MunicipiosRentatix Get(int Ciclo)
        {
            try
            {
                if (Codigo == 0) return new MunicipiosRentatix();
                DataTable Dados = Motor.BuscarTabela_com_Criterio(Tabela, Campo.Codigo + " =" + Codigo.ToString());
                if (Dados.Rows.Count > 0)
                {
                    Descricao = Dados.Rows[0][Campos.Descricao].ToString();
                    Provincia.Codigo = Conversor.GetNumero(Dados.Rows[0][Campos.CodProvincia].ToString());
                    if (Ciclo == 0)
                        return this;
                    Provincia.Get(Ciclo);
                    return this;
                }
                return new MunicipiosRentatix();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return new MunicipiosRentatix();
            }
        }

        /// <summary>
        /// Column list for the fields that are set; GetValores must keep the same conditions and
        /// order so the values match the columns.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) Campos.Add(MunicipiosRentatix.Campos.Descricao);
                if (Provincia.Codigo > 0) Campos.Add(MunicipiosRentatix.Campos.CodProvincia);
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
                // Descriptions are saved upper-case, whatever case they were typed in.
                if (!string.IsNullOrEmpty(Descricao)) Valores.Add(Descricao.ToUpper());
                if (Provincia.Codigo > 0) Valores.Add(Provincia.Codigo);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Valores;
        }

        /// <summary>
        /// Inserts when Codigo is 0 or less and updates otherwise; the new row's code is not read
        /// back, so Codigo stays as it was.
        /// </summary>
        public bool Inserir()
        {
            bool Resposta = false;
            if (Codigo > 0) return Actualizar();
            try
            {
                Resposta = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
            return Resposta;
        }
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
