using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvsaLin.Financeiro
{
    /// <summary>
    /// Esta classe contém métodos e atributos acerca de um câmbio
    /// </summary>
    public class CambioRentatix
    {
        //tabela de armazenamento
        public static string Tabela = Constante.Tabela.Cambios;

        /// <summary>
        /// campos onde será armazenado
        /// </summary>
        public class Campos
        {
            /// <summary>
            /// o campo codigo do cambio
            /// </summary>
            public static string Codigo = Constante.Campo.Codigo;

            /// <summary>
            /// o campo valor de origem do câmbio
            /// </summary>
            public static string ValorOrigem = Constante.Campo.ValorOrigem;

            /// <summary>
            /// o campo valor pretendido
            /// </summary>
            public static string ValorPretendido = Constante.Campo.ValorPretendido;

            /// <summary>
            /// o campo da moeda que esta a ser armazenado
            /// </summary>
            public static string MoedaOrigem = Constante.Campo.MoedaOrigem;

            /// <summary>
            /// o campo da moeda de destino a ser convertida
            /// </summary>
            public static string MoedaDestino = Constante.Campo.MoedaDestino;
        }

        /// <summary>
        /// o codigo do cambio
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// o valor do cambio, o valor que deverá ser redefinido
        /// </summary>
        public double ValorOrigem { get; set; }

        /// <summary>
        /// o valor resultante do câmbio
        /// </summary>
        public double ValorPretendido { get; set; }

        /// <summary>
        /// a moeda de destino
        /// </summary>
        public MoedaRentatix MoedaDestino = new MoedaRentatix();

        /// <summary>
        /// a moeda de origem
        /// </summary>
        public MoedaRentatix MoedaOrigem = new MoedaRentatix();

        /// <summary>
        /// construtor por omissão
        /// </summary>
        public CambioRentatix()
        {
        }

        /// <summary>
        /// construtor com o codigo do câmbio
        /// </summary>
        public CambioRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// todos os atributos dentro de um cambio
        /// </summary>
        /// <param name="ciclos">o número de niveis a  buscar</param>
        /// <returns>retorna a variante da classe CambioRentatix </returns>
        public CambioRentatix Get(int ciclos)
        {
            try
            {
                //em  caso de o codigo do ser zero nao avançar
                if (Codigo == 0)
                    return new CambioRentatix();

                // A missing row or any exception yields a fresh empty instance rather than this,
                // so callers must use the returned object, not the one they called Get on.
                DataTable RS = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());

                ///verificar se houve alguma linha afectada
                if (RS.Rows.Count > 0)
                {
                    //buscar os valores
                    ValorOrigem = Conversor.GetDouble(RS.Rows[0][Campos.ValorOrigem]);
                    ValorPretendido = Conversor.GetDouble(RS.Rows[0][Campos.ValorPretendido]);
                    MoedaDestino.Codigo = Conversor.GetNumero(RS.Rows[0][Campos.MoedaDestino]);
                    MoedaOrigem.Codigo = Conversor.GetNumero(RS.Rows[0][Campos.MoedaOrigem]);

                    //verificar se há o que buscar, pela incidencia dos ciclos
                    if (ciclos <= 0)
                        return this;
                    else
                    {
                        // Only one level of currencies is loaded here; ciclos is decremented but
                        // the currencies' Get takes no depth, so any value above zero behaves like
                        // one.
                        ciclos--;
                        MoedaDestino.Get();
                        MoedaOrigem.Get();
                    }
                }
                else
                    return new CambioRentatix();
                return this;
            }
            catch (Exception) { return new CambioRentatix(); }
        }

        /// <summary>
        /// coleccao de campos
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Lista = new List<string>();
            try
            {
                // Zero or negative values are left out of the column list, so a zero rate or an
                // unset currency is never written and the stored value keeps its previous content
                // on update.
                if (ValorOrigem > 0)
                    Lista.Add(Campos.ValorOrigem);

                if (ValorPretendido > 0)
                    Lista.Add(Campos.ValorPretendido);

                if (MoedaOrigem.Codigo > 0)
                    Lista.Add(Campos.MoedaOrigem);

                if (MoedaDestino.Codigo > 0)
                    Lista.Add(Campos.MoedaDestino);
            }
            catch (Exception) { }
            return Lista;
        }

        /// <summary>
        /// coleccao de valores
        /// </summary>
        private List<object> GetValores()
        {
            List<object> Lista = new List<object>();
            try
            {
                // Must keep the same conditions and order as GetCampos, because the two lists are
                // paired by position; a value added here without its column would shift every
                // later pair.
                if (ValorOrigem > 0)
                    Lista.Add(ValorOrigem);

                if (ValorPretendido > 0)
                    Lista.Add(ValorPretendido);

                if (MoedaOrigem.Codigo > 0)
                    Lista.Add(MoedaOrigem.Codigo);

                if (MoedaDestino.Codigo > 0)
                    Lista.Add(MoedaDestino.Codigo);
            }
            catch (Exception) { }
            return Lista;
        }

        /// <summary>
        /// inserir o código
        /// </summary>
        /// <returns></returns>
        public int Inserir()
        {
            // An existing code turns insert into update, and the bool result is converted to a
            // number, so the caller gets that conversion of true or false instead of the record
            // code.
            if (Codigo > 0)
                return Conversor.GetNumero(Actualizar());
            try
            {
                string Cod = Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores());
                Codigo = Conversor.GetNumero(Cod);
            }
            catch (Exception)
            {
                // Zero signals failure; Codigo keeps whatever value it had before the call.
                return 0;
            }
            return Codigo;
        }

        /// <summary>
        /// Actualizar o conteudo
        /// </summary>
        /// <returns></returns>
        public bool Actualizar()
        {
            bool EXITO = false;
            try
            {
                EXITO = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return EXITO;
        }

        /// <summary>
        /// eliminar os dados
        /// </summary>
        /// <returns></returns>
        public bool Eliminar()
        {
            bool EXITO = false;
            try
            {
                // Deletes by code alone; with Codigo zero the criterion matches only a row whose
                // code is zero.
                EXITO = Motor.Conexao.Delete(Tabela, Campos.Codigo + " = " + Codigo.ToString());
            }
            catch (Exception)
            {
                return false;
            }
            return EXITO;
        }

        /// <summary>
        /// buscar o codigo do cambio de uma determinada moeda
        /// </summary>
        /// <returns>retorna o codigo do câmbio de uma determinada moeda</returns>
        public static int GetCodigoCambioMoeda(object CodMoeda)
        {
            int codigo = 0;
            try
            {
                // Only the first row is read, so when several rates share the same destination
                // currency the one returned depends on the database row order; the first column is
                // taken to be the code.
                string sql = "select*from cambios where MoedaDestino=" + Conversor.GetNumero(CodMoeda).ToString();
                DataTable dados = Motor.Conexao.Select(sql);
                if (dados.Rows.Count > 0)
                {
                    codigo = Conversor.GetNumero(dados.Rows[0][0]);
                }
            }
            catch (Exception)
            {
                // Zero means both no rate found and a failed query.
                return 0;
            }
            return codigo;
        }
    }
}
