namespace ObteTo.Definicoes
{
    /// <summary>
    /// Base das classes *Rentatix que se lêem com Get(ciclos): NivelGet dá nome à profundidade.
    /// </summary>
    public abstract class BaseRentatix
    {
        /// <summary>
        /// Nivel0 lê só a linha; cada nível a mais lê também as entidades ligadas.
        /// </summary>
        public enum NivelGet
        {
            Nivel0,
            Nivel1,
            Nivel2
        }
    }
}
