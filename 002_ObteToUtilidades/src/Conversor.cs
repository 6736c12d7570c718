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
        /// Um texto aceita vírgula decimal ("6,5", "1.234,56 Kz", "1 234,56") e ponto decimal ("6.5").
        /// </summary>
        public static double GetDouble(object Valor)
        {
            try
            {
                if (Valor is string texto)
                {
                    texto = texto.Replace("Kz", "").Replace("€", "").Replace("R$", "").Replace("$", "").Replace(" ", "").Replace("\u00A0", "").Replace("\u202F", "").Trim();
                    // O separador de milhares do "N2" da cultura (espaço inseparável em pt); vírgula e ponto são tratados abaixo.
                    string milhares = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                    if (milhares.Length > 0 && milhares != "," && milhares != ".")
                        texto = texto.Replace(milhares, "");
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
        /// '1', "1", "True" e o 'S' (sim) que BdGerador.GravarConfig e UtilizadoresAdd gravam dão
        /// true; o resto dá false.
        /// </summary>
        public static bool GetStringToBool(object Valor)
        {
            string texto = GetString(Valor).Trim();
            return texto == "1" || texto == "S" || texto.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static bool GetBooleano(object Valor)
        {
            if (Valor is bool b)
                return b;
            // Uma marca gravada numa coluna de texto (as grelhas que seleccionam '' como coluna) volta como "True".
            if (Valor is string texto && bool.TryParse(texto, out b))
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

        public static decimal GetDecimal(object Valor)
        {
            return (decimal)GetDouble(Valor);
        }

        /// <summary>
        /// "1" para true e "0" para false, como as colunas CHAR(1) das definições.
        /// </summary>
        public static string GetBoolToString(this bool Valor)
        {
            return Valor ? "1" : "0";
        }

        public static string GetDataMysql(object Data)
        {
            return GetDateTime(Data).ToString("yyyy-MM-dd");
        }

        public static string GetDataTimeMysql(object Data)
        {
            return GetDateTime(Data).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Data escrita "yyyyMMdd"; DateTime vazio quando não o é.
        /// </summary>
        public static DateTime GetDateTimeFormatoUnido(string Data)
        {
            DateTime resultado;
            return DateTime.TryParseExact(Data, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out resultado) ? resultado : new DateTime();
        }

        /// <summary>
        /// Primeira letra de cada palavra em maiúscula e as restantes em minúscula.
        /// </summary>
        public static string MaiString(string Texto)
        {
            if (string.IsNullOrEmpty(Texto))
                return Texto;
            return CultureInfo.GetCultureInfo("pt-PT").TextInfo.ToTitleCase(Texto.ToLower());
        }

        public static string Extenso(double Valor)
        {
            return Extenso((decimal)Valor);
        }

        /// <summary>
        /// O valor por extenso em kwanzas e cêntimos: 1234,50 dá "mil duzentos e trinta e quatro
        /// kwanzas e cinquenta cêntimos".
        /// </summary>
        public static string Extenso(decimal Valor)
        {
            Valor = Math.Round(Math.Abs(Valor), 2);
            long inteiro = (long)Math.Floor(Valor);
            int centimos = (int)((Valor - inteiro) * 100);
            string texto = "";
            if (inteiro > 0)
                texto = NumeroExtenso(inteiro) + (inteiro == 1 ? " kwanza" : " kwanzas");
            if (centimos > 0)
                texto += (texto == "" ? "" : " e ") + NumeroExtenso(centimos) + (centimos == 1 ? " cêntimo" : " cêntimos");
            return texto == "" ? "zero kwanzas" : texto;
        }

        private static readonly string[] Unidades = { "", "um", "dois", "três", "quatro", "cinco", "seis", "sete", "oito", "nove", "dez", "onze", "doze", "treze", "catorze", "quinze", "dezasseis", "dezassete", "dezoito", "dezanove" };
        private static readonly string[] Dezenas = { "", "", "vinte", "trinta", "quarenta", "cinquenta", "sessenta", "setenta", "oitenta", "noventa" };
        private static readonly string[] Centenas = { "", "cento", "duzentos", "trezentos", "quatrocentos", "quinhentos", "seiscentos", "setecentos", "oitocentos", "novecentos" };

        private static string NumeroExtenso(long n)
        {
            if (n >= 1000000000)
                return Grupo(n / 1000000000, "mil milhões", "mil milhões") + Resto(n % 1000000000);
            if (n >= 1000000)
                return Grupo(n / 1000000, "milhão", "milhões") + Resto(n % 1000000);
            if (n >= 1000)
                return (n / 1000 == 1 ? "mil" : Ate999((int)(n / 1000)) + " mil") + Resto(n % 1000);
            return Ate999((int)n);
        }

        private static string Grupo(long n, string singular, string plural)
        {
            return NumeroExtenso(n) + " " + (n == 1 ? singular : plural);
        }

        /// <summary>
        /// O resto depois de mil ou milhão: "e" antes de um número redondo ou abaixo de cem.
        /// </summary>
        private static string Resto(long n)
        {
            if (n == 0)
                return "";
            return (n < 100 || (n < 1000 && n % 100 == 0) ? " e " : " ") + NumeroExtenso(n);
        }

        private static string Ate999(int n)
        {
            if (n == 100)
                return "cem";
            string texto = Centenas[n / 100];
            int d = n % 100;
            if (d == 0)
                return texto;
            string dezena = d < 20 ? Unidades[d] : Dezenas[d / 10] + (d % 10 > 0 ? " e " + Unidades[d % 10] : "");
            return texto == "" ? dezena : texto + " e " + dezena;
        }

        /// <summary>
        /// A imagem de um controlo Image do WPF como System.Drawing.Image; null sem imagem.
        /// </summary>
        public static Image ConvertImageToDrawing(System.Windows.Controls.Image Imagem)
        {
            System.Windows.Media.Imaging.BitmapSource fonte = Imagem.Source as System.Windows.Media.Imaging.BitmapSource;
            if (fonte == null)
                return null;
            System.Windows.Media.Imaging.PngBitmapEncoder codificador = new System.Windows.Media.Imaging.PngBitmapEncoder();
            codificador.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(fonte));
            using (MemoryStream ms = new MemoryStream())
            {
                codificador.Save(ms);
                return ImageFromBytes(ms.ToArray());
            }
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

        public static string GetString(this object Valor)
        {
            return Conversor.GetString(Valor);
        }

        public static DateTime GetDateTime(this object Valor)
        {
            return Conversor.GetDateTime(Valor);
        }

        public static byte[] ImagemParaByte(this Image Imagem)
        {
            return Conversor.ImagemParaByte(Imagem);
        }

        public static string GetDataTimeMysqlStartAnd(this DateTime Data, bool Start = true)
        {
            return Conversor.GetDataTimeMysqlStartAnd(Data, Start);
        }

        /// <summary>
        /// true dá Visible e false dá Collapsed (menus mostrados conforme as permissões).
        /// </summary>
        public static System.Windows.Visibility Convert(this bool Valor)
        {
            return Valor ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }
}
