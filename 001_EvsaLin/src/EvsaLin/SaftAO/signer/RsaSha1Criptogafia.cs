using System;
using System.Security.Cryptography;
using System.Text;

namespace EvsaLin.SaftAO.signer
{
    /// <summary>
    /// Assinatura dos documentos (cadeia de hash da AGT): RSA com SHA-1 do texto, em Base64.
    /// </summary>
    public static class RsaSha1Criptogafia
    {
        /// <summary>
        /// chavePrivada: a chave RSA em XML (RSAKeyValue).
        /// </summary>
        public static string Assinatura(string texto, string chavePrivada)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(chavePrivada);
                byte[] assinatura = rsa.SignData(Encoding.UTF8.GetBytes(texto), new SHA1CryptoServiceProvider());
                return Convert.ToBase64String(assinatura);
            }
        }
    }

    public static class AGTAssinatura
    {
        /// <summary>
        /// Chave de desenvolvimento (RSA 1024). Na instalação certificada é substituída pela chave
        /// privada do produtor registada na AGT.
        /// </summary>
        public static string ChavePrivadaAGT = "<RSAKeyValue><Modulus>olEJb+VqTy4Gs+P4RSqRjq3dphXOx5cne3hE2CZc+6tU0ATHg99jdID4HhF94gD3brr+bBd0K+keV7OxSM6BUXwbcBGi904Y7GRsNGIzIpN7DXnUz2LQCb5YUreupPmSLl1/so5kxS1PMWFnM/G7UJpd5bS96SllkGp2D/5V+Ek=</Modulus><Exponent>AQAB</Exponent><P>1vunOxf/9xtQfopME0kdDG1ooZxfHeK6tEGfijRY2lVc2ftgGfGeWLdYdC3d/sl1KGQmNV74qMFV+NfX/4XlBw==</P><Q>wUkDGKj+zGNoCwilkSuqi8xQ2wnyTuUJ8nBRO5ATjF+p8bFS+x8PAwYW1g3in2qd9Ai6SUvNbq8FzlGUnIi0Lw==</Q><DP>cb0oh9I1wRW5a4ldoGJxNO75iW9Cv3wCDXYeoy74x2KcQlOFT5SOkx9FdAoERlVtX5ZExL3fTuEizAneJDlBpw==</DP><DQ>Wa2NgTiPl7cbg9sMLpHK/Dfc3/P6d75u4gxYtEEBwOR1zgzPCnJ7nZSKreAdYIewJ5SREgbYlt0f3X0ebY5Dww==</DQ><InverseQ>AHykMR8rDn4tj+2nf1xUkRgILRxGuEm43XN8sxXW4xjgjJnFJMrf0snZKprlZC2z3ZWTUlR97F+82XOB9A3X5w==</InverseQ><D>jgb8i/Wg9RGf+c4zUkoyPTdzZ71TRx/DA220R7Ih0HEVcEOOVJymSK4E7UJ+9L/FwhVLREetdjKwQytPqBZR3hbNug8xaCnXTiJj0tt2cePCQPybrsoWaGaORsvIF6KictpNVw/R/ll5Ae0GLw5amvrVZ6ruSdSPy3RMPfZj3xU=</D></RSAKeyValue>";
    }
}
