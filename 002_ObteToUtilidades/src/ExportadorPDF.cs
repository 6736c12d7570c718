/*
 * Draws a grid's visible columns and rows into a PDF: a title, one line per non-blank filter, then
 * fixed-height cells with bold header text. Columns share the width between the margins equally. A
 * captured lambda starts a new page whenever the next row would cross the bottom margin, resetting
 * the shared page, graphics, width and y position. The header row is drawn only once.
 * LinhasDaGrelha and EscolherFicheiro also serve the Word exporter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace ObteTo.Utilidades
{
    /// <summary>
    /// Exporta o que uma grelha de relatório mostra para um ficheiro PDF (título, filtros e uma
    /// tabela), através do PDFsharp.
    /// </summary>
    public static class ExportadorPDF
    {
        public static void ExportarDataGridParaPDF(System.Windows.Controls.DataGrid grid, string titulo, string[] filtros)
        {
            string caminho = EscolherFicheiro(titulo, "PDF|*.pdf");
            if (caminho == null)
                return;
            string[] cabecalhos;
            List<string[]> linhas = LinhasDaGrelha(grid, out cabecalhos);
            ExportarTabelaParaPDF(caminho, titulo, filtros, cabecalhos, linhas);
        }

        /// <summary>
        /// Escreve o PDF: o título, uma linha por filtro e a tabela, em páginas A4 ao alto.
        /// </summary>
        public static void ExportarTabelaParaPDF(string caminho, string titulo, string[] filtros, string[] cabecalhos, List<string[]> linhas)
        {
            // PDFsharp font settings are global, so this runs only when neither a resolver nor
            // Windows fonts are set yet. Windows uses its system fonts; elsewhere FonteDoSistema
            // supplies DejaVu Sans.
            if (GlobalFontSettings.FontResolver == null && !GlobalFontSettings.UseWindowsFontsUnderWindows)
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    GlobalFontSettings.UseWindowsFontsUnderWindows = true;
                else
                    GlobalFontSettings.FontResolver = new FonteDoSistema();
            }
            XFont fonteTitulo = new XFont("Arial", 14, XFontStyleEx.Bold);
            XFont fonte = new XFont("Arial", 8, XFontStyleEx.Regular);
            XFont fonteCabecalho = new XFont("Arial", 8, XFontStyleEx.Bold);
            using (PdfDocument documento = new PdfDocument())
            {
                documento.Info.Title = titulo;
                const double margem = 30, alturaLinha = 14;
                PdfPage pagina = null;
                XGraphics g = null;
                double y = 0, largura = 0;
                // Disposes the previous page's graphics before opening the next page. Math.Max
                // avoids dividing by zero when there are no headers.
                Action novaPagina = () =>
                {
                    g?.Dispose();
                    pagina = documento.AddPage();
                    g = XGraphics.FromPdfPage(pagina);
                    largura = (pagina.Width.Point - 2 * margem) / Math.Max(1, cabecalhos.Length);
                    y = margem;
                };
                novaPagina();
                g.DrawString(titulo ?? "", fonteTitulo, XBrushes.Black, margem, y + 14);
                y += 24;
                // A plain loop, not a lambda: the compiler would keep a lambda in the same class as
                // the DataGrid lambdas below, and this method must run without WPF loaded.
                foreach (string filtro in filtros ?? new string[0])
                {
                    if (string.IsNullOrWhiteSpace(filtro))
                        continue;
                    g.DrawString(filtro, fonte, XBrushes.Black, margem, y + 10);
                    y += alturaLinha;
                }
                foreach (string[] linha in new[] { cabecalhos }.Concat(linhas))
                {
                    // A row fits only while y + 14 stays within the page height minus 30. On an
                    // 842-point page, a row at y 800 would end at 814, past 812, so it moves to a
                    // new page.
                    if (y + alturaLinha > pagina.Height.Point - margem)
                        novaPagina();
                    for (int c = 0; c < cabecalhos.Length; c++)
                    {
                        // Cells sit side by side at equal width. Text is inset 2 points on each
                        // side and centred vertically, and the header row, matched by reference,
                        // gets the bold font.
                        XRect celula = new XRect(margem + c * largura, y, largura, alturaLinha);
                        g.DrawRectangle(XPens.Gray, celula);
                        g.DrawString(c < linha.Length ? linha[c] : "", linha == cabecalhos ? fonteCabecalho : fonte, XBrushes.Black,
                            new XRect(celula.X + 2, celula.Y, celula.Width - 4, celula.Height), XStringFormats.CenterLeft);
                    }
                    y += alturaLinha;
                }
                // Closes the last page's graphics before saving; novaPagina already closed the
                // earlier ones.
                g.Dispose();
                documento.Save(caminho);
            }
        }

        /// <summary>
        /// Os cabeçalhos das colunas visíveis e, por linha, o texto de cada célula.
        /// </summary>
        internal static List<string[]> LinhasDaGrelha(System.Windows.Controls.DataGrid grid, out string[] cabecalhos)
        {
            // Exports only visible columns, in on-screen display order rather than declaration
            // order.
            List<System.Windows.Controls.DataGridColumn> colunas = grid.Columns.Where(c => c.Visibility == System.Windows.Visibility.Visible).OrderBy(c => c.DisplayIndex).ToList();
            cabecalhos = colunas.Select(c => Conversor.GetString(c.Header)).ToArray();
            List<string[]> linhas = new List<string[]>();
            foreach (object item in grid.Items)
            {
                // Skips the blank new-row placeholder that a DataGrid shows when adding rows is
                // enabled.
                if (item == System.Windows.Data.CollectionView.NewItemPlaceholder)
                    continue;
                linhas.Add(colunas.Select(c =>
                {
                    // The field comes from a bound column's binding path, falling back to
                    // SortMemberPath for other columns. With neither, the cell stays blank.
                    System.Windows.Data.Binding ligacao = (c as System.Windows.Controls.DataGridBoundColumn)?.Binding as System.Windows.Data.Binding;
                    string campo = ligacao?.Path?.Path ?? c.SortMemberPath;
                    if (string.IsNullOrEmpty(campo))
                        return "";
                    // DataRowView items are read by column name and are blank when the table lacks
                    // that column. Other items are read through a same-named public property by
                    // reflection, giving "" when none exists.
                    DataRowView linha = item as DataRowView;
                    if (linha != null)
                        return linha.Row.Table.Columns.Contains(campo) ? Conversor.GetString(linha[campo]) : "";
                    return Conversor.GetString(item.GetType().GetProperty(campo)?.GetValue(item));
                }).ToArray());
            }
            return linhas;
        }

        internal static string EscolherFicheiro(string titulo, string filtro)
        {
            // Returns null when the dialog is cancelled or closed, because ShowDialog then does
            // not give true.
            Microsoft.Win32.SaveFileDialog dialogo = new Microsoft.Win32.SaveFileDialog { Filter = filtro, FileName = titulo };
            return dialogo.ShowDialog() == true ? dialogo.FileName : null;
        }

        /// <summary>
        /// Fora do Windows o PDFsharp não encontra fontes sozinho: usa a DejaVu Sans do sistema.
        /// </summary>
        private class FonteDoSistema : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                // Every family maps to DejaVu Sans, bold or regular; italic is ignored.
                return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
            }

            public byte[] GetFont(string faceName)
            {
                // Searches the whole fonts tree for the face's .ttf file and returns null when
                // none is found.
                string ficheiro = Directory.GetFiles("/usr/share/fonts", faceName + ".ttf", SearchOption.AllDirectories).FirstOrDefault();
                return ficheiro == null ? null : File.ReadAllBytes(ficheiro);
            }
        }
    }
}
