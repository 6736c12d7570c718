/*
 * Stores an index definition as its syntax text, optionally paired with an operation from a
 * numbered enum covering comparisons and uniqueness.
 */
namespace ObteTo.Database
{
    public class Indice
    {
        public string Sintaxe { get; set; }
        /// <summary>
        /// Members start at 1, so an unset Operacao holds 0, which matches no named member.
        /// </summary>
        public enum Operacao
        {
            MAIOR = 1,
            MENOR = 2,
            IGUAL = 3,
            MAIOROUIGUAL =4,
            MENOROUIGUAL = 5,
            UNIQUE = 6
        }

        private string CampoLocal { get; set; }
        private string TabelaEstrangeira { get; set; }
        private string CampoEstrangeiro { get; set; }

        public Operacao _Operacao { get; set; }

        /// <summary>
        /// Leaves _Operacao at its default 0.
        /// </summary>
        public Indice(string Sintaxe) 
        {
            this.Sintaxe = Sintaxe;
        }

        public Indice(string Sintaxe, Operacao operacao)
        {
            this.Sintaxe = Sintaxe;
            _Operacao = operacao;
        }
    }
}
