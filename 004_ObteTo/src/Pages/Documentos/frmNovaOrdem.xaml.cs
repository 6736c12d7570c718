/*
 * Builds a service order in a WPF window. The user picks a client, a service, a piece type and an
 * optional brand through the shared lookup dialog, and each Incluir click adds one line. The first
 * successful Incluir creates the document and an ordens_servicos header, whose code is kept in
 * CodOrdem; later clicks only add pecas_ordem rows under that header. The price, the surcharge
 * rates and the quantity feed CalcularTotal, which the quantity and urgency events re-run.
 * Concluir posts one stock exit per line, closes the document with the summed total and offers
 * printing, while Cancelar deletes the lines, header and document if the document is still open.
 */
using ObteTo.Business;
using ObteTo.Pages.Dialogo;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using EvsaLin;
using Rentatix.Cache;
using MahApps.Metro.Controls.Dialogs;
using System.Data;
using ObteTo.Report;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for frmNovaOrdem.xaml
    /// </summary>
    public partial class frmNovaOrdem : MahApps.Metro.Controls.MetroWindow
    {

        /// <summary>
        /// Replaced in the constructor by the order-of-service type, whose Codigo is passed to
        /// DocumentoRentatix.Criar when the first line is added.
        /// </summary>
        private TipoDocumentoRentatix TipoDocumento = new TipoDocumentoRentatix();
        /// <summary>
        /// Starts as an empty document with Codigo 0: btnIncluir reads 0 as "header not created
        /// yet", and btnConcluir refuses to close while it is still 0. CodOrdem, declared just
        /// below, holds the matching ordens_servicos code once that header exists.
        /// </summary>
        private DocumentoRentatix Documento = new DocumentoRentatix();

        // --------------------------------- Variáveis -----------------------------------   
        private int CodOrdem = 0;
        /// <summary>
        /// Surcharge percentages read from the chosen service, not fractions; Limpar sets both back
        /// to 0 after each added line.
        /// </summary>
        private double taxaUrgente = 0;
        private double SupertaxaUrgente = 0;
        /// <summary>
        /// Base unit price of the chosen service before any urgency surcharge.
        /// </summary>
        private double Preco = 0;


        public frmNovaOrdem()
        {
            InitializeComponent();
            // The expected date starts at today and cannot be moved earlier; btnIncluir stores it
            // as DataPrevista.
            this.dtinicio.SelectedDateTime = Motor.getDataActual();
            this.dtinicio.DisplayDateStart = Motor.getDataActual();

            TipoDocumento = TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.ORDEMSERVICO);

        }

        /// <summary>
        /// Lists the current company's active entities, skipping codes up to 3. frmListfill is set
        /// up through static members before it is constructed, and on OK DadosRows[0] is the code
        /// (kept in Tag) and DadosRows[1] the name (shown), following the SELECT column order.
        /// </summary>
        private void BuscarEntidade_Click(object sender, RoutedEventArgs e)
        {
            string query = "SELECT entidades.Codigo,Nome FROM entidades " +
                   string.Format(" where status=1 and  entidades.Codigo>3 and entidades.CodEmpresa = {0} ", Motor.Empresa.Codigo);

            frmListfill.Titulo = "Clientes";
            frmListfill.Titulopesquisa = "Procurar em Clientes";
            frmListfill.Query = query;
            frmListfill.QueryPesquisa = " and Nome like'%****%'";
            frmListfill.campos = new List<string>() { "Nome" };
            if ((bool)new frmListfill(frmListfill.ListaTipo.Entidades).ShowDialog())
            {
                this.txtEntidade.Text = frmListfill.DadosRows[1].ToString();
                this.txtEntidade.SelectionStart = this.txtEntidade.Text.Length;
                this.txtEntidade.Tag = frmListfill.DadosRows[0].ToString();
            }
        }

        /// <summary>
        /// Offers only products flagged as services that have active stock in a warehouse of the
        /// current company, then loads the chosen product to learn its surcharge rates and how its
        /// price is obtained.
        /// </summary>
        private void BuscarServico_Click(object sender, RoutedEventArgs e)
        {
            string query = "select produtos.Codigo, produtos.Descricao from stock";
            query += " join produtos on produtos.Codigo=stock.CodProduto join armazem on armazem.Codigo = stock.CodArmazem join produtounidade on produtounidade.CodProduto= produtos.Codigo";
            query += string.Format(" join unidades on unidades.Codigo=produtounidade.CodUnidade join familias on familias.Codigo = produtos.CodFamilia where stock.status=1 and produtos.Servico= 1  and armazem.CodEmpresa = {0} ", Motor.Empresa.Codigo);


            frmListfill.Titulo = "Serviço";
            frmListfill.Titulopesquisa = "Procurar em Serviço";
            frmListfill.Query = query;
            frmListfill.QueryPesquisa = " and Descricao like'%****%'";
            frmListfill.campos = new List<string>() { "Descricao" };
            if ((bool)new frmListfill(frmListfill.ListaTipo.Servicos).ShowDialog())
            {
                this.txtServico.Text = frmListfill.DadosRows[1].ToString();
                this.txtServico.SelectionStart = this.txtServico.Text.Length;
                this.txtServico.Tag = frmListfill.DadosRows[0].ToString();
                ProdutoRentatix produtoRentatix = new ProdutoRentatix(this.txtServico.Tag).Get((int)ProdutoRentatix.NivelGet.Nivel2);
                this.taxaUrgente = produtoRentatix.TaxaUrgente;
                this.SupertaxaUrgente = produtoRentatix.SuperTaxaUrgente;
                // Orcamento 0 means a fixed price taken from the unit sale price; any other value
                // asks for the price in frmPrecovariadoTouch.
                if (produtoRentatix.Orcamento == 0)
                {
                    this.Preco = ProdutoUnidadeRentatix.GetByPrecoVendaUnidade(produtoRentatix.Codigo);
                    this.CalcularTotal();
                }
                else
                {
                    frmPrecovariadoTouch frmPrecovariadoTouch = new frmPrecovariadoTouch();
                    // Cancelling the price dialog clears the service text and tag, so the
                    // required-field check in btnIncluir blocks that line.
                    if (frmPrecovariadoTouch.ShowDialog() == false)
                    {
                        this.txtServico.Text = "";
                        this.txtServico.Tag = "";
                        return;
                    }
                    this.Preco = frmPrecovariadoTouch.preco;
                    this.CalcularTotal();
                }
            }
        }

        /// <summary>
        /// Urgente takes precedence over UrgenteSuper when both are on. Example: Preco 100 with
        /// taxaUrgente 20 shows 120.00, and a quantity of 3 gives a total of 360. With neither
        /// switch on, the base price is shown. Any exception is swallowed and leaves the previous
        /// text.
        /// </summary>
        private void CalcularTotal()
        {
            try
            {
                this.txtPreco.Text = (!this.chUrgente.IsOn ? (!this.chUrgenteSuper.IsOn ? this.Preco.ToString("N2") : (this.Preco + this.Preco * this.SupertaxaUrgente / 100.0).ToString("N2")) : (this.Preco + this.Preco * this.taxaUrgente / 100.0).ToString("N2"));
                // The total multiplies the displayed, already rounded price rather than Preco, so
                // two-decimal rounding carries into it; a null quantity makes the nullable product
                // null, which prints as an empty string.
                this.txtTotal.Text = ((double?)(Conversor.GetDouble(this.txtPreco.Text) * this.txtQtd.Value)).ToString();

            }
            catch
            {

            }
        }

        /// <summary>
        /// Same lookup pattern as BuscarEntidade_Click, over piece types with a code above 0.
        /// </summary>
        private void BuscarPeca_Click(object sender, RoutedEventArgs e)
        {
            string query = " SELECT Codigo, Descricao FROM tipo_pecas where Codigo > 0 ";

            frmListfill.Titulo = "Peça";
            frmListfill.Titulopesquisa = "Procurar em Peça";
            frmListfill.Query = query;
            frmListfill.QueryPesquisa = " and Descricao like'%****%'";
            frmListfill.campos = new List<string>() { "Descricao" };
            if ((bool)new frmListfill(frmListfill.ListaTipo.Pecas).ShowDialog())
            {
                this.txtPeca.Text = frmListfill.DadosRows[1].ToString();
                this.txtPeca.SelectionStart = this.txtPeca.Text.Length;
                this.txtPeca.Tag = frmListfill.DadosRows[0].ToString();
            }
        }

        /// <summary>
        /// Same lookup pattern over brands; the brand is optional when a line is added.
        /// </summary>
        private void BuscarMarca_Click(object sender, RoutedEventArgs e)
        {
            string query = " SELECT Codigo, Descricao FROM Marcas where Codigo > 0 ";

            frmListfill.Titulo = "Marcas";
            frmListfill.Titulopesquisa = "Procurar em Marcas";
            frmListfill.Query = query;
            frmListfill.QueryPesquisa = " and Descricao like'%****%'";
            frmListfill.campos = new List<string>() { "Descricao" };
            if ((bool)new frmListfill(frmListfill.ListaTipo.Marcas).ShowDialog())
            {
                this.txtMarca.Text = frmListfill.DadosRows[1].ToString();
                this.txtMarca.SelectionStart = this.txtMarca.Text.Length;
                this.txtMarca.Tag = frmListfill.DadosRows[0].ToString();
            }
        }

        /// <summary>
        /// Entidade, Serviço and Peça are required: their missing labels are joined into one string
        /// for Verificar.CaposObrigatorios, and the click stops when it returns false.
        /// </summary>
        private void btnIncluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //-------------------- verificações ----------------                  
                string strNaoPreenchidos = "";
                strNaoPreenchidos += string.IsNullOrWhiteSpace(this.txtEntidade.Text) ? "Entidade, " : "";
                strNaoPreenchidos += string.IsNullOrWhiteSpace(this.txtServico.Text) ? "Serviço, " : "";
                strNaoPreenchidos += string.IsNullOrWhiteSpace(this.txtPeca.Text) ? "Peça, " : "";

                if (!Verificar.CaposObrigatorios(strNaoPreenchidos))
                    return;

                List<string> fields;
                List<object> obj;

                // Only the first line of the order reaches this block; it creates the document and
                // then the header that later lines hang on.
                if (Documento.Codigo == 0)
                {
                    Motor.Carrega.NomeCliente = this.txtEntidade.Text;

                    // A returned Codigo of 0 means creation failed; the click stops with no header
                    // written, and the next try creates both again.
                    Documento = DocumentoRentatix.Criar(this.TipoDocumento.Codigo, Conversor.GetNumero(this.txtEntidade.Tag));
                    if (Documento.Codigo == 0)
                        return;

                    // fields and obj are parallel lists, so the n-th value goes into the n-th
                    // column; both must be built in the same order.
                    fields = new List<string>();
                    fields.Add(Constante.Campo.CodEntidade);
                    fields.Add(Constante.Campo.Dataentrada);
                    fields.Add(Constante.Campo.DataPrevista);
                    fields.Add(Constante.Campo.CodEstado);
                    fields.Add(Constante.Campo.CodDocumento);


                    obj = new List<object>();
                    obj.Add(this.txtEntidade.Tag);
                    obj.Add(Motor.getDataActual());
                    obj.Add((DateTime)this.dtinicio.SelectedDateTime);
                    // A new header always starts in the PENDENTE state.
                    obj.Add(EstadoRentatix.GetIdEstado(EstadoRentatix.Status.PENDENTE));
                    obj.Add(Documento.Codigo);


                    CodOrdem = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Ordens_Servicos, fields, obj));
                    // Without its header the new document goes, so the next try creates both.
                    if (CodOrdem == 0)
                    {
                        Documento.Eliminar();
                        Documento = new DocumentoRentatix();
                        MessageBox.Show("Erro ao criar a ordem.");
                        return;
                    }

                    // Once the header exists, the client is locked, so every line of this order
                    // belongs to the same client.
                    txtEntidade.IsEnabled = false;
                    BuscarEntidade.IsEnabled = false;
                }


                // Marca, Cor and Observacao are added only when their text is non-empty, and the
                // values list below repeats the same tests in the same order, which keeps columns
                // and values aligned. Peça was already required above, so its test passes here.
                fields = new List<string>();
                fields.Add(Constante.Campo.CodOrdem);
                if (!string.IsNullOrWhiteSpace(this.txtPeca.Text)) fields.Add(Constante.Campo.CodPeca);
                fields.Add(Constante.Campo.CodServico);
                if (!string.IsNullOrWhiteSpace(this.txtMarca.Text)) fields.Add(Constante.Campo.CodMarca);
                if (!string.IsNullOrWhiteSpace(this.txtCor.Text)) fields.Add(Constante.Campo.Cor);
                fields.Add(Constante.Campo.Quantiadade);
                fields.Add(Constante.Campo.Precounitario);
                if (!string.IsNullOrWhiteSpace(this.txtObs.Text)) fields.Add(Constante.Campo.Observacao);
                fields.Add(Constante.Campo.Urgente);
                fields.Add(Constante.Campo.CodEstado);

                obj = new List<object>();
                obj.Add(CodOrdem);
                if (!string.IsNullOrWhiteSpace(this.txtPeca.Text)) obj.Add(this.txtPeca.Tag);
                obj.Add(this.txtServico.Tag);
                if (!string.IsNullOrWhiteSpace(this.txtMarca.Text)) obj.Add(this.txtMarca.Tag);
                if (!string.IsNullOrWhiteSpace(this.txtCor.Text)) obj.Add(this.txtCor.Text);
                obj.Add(this.txtQtd.Value);
                // Stores the displayed price, surcharge included, not the base Preco.
                obj.Add(Conversor.GetDouble(this.txtPreco.Text));
                if (!string.IsNullOrWhiteSpace(this.txtObs.Text)) obj.Add(this.txtObs.Text);
                // One flag covers both urgency levels; which level was chosen is kept only through
                // the surcharged price.
                obj.Add(this.chUrgente.IsOn || this.chUrgenteSuper.IsOn ? 1 : 0);
                // Each new line starts in the pending piece state, looked up by its description.
                obj.Add(Motor.GetCodigoPelaDescricao(Constante.Tabela.EstadoPecas, Constante.EstadoPecas.PENDENTE));


                // An empty returned code means the insert failed; the header stays, so the user
                // can retry without creating a second one.
                if (string.IsNullOrEmpty(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Pecas_Ordem, fields, obj)))
                {
                    MessageBox.Show("Erro ao adicionar a linha à ordem.");
                    return;
                }

                 // The grid is refreshed before the inputs are cleared; client and date stay as
                 // they are for the next line.
                 LoadOrdem();
                 Limpar();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao adicionar a linha à ordem: " + ex.Message);
            }
        }

        /// <summary>
        /// Carrega As Ordens
        /// </summary>
        private void LoadOrdem()
        {
            try
            { 
                // Tipo_pecas is an inner join, so only lines with a matching piece type appear,
                // while the left join on marcas keeps lines without a brand. The Total column is
                // quantity times unit price per line. Errors are swallowed and leave the grid as
                // it was.
                string strquery = string.Format(
                    @" SELECT pecas_ordem.Codigo, Cor, produtos.Descricao,tipo_pecas.Descricao as Pecas, marcas.Descricao as Marca, pecas_ordem.Quantiadade, (pecas_ordem.Quantiadade * pecas_ordem.Precounitario) as Total FROM pecas_ordem 
                        join ordens_servicos on ordens_servicos.Codigo = pecas_ordem.CodOrdem
                        join entidades on entidades.Codigo = ordens_servicos.CodEntidade
                        join tipo_pecas on tipo_pecas.Codigo = pecas_ordem.CodPeca
                        join produtos on produtos.Codigo = pecas_ordem.CodServico
                        left join marcas on marcas.Codigo = pecas_ordem.CodMarca
                        where CodOrdem = {0}
                            ;", CodOrdem);



                DataTable dt = Motor.Conexao.Select(strquery);

                gradeDocumentos.ItemsSource = ((DataTable)dt).DefaultView;

            }
            catch
            {

            }
        }

        /// <summary>
        /// Resets only the line inputs: quantity goes back to 1, and the price and both rates go to
        /// 0, so the next service starts without the previous surcharge. Client and date are not
        /// touched.
        /// </summary>
        private void Limpar()
        {
            try
            {
                txtServico.Text = string.Empty;
                txtServico.Tag = string.Empty;

                txtPeca.Text = string.Empty;
                txtPeca.Tag = string.Empty;

                txtMarca.Text = string.Empty;
                txtMarca.Tag = string.Empty;

                txtPreco.Text = string.Empty;

                txtTotal.Text = string.Empty;

                txtCor.Text = string.Empty;

                txtObs.Text = string.Empty;

                txtQtd.Value = 1;

                taxaUrgente = 0;

                SupertaxaUrgente = 0;

                Preco = 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the first selected grid row by its pecas_ordem Codigo and reloads the grid only
        /// when the delete reports success; errors are swallowed.
        /// </summary>
        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (gradeDocumentos.SelectedItems != null)
                {
                    DataRowView dr = gradeDocumentos.SelectedItems[0] as DataRowView;
                    if (Motor.Conexao.Delete(Constante.Tabela.Pecas_Ordem, " Codigo = " + Conversor.GetNumero(dr["Codigo"])))
                    {
                        LoadOrdem();
                    }
                }
            }
            catch
            {
            }
        }

        private void btnConcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A non-zero code means the first Incluir created the document and its header.
                if (Documento.Codigo != 0)
                {



                    // Grouping by pecas_ordem.Codigo yields one row per garment line (the unit and
                    // stock joins would otherwise repeat it), and each row becomes one stock exit
                    // in the loop below.
                    string strquery = string.Format(
                           @" SELECT pecas_ordem.Quantiadade, pecas_ordem.Precounitario, produtounidade.Codigo as CodProdutoUnidade, stock.Codigo as Codstock FROM pecas_ordem 
join produtos on produtos.Codigo = pecas_ordem.CodServico
join produtounidade on produtounidade.CodProduto = produtos.Codigo
join stock on stock.CodProduto = produtos.Codigo
                        join ordens_servicos on ordens_servicos.Codigo = pecas_ordem.CodOrdem
                        join entidades on entidades.Codigo = ordens_servicos.CodEntidade
                        join tipo_pecas on tipo_pecas.Codigo = pecas_ordem.CodPeca
                        left join marcas on marcas.Codigo = pecas_ordem.CodMarca
                        where CodOrdem = {0}
                        group by pecas_ordem.Codigo 
                            ;", CodOrdem);

                    DataTable dados = Motor.Conexao.Select(strquery);

                    double total = 0;

                    // With no lines the click returns quietly and the window stays open.
                    if (dados.Rows.Count == 0)
                    {
                        return;
                    }


                    for(int i =0; i < dados.Rows.Count; i++)
                    {

                        // Each row carries the stock and product-unit codes that the stock exit
                        // needs, loaded here at the fuller detail level.
                        StockRentatix stockRentatix = new StockRentatix(dados.Rows[i]["Codstock"]).Get((int)ObteTo.Definicoes.BaseRentatix.NivelGet.Nivel2);

                        ProdutoUnidadeRentatix produtoUnidadeRentatix = new ProdutoUnidadeRentatix(dados.Rows[i]["CodProdutoUnidade"]).Get((int)ProdutoUnidadeRentatix.NivelGet.Nivel2);


                        // Quantity and unit price come from the saved line, so the posted exit
                        // matches the stored surcharged price; TemRetencao is evaluated again for
                        // every row.
                        Documento.LancarSaidaStock(stockRentatix, stockRentatix.Produto.Descricao, produtoUnidadeRentatix, Conversor.GetDouble(dados.Rows[i]["Quantiadade"]), 0, true, TemRetencao(), Conversor.GetDouble(dados.Rows[i]["Precounitario"]), false, 0, 0);
                        // Example: lines of 2 × 50 and 1 × 30 add up to a total of 130.
                        total += Conversor.GetDouble(dados.Rows[i]["Quantiadade"]) * Conversor.GetDouble(dados.Rows[i]["Precounitario"]);


                    }


                    // The document is closed with the summed total and the cached point-of-sale
                    // observation before printing; DialogResult true then tells the caller that
                    // the order was completed.
                    DocumentoRentatix.FecharDocumento(Documento.Codigo, total, "", CachePostodevenda.Observacao);
                    Imprimir();

                    DialogResult = true;
                    Close();
                }
                else
                {
                    MessageBox.Show("Deve adicionar pelo menos uma linha");
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is shown and the window closes without a
                // DialogResult, so the caller gets false.
                MessageBox.Show("Erro ao fechar a ordem: " + ex.Message);
                Close();
            }
        }



        /// <summary>
        /// Errors are swallowed, so a printing failure does not stop btnConcluir from closing the
        /// window.
        /// </summary>
        private void Imprimir()
        {
            try
            {
                showRelatorio(DocumentoIdPrint.OrdemServico, Documento.Codigo.ToString(), "Ordem de Serviço");
            }
            catch
            {

            }
        }


        /// <summary>
        /// The parameter Documento hides the field of the same name here. Cancelling the
        /// print-settings dialog skips the report; when VISUALIZAR is set, this window is hidden
        /// while the report viewer is open and shown again afterwards.
        /// </summary>
        private void showRelatorio(DocumentoIdPrint Documento, string IdDocumento, string name)
        {
            try
            {
                frmPrintsetting frmPrintsetting = new frmPrintsetting(Documento, name);

                if (frmPrintsetting.ShowDialog() == false)
                    return;

                frmRelatorioView frmRelatorioView = new frmRelatorioView(Documento, IdDocumento, frmPrintsetting.DataPrint2);

                if (frmPrintsetting.DataPrint2.VISUALIZAR)
                {
                    Hide();
                }
                frmRelatorioView.ShowDialog();
                if (frmPrintsetting.DataPrint2.VISUALIZAR)
                {
                    Show();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True when the document's client has an entity type code greater than 1; any failure
        /// while loading it yields false.
        /// </summary>
        private bool TemRetencao()
        {
            bool res = false;
            try
            {
                Comunicacao.EntidadeRentatix entidadeRentatix = new Comunicacao.EntidadeRentatix(Conversor.GetNumero(this.Documento.Entidade.Codigo)).Get((int)Comunicacao.EntidadeRentatix.NivelGet.Nivel1);
                if (entidadeRentatix.TipoEntidade.Codigo > 1)
                {
                    res = true;
                }
            }
            catch (Exception)
            {
            }
            return res;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // The document is reloaded to read its current state before anything is deleted.
            Documento = Documento.Get((int)DocumentoRentatix.NivelGet.Nivel2);

            // Only an open document asks for confirmation and is deleted; in any other state the
            // window just closes with false.
            if (Documento.Estado.Descricao == Constante.Estado.Aberto)
            {
                if (MessageBox.Show("Deseja realmente Cancelar esta ordem de serviço?", "Cancelar", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Cancelar();
                    this.DialogResult = false;
                    this.Close();
                }
            }
            else
            {
                this.DialogResult = false;
                this.Close();
            }
        }

        /// <summary>
        /// Children go first: the lines by CodOrdem, then the header, then the document, so no row
        /// is left pointing at a removed parent. Errors are swallowed.
        /// </summary>
        private void Cancelar()
        {
            try
            {

                Motor.Conexao.Delete(Constante.Tabela.Pecas_Ordem, " CodOrdem = " + this.CodOrdem.ToString());
                Motor.Conexao.Delete(Constante.Tabela.Ordens_Servicos, " Codigo = " + this.CodOrdem.ToString());

                Motor.Conexao.Delete(Constante.Tabela.Documentos, " Codigo = " + this.Documento.Codigo.ToString());
            }
            catch
            {

            }
        }

        /// <summary>
        /// Quantity and both urgency switches re-run CalcularTotal, so the price and total follow
        /// every change.
        /// </summary>
        private void txtQtd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            CalcularTotal();
        }

        private void chUrgente_Toggled(object sender, RoutedEventArgs e)
        {
            this.CalcularTotal();
        }

        private void chUrgenteSuper_Toggled(object sender, RoutedEventArgs e)
        {
            this.CalcularTotal();
        }
    }
}
