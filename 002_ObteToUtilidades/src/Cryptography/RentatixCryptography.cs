using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace ObteTo.Utilidades.Cryptography
{
    /// <summary>
    /// Cifra reversível do programa para as palavras-passe, as linhas de licença, a data do último
    /// acesso e as cópias de segurança. O mesmo texto dá sempre o mesmo resultado, porque as
    /// consultas comparam o valor cifrado guardado.
    /// </summary>
    public static class RentatixCryptography
    {
        private static string chave = "<RENTATIX_CRYPTO_KEY>";

        public static string EncryptN(string texto)
        {
            return EncryptN(texto, chave);
        }

        public static string DecryptN(string texto)
        {
            return DecryptN(texto, chave);
        }

        public static string EncryptN(string texto, string chave)
        {
            try
            {
                using (Aes aes = CriarAes(chave))
                using (ICryptoTransform cifra = aes.CreateEncryptor())
                {
                    byte[] dados = Encoding.UTF8.GetBytes(texto ?? "");
                    return Convert.ToBase64String(cifra.TransformFinalBlock(dados, 0, dados.Length));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Vazio quando o texto não foi cifrado com esta chave.
        /// </summary>
        public static string DecryptN(string texto, string chave)
        {
            try
            {
                using (Aes aes = CriarAes(chave))
                using (ICryptoTransform cifra = aes.CreateDecryptor())
                {
                    byte[] dados = Convert.FromBase64String(texto.Trim());
                    return Encoding.UTF8.GetString(cifra.TransformFinalBlock(dados, 0, dados.Length));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static Aes CriarAes(string chave)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(chave));
            using (MD5 md5 = MD5.Create())
                aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(chave));
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }

    /// <summary>
    /// Cópias de segurança comprimidas: texto em Base64 de um GZip do texto UTF-8.
    /// </summary>
    public static class RentatixCompressor
    {
        public static string Decompress(string texto)
        {
            byte[] dados = Convert.FromBase64String(texto.Trim());
            using (GZipStream zip = new GZipStream(new MemoryStream(dados), CompressionMode.Decompress))
            using (StreamReader leitor = new StreamReader(zip, Encoding.UTF8))
                return leitor.ReadToEnd();
        }
    }
}
