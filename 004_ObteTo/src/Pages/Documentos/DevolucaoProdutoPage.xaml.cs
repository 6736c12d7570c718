/*
 * Issues a credit note for lines of a sales document and records the related stock and payment
 * changes. The constructor fills the grid with the document's lines whose QtdadeNotaCredito is
 * above zero and shows the with-tax total of the other lines. The tick-all checkbox and row
 * double-clicks keep the static ProdutosDesvolvidos list in step with the grid's selected column.
 * Saving asks for a reason, then GerarNotaCredito creates the note, adds stock entries, zeroes
 * each line's pending credit quantity, annuls the original when the totals match, and either
 * refunds an invoice-receipt through a debit document or lowers the amount due. Most helpers
 * swallow database errors.
 */
using Comunicacao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using Rentatix.Cache;
using EvsaLin;
using EvsaLin.Stock;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for DevolucaoProdutoPage.xaml
    /// </summary>
    public partial class DevolucaoProdutoPage : Page
    {
        /// <summary>
        /// The sales document being credited; every stocksaida query on this page filters by it.
        /// </summary>
        private int CodDocumento = 0;
        /// <summary>
        /// Starts with no code; GerarNotaCredito creates the real note the first time, and because
        /// this is a field, a repeat call on the same page adds to that same note.
        /// </summary>
        DocumentoRentatix NotaCredito = new DocumentoRentatix();
        /// <summary>
        /// Resolved once per page by description; its Codigo is the type used when the note is
        /// created.
        /// </summary>
        TipoDocumentoRentatix tipoDocumento = TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_CREDITO);
        /// <summary>
        /// With-tax sum of the lines whose QtdadeNotaCredito is 0, set by GetTotal and compared
        /// with the document total to decide annulment.
        /// </summary>
        private double Total = 0;
        /// <summary>
        /// With-tax total of the ticked grid rows, set by TotalSelecionado; it drives the
        /// over-return check, the refund payment and the cut to PorPagar.
        /// </summary>
        private double Totalvolta = 0;
        /// <summary>
        /// Becomes 1 when the credit covers the whole document; nothing on this page sets it back
        /// to 0.
        /// </summary>
        private int Retificado = 0;
        /// <summary>
        /// Grid source; by index its columns are 0 Codigo, 1 Descricao, 2 Preco, 3 Qtdade, 4 Total,
        /// 5 selected, in the order of LoadDados's query.
        /// </summary>
        DataTable DADOSPRODUTOS = new DataTable();

        /// <summary>
        /// Reason typed in the frmObsTouch dialog, copied in GerarNotaCredito and stored by
        /// GravarDocumentoNota and GravarSaida.
        /// </summary>
        public string Obs { get; private set; }

        public DevolucaoProdutoPage(int CodDocumento)
        {
            InitializeComponent();
            this.CodDocumento = CodDocumento;
            // The static list still holds the lines picked on the previous document's page.
            ProdutosDesvolvidos.Clear();
            Motor.CacheFinanc.LoadCache(Motor.Empresa.Codigo);
            // LoadDados and GetTotal read disjoint sets of lines, split on whether
            // QtdadeNotaCredito is above zero.
            LoadDados();
            GetTotal();
        }


        private void GetTotal()
        {
            try
            {
                // Each line adds its tax, so a line with Total 100 at taxa 14 contributes 114.
                var sql = string.Format("SELECT sum(total + (total*taxa/100)) as total FROM stocksaida where CodDocumento={0}  and qtdadenotacredito = 0", CodDocumento);
                DataTable consulta = Motor.Conexao.Select(sql);
                if (consulta.Rows.Count > 0)
                {
                    Total = Conversor.GetDouble(consulta.Rows[0][0]);
                }

                // If the query throws, the catch skips this and the label keeps its previous text.
                lblTotalProdutos.Text = "Total: " + Total.ToString("N2");
            }
            catch
            {
            }
        }


        private void LoadDados()
        {
            try
            {
                // The empty selected column gives each row a tick field at index 5 that the
                // handlers read and write by position.
                var sql = string.Format("SELECT Codigo, Descricao, Preco, Qtdade, Total, '' as selected   FROM stocksaida where CodDocumento={0} and qtdadenotacredito> 0", CodDocumento);
                DADOSPRODUTOS = Motor.Conexao.Select(sql);
                GradeProdutos.ItemsSource = DADOSPRODUTOS.DefaultView;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance of this page; each page starts it empty.
        /// GerarNotaCredito processes exactly these codes, not the ticked column.
        /// </summary>
        public static List<string> ProdutosDesvolvidos = new List<string>();


        private void chRetalhar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing first keeps a second tick-all from listing any code twice.
                ProdutosDesvolvidos.Clear();
                foreach (System.Data.DataRowView item in GradeProdutos.ItemsSource)
                {
                    // Every row is listed and ticked, so the list and column 5 agree.
                    ProdutosDesvolvidos.Add(item[0].ToString());
                    item[5] = true;
                }
            }
            catch
            {
            }

        }

        private void chRetalhar_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unticking all also empties the list, since GerarNotaCredito works from it.
                ProdutosDesvolvidos.Clear();
                foreach (System.Data.DataRowView item in GradeProdutos.ItemsSource)
                {
                    item[5] = false;
                }
            }
            catch
            {
            }
        }


        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            // An empty grid has nothing to credit, so no dialog is shown.
            if (GradeProdutos.Items.Count <= 0)
            {
                return;
            }

            if ((MessageBox.Show("Deseja realmente fazer a devolução destes produtos?", "Devolução Produtos", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes))
            {
                // The reason is read back from this static later, so it is emptied first to keep
                // an earlier page's reason from carrying over.
                frmObsTouch.Obs = string.Empty;
                var obs = new frmObsTouch("Motivo", 42);

                if (obs.ShowDialog().GetValueOrDefault())
                {
                    // GerarNotaCredito shows its own errors, so the page navigates back whether or
                    // not the note was issued.
                    GerarNotaCredito();
                    NavigationService navigationService = NavigationService.GetNavigationService(this);
                    if (navigationService != null && navigationService.CanGoBack)
                        navigationService.GoBack();
                }
            }
        }


        private void GerarNotaCredito()
        {
            try
            {
                // Must run before the check below, which compares Totalvolta.
                TotalSelecionado();
                // Note total built from the ProdutosDesvolvidos lines, separate from Totalvolta;
                // only this one is passed to FecharDocumento for the note.
                double total = 0;
                DocumentoRentatix documento = new DocumentoRentatix(CodDocumento).Get(2);

                // Returning more than the document's total is refused unless Retencaoinfo is set.
                // Both compared as money: the tax added in TotalSelecionado leaves 1140.0000000000002.
                if (Math.Round(documento.Total, 2) < Math.Round(Totalvolta, 2) && !CacheFinanca.Retencaoinfo)
                {
                    MessageBox.Show("Este documento não pode ser emitido uma nova nota de crédito por já ter pagamentos");
                    return;
                }

                Obs = frmObsTouch.Obs;

                // The customer's name is placed in Motor.Carrega.NomeCliente before the note is
                // created for that customer.
                if (NotaCredito.Codigo == 0)
                {
                    Motor.Carrega.NomeCliente = documento.Entidade.Nome;
                    NotaCredito = DocumentoRentatix.Criar(tipoDocumento.Codigo, documento.Entidade.Codigo);
                }

                // Creation failed, so nothing else is written.
                if (NotaCredito.Codigo == 0) return;

                // Same filter as LoadDados, read fresh so each picked code can be matched to its
                // full row.
                var sql2 = string.Format("SELECT * FROM stocksaida where CodDocumento={0} and qtdadenotacredito> 0", CodDocumento);
                DataTable tabelalinhas = new DataTable();
                tabelalinhas = Motor.Conexao.Select(sql2);


                for (int i = 0; i < ProdutosDesvolvidos.Count; i++)
                {
                    // The code goes unquoted into the filter; a code not among these lines gives
                    // an empty array, and linhasSaida[0] throws into the outer catch after earlier
                    // lines were already written.
                    DataRow[] linhasSaida = tabelalinhas.Select("Codigo=" + ProdutosDesvolvidos[i]);

                    StockSaidaRentatix stockSaida = new StockSaidaRentatix(Conversor.GetNumero(linhasSaida[0]["Codigo"])).Get(4);
                    // Example: Total 100, Preco 50, Taxa 14 and Qtdade 2 add 100 + 50*14*2/100 =
                    // 114.
                    total += stockSaida.Total + (stockSaida.Preco) * stockSaida.Taxa * stockSaida.Qtdade / 100;

                    // Links from this sale line to the stock entries it drew on.
                    DataTable stockentradasaida = Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + stockSaida.Codigo.ToString());
                    StockEntradaRentatix stockEntrada = new StockEntradaRentatix();

                    // With no link, the oldest entry in the product's stock in the default
                    // warehouse is picked and linked for the whole quantity, so the note's entry
                    // has a stock to point at.
                    if (stockentradasaida.Rows.Count == 0)
                    {
                        stockEntrada = StockEntrada(StockRentatix.GetByProdutoArmazem(stockSaida.ProdutoUnidade.Produto.Codigo, ArmazemRentatix.GetArmazemPadrao()), false, new List<StockEntradaRentatix>());
                        EvsaLin.Stock.StockSaidaEntradaRentatix stockSaidaEntradaRentatix = new EvsaLin.Stock.StockSaidaEntradaRentatix();
                        stockSaidaEntradaRentatix.StockSaida.Codigo = stockSaida.Codigo;
                        stockSaidaEntradaRentatix.StockEntrada.Codigo = stockEntrada.Codigo;
                        stockSaidaEntradaRentatix.Qtdade = stockSaida.Qtdade;
                        stockSaidaEntradaRentatix.Inserir();
                    }
                    else
                    {
                        // Only the first link's entry decides the stock used below.
                        EvsaLin.Stock.StockSaidaEntradaRentatix stockSaidaEntradaRentatix = new EvsaLin.Stock.StockSaidaEntradaRentatix(stockentradasaida.Rows[0]["Codigo"]).Get(2);
                        stockEntrada = stockSaidaEntradaRentatix.StockEntrada;
                    }


                    ProdutoUnidadeRentatix produtoUnidade = new ProdutoUnidadeRentatix(stockSaida.ProdutoUnidade.Codigo).Get(1);

                    // The note's own stock entry: cost is the sale price, and total is price times
                    // credited quantity, without tax.
                    StockEntradaRentatix stockEntradanovo = new StockEntradaRentatix();
                    stockEntradanovo.Codigo = 0;
                    stockEntradanovo.Documento.Codigo = NotaCredito.Codigo;
                    stockEntradanovo.ProdutoUnidade.Codigo = produtoUnidade.Codigo;
                    stockEntradanovo.Stock.Codigo = stockEntrada.Stock.Codigo;
                    stockEntradanovo.Custo = stockSaida.Preco;
                    stockEntradanovo.Qtdade = stockSaida.QtdadeNotaCredito;
                    stockEntradanovo.Descricao = stockSaida.Descricao;
                    stockEntradanovo.Total = stockSaida.Preco * stockSaida.QtdadeNotaCredito;
                    stockEntradanovo.Abreviatura = Motor.Moeda;
                    stockEntradanovo.QtdadeUnidade = produtoUnidade.Qtdade;
                    stockEntradanovo.Inserir();

                    NotaCredito.LancarSaidaStockNotaCredito(stockSaida, stockSaida.QtdadeNotaCredito);


                    // Services are skipped. The rows come from the query made before any link was
                    // inserted, so a line that had no link puts no quantity back.
                    if (stockSaida.ProdutoUnidade.Produto.Servico == 0)
                    {
                        for (int j = 0; j < stockentradasaida.Rows.Count; j++)
                        {
                            EvsaLin.Stock.StockSaidaEntradaRentatix stockSaidaEntradaRentatix = new EvsaLin.Stock.StockSaidaEntradaRentatix(stockentradasaida.Rows[j]["Codigo"]).Get(2);
                            // The link's quantity is passed through
                            // Motor.AdicionarQuantidadeUnidade with the line's product unit before
                            // being added back.
                            double qtdade = Motor.AdicionarQuantidadeUnidade(stockSaida.ProdutoUnidade.Codigo, stockSaidaEntradaRentatix.Qtdade);
                            // The link's quantity goes back to the entry it came from and to its
                            // stock, keeping both in step; the note's own entry holds none.
                            StockEntradaRentatix.AumetarEntrada(stockSaidaEntradaRentatix.StockEntrada.Codigo, qtdade);
                            StockRentatix.AumetarStock(stockSaidaEntradaRentatix.StockEntrada.Stock.Codigo, qtdade);
                        }

                    }
                    // Zeroing moves the line out of the set LoadDados shows and into the sum
                    // GetTotal makes.
                    stockSaida.QtdadeNotaCredito = 0;
                    stockSaida.Actualizar();


                }

                // Recomputed after the loop, so the sum now includes the lines just zeroed.
                GetTotal();

                // Total is cut to two decimals through its N2 text before the exact comparison; a
                // match marks the document fully credited.
                if (documento.Total == Conversor.GetDouble(Total.ToString("N2")))
                {
                    Retificado = 1;
                }


                // A fresh load, so the changes below are made on the saved data.
                DocumentoRentatix doc = new DocumentoRentatix(documento.Codigo).Get(1);
                doc.Retificado = Retificado;


                if (Retificado > 0)
                {
                    // An annulled document gets the ANULADO image and state.
                    doc.Foto = Conversor.ImageFromBytes(Properties.Resources.ANULADO);
                    doc.Estado.Codigo = EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ANULADO);
                    doc.Actualizar();
                }

                // An invoice-receipt was already paid, so the return is refunded through a debit
                // document; other types have their amount due lowered instead.
                if (doc.TipoDocumento.Descricao.Equals(Constante.TipoDocumentos.Factura_Recibo))
                {
                    DocumentoRentatix docCorrecao = new DocumentoRentatix();
                    if (docCorrecao.Codigo == 0)
                    {
                        // The debit document is issued to the current user's entity, whose name is
                        // set first.
                        Motor.Carrega.NomeCliente = new EntidadeRentatix(Motor.UtilizadorCodEntidade).Get(0).Nome;
                        docCorrecao = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.DEBITO).Codigo, Motor.UtilizadorCodEntidade);
                        if (docCorrecao.Codigo == 0)
                        {
                            MessageBox.Show("Erro na criação do documento de saida");
                            // The stock changes and the note made above stay in place when this
                            // returns.
                            return;
                        }

                        // Records the reason against the debit document.
                        GravarSaida(docCorrecao.Codigo);
                    }

                    Motor.Carrega.Alterou = false;

                    DocumentoRentatix documentoFactura = new DocumentoRentatix(CodDocumento).Get(2);

                    DataTable dtPagamento = PagamentoRentatix.GetByDocumento(documentoFactura.Codigo);

                    if (dtPagamento.Rows.Count > 0)
                    {
                        // Only the first payment decides the method and the account used for the
                        // refund; the account is the one its payment link row names.
                        DataTable dt = Motor.BuscarTabela_com_Criterio(PagamentoFormaContaRentatix.Tabela, PagamentoFormaContaRentatix.Campos.CodPagamento + "=" + dtPagamento.Rows[0]["Codigo"]?.ToString());
                        int CodContaEntrada = 0;
                        if (dt.Rows.Count > 0)
                        {
                            CodContaEntrada = Conversor.GetNumero(dt.Rows[0][PagamentoFormaContaRentatix.Campos.CodFormaConta]);
                        }
                        // Pays Totalvolta on the debit document with the first payment's method
                        // and account; CodContaEntrada stays 0 when that payment has no account
                        // link.
                        docCorrecao.EfectuarPagamento(Conversor.GetNumero(dtPagamento.Rows[0]["CodFormaPagamento"]), "", Totalvolta, Totalvolta, CodContaEntrada, 0, Motor.Moeda, false);
                    }

                    // Closes the debit document for Totalvolta whether or not a payment was made.
                    DocumentoRentatix.FecharDocumento(docCorrecao.Codigo, Conversor.GetDouble(Totalvolta), "", "Devolução");

                    DocumentoRentatix docTotal = new DocumentoRentatix(docCorrecao.Codigo).Get(1);
                    DataTable dtPagamentoCorrecao = PagamentoRentatix.GetByDocumento(docTotal.Codigo);

                    // Renames each payment to point at the debit document, in the form Pagamento,
                    // method, referente ao documento, type, number.
                    for (int k = 0; k < dtPagamentoCorrecao.Rows.Count; k++)
                    {
                        EvsaLin.PagamentoRentatix pagamentoRentatix = new PagamentoRentatix(dtPagamentoCorrecao.Rows[k][EvsaLin.PagamentoRentatix.Campos.Codigo]).Get(1);
                        pagamentoRentatix.Descricao = "Pagamento " + pagamentoRentatix.FormaPagamento.Descricao + " referente ao documento " + docTotal.TipoDocumento.Descricao + " - " + docTotal.NumDocumento;
                        pagamentoRentatix.Actualizar();
                    }
                }
                else
                {
                    // Example: PorPagar 500 and Totalvolta 91.20 leave 408.80; this update also
                    // saves Retificado.
                    doc.PorPagar = documento.PorPagar - Totalvolta;
                    doc.Actualizar();
                }

                // Links the original and the note; the stored description is ANULAÇÃO when
                // Retificado is set.
                GravarDocumentoNota(documento);

                if (Retificado > 0)
                {
                    // Reloaded so the state is set on current data, and reloaded again afterwards
                    // so Morada below comes from the stored row.
                    documento = documento.Get(2);
                    documento.Estado.Codigo = Motor.GetCodigoPelaDescricao(EstadoRentatix.Tabela, Constante.Estado.Anulado);
                    documento.Actualizar();
                    documento = documento.Get(2);
                }


                // The note is closed with the loop's total and the original document's address.
                DocumentoRentatix.FecharDocumento(NotaCredito.Codigo, total, documento.Morada, "");
                MessageBox.Show("Nota de Crédito emitida com sucesso");
                // Offers printing of the new note by its code.
                showRelatorio(NotaCredito.Codigo.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro na emissão da nota de crédito: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the lowest-coded entry of CodStock, skipping those in stockEntradas; by default
        /// only entries with actual above 0 qualify. If nothing matches or a query fails, an empty
        /// StockEntradaRentatix comes back.
        /// </summary>
        public StockEntradaRentatix StockEntrada(int CodStock, bool Isento, List<StockEntradaRentatix> stockEntradas)
        {
            StockEntradaRentatix stockEntrada = new StockEntradaRentatix();
            // Loaded outside the try, so a failure here reaches the caller.
            StockRentatix stock = new StockRentatix(CodStock).Get(1);

            try
            {
                string sql4 = "";

                for (int i = 0; i < stockEntradas.Count; i++)
                {
                    // Example: entries 7 and 9 give " and stockentrada.Codigo != 7 and
                    // stockentrada.Codigo != 9".
                    sql4 = sql4 + " and stockentrada.Codigo != " + stockEntradas[i].Codigo.ToString();
                }

                string sql = "select *from stockentrada where codstock=" + CodStock.ToString() + " and actual>0 " + sql4 + " order by codigo asc limit 1";
                // The condition reduces to Isento, or a service, or a kit; any of these drops the
                // actual>0 filter.
                if (!(!Isento && stock.Produto.Servico != 1) || stock.Produto.Kit == 1)
                {
                    sql = "select *from stockentrada where codstock=" + CodStock.ToString() + " " + sql4 + " order by codigo asc limit 1";
                }

                object consulta = Motor.Conexao.Select(sql);
                var dt = (DataTable)consulta;

                // With no rows, Rows[0] throws and the catch returns the empty entry.
                stockEntrada = new StockEntradaRentatix(Conversor.GetNumero(dt.Rows[0][0])).Get(1);
            }
            catch (Exception)
            {
            }


            return stockEntrada;
        }

        /// <summary>
        /// Sums column 4 (Total) of ticked rows with each line's tax: rows of 50 and 30 at taxa 14
        /// give 91.20.
        /// </summary>
        private void TotalSelecionado()
        {
            try
            {
                // Reset first so repeated calls do not add up.
                Totalvolta = 0;
                foreach (System.Data.DataRowView item in GradeProdutos.ItemsSource)

                {
                    if (Conversor.GetBooleano(item[5]))
                    {
                        // Each ticked row loads its sale line to read Taxa; an error stops the sum
                        // with the rows added so far.
                        Totalvolta += Conversor.GetDouble(item[4]) * (1 + new StockSaidaRentatix(item[0]).Get(0).Taxa / 100);
                    }
                }
            }
            catch
            {
            }
        }



        private void GravarDocumentoNota(DocumentoRentatix Documento)
        {
            try
            {
                string descricao = "RECTIFICAÇÃO";
                if (Retificado > 0)
                {
                    descricao = "ANULAÇÃO";
                }

                string nota = "Documento de Origem: " + Documento.NumDocumento;

                string[] campos = { "coddocumento", "codnotacredito", "descricao", "nota", "observacao" };
                object[] values = { Documento.Codigo, NotaCredito.Codigo, descricao, nota, Obs };
                // The insert's result is not checked and errors are swallowed, so a failed link
                // goes unreported.
                bool ok = Motor.Conexao.Insert("DocumentoNotaCredito", campos, values);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The parameter hides the CodDocumento field; the caller passes the debit document's code.
        /// </summary>
        private void GravarSaida(int CodDocumento)
        {
            try
            {
                string[] campos = { Constante.Campo.CodDocumento, Constante.Campo.Observacao };
                object[] values = { CodDocumento, Obs };
                bool ok = Motor.Conexao.Insert(Constante.Tabela.DocumentoSaida, campos, values);
            }
            catch (Exception)
            {
            }
        }


        private void showRelatorio(string IdDocumento)
        {
            frmPrintsetting printsetting = new frmPrintsetting(DocumentoIdPrint.Notacredito, "NOTA DE CRÉDITO");
            // Cancelling leaves without a report; the result is compared with false, so a null
            // result still shows it.
            if (printsetting.ShowDialog() == false)
                return;

            frmRelatorioView show;

            // frmPrintsetting.DataPrint2 is a static read once the settings dialog has closed.
            show = new frmRelatorioView(DocumentoIdPrint.Notacredito, IdDocumento, frmPrintsetting.DataPrint2);

            show.ShowDialog();
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            // Goes back only when there is page history.
            NavigationService navigationService = NavigationService.GetNavigationService(this);
            if (navigationService != null && navigationService.CanGoBack)
                navigationService.GoBack();
        }

        private void DataProdutos_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private void DgProdutos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With nothing selected, SelectedItems[0] throws and the catch ignores the
                // double-click.
                DataRowView selectedRow = GradeProdutos.SelectedItems[0] as DataRowView;

                if (selectedRow != null)
                {
                    // The row's new state: column 5 ("selected") toggled.
                    bool isSelected = !Conversor.GetBooleano(selectedRow[5]);

                    selectedRow[5] = isSelected;

                    string codigo = selectedRow["Codigo"].ToString();
                    // The DADOSPRODUTOS row with the same code gets the same tick.
                    DataRow[] matchingRows = DADOSPRODUTOS.Select("Codigo = '" + codigo + "'");
                    if (matchingRows.Length > 0)
                        matchingRows[0]["selected"] = isSelected;

                    // The list holds each code at most once, one entry per ticked row.
                    if (isSelected)
                    {
                        // Add the produto to the list if it's not already there
                        if (!ProdutosDesvolvidos.Contains(codigo))
                        {
                            ProdutosDesvolvidos.Add(codigo);
                        }
                    }
                    else
                    {
                        // Remove the produto from the list if it is there
                        if (ProdutosDesvolvidos.Contains(codigo))
                        {
                            ProdutosDesvolvidos.Remove(codigo);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
