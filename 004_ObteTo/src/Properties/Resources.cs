using System.IO;

namespace ObteTo.Properties
{
    /// <summary>
    /// As imagens dos documentos impressos: a marca de anulado, a de demonstração e o logotipo da
    /// AGT junto ao código QR. Vêm de Properties/Imagens, embutidas no programa (imagens em branco
    /// até serem substituídas pelas definitivas).
    /// </summary>
    internal static class Resources
    {
        internal static byte[] ANULADO { get { return Ler("ANULADO"); } }
        internal static byte[] DEMO_A4_copy { get { return Ler("DEMO_A4_copy"); } }
        internal static byte[] logo_agt { get { return Ler("logo_agt"); } }

        private static byte[] Ler(string nome)
        {
            using (Stream fonte = typeof(Resources).Assembly.GetManifestResourceStream("ObteTo.Properties.Imagens." + nome + ".png"))
            using (MemoryStream destino = new MemoryStream())
            {
                fonte.CopyTo(destino);
                return destino.ToArray();
            }
        }
    }
}
