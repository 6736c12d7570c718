/*
 * Lets an operator pick a client, choose one of its contracts and a unit price, list the months
 * still due on it, and charge those months as one invoice-receipt. BuscarEntidade_Click stores the
 * client code in txtEntidade.Tag. LoadPagamentos and SelectContrato fill the contract properties,
 * and LoadMeses turns them into OrdemPagamento rows in GradeOrdens, rebuilding them whenever
 * numQtd changes. btnFinalizar_Click posts one stock exit and one PagamentoContrato row per grid
 * row, then opens the payment dialog. If that dialog leaves Motor.Carrega.Alterou false, Cancelar
 * reverses the document; otherwise it is closed with the client's address, its payments get
 * descriptions and it is printed.
 */
using Rentatix.Cache;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using Tabela = ObteTo.Definicoes.Constante.Tabela;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for frmPagamentos.xaml
    /// </summary>
    public partial class frmPagamentos : Window
    {
        /// <summary>
        /// The current contract selection, filled by LoadPagamentos or SelectContrato.
        /// LoadPagamentos resets it to zero or empty whenever the contract list or the price dialog
        /// is cancelled.
        /// </summary>
        public int CodContrato { get; set; } = 0;
        public int CodServico { get; set; } = 0;
        public double Precounitario { get; private set; } = 0.0;
        public string NumDocumento { get; set; } = null;
        /// <summary>
        /// Sum of the Total of every charged month, rebuilt in btnFinalizar_Click and passed to the
        /// payment dialog and to FecharDocumento.
        /// </summary>
        public double Total { get; private set; } = 0.00;
        public double Multa { get; private set; } = 0.00;
        public string Descricao { get; private set; } = null;
        /// <summary>
        /// Set by Morada. Empty when the address prompt is cancelled, and left unchanged for client
        /// codes below 4.
        /// </summary>
        public string MoradaCliente { get; private set; } = null;
        /// <summary>
        /// The same list instance stays bound to GradeOrdens, and LoadMeses clears and refills it
        /// in place.
        /// </summary>
        List<OrdemPagamento> ordens = new List<OrdemPagamento>();
        public frmPagamentos()
        {
            InitializeComponent();
            Motor.CachePostodevend.LoadCache(Motor.Modulo, Motor.Empresa.Codigo);
        }
        private void BuscarEntidade_Click(object sender, RoutedEventArgs e)
        {
            // Lists active clients of the current company or of no company. Codes 1 to 3 are
            // excluded, and Morada treats codes below 4 the same way.
            string query = "SELECT entidades.Codigo,Nome FROM entidades " +
                string.Format(" where status=1 and  entidades.Codigo>3 and (entidades.CodEmpresa = {0} or CodEmpresa is null)", Motor.Empresa.Codigo);
            frmListfill.Titulo = "Clientes";
            frmListfill.Titulopesquisa = "Procurar em Clientes";
            frmListfill.Query = query;
            frmListfill.QueryPesquisa = " and Nome like'%****%'";
            frmListfill.campos = new List<string>() { "Nome" };
            bool? resul = new frmListfill(frmListfill.ListaTipo.Entidades).ShowDialog();
            if (resul == true)
            {
                // Column 1 is Nome and column 0 is Codigo, in the SELECT's order. Tag keeps the
                // code, and later queries read it back with GetNumero.
                txtEntidade.Text = frmListfill.DadosRows[1].ToString();
                txtEntidade.SelectionStart = txtEntidade.Text.Length;
                txtEntidade.Tag = frmListfill.DadosRows[0].ToString();
                LoadPagamentos();
            }
        }
        
        /// <summary>
        /// With several contracts the user picks one; with exactly one it is taken directly. Either
        /// way the price is then confirmed in frmPrecovariadoTouch before the months are listed,
        /// and with no contract the client is cleared and a message is shown.
        /// </summary>
        void LoadPagamentos ()
        {
            try
            {
                string query = string.Format("SELECT Codigo, NumDocumento, CodServico, Precounitario, Total FROM contrato where CodEntidade = {0};", txtEntidade.Tag.GetNumero());
                DataTable dtsql = Motor.Conexao.Select(query);
                if (dtsql.Rows.Count>1)
                {
                    // Reset first because a cancelled SelectContrato leaves the fields untouched.
                    // A still-zero code then skips the price dialog and lands in the reset branch.
                    CodContrato = 0;
                    SelectContrato();
                    var frm = new frmPrecovariadoTouch();
                    var ok = CodContrato == 0 ? false : frm.ShowDialog();
                    // Cancelling the contract list or the price dialog resets the contract fields,
                    // so Finalizar has no contract to charge.
                    if (ok==false)
                    {
                        CodContrato = 0;
                        CodServico = 0;
                        Precounitario = 0.0;
                        NumDocumento = "";
                        return;
                    }
                    // The price typed in the dialog replaces the contract's stored Precounitario
                    // for every listed month.
                    Precounitario = frmPrecovariadoTouch.preco;
                    LoadMeses();
                    
                }
                else if (dtsql.Rows.Count == 1)
                {
                    // Columns 0 and 1 are Codigo and NumDocumento, by the order of the SELECT.
                    CodContrato  = dtsql.Rows[0][0].GetNumero();
                    CodServico = dtsql.Rows[0]["CodServico"].GetNumero();
                    Precounitario = dtsql.Rows[0]["Precounitario"].GetDouble();
                    NumDocumento = dtsql.Rows[0][1].GetString();
                    var frm = new frmPrecovariadoTouch();
                    var ok = frm.ShowDialog();
                    if (ok == false)
                    {
                        CodContrato = 0;
                        CodServico = 0;
                        Precounitario = 0.0;
                        NumDocumento = "";
                        return;
                    }
                    Precounitario = frmPrecovariadoTouch.preco;
                    LoadMeses();
                }
                else
                {
                    // Clearing Tag as well keeps the grid and Finalizar from acting on a client
                    // without contracts.
                    txtEntidade.Text = "";
                    txtEntidade.Tag = "";
                    MessageBox.Show("´Nenhum Contrato vinculado");
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Shows the client's contracts in frmListfill and copies the confirmed row into the
        /// contract properties. On cancel nothing changes, which LoadPagamentos detects through
        /// CodContrato staying 0.
        /// </summary>
        void SelectContrato ()
        {
            try
            {
                string query = string.Format("SELECT Codigo, NumDocumento, DataInicio, Duracao, CodServico, Precounitario FROM contrato where CodEntidade = {0};", txtEntidade.Tag.GetNumero());

                frmListfill.Titulo = "Contrato";//Titulo
                frmListfill.Titulopesquisa = "Procurar Contrato";//TituloPesquisa
                frmListfill.Query = query;//Query
                frmListfill.QueryPesquisa = " and NumDocumento like'%****%'";//QueryPesquisa
                frmListfill.campos = new List<string>() { "NumDocumento" }; //Campos
                bool? resul = new frmListfill(frmListfill.ListaTipo.None).ShowDialog();
                if (resul == true)
                {
                    CodContrato = frmListfill.DadosRows[0].GetNumero();
                    NumDocumento = frmListfill.DadosRows[1].GetString();
                    // Named columns work here because the query selects CodServico and
                    // Precounitario.
                    CodServico = frmListfill.DadosRows["CodServico"].GetNumero();
                    Precounitario = frmListfill.DadosRows["Precounitario"].GetDouble();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Example: with Duracao 12, 3 recorded payments and numQtd 2, the rows are DataInicio+3
        /// and DataInicio+4 months. With Limite 1, 11 payments and numQtd 3, only DataInicio+11 is
        /// listed, because DataInicio+12 reaches the end of the contract.
        /// </summary>
        void LoadMeses ()
        {
            try
            {
                Total = 0.0;
                Multa = 0.0;
                // Only a positive month count rebuilds the list.
                if (numQtd.Value>0)
                {
                    ordens.Clear();
                    string query = string.Format("SELECT Codigo, CodDocumento, CodServico, CodEntidade, NumDocumento, DataInicio, Precounitario, Duracao, Total, Limite, Multa FROM contrato WHERE Codigo = {0};", CodContrato);
                    DataTable dtsql = Motor.Conexao.Select(query);
                    // An unknown contract returns with ordens already emptied.
                    if (dtsql.Rows.Count == 0) return;
                    // Only the number of recorded payments is used, as the number of months
                    // already paid.
                    query = string.Format("SELECT Codigo, CodRecibo, CodContrato, Multa, Total FROM PagamentoContrato WHERE CodContrato = {0};", CodContrato);
                    DataTable dtPSql = Motor.Conexao.Select(query);

                    double preco = Precounitario;
                    int count = dtsql.Rows[0]["Duracao"].GetNumero();
                    int limit = dtsql.Rows[0]["Limite"].GetNumero();
                    var dt = dtsql.Rows[0]["DataInicio"].GetDateTime();
                    // Months are offered while fewer payments than Duracao exist, or without any
                    // bound when Limite is 0.
                    if (dtPSql.Rows.Count < count || limit == 0)
                    {

                        // The first unpaid month is DataInicio shifted by the payments already
                        // made.
                        System.DateTime iv = dt.AddMonths(dtPSql.Rows.Count);
                        for (int i = 0; i < numQtd.Value; i++)
                        {
                            // With Limite 1, the loop stops at the month DataInicio plus Duracao
                            // months, so only the contract's months are listed.
                            if (limit == 1)
                            {
                                var y = dt.AddMonths(count);
                                if (iv >= y) break;
                            }
                            // The same Multa value is added to every month, so each row's Total is
                            // preco plus that Multa.
                            double multa = CachePostodevenda.Multa;
                            double total = preco + multa;
                            // Mes is a two-digit month, a slash and the year. btnFinalizar_Click
                            // stores it as the payment's NumDocumento.
                            ordens.Add(new OrdemPagamento() { Mes = string.Format("{0:D2}/{1}", iv.Month, iv.Year), Valor = preco, Multa = multa, Total = total });
                            iv = iv.AddMonths(1);
                        }
                    }
                    // Clearing ItemsSource first makes WPF re-read the refilled list instance.
                    GradeOrdens.ItemsSource = null;
                    GradeOrdens.ItemsSource = ordens;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the new-contract window modally, owned by this one; the contract list is not
        /// reloaded afterwards.
        /// </summary>
        private void btNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmNovoContrato mtx = new frmNovoContrato();
                mtx.Owner = this;
                mtx.ShowDialog();
            }
            catch
            {
            }
        }
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Uses the grid rows as LoadMeses left them, and does nothing when the grid is empty.
        /// </summary>
        private void btnFinalizar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Total = 0.0;
                if (GradeOrdens.Items.Count >0)
                {
                    // The variable named empresa holds the client code from Tag and is passed to
                    // DocumentoRentatix.Criar.
                    int empresa = Conversor.GetNumero(txtEntidade.Tag);
                    int tipo = TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo).Codigo;

                    Motor.Carrega.NomeCliente = txtEntidade.Text;

                    DocumentoRentatix documentoRentatix = DocumentoRentatix.Criar(tipo,empresa);
                    // The stock and unit of the contract's service are looked up once and reused
                    // for every month. Rows[0] throws when the service has no unit rows, and the
                    // catch then closes the window.
                    var StockCod = new StockRentatix().GetFromCodProduto(2, CodServico);
                    var pRentatix = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProduto(CodServico).Rows[0][0]).Get(2);
                    for (int i = 0; i < GradeOrdens.Items.Count; i++)
                    {
                        var ordem = (OrdemPagamento)GradeOrdens.Items[i];
                        // One line per month with quantity 1, the month text, its price and its
                        // Multa. TemRetencao queries the client again on each pass.
                        documentoRentatix.LancarSaidaStockMulta(StockCod, ordem.Mes, pRentatix, 1, 0, false,TemRetencao(), ordem.Valor, false, 0, 0, ordem.Multa);
                        // Field names and values pair up by position, so the month string goes
                        // into NumDocumento and the document code into CodRecibo.
                        List<string> cp = new List<string>() { "CodRecibo", "CodContrato", "Multa", "Total", "Precounitario", ObteTo.Definicoes.Constante.Campo.NumDocumento };
                        List<object> cv = new List<object>() { documentoRentatix.Codigo, CodContrato, ordem.Multa, ordem.Total, ordem.Valor, ordem.Mes };
                        Motor.Conexao.Insert(Tabela.PagamentoContrato, cp, cv);
                        // Example: two months at 5000 with a Multa of 500 give a Total of 11000.
                        Total += ordem.Total;
                    }
                    // Cleared before the dialog, so only a payment dialog that sets Alterou counts
                    // as a completed payment.
                    Motor.Carrega.Alterou = false;
                    frmPagamentopos frmpagamnto = new frmPagamentopos(Total, documentoRentatix);
                    frmpagamnto.ShowDialog();
                    if (Motor.Carrega.Alterou==false)
                    {
                        // Reverses the stock exits and the PagamentoContrato rows written above
                        // before closing.
                        Cancelar(documentoRentatix);
                        Close();
                        return;
                    }
                    Morada();
                    DocumentoRentatix.FecharDocumento(documentoRentatix.Codigo,Total,MoradaCliente);

                    // Each payment recorded for the closed document is reloaded and given a
                    // description built from its payment form and the document's type and number.
                    var doc = new DocumentoRentatix(documentoRentatix.Codigo).Get(1);
                    var pag = PagamentoRentatix.GetByDocumento(doc.Codigo);
                    for (int k = 0; k < pag.Rows.Count; k++)
                    {
                        PagamentoRentatix pagamento = new PagamentoRentatix(pag.Rows[k][PagamentoRentatix.Campos.Codigo]).Get(1);
                        pagamento.Descricao = "Pagamento " + pagamento.FormaPagamento.Descricao + " referente ao documento " + doc.TipoDocumento.Descricao + " - " + doc.NumDocumento;
                        pagamento.Actualizar();
                    }
                    // Runs after the descriptions are written, so it removes only the open shift's
                    // payment rows left without one. The MySQL safe-updates switch lets this
                    // DELETE run with a WHERE clause that has no key column.
                    Motor.Conexao.Select(@"
        SET SQL_SAFE_UPDATES = 0;
        DELETE FROM pagamentos WHERE Descricao IS NULL AND CodTurno = @p0;
        SET SQL_SAFE_UPDATES = 1;
    ", Motor.CodigoTurnoAberto);
                    Imprimir(documentoRentatix);
                    Close();
                }
            }
            catch
            {
                // Any failure in the steps above closes the window.
                Close();
            }
        }

        /// <summary>
        /// Returns true when the address is known, stored or skipped, and false when the prompt is
        /// cancelled or an exception occurs. Client codes below 4 need no address.
        /// </summary>
        bool Morada ()
        {
            bool retorno = false;
            try
            {
                var entidade = new Comunicacao.EntidadeRentatix(txtEntidade.Tag).Get(0);
                if (entidade.Codigo < 4)
                {
                    return true;
                }
                MoradaCliente = "";
                Motor.Carrega.Descricao = null;
                DataTable dtMorada = MoradaRentatix.BuscarMorada(entidade.Codigo);
                // A client with no stored address is asked for one, and the typed text is saved as
                // a new MoradaRentatix for next time.
                if (dtMorada.Rows.Count == 0)
                {
                    Motor.Carrega.Descricao = null;
                    var frm = new frmObsTouch("Morada");
                    if (frm.ShowDialog() == false)
                    {
                        return false;
                    }
                    MoradaCliente = frmObsTouch.Obs;
                    MoradaRentatix morada = new MoradaRentatix();
                    morada.Descricao = frmObsTouch.Obs;
                    morada.Entidade.Codigo = entidade.Codigo;
                    morada.Inserir();
                    retorno = true;
                }
                else
                {
                    // Only the first stored address is used.
                    MoradaCliente = dtMorada.Rows[0][MoradaRentatix.Campos.Descricao].ToString();
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            return retorno;
        }
        /// <summary>
        /// Undoes the stock side of a document. For every stock exit of the document, the
        /// quantities taken from each entry are returned to that entry and its stock, skipping
        /// services and kits. The exit, its links and the PagamentoContrato rows are deleted, the
        /// guia remessa rows are removed, one stock quantity is recounted, and the document is
        /// annulled.
        /// </summary>
        private void Cancelar(DocumentoRentatix Documento)
        {
            try
            {
                var v = new EvsaLin.Stock.StockSaidaEntradaRentatix();
                var e = EvsaLin.StockSaidaRentatix.GetByDocumento(Documento.Codigo);
                for (int i = 0; i < e.Rows.Count; i++)
                {
                    var s = new StockSaidaRentatix(e.Rows[i]["Codigo"].GetNumero()).Get(4);
                    var dt = Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + e.Rows[i]["Codigo"]);
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        v = new EvsaLin.Stock.StockSaidaEntradaRentatix(dt.Rows[j]["Codigo"]).Get(2);
                        if (v.StockEntrada.Stock.Produto.Servico == 0 && v.StockEntrada.Stock.Produto.Kit == 0)
                        {
                            // The link's Qtdade passes through Motor.AdicionarQuantidadeUnidade
                            // with the exit's unit code, and that result is what gets added back.
                            var qtd = Motor.AdicionarQuantidadeUnidade(s.ProdutoUnidade.Codigo, v.Qtdade);
                            EvsaLin.StockEntradaRentatix.AumetarEntrada(v.StockEntrada.Codigo, qtd);
                            EvsaLin.StockRentatix.AumetarStock(v.StockEntrada.Stock.Codigo, qtd);
                        }
                    }
                    var d = Motor.Conexao.Delete(Tabela.StockSaidaEntrada, "CodStockSaida=" + s.Codigo);
                    d = Motor.Conexao.Delete(StockSaidaRentatix.Tabela, "Codigo=" + s.Codigo);
                    d = Motor.Conexao.Delete(Tabela.PagamentoContrato, "CodRecibo=" + Documento.Codigo);
                }
                bool resul = Motor.Conexao.Delete(Tabela.guiaremessa, "CodDocumento=" + Documento.Codigo);
                // Built from v as the loop left it, so only the stock of the last link read is
                // recounted. The count is the sum of Actual over non-service entries of FECHADO
                // documents.
                string query = string.Format(" SELECT produtos.codigo as CodProduto, produtos.Descricao,\r\n" +
                                            "\t\t\t                    sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,\r\n" +
                                            "                                 stock.Codigo as CodStock\r\n" +
                                            "                                -- stockentrada.CodProdutoUnidade, stockentrada.codigo as Codstockentrada\r\n" +
                                            "                                FROM produtos\r\n" +
                                            "\t\t\t                    join produtounidade on produtounidade.CodProduto = produtos.Codigo\r\n" +
                                            "\t\t\t                    join stock on stock.CodProduto = produtos.Codigo\r\n" +
                                            "\t\t\t                    inner join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo    \r\n" +
                                            "\t\t\t                    inner join documentos on documentos.Codigo=stockentrada.CodDocumento   \r\n" +
                                            "\t\t\t                    where produtos.Servico=0 and  \r\n" +
                                            "\t\t\t                    stock.Codigo={0} and documentos.CodEstado= {1}\r\n" +
                                            "\t\t\t                    and stockentrada.Actual!=0.00 ", v.StockEntrada.Stock.Codigo, EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO));
                query += "  group by produtos.Codigo, stock.Codigo\r\n" +
                                            "\t\t\t                    order by produtos.Descricao asc  ";
                var dtsql = Motor.Conexao.Select(query);
                // The inner try keeps a recount with no rows from stopping the annulment below.
                try
                {
                    v.StockEntrada.Stock = v.StockEntrada.Stock.Get(2);
                    v.StockEntrada.Stock.Qtdade = dtsql.Rows[0]["Quantidade"].GetDouble();
                    v.StockEntrada.Stock.Actualizar();
                }
                catch
                {
                }
                DocumentoRentatix.AnularDocumentoSaidaStock(Documento.Codigo);
            }
            catch
            {
            }
        }
        private void Imprimir(DocumentoRentatix documento)
        {
            // Always prints as FacturaRecibo, titled with the document type's description in upper
            // case.
            showRelatorio(DocumentoIdPrint.FacturaRecibo, documento.Codigo.ToString(),documento.Get(2).TipoDocumento.Descricao.ToUpper());
        }
        /// <summary>
        /// A cancelled print-settings dialog ends here. When VISUALIZAR is set, this window hides
        /// while the viewer is open and reappears after it closes.
        /// </summary>
        private void showRelatorio(DocumentoIdPrint Documento, string IdDocumento, string name)
        {
            try
            {
                var frmprintset = new frmPrintsetting(Documento,name);
                if (frmprintset.ShowDialog() == false) return;
                frmRelatorioView frm = new frmRelatorioView(Documento, IdDocumento, frmPrintsetting.DataPrint2);
                if (frmPrintsetting.DataPrint2.VISUALIZAR)
                {
                    Hide();
                }
                frm.ShowDialog();
                if (frmPrintsetting.DataPrint2.VISUALIZAR)
                {
                    Show();
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// True only when the client's TipoEntidade code is above 1; false on any error.
        /// </summary>
        bool TemRetencao()
        {
            bool retorno = false;
            try
            {
                var entidade = new Comunicacao.EntidadeRentatix(txtEntidade.Tag.GetNumero()).Get(1);
                if (entidade.TipoEntidade.Codigo>1)
                {
                    retorno = true;
                }
            }
            catch (System.Exception)
            {
            }
            return retorno;
        }

        /// <summary>
        /// Each change of the month count rebuilds the rows with the current contract and the price
        /// already chosen.
        /// </summary>
        private void numQtd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            LoadMeses();
        }
    }
    /// <summary>
    /// One month to charge. LoadMeses sets Total to Valor plus Multa; the class itself computes
    /// nothing.
    /// </summary>
    public class OrdemPagamento
    {
        public string Mes { get; set; }
        public double Valor { get; set; }
        public double Multa { get; set; }
        public double Total { get; set; }
    }
}
