/*
 * Maps one row of the tax-rate table, holding a description, a rate and the code of its tax, to an
 * object. Get loads it by Codigo, and Inserir or Actualizar write it back using the column and
 * value lists from GetCampos and GetValores. Errors are swallowed and turned into an empty object
 * or false.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
namespace EvsaLin
{
    public class TaxaImpostoRentatix
    {
        public static string Tabela = Constante.Tabela.ImpostoTaxa;
        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
            public static string Taxa = Constante.Campo.Taxa;
            public static string CodImposto = Constante.Campo.CodImposto;
        }
        public int Codigo { get; set; }
        public double Taxa { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Get sets only Imposto.Codigo; the tax record itself is not loaded here.
        /// </summary>
        public ImpostoRentatix Imposto = new ImpostoRentatix();

        public TaxaImpostoRentatix() { }
        public TaxaImpostoRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Returns this, filled from the row with this Codigo, or a new empty instance when Codigo
        /// is 0, no row matches or an exception occurs.
        /// </summary>
        public TaxaImpostoRentatix Get()
        {
            try
            {
                if (Codigo == 0) return new TaxaImpostoRentatix();
                DataTable Selecao = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Selecao.Rows.Count > 0)
                {

                    // Descricao is read from the Descricao column.
                    Descricao = Selecao.Rows[0][Campos.Descricao].ToString();
                    Taxa = Conversor.GetDouble(Selecao.Rows[0][Campos.Taxa]);
                    Imposto.Codigo = Conversor.GetNumero(Selecao.Rows[0][Campos.CodImposto].ToString());

                    return this;
                }
                return new TaxaImpostoRentatix();
            }
            catch (Exception) { return new TaxaImpostoRentatix(); }
        }
        /// <summary>
        /// Must stay in step with GetValores, because the two lists pair by position; the
        /// conditions and their order must be the same in both.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(TaxaImpostoRentatix.Campos.Descricao)) Campos.Add(TaxaImpostoRentatix.Campos.Descricao);
                // A rate of 0 is written, while a negative rate keeps the column out of the
                // statement.
                if (Taxa >= 0) Campos.Add(TaxaImpostoRentatix.Campos.Taxa);
                if (Imposto.Codigo > 0) Campos.Add(TaxaImpostoRentatix.Campos.CodImposto);
            }
            catch (Exception) { }
            return Campos;
        }
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(TaxaImpostoRentatix.Campos.Descricao)) Valores.Add(Descricao);
                if (Taxa >= 0) Valores.Add(Taxa);
                if (Imposto.Codigo > 0) Valores.Add(Imposto.Codigo);
            }
            catch (Exception) { }
            return Valores;
        }

        /// <summary>
        /// Insert reports only success, so Codigo stays 0 after a new row is added, and a second
        /// Inserir on the same object adds another row instead of updating.
        /// </summary>
        public bool Inserir()
        {
            bool Insercao = false;
            if (Codigo > 0) return Actualizar();
            else
            {
                try
                {
                    Insercao = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());

                }
                catch (Exception) { return false; }
                return Insercao;
            }

        }
        public bool Actualizar()
        {
            bool Actualizacao = false;
            try
            {
                // Updates the row keyed by Codigo, and any exception gives false.
                Actualizacao = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception) { return false; }
            return Actualizacao;
        }
    }

}
