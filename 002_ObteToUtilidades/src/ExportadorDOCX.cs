/*
 * Writes a Word document with a bold title, one paragraph per non-blank filter and a bordered
 * table whose first row is the bold header. The grid path uses ExportadorPDF's save dialog and
 * cell extraction, so a grid exported here gets the same headers and cell text as the PDF export.
 * The table method can also be called directly with ready-made rows.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ObteTo.Utilidades
{
    /// <summary>
    /// Exporta o que uma grelha de relatório mostra para um documento Word (título, filtros e uma
    /// tabela), através do Open XML SDK.
    /// </summary>
    public static class ExportadorDOCX
    {
        /// <summary>
        /// Returns without writing anything when the save dialog is cancelled.
        /// </summary>
        public static void ExportarDataGridParaDOCX(System.Windows.Controls.DataGrid grid, string titulo, string[] filtros)
        {
            string caminho = ExportadorPDF.EscolherFicheiro(titulo, "Word|*.docx");
            if (caminho == null)
                return;
            string[] cabecalhos;
            List<string[]> linhas = ExportadorPDF.LinhasDaGrelha(grid, out cabecalhos);
            ExportarTabelaParaDOCX(caminho, titulo, filtros, cabecalhos, linhas);
        }

        public static void ExportarTabelaParaDOCX(string caminho, string titulo, string[] filtros, string[] cabecalhos, List<string[]> linhas)
        {
            using (WordprocessingDocument documento = WordprocessingDocument.Create(caminho, WordprocessingDocumentType.Document))
            {
                Body corpo = new Body();
                corpo.Append(Paragrafo(titulo, true));
                foreach (string filtro in (filtros ?? new string[0]).Where(f => !string.IsNullOrWhiteSpace(f)))
                    corpo.Append(Paragrafo(filtro, false));

                Table tabela = new Table(new TableProperties(new TableBorders(
                    new TopBorder { Val = BorderValues.Single }, new BottomBorder { Val = BorderValues.Single },
                    new LeftBorder { Val = BorderValues.Single }, new RightBorder { Val = BorderValues.Single },
                    new InsideHorizontalBorder { Val = BorderValues.Single }, new InsideVerticalBorder { Val = BorderValues.Single })));
                // The header array is put in front as a row and recognised by reference, so only
                // that row is bold. Each row gets exactly one cell per header: short rows are
                // padded with empty cells and extra values are dropped.
                foreach (string[] linha in new[] { cabecalhos }.Concat(linhas))
                    tabela.Append(new TableRow(cabecalhos.Select((c, i) => new TableCell(Paragrafo(i < linha.Length ? linha[i] : "", linha == cabecalhos)))));
                corpo.Append(tabela);

                documento.AddMainDocumentPart().Document = new Document(corpo);
            }
        }

        private static Paragraph Paragrafo(string texto, bool negrito)
        {
            // Preserve keeps leading and trailing spaces, which Word would otherwise trim.
            Run run = new Run(new Text(texto ?? "") { Space = SpaceProcessingModeValues.Preserve });
            if (negrito)
                run.PrependChild(new RunProperties(new Bold()));
            return new Paragraph(run);
        }
    }
}
