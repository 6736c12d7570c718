/*
 * Holds one foreign key: its name, the local table and column, and the referenced table and
 * column, with Valida telling whether it carries a definition.
 */
namespace ObteTo.Database
{
    public class ChaveEstrangeira
    {
        public enum TipoLink
        {
            ONDELETECASCADE = 1,
            OTHER = 2,
        }

        public string Nome { get; set; }

        public string TabelaLocal { get; set; }

        public string CampoLocal { get; set; }

        public string TabelaEstrangeira { get; set; }

        public string CampoEstrangeiro { get; set; }

        public bool Valida = true;

        public ChaveEstrangeira(string TabelaEstrangeira, string CampoEstrangeiro)
        {
            // CampoLocal is still null here, and string.Format renders a null argument as empty,
            // so with BdIndexCount at 3 the name is "fk__3".
            Nome = string.Format("fk_{0}_{1}", CampoLocal, Definicoes.BdIndexCount);
            this.TabelaEstrangeira = TabelaEstrangeira;
            this.CampoEstrangeiro = CampoEstrangeiro;
        }

        public ChaveEstrangeira(string Nome, string TabelaLocal, string CampoLocal, string TabelaEstrangeira, string CampoEstrangeiro)
        {
            this.Nome = Nome;
            this.TabelaLocal = TabelaLocal;
            this.CampoLocal = CampoLocal;
            this.TabelaEstrangeira = TabelaEstrangeira;
            this.CampoEstrangeiro = CampoEstrangeiro;
        }

        public ChaveEstrangeira()
        {
            // The parameterless form leaves every name null and flags the key as not valid.
            Valida = false;
        }
    }
}
