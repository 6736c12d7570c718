/*
 * Static slots for a name and an image, held both as an Image and as raw bytes.
 */
using System.Drawing;

namespace Rentatix.Cache
{
    public static class CacheMain
    {
        public static string Name { get; private set; }
        public static Image Imagem { get; private set; }
        public static byte[] Imagem2 { get; private set; }
    }
}
