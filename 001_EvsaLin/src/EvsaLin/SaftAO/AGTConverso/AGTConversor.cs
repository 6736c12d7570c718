/*
 * Static helpers that turn loosely typed values into numbers, dates and fixed-format strings. Most
 * of them catch conversion errors and return a fallback such as 0, an empty string or the default
 * date instead of throwing. The string-based date helpers all go through GetDateTime, which parses
 * with the current culture and cuts the time down to tenths of a second. Output formats are fixed:
 * ISO-style timestamps, MySQL-style dates with an unpadded month, and two-decimal amounts that use
 * a dot as the decimal mark.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Imaging;

using System.Globalization;
using System.Net.NetworkInformation;

using System.Resources;
using System.Data.OleDb;

namespace EvsaLin.SaftAO.AGTConverso
{
    /// <exclude />
    internal static class AGTConversor
    {
        /// <summary>
        /// GetDateTime formats and re-parses with this pattern, so only tenths of a second survive.
        /// </summary>
        static string formatoData = "dd/MM/yyyy HH:mm:ss.f";

        internal static string GetDoubleAssinatura(object Valor)
        {
            try
            {
                // Traced: 1234.567 gives "1.234,57" with N2, then removing dots gives "1234,57",
                // then the comma becomes a dot, giving "1234.57".
                System.Globalization.NumberFormatInfo NumberFormatInfo = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
                NumberFormatInfo.NumberDecimalSeparator = ",";
                NumberFormatInfo.NumberGroupSeparator = ".";
                // Input that cannot be converted lands in the catch and returns an empty string.
                double Dec = Convert.ToDouble(Valor);
                return Dec.ToString("N2", NumberFormatInfo).Trim().Replace(".", "").Replace(" ", "").Replace(",", ".");
            }
            catch (Exception Erro)
            {
                return "";
            }
        }

        public static int GetNumero(object Valor)
        {
            try
            {
                // A null value gives 0. Doubles are rounded, with ties going to even. Overflowing
                // or non-numeric input also returns 0.
                return Convert.ToInt32(Valor);
            }
            catch (Exception Erro)
            {
                return 0;
            }
        }

        public static string GetDataTimeMysqlStartAnd(DateTime Data, bool Start =true)
        {
            try
            {
                if (Start)
                {
                    Data = new DateTime(Data.Year,Data.Month,Data.Day,0,0,0);
                }
                else
                {
                    // The end of the day stops at 23:59:59 with no fraction, so times later within
                    // that last second fall outside the range.
                    Data = new DateTime(Data.Year, Data.Month, Data.Day, 23, 59, 59);
                }
                
                // "M" leaves the month without a leading zero, while the day keeps two digits.
                return Data.ToString("yyyy-M-dd HH:mm:ss");
            }
            catch (Exception Erro)
            {
                return DateTime.MinValue.ToString("yyyy-M-dd HH:mm:ss");
            }
        }

        internal static DateTime GetDateTime(object Valor)
        {
            try
            {
                // A null value throws here and falls to the catch, which returns the default date
                // of year 1 at midnight.
                DateTime result = Convert.ToDateTime(Valor.ToString());
                // Round-tripping truncates the time: 12:00:00.789 becomes 12:00:00.7.
                string QueryString = result.ToString(formatoData, CultureInfo.InvariantCulture);
                return DateTime.ParseExact(QueryString, formatoData, CultureInfo.InvariantCulture);
            }
            catch (Exception Erro)
            {
                return new DateTime();
            }
        }

        internal static string FormatData(DateTime Data)
        {
            try
            {

                return Data.ToString("yyyy-MM-ddTHH:mm:ss");
            }
            catch (Exception Erro)
            {
                return Data.ToString();
            }
        }

        internal static string FormatoData(string data)
        {
            try
            {
                // GetDateTime returns the default date instead of throwing, so bad input gives
                // "0001-01-01" here rather than reaching the catch.
                DateTime result = GetDateTime(data);
                return result.ToString("yyyy-MM-dd");


            }
            catch (Exception Erro)
            {
                return DateTime.MinValue.ToString("yyyy-MM-dd");
            }
        }
        internal static string GetDataMysql(string data)
        {
            try
            {
                DateTime result = GetDateTime(data);
                return result.ToString("yyyy-M-dd");


            }
            catch (Exception Erro)
            {
                return DateTime.MinValue.ToString("yyyy-M-dd");
            }
        }

        internal static string FormatData(string Data)
        {
            try
            {
                DateTime result = GetDateTime(Data);
                return result.ToString("yyyy-MM-ddTHH:mm:ss");
            }
            catch (Exception Erro)
            {
                // Unparseable input does not reach this catch; it comes back as
                // "0001-01-01T00:00:00".
                return Data.ToString();
            }
        }

        public static double GetDouble(object Valor)
        {
            try
            {
                return Convert.ToDouble(Valor);
            }
            catch (Exception Erro)
            {
                return 0.00;
            }
        }
        public static double GetDouble(string Valor)
        {
            // Dots are removed as thousands separators. The remainder is parsed with the current
            // culture, so its decimal mark must be a comma for fractions to survive. A null value
            // throws here, because this line runs before the try.
            string replString = Valor.Replace(".", "");
            replString = replString.Replace("Kz", "");
            replString = replString.Replace("€", "");
            replString = replString.Replace("R$", "");
            // "R$" must be removed before "$", otherwise a stray "R" is left and the parse fails.
            replString = replString.Replace("$", "");
            try
            {
                return Convert.ToDouble(replString);
            }
            catch (Exception Erro)
            {
                return 0.00;
            }
        }
    }
}
