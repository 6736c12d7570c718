using System.Drawing;
using System.IO;
using QRCoder;
using ZXing;
using ZXing.Common;

namespace ObteTo.Utilidades
{
    /// <summary>
    /// Imagens dos documentos impressos: fotografias em bytes, o código QR e o código de barras.
    /// </summary>
    public static class ConversorImagens
    {
        public static byte[] ImagemParaByte(Image Imagem)
        {
            return Conversor.ImagemParaByte(Imagem);
        }

        public static Image byteparaImagem(byte[] Dados)
        {
            return Conversor.ImageFromBytes(Dados);
        }

        /// <summary>
        /// O código QR do texto, em PNG; com logo, este fica ao centro.
        /// </summary>
        public static byte[] buscarQr(string Texto, Image Logo = null)
        {
            using (QRCodeGenerator gerador = new QRCodeGenerator())
            using (QRCodeData dados = gerador.CreateQrCode(Texto ?? "", QRCodeGenerator.ECCLevel.Q))
            using (QRCode codigo = new QRCode(dados))
            using (Bitmap imagem = codigo.GetGraphic(5, Color.Black, Color.White, Logo as Bitmap ?? (Logo != null ? new Bitmap(Logo) : null)))
                return Conversor.ImagemParaByte(imagem);
        }

        /// <summary>
        /// O código de barras CODE 128 do texto, em PNG, com a largura e a altura dadas.
        /// </summary>
        public static byte[] buscarBarcod(string Texto, int Largura, int Altura)
        {
            BarcodeWriterPixelData escritor = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Width = Largura, Height = Altura, Margin = 2 }
            };
            ZXing.Rendering.PixelData pixels = escritor.Write(Texto ?? "");
            using (Bitmap imagem = new Bitmap(pixels.Width, pixels.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb))
            {
                System.Drawing.Imaging.BitmapData bits = imagem.LockBits(new Rectangle(0, 0, pixels.Width, pixels.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                System.Runtime.InteropServices.Marshal.Copy(pixels.Pixels, 0, bits.Scan0, pixels.Pixels.Length);
                imagem.UnlockBits(bits);
                return Conversor.ImagemParaByte(imagem);
            }
        }
    }
}
