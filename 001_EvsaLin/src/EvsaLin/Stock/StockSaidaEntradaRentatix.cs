/*
 * Links a stock entry to a stock exit with a quantity, mapping one row of the StockSaidaEntrada
 * table to an object that can be loaded, inserted or updated through Motor. Get reads the row for
 * Codigo and, when ciclos is positive, also loads the referenced entry and exit objects. GetCampos
 * and GetValores build parallel column-name and value lists, which Inserir and Actualizar hand to
 * the connection. Inserir switches to Actualizar when Codigo is already set. GetPorSaida returns
 * every link row for a given exit.
 */
using ObteTo.Business;
using System;
using System.Collections.Generic;
using System.Data;
using ObteTo.Utilidades;
using Constante = ObteTo.Definicoes.Constante;

namespace EvsaLin.Stock
{
    public class StockSaidaEntradaRentatix
    {
        /// <summary>
        /// Column names come from shared constants; Get, GetCampos and GetPorSaida use these both
        /// to index rows and to build criteria.
        /// </summary>
        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string CodStockEntrada = Constante.Campo.CodStockEntrada;
            public static string CodStockSaida = Constante.Campo.CodStockSaida;
            public static string Qtdade = Constante.Campo.Qtdade;
        

        }

        public static String Tabela = Constante.Tabela.StockSaidaEntrada;


        #region Propriedades

        public int Codigo { get; set; }
        public Double Qtdade { get; set; }
        public StockEntradaRentatix StockEntrada = new StockEntradaRentatix();
        public StockSaidaRentatix StockSaida = new StockSaidaRentatix();
        #endregion
        #region Métodos
        public StockSaidaEntradaRentatix() { }

        public StockSaidaEntradaRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }


        /// <summary>
        /// Returns a fresh empty instance instead of this when Codigo is 0, no row matches or
        /// anything throws, so callers must use the returned object. ciclos is passed unchanged to
        /// the child loads; 0 or less stops once the foreign-key codes are set.
        /// </summary>
        public StockSaidaEntradaRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo == 0)
                    return new StockSaidaEntradaRentatix();

                DataTable tabela = Motor.BuscarTabela_com_Criterio(StockSaidaEntradaRentatix.Tabela, Constante.Campo.Codigo + " =" + Codigo);
                if (tabela.Rows.Count <= 0)
                    return new StockSaidaEntradaRentatix();

                StockEntrada.Codigo = Conversor.GetNumero(tabela.Rows[0][StockSaidaEntradaRentatix.Campos.CodStockEntrada]);
                StockSaida.Codigo = Conversor.GetNumero(tabela.Rows[0][StockSaidaEntradaRentatix.Campos.CodStockSaida]);
                Qtdade = Conversor.GetDouble(tabela.Rows[0][StockSaidaEntradaRentatix.Campos.Qtdade]);


                if (ciclos <= 0)
                    return this;


                StockEntrada.Get(ciclos);
                StockSaida.Get(ciclos);
                return this;
            }
            catch (Exception)
            {
                return new StockSaidaEntradaRentatix();
            }
        }
        /// <summary>
        /// Must stay in step with GetValores: each column is added under the same condition and in
        /// the same order, so names and values line up by index. A Qtdade of 0 is still written; a
        /// negative one is left out.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> listaDeCampos = new List<string>();
            try
            {

                if (StockEntrada.Codigo > 0) listaDeCampos.Add(StockSaidaEntradaRentatix.Campos.CodStockEntrada);
                if (StockSaida.Codigo > 0) listaDeCampos.Add(StockSaidaEntradaRentatix.Campos.CodStockSaida);
                if (Qtdade >= 0) listaDeCampos.Add(StockSaidaEntradaRentatix.Campos.Qtdade);
            }
            catch (Exception)
            {
            }
            return listaDeCampos;

        }
        List<object> GetValores()
        {
            List<object> listaDeValores = new List<object>();
            try
            {
                if (StockEntrada.Codigo > 0) listaDeValores.Add(StockEntrada.Codigo);
                if (StockSaida.Codigo > 0) listaDeValores.Add(StockSaida.Codigo);
                if (Qtdade >= 0) listaDeValores.Add(Qtdade);

            }
            catch (Exception)
            {

            }
            return listaDeValores;
        }
        /// <summary>
        /// Stores the generated key in Codigo, so a second call on the same object updates instead
        /// of inserting again; a key of 0 or less counts as failure.
        /// </summary>
        public bool Inserir()
        {
            bool retorno = false;
            if (Codigo > 0)
                return Actualizar();
            else
            {
                try
                {
                    Codigo = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));

                    if (Codigo > 0)
                    {
                        retorno = true;
                    }

                }
                catch (Exception)
                {
                    return false;
                }
                return retorno;

            }
        }
        public bool Actualizar()
        {
            bool retorno;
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
        #endregion

        #region Métodos de busca

        /// <summary>
        /// Returns an empty table when the query throws, so an error and no matching rows look the
        /// same to the caller.
        /// </summary>
        public static DataTable GetPorSaida(int CodSaida)
        {
            DataTable retorno = new DataTable();
            try
            {
                retorno = Motor.BuscarTabela_com_Criterio(Tabela, StockSaidaEntradaRentatix.Campos.CodStockSaida + " =" + CodSaida);

            }
            catch
            {
            }
            return retorno;
        }



        #endregion





    }


}
