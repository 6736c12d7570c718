/*
 * Stores a chosen TemaType in a private static field that defaults to Laranja.
 */
namespace Rentatix.resource.RentatixThema
{
    public static class Tema
    {
        public static void GetTema(TemaType tematype=TemaType.Laranja)
        {
            tema = tematype;
        }
        private static TemaType tema = TemaType.Laranja;
    }
}
