/*
 * Formats and restricts typing in WPF TextBoxes. The ref helpers rewrite the current text in one
 * pass and move the caret to the end: title case, whole numbers, shifting currency, four-decimal
 * values and percentages. The attach methods (GetMoeda overloads, GetIBAN) wire static event
 * handlers onto a box. Each box's settings live in static dictionaries keyed by TextBox.Name. The
 * money handlers rebuild the shared _DecimalPlaces, dp and fmt from Casas on every event, so boxes
 * with different decimal counts can share them; a box must be registered by a GetMoeda overload
 * before its handlers fire. Parsing and formatting follow the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ObteTo.Utilidades
{
    public static class RentatixTextBoxs
    {
        /// <summary>
        /// Title-cases the text: each space becomes a "#*#" marker, the text is split on '#', each
        /// word is capitalised, and each "*" piece is turned back into a space. Any exception
        /// leaves the text as it is.
        /// </summary>
        public static void GetMaiuscula(ref System.Windows.Controls.TextBox txt)
        {
            try
            {
                string[] Array = null;
                string[] Array2 = null;
                string MudarLetra = string.Empty;
                // Typed '*', '#', '[' or ']' would clash with the marker scheme, so the last
                // character is removed on the assumption that it is the one just typed.
                if (txt.Text.Contains("*") || txt.Text.Contains("#") || txt.Text.Contains("[") || txt.Text.Contains("]"))
                    txt.Text = txt.Text.Substring(0, txt.Text.Length - 1);

                MudarLetra = txt.Text.TrimStart();

                // A marker character can still be there after trimming, for example when one was
                // pasted. A single-character text is then cleared; a longer one loses its last
                // character.
                if (MudarLetra.Contains("#") || MudarLetra.Contains("*") || MudarLetra.Contains("[") || MudarLetra.Contains("]"))
                {
                    if (MudarLetra.Length == 1)
                    {
                        MudarLetra = "";
                        txt.Text = "";
                    }
                    else
                    {
                        txt.Text = MudarLetra.Substring(0, MudarLetra.Length - 1);
                    }

                }


                // TrimStart means MudarLetra can never be a lone space, so a one-character value
                // is simply upper-cased.
                if (MudarLetra.Length == 1 && MudarLetra != " ")
                {
                    txt.Text = MudarLetra.ToUpper();
                }
                else if (MudarLetra.Length == 1 && MudarLetra == " ")
                {
                    txt.Text = MudarLetra.Substring(0, MudarLetra.Length - 1);
                }
                else if (!MudarLetra.Contains(" ") && MudarLetra.Length > 1)
                {
                    // One word: first letter upper case, the rest lower case, e.g. "mARIA" becomes
                    // "Maria".
                    var aux1 = MudarLetra.ToLower();
                    var aux2 = MudarLetra.Substring(0, 1).ToUpper();
                    var aux3 = aux2 + aux1.Substring(1);
                    txt.Text = aux3;
                }
                else if (MudarLetra.Contains(" "))
                {
                    // "ana maria" becomes "ana#*#maria", which the split turns into ["ana", "*",
                    // "maria"].
                    MudarLetra = MudarLetra.Replace(" ", "#*#");

                    if (MudarLetra.Length > 6)
                    {
                        var consulaAux = MudarLetra.Substring(MudarLetra.Length - 6);

                        // Two trailing spaces leave the text ending in "#*##*#"; cutting three
                        // characters keeps just one. For example, "joão  " gives "joão#*#" and
                        // ends as "João ". Double spaces inside the text are kept.
                        if (consulaAux == "#*##*#")
                        {
                            MudarLetra = MudarLetra.Substring(0, MudarLetra.Length - 3);
                        }
                    }
                    Array = MudarLetra.Split('#');
                }



                if (Array != null)
                {
                    Array2 = new string[Array.Length];
                    for (int i = 0; i < Array.Length; i++)
                    {
                        // Empty pieces (from the '#' pairs between markers) and "*" pieces are
                        // copied unchanged, so Substring(0, 1) only runs on non-empty words.
                        if (Array[i] != "" && Array[i] != "*")
                        {
                            var aux1 = Array[i].ToLower();
                            var aux2 = aux1.Substring(0, 1).ToUpper();
                            var aux3 = aux2 + aux1.Substring(1);
                            Array2[i] = aux3;
                        }
                        else
                        {
                            Array2[i] = Array[i];
                        }
                    }

                    string InserirNome = "";
                    for (int i = 0; i < Array2.Length; i++)
                    {
                        if (Array2[i] == "*")
                        {
                            InserirNome += " ";
                        }
                        else
                        {
                            InserirNome += Array2[i];
                        }

                    }
                    txt.Text = InserirNome;
                }

                // The caret goes to the end so that the next keystroke appends after the rewritten
                // text.
                txt.SelectionStart = txt.Text.Length;
            }
            catch { }
        }

        /// <summary>
        /// Example: the text "1.234" plus a typed "5" gives "1.2345", then "12345" after the
        /// separators are stripped, and it is shown again as 12,345 with the culture's group
        /// separator.
        /// </summary>
        public static void GetNumero(ref System.Windows.Controls.TextBox txt)
        {
            double nID = 0;
            try
            {
                try
                {
                    var str = string.Empty;
                    double numValue = 0;

                    // Same steps as GetMoeda, but the digits are read as a whole number and "N0" shows no decimals.
                    str = txt.Text.Replace(",", "").Replace(".", "");
                    if (str.Equals("")) str = "";

                    str = str.PadLeft(3, '0');

                    if (str.Length > 3 & str.Substring(0, 1) == "0") str = str.Substring(1, str.Length - 1);


                    numValue = Convert.ToDouble(str);
                    txt.Text = string.Format("{0:N0}", numValue);
                    txt.SelectionStart = txt.Text.Length;


                    nID = numValue;
                }

                catch
                {
                    txt.Text = txt.Text.Substring(0, txt.Text.Length - 1);
                }

            }
            finally
            {
            }
        }

        /// <summary>
        /// Currency entry that shifts like a cash register. Example: "0,05" plus a typed "3"
        /// becomes "0053", then "053", then 53 / 100 = 0.53, shown with the culture's separators.
        /// </summary>
        public static void GetMoeda(ref System.Windows.Controls.TextBox txt)
        {
            double nID = 0;
            try
            {
                try
                {
                    var str = string.Empty;
                    double numValue = 0;
                    str = txt.Text.Replace(",", "").Replace(".", "");
                    if (str.Equals("")) str = "";

                    // Padding to three digits ensures at least one integer digit and two cents
                    // digits. Dropping a single leading zero removes the extra zero that the typed
                    // digit pushed in. Empty text becomes "000", which formats as zero.
                    str = str.PadLeft(3, '0');

                    if (str.Length > 3 & str.Substring(0, 1) == "0") str = str.Substring(1, str.Length - 1);


                    numValue = (Convert.ToDouble(str) / 100);
                    // "N" uses the current culture's default number of decimal digits and its
                    // group separator.
                    txt.Text = string.Format("{0:N}", numValue);
                    txt.SelectionStart = txt.Text.Length;

                    nID = numValue;
                }
                catch
                {
                    txt.Text = txt.Text.Substring(0, txt.Text.Length - 1);
                }
            }
            finally
            {
            }
        }
        /// <summary>
        /// Parses the text and reformats it with group separators and no decimal digits, or sets
        /// "0" if parsing fails. This overwrites the shared fmt, which the money handlers rebuild
        /// before they use it.
        /// </summary>
        public static void GetMoedaZero(ref System.Windows.Controls.TextBox txt)
        {
            double nID = 0;
            try
            {
                try
                {
                    fmt = "{0:#,##0." + new string('0', 0) + "}";

                    txt.Text = string.Format(fmt, double.Parse(txt.Text));
                }
                catch
                {
                    txt.Text = "0";
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Same shifting as GetMoeda, with four decimals. Example: "0,0000" plus "7" becomes
        /// "000007", then "00007", then 7 / 10^4 = 0.0007.
        /// </summary>
        public static void GetMoeda4(ref System.Windows.Controls.TextBox txt)
        {
            double nID = 0;
            try
            {
                try
                {
                    var str = string.Empty;
                    double numValue = 0;
                    str = txt.Text.Replace(",", "").Replace(".", "");
                    if (str.Equals("")) str = "";

                    str = str.PadLeft(3, '0');

                    if (str.Length > 3 & str.Substring(0, 1) == "0") str = str.Substring(1, str.Length - 1);


                    numValue = Convert.ToDouble(str) / Math.Pow(10, 4);

                    // This also replaces the shared fmt; the money handlers rebuild their own
                    // before each use.
                    fmt = "{0:#,##0." + new string('0', 4) + "}";
                    txt.Text = string.Format(fmt, numValue);
                    txt.SelectionStart = txt.Text.Length;

                    nID = numValue;
                }
                catch
                {
                    txt.Text = txt.Text.Substring(0, txt.Text.Length - 1);
                }
            }
            finally
            {
            }
        }
        /// <summary>
        /// Keeps the text as an integer percentage followed by "%". When limitar is true, values
        /// above 100 are clamped to 100.
        /// </summary>
        public static void GetPercentagem(ref System.Windows.Controls.TextBox txt, bool limitar = true)
        {
            try
            {
                var str = string.Empty;
                var consultaDecimal = string.Empty;

                double numValue = 0;

                if (string.IsNullOrEmpty(txt.Text))
                {
                    txt.Text = "0";
                }

                // Neither a comma nor a "%" is present, e.g. after Backspace removed the trailing
                // "%". The last character is dropped as well, so "12" ends as "1%".
                if (!txt.Text.Contains(",") && !txt.Text.Contains("%"))
                {
                    consultaDecimal = txt.Text.Substring(0, txt.Text.Length - 1);
                }
                else if (txt.Text.Contains(","))
                {
                    // Only the integer part before the comma is kept: "12,5%" becomes "12%".
                    consultaDecimal = txt.Text.Substring(0, txt.Text.IndexOf(","));
                }
                else
                {
                    // The caret sits after the "%", so a typed digit lands there. "5%0" becomes
                    // "50", giving "50%". A text with no digits makes ToInt64 throw and goes to
                    // the catch.
                    str = txt.Text.Replace("%", "").Replace(",", "").Replace(".", "");
                    numValue = Convert.ToInt64(str);
                }


                if (!string.IsNullOrEmpty(consultaDecimal))
                {
                    if (limitar)
                    {
                        // GetDouble returns 0 for unparsable text, so such text is never clamped.
                        if (GetDouble(consultaDecimal) > 100)
                        {
                            consultaDecimal = "100";
                        }
                    }

                    txt.Text = string.Format("{0}%", consultaDecimal);
                }
                else
                {
                    if (limitar)
                    {
                        if (numValue > 100)
                        {
                            numValue = 100;
                        }
                    }

                    txt.Text = string.Format("{0}%", numValue);
                }

                if (txt.Text.Length == 5)
                {
                    var oi = txt.Text.Substring(0, 2);
                }

                txt.SelectionStart = txt.Text.Length;

                return;

            }
            catch
            {
                // On any failure the last character is removed and the percent formatting is
                // skipped.
                txt.Text = txt.Text.Substring(0, txt.Text.Length - 1);

            }
        }

        /// <summary>
        /// Same steps and results as GetPercentagem.
        /// </summary>
        public static void GetPercentagemDc(ref System.Windows.Controls.TextBox txt, bool limitar = true)
        {
            try
            {
                var str = string.Empty;
                var consultaDecimal = string.Empty;

                double numValue = 0;

                if (string.IsNullOrEmpty(txt.Text))
                {
                    txt.Text = "0";
                }

                if (!txt.Text.Contains(",") && !txt.Text.Contains("%"))
                {
                    consultaDecimal = txt.Text.Substring(0, txt.Text.Length - 1);
                }
                else if (txt.Text.Contains(","))
                {
                    consultaDecimal = txt.Text.Substring(0, txt.Text.IndexOf(","));
                }
                else
                {
                    str = txt.Text.Replace("%", "").Replace(",", "").Replace(".", "");
                    numValue = Convert.ToInt64(str);
                }


                if (!string.IsNullOrEmpty(consultaDecimal))
                {
                    if (limitar)
                    {
                        if (GetDouble(consultaDecimal) > 100)
                        {
                            consultaDecimal = "100";
                        }
                    }

                    txt.Text = string.Format("{0}%", consultaDecimal);
                }
                else
                {
                    if (limitar)
                    {
                        if (numValue > 100)
                        {
                            numValue = 100;
                        }
                    }

                    txt.Text = string.Format("{0}%", numValue);
                }

                if (txt.Text.Length == 5)
                {
                    var oi = txt.Text.Substring(0, 2);
                }

                txt.SelectionStart = txt.Text.Length;

                return;

            }
            catch
            {
                txt.Text = txt.Text.Substring(0, txt.Text.Length - 1);

            }
        }

        /// <summary>
        /// Converts with the current culture and returns 0 when the conversion throws.
        /// </summary>
        static double GetDouble(object Valor)
        {
            try
            {
                return Convert.ToDouble(Valor);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Format string shared by every money box. The handlers rebuild it from Casas on each
        /// event, so it always matches the box being edited at that moment.
        /// </summary>
        static string fmt = string.Empty;
        /// <summary>
        /// Decimal places for each box, keyed by TextBox.Name. Boxes that share a name share this
        /// entry.
        /// </summary>
        static Dictionary<string, int> Casas = new Dictionary<string, int>();
        /// <summary>
        /// Records the Negative flag for each box name the first time that name is registered.
        /// </summary>
        static Dictionary<string, bool> Vegativovalue = new Dictionary<string, bool>();
        /// <summary>
        /// Maximum lengths by box name, used by GetMaxLength and TextBox_KeyPress3.
        /// </summary>
        static Dictionary<string, int> LengthText = new Dictionary<string, int>();
        static int _DecimalPlaces = 2;

        /// <summary>
        /// Scaling factor 10^places that turns the raw digit string into the displayed value, e.g.
        /// 100 for two places.
        /// </summary>
        static double dp;

        /// <summary>
        /// Turns the box into a two-decimal money field and starts it at a formatted zero.
        /// Exceptions are swallowed.
        /// </summary>
        public static void GetMoeda(System.Windows.Controls.TextBox TextBox, bool Negative = true)
        {
            try
            {
                // Removing the handlers first keeps repeated calls from attaching each handler
                // twice.
                TextBox.KeyDown -= new KeyEventHandler(TextBox_KeyDown);
                TextBox.PreviewTextInput -= new TextCompositionEventHandler(TextBox_PreviewTextInput);
                TextBox.PreviewKeyDown -= new KeyEventHandler(TextBox_PreviewKeyDown);
                TextBox.TextChanged -= new TextChangedEventHandler(TextBox_TextChanged);
                _DecimalPlaces = 2;

                if (!Vegativovalue.ContainsKey(TextBox.Name))
                {
                    Vegativovalue.Add(TextBox.Name, Negative);
                }

                // A decimal count already stored for this name is kept. The handlers then use the
                // stored count, not the 2 set here.
                if (!Casas.ContainsKey(TextBox.Name))
                {
                    Casas.Add(TextBox.Name, 2);
                }

                TextBox.KeyDown += new KeyEventHandler(TextBox_KeyDown);
                TextBox.PreviewTextInput += new TextCompositionEventHandler(TextBox_PreviewTextInput);
                TextBox.PreviewKeyDown += new KeyEventHandler(TextBox_PreviewKeyDown);
                TextBox.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
                dp = Math.Pow(10, _DecimalPlaces);
                fmt = "{0:#,##0." + new string('0', _DecimalPlaces) + "}";
                // Setting "0" and then reformatting it gives "0,00" under a culture that uses a
                // comma for decimals. TextChanged ignores this because it only acts on a focused
                // box.
                TextBox.Text = "0";
                TextBox.Text = string.Format(fmt, double.Parse(TextBox.Text));
                TextBox.Select(TextBox.Text.Length, 0);
            }
            catch
            {

            }

        }

        /// <summary>
        /// Switches the box to grouped digit entry. The money input handlers are removed, and the
        /// grouping handlers are removed before being re-added so they run only once.
        /// </summary>
        public static void GetIBAN(System.Windows.Controls.TextBox TextBox)
        {

            TextBox.PreviewTextInput -= new TextCompositionEventHandler(TextBox_PreviewTextInput);
            TextBox.PreviewKeyDown -= new KeyEventHandler(TextBox_PreviewKeyDown);
            TextBox.TextChanged -= new TextChangedEventHandler(TextBox_TextChanged);
            TextBox.KeyDown -= new KeyEventHandler(TextBox_KeyDown2);
            TextBox.PreviewTextInput -= new TextCompositionEventHandler(TextBox_KeyPress2);

            TextBox.PreviewTextInput += new TextCompositionEventHandler(TextBox_KeyPress2);
            TextBox.KeyDown += new KeyEventHandler(TextBox_KeyDown2);
        }

        /// <summary>
        /// The first call for a name sets MaxLength and records it. Later calls only update the
        /// stored value, and TextBox_KeyPress3 applies it.
        /// </summary>
        public static void GetMaxLength(System.Windows.Controls.TextBox TextBox, int Length)
        {
            try
            {
                if (LengthText.ContainsKey(TextBox.Name))
                {
                    if (LengthText[TextBox.Name] != Length)
                    {
                        LengthText[TextBox.Name] = Length;
                    }
                }
                else
                {
                    TextBox.MaxLength = Length;
                    LengthText.Add(TextBox.Name, Length);
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Applies the stored maximum whenever MaxLength differs from it or the text has grown past
        /// it. The box name must be in LengthText, or the indexer throws.
        /// </summary>
        static void TextBox_KeyPress3(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            var t = (TextBox)sender;
            if (t.MaxLength != LengthText[t.Name] || t.Text.Length > LengthText[t.Name])
            {
                t.MaxLength = LengthText[t.Name];
            }
        }

        /// <summary>
        /// Allows only digits and inserts a '.' after each group of four. Input stops at 26
        /// characters, which is 21 digits and 5 dots.
        /// </summary>
        static void TextBox_KeyPress2(object sender, TextCompositionEventArgs e)
        {
            var t = (TextBox)sender;
            // Once the text reaches 26 characters every further keystroke is blocked.
            if (t.Text.Length >= 26 || (t.Text.Length > 25 && e.Text[0] != '8'))
            {

                e.Handled = true;
            }
            else
            {
                e.Handled = !char.IsDigit(e.Text[0]) && !char.IsControl(e.Text[0]);

                // Character code 8 is the backspace character; it is blocked here and Backspace is
                // handled in TextBox_KeyDown2.
                if (e.Text[0] == 8)
                    e.Handled = true;
            }

            if (!e.Handled)
            {
                // At these lengths the text ends with a complete group of four, so the dot and the
                // digit are appended together: "1234" plus "5" gives "1234.5". Input always goes
                // to the end, whatever the caret position.
                if (t.Text.Length == 4 || t.Text.Length == 9 || t.Text.Length == 14 || t.Text.Length == 19 || t.Text.Length == 24)
                {


                    t.Text = t.Text + "." + e.Text[0].ToString();

                    t.Select(t.Text.Length, 0);

                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// Backspace always removes from the end. When the last group holds a single digit, that
        /// digit and its dot go together: "1234.5" becomes "1234".
        /// </summary>
        static void TextBox_KeyDown2(object sender, KeyEventArgs e)
        {
            var t = (TextBox)sender;
            if (e.Key == Key.Back)
            {
                if (t.Text.Length > 0)
                {
                    if (t.Text.Length == 6 || t.Text.Length == 11 || t.Text.Length == 16 || t.Text.Length == 21 || t.Text.Length == 26)
                    {
                        t.Text = t.Text.Substring(0, t.Text.Length - 2);

                        t.Select(t.Text.Length, 0);

                        e.Handled = true;
                    }
                    else
                    {
                        t.Text = t.Text.Substring(0, t.Text.Length - 1);

                        t.Select(t.Text.Length, 0);

                        e.Handled = true;
                    }
                }

            }
            // Home puts the caret at the end rather than the start, so typing stays at the end.
            if (e.Key == Key.Home)
            {
                t.Select(t.Text.Length, 0);
            }
        }
        /// <summary>
        /// Like the two-decimal overload, but stores casas for this name and replaces any count
        /// stored before.
        /// </summary>
        public static void GetMoeda(System.Windows.Controls.TextBox TextBox, int casas, bool Negative = true)
        {
            TextBox.KeyDown -= new KeyEventHandler(TextBox_KeyDown);
            TextBox.PreviewTextInput -= new TextCompositionEventHandler(TextBox_PreviewTextInput);
            TextBox.PreviewKeyDown -= new KeyEventHandler(TextBox_PreviewKeyDown);
            TextBox.TextChanged -= new TextChangedEventHandler(TextBox_TextChanged);
            if (!Vegativovalue.ContainsKey(TextBox.Name))
            {
                Vegativovalue.Add(TextBox.Name, Negative);
            }

            if (!Casas.ContainsKey(TextBox.Name))
            {
                Casas.Add(TextBox.Name, casas);
            }
            if (Casas.ContainsKey(TextBox.Name) && (Casas[TextBox.Name] != casas))
            {
                Casas[TextBox.Name] = casas;
            }
            TextBox.KeyDown += new KeyEventHandler(TextBox_KeyDown);
            TextBox.PreviewTextInput += new TextCompositionEventHandler(TextBox_PreviewTextInput);
            TextBox.PreviewKeyDown += new KeyEventHandler(TextBox_PreviewKeyDown);
            TextBox.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            dp = Math.Pow(10, casas);
            fmt = "{0:#,##0." + new string('0', casas) + "}";
            TextBox.Text = "0";
            TextBox.Text = string.Format(fmt, double.Parse(TextBox.Text));
            TextBox.Select(TextBox.Text.Length, 0);
        }

        /// <summary>
        /// Money key handling. Delete, Backspace, Home and Escape are handled here; the shared
        /// settings are first reloaded from Casas, whose indexer throws if the box was never
        /// registered.
        /// </summary>
        static void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox t = (TextBox)sender;
            _DecimalPlaces = Casas[t.Name];
            dp = Math.Pow(10, _DecimalPlaces);
            fmt = "{0:#,##0." + new string('0', _DecimalPlaces) + "}";
            // Delete drops the last digit to the left of the caret and rejoins the digits. With
            // two places, "1.234,56" with the caret after "1.2" gives ls "1" and rs "3456", so
            // 13456 / 100 = "134,56", and the caret keeps its distance from the end.
            if (e.Key == Key.Delete)
            {
                int pos = t.SelectionStart;
                int rlen = t.Text.Length - pos;
                bool isneg = t.Text.Substring(0, 1).Equals("-");
                string ls = System.Text.RegularExpressions.Regex.Replace(t.Text.Substring(0, pos), @"[^0-9]", string.Empty); ls = ls.TrimStart(new Char[] { '0' });
                string rs = System.Text.RegularExpressions.Regex.Replace(t.Text.Substring(pos), @"[^0-9]", string.Empty);
                if (ls.Length > 0) ls = ls.Substring(0, ls.Length - 1);
                // When no digits remain left of the caret, leading zeros on the right are trimmed.
                // The caret goes after the first character if more than the decimal digits remain;
                // otherwise its position comes from how many decimal digits are left.
                if (ls.Length == 0)
                {
                    rs = rs.TrimStart(new Char[] { '0' });
                    if (rs.Length > _DecimalPlaces) pos = 1; else pos = 2 + _DecimalPlaces - rs.Length + 1;
                }
                double value = double.Parse("0" + ls + rs);
                t.Text = string.Format(fmt, value / dp);
                // A zero result drops the minus sign, so "-0,00" never appears.
                if (value == 0) { isneg = false; };
                t.Text = (isneg ? "-" : "") + t.Text;
                if (ls.Length > 0) t.Select(t.Text.Length - rlen, 0);
                else t.SelectionStart = pos + (isneg ? 1 : 0);
                e.Handled = true;

            }
            // Backspace with everything selected resets to a formatted zero. The Backspace block
            // below then reformats that zero without changing it.
            if (t.SelectionLength == t.Text.Length && e.Key == Key.Back)
            {
                t.Text = "0";
                t.Text = string.Format(fmt, double.Parse(t.Text));
                t.Select(t.Text.Length, 0);
                e.Handled = true;
            }
            // Backspace shifts every digit one place right: "123,45" gives 12345 / 10 = 1234.5,
            // truncated to 1234, then / 100 = "12,34". Math.Truncate rounds toward zero, so the
            // sign is kept.
            if (e.Key == Key.Back)
            {
                if (t.Text.Length > 0)
                {
                    t.Text = string.Format(fmt, Math.Truncate(double.Parse(t.Text) * dp / 10) / dp);
                    t.Select(t.Text.Length, 0);
                }
                e.Handled = true;
            }
            if (e.Key == Key.Home)
            {
                t.Select(t.Text.Length, 0);
                e.Handled = true;
            }
            // Escape resets the value to a formatted zero.
            if (e.Key == Key.Escape)
            {
                t.Text = "0";
                t.Text = string.Format(fmt, double.Parse(t.Text));
                t.Select(t.Text.Length, 0);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Lets through only digits and "-". When the whole text is selected (including empty
        /// text), the typed digit replaces it and is formatted straight away; other digits reach
        /// the box and TextChanged reformats them.
        /// </summary>
        static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox t = (TextBox)sender;
            if ((!char.IsDigit(e.Text[0])) && e.Text != "-")
            {
                e.Handled = true;
            }
            else
                if (t.Text.Length == t.SelectionLength)
            {
                _DecimalPlaces = Casas[t.Name];
                dp = Math.Pow(10, _DecimalPlaces);
                fmt = "{0:#,##0." + new string('0', _DecimalPlaces) + "}";
                t.Text = e.Text;
                t.Text = string.Format(fmt, double.Parse(t.Text));
                t.Select(t.Text.Length, 0);
                e.Handled = true;
                return;
            }
        }
        /// <summary>
        /// Reformats the focused box after each change. All digits are read as an integer and
        /// divided by dp, so "12,34" plus a typed "5" gives 12345 / 100 = "123,45". A leading "-"
        /// keeps the sign.
        /// </summary>
        static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var t = (TextBox)sender;
            // Text set while the box is unfocused, such as the initial zero from GetMoeda, is left
            // as it is.
            if (!t.IsFocused) return;
            var prosecv = t.Text.Split(',');
            prosecv[0] = System.Text.RegularExpressions.Regex.Replace(prosecv[0], @"[^0-9]", string.Empty);
            // When the integer part before the first comma has more than 17 digits, a message box
            // is shown and the text is left unformatted.
            if (prosecv[0].Length > 17)
            {

                System.Windows.Forms.MessageBox.Show("Número muito longo.");
                return;
            }

            _DecimalPlaces = Casas[t.Name];
            dp = Math.Pow(10, _DecimalPlaces);
            fmt = "{0:#,##0." + new string('0', _DecimalPlaces) + "}";
            bool isneg = t.Text.StartsWith("-");
            string stext = System.Text.RegularExpressions.Regex.Replace(t.Text, @"[^0-9]", string.Empty);
            double value = double.Parse("0" + stext) / dp;
            // Setting Text here raises TextChanged again, but the formatted string reads back as
            // the same digits, so any nested pass gives the same text.
            t.Text = (isneg ? "-" : "") + string.Format(fmt, value);
            t.Select(t.Text.Length, 0);

        }

        /// <summary>
        /// Backspace, Delete, Left and Right are explicitly left unhandled in the preview stage, so
        /// they still reach KeyDown and the box.
        /// </summary>
        static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back || e.Key == Key.Delete
                || e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = false;
            }
        }



    }
}
