using System;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace ObteTo.Utilidades
{
    /// <summary>
    /// Conversões dos valores lidos da base de dados e dos ecrãs. Métodos estáticos simples, para
    /// que DocumentoRentatix os chame através de "using static"; a forma x.GetNumero() está em
    /// ConversorExtensoes.
    /// </summary>
    public static class Conversor
    {
        public static int GetNumero(object Valor)
        {
            try
            {
                return Convert.ToInt32(Valor);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Um texto aceita vírgula decimal ("6,5", "1.234,56 Kz") e ponto decimal ("6.5").
        /// </summary>
        public static double GetDouble(object Valor)
        {
            try
            {
                if (Valor is string texto)
                {
                    texto = texto.Replace("Kz", "").Replace("€", "").Replace("R$", "").Replace("$", "").Replace(" ", "").Trim();
                    if (texto.Contains(","))
                        texto = texto.Replace(".", "").Replace(",", ".");
                    return double.Parse(texto, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                return Convert.ToDouble(Valor);
            }
            catch (Exception)
            {
                return 0.00;
            }
        }

        public static string GetString(object Valor)
        {
            if (Valor == null || Valor == DBNull.Value)
                return "";
            return Valor.ToString();
        }

        /// <summary>
        /// '1', "1" e "True" dão true; o resto dá false.
        /// </summary>
        public static bool GetStringToBool(object Valor)
        {
            string texto = GetString(Valor).Trim();
            return texto == "1" || texto.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static bool GetBooleano(object Valor)
        {
            if (Valor is bool b)
                return b;
            return GetNumero(Valor) == 1;
        }

        public static DateTime GetDateTime(object Valor)
        {
            try
            {
                if (Valor is DateTime data)
                    return data;
                return Convert.ToDateTime(Valor.ToString());
            }
            catch (Exception)
            {
                return new DateTime();
            }
        }

        public static DateTime GetDate(object Valor)
        {
            return GetDateTime(Valor).Date;
        }

        /// <summary>
        /// Formato das assinaturas AGT e do SAF-T: duas casas, ponto decimal, sem separador de
        /// milhares ("1234.50"). Vazio quando o valor não é número.
        /// </summary>
        public static string GetDoubleAssinatura(object Valor)
        {
            try
            {
                return Convert.ToDouble(Valor is string ? (object)GetDouble(Valor) : Valor).ToString("0.00", CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string FormatoData(DateTime Data)
        {
            return Data.ToString("yyyy-MM-dd");
        }

        public static string GetFormatoDataDocumentos(DateTime Data)
        {
            return Data.ToString("dd/MM/yyyy");
        }

        public static string GetDataTimeMysqlStartAnd(DateTime Data, bool Start = true)
        {
            if (Start)
                Data = new DateTime(Data.Year, Data.Month, Data.Day, 0, 0, 0);
            else
                Data = new DateTime(Data.Year, Data.Month, Data.Day, 23, 59, 59);
            return Data.ToString("yyyy-M-dd HH:mm:ss");
        }

        public static Image ImageFromBytes(object Valor)
        {
            try
            {
                byte[] dados = Valor as byte[];
                if (dados == null || dados.Length == 0)
                    return null;
                using (MemoryStream ms = new MemoryStream(dados))
                    return new Bitmap(Image.FromStream(ms));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static byte[] ImagemParaByte(Image Imagem)
        {
            if (Imagem == null)
                return null;
            using (MemoryStream ms = new MemoryStream())
            {
                Imagem.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// A forma de extensão de Conversor: valor.GetNumero(), texto.GetDouble().
    /// </summary>
    public static class ConversorExtensoes
    {
        public static int GetNumero(this object Valor)
        {
            return Conversor.GetNumero(Valor);
        }

        public static double GetDouble(this object Valor)
        {
            return Conversor.GetDouble(Valor);
        }
    }
}
