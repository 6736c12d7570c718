/*
 * Holds one query condition as four plain settable values (field name, value, kind of value and
 * comparison); nothing here checks or converts them.
 */
namespace Rentatix.Utilidades
{
    /// <summary>
    /// Uma condição de consulta: campo, valor, tipo do valor e operação.
    /// </summary>
    public class Criterio
    {
        public enum TipoDeCriterio
        {
            Inteiro,
            Texto,
            Data
        }

        public enum CriterioOperacao
        {
            Equal,
            Different,
            Like
        }

        public string Campo { get; set; }
        public object Valor { get; set; }
        public TipoDeCriterio Tipo { get; set; }
        public CriterioOperacao Operacao { get; set; }

        /// <summary>
        /// The parameters shadow the properties, so each assignment needs this. to reach the
        /// property instead of the argument.
        /// </summary>
        public Criterio(string Campo, object Valor, TipoDeCriterio Tipo, CriterioOperacao Operacao)
        {
            this.Campo = Campo;
            this.Valor = Valor;
            this.Tipo = Tipo;
            this.Operacao = Operacao;
        }
    }
}
