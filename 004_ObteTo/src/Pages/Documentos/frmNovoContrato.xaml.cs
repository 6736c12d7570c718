/*
 * Collects the data for a new contract and saves it. The client and the service are picked through
 * frmListfill, and the price comes either from the service's unit sale price or from a price the
 * user types in. A start date plus a month count gives the planned date. btnGuardar creates and
 * closes a CONTRATO document for the client with that price, then inserts a contract row that
 * links client, service and document. Preco is the state the service pick and the save share, and
 * CodContrato stays 0 until the contract row is stored.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Pages.Dialogo;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for frmNovoContrato.xaml
    /// </summary>
    public partial class frmNovoContrato : Window
    {
        /// <summary>
        /// Set only after the contract row insert returns a non-zero code, so it can be read after
        /// the window closes.
        /// </summary>
        public int CodContrato { get; private set; }
        /// <summary>
        /// Filled when a service is chosen, then used both as the document total and as the
        /// contract's unit price and total.
        /// </summary>
        public double Preco { get; private set; } = 0.0;

        public frmNovoContrato()
        {
            InitializeComponent();
            // Sets the start date before Window_Loaded runs, so the planned date can be computed
            // as soon as a quantity is entered.
            this.dtinicio.SelectedDateTime = Motor.getDataActual();
        }

        private void BuscarEntidade_Click(object sender, RoutedEventArgs e)
        {
            // Lists active entities with Codigo above 3 that belong to the current company or to
            // no company.
            string Sql = "SELECT entidades.Codigo,Nome FROM entidades "
                + string.Format($" where status=1 and  entidades.Codigo>3 and (entidades.CodEmpresa = {Motor.Empresa.Codigo} or entidades.CodEmpresa is null )");

            frmListfill.Titulo = "Clientes";
            frmListfill.Titulopesquisa = "Procurar em Clientes";
            frmListfill.Query = Sql;
            frmListfill.QueryPesquisa = " and Nome like'%****%'";
            frmListfill.campos = new List<string>() { "Nome" };

            if (new frmListfill(frmListfill.ListaTipo.Entidades).ShowDialog() == true)
            {
                // Index 1 is Nome and index 0 is Codigo, following the SELECT column order; the
                // code kept in Tag is what btnGuardar saves as CodEntidade.
                txtEntidade.Text = frmListfill.DadosRows[1].ToString();
                txtEntidade.SelectionStart = txtEntidade.Text.Length;
                txtEntidade.Tag = frmListfill.DadosRows[0].ToString();
            }
        }

        private void BuscarServico_Click(object sender, RoutedEventArgs e)
        {
            string Sql = "select produtos.Codigo, produtos.Descricao from stock";
            Sql += " join produtos on produtos.Codigo=stock.CodProduto join armazem on armazem.Codigo = stock.CodArmazem join produtounidade on produtounidade.CodProduto= produtos.Codigo";
            Sql += string.Format(" join unidades on unidades.Codigo=produtounidade.CodUnidade join familias on familias.Codigo = produtos.CodFamilia where stock.status=1 and produtos.Servico= 1  and armazem.CodEmpresa = {0} ",Motor.Empresa.Codigo);

            frmListfill.Titulo = "Serviço";
            frmListfill.Titulopesquisa = "Procurar em Serviço";
            frmListfill.Query = Sql;
            frmListfill.QueryPesquisa = " and Descricao like'%****%'";
            frmListfill.campos = new List<string>() { "Descricao" };
            if (new frmListfill(frmListfill.ListaTipo.Servicos).ShowDialog() == true)
            {
                txtServico.Text = frmListfill.DadosRows[1].ToString();
                txtServico.SelectionStart = txtServico.Text.Length;
                txtServico.Tag = frmListfill.DadosRows[0].ToString();
                // The product is loaded so its Orcamento flag can choose how the price is set.
                EvsaLin.ProdutoRentatix p = new EvsaLin.ProdutoRentatix(txtServico.Tag).Get(2);
                // Reapplies the quantity rules from chLimite after a new service is picked.
                chUrgente_Toggled(null, null);

                if (p.Orcamento == 0) //só cai aqui se não for servico de orçamento
                {
                    Preco = EvsaLin.ProdutoUnidadeRentatix.GetByPrecoVendaUnidade(p.Codigo);
                    CalcularTotal();
                }
                else
                {
                    // For a quote-type service the user types the price; cancelling clears the
                    // service text and Tag, so btnGuardar refuses to save until another service is
                    // chosen.
                    frmPrecovariadoTouch frm = new frmPrecovariadoTouch();
                    if (frm.ShowDialog() == false)
                    {
                        txtServico.Text = "";
                        txtServico.Tag = "";
                        return;
                    }
                    else
                    {
                        Preco = frmPrecovariadoTouch.preco;
                        CalcularTotal();
                    }
                }
            }
        }

        /// <summary>
        /// Shows Preco with two decimals using the current culture, e.g. 1234.5 shows as "1,234.50"
        /// under en-US.
        /// </summary>
        private void CalcularTotal()
        {
            try
            {
                txtTotal.Text = Preco.ToString("N2");

            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Despite its name, this reads chLimite: when it is on, the quantity starts at 1 and can
        /// be edited; when it is off, the quantity is forced to 0 and locked.
        /// </summary>
        private void chUrgente_Toggled(object sender, RoutedEventArgs e)
        {
            try
            {
                if (chLimite.IsOn)
                {
                    txtQtd.Minimum = 1;
                    txtQtd.IsReadOnly = false;
                }
                else
                {
                    txtQtd.Minimum = 0;
                    // If the value changes, txtQtd_ValueChanged moves the planned date back to the
                    // start date (0 months added).
                    txtQtd.Value = 0;
                    txtQtd.IsReadOnly = true;
                }
            }
            catch
            {

            }
        }

        private void txtQtd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                // The handler can fire while InitializeComponent is still building the controls,
                // before dtinicio exists.
                if (dtinicio == null)
                    return;
                // Planned date is start date plus the quantity in months, e.g. 31 Jan plus 1 gives
                // the last day of February; a missing start date or value throws and is ignored.
                dtPrevista.SelectedDateTime = dtinicio.SelectedDateTime.Value.AddMonths(Conversor.GetNumero(txtQtd.Value.Value));

            }
            catch
            {

            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception)
            {


            }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks run in this order and stop at the first missing field, before anything is
                // written.
                if (string.IsNullOrEmpty(txtEntidade.Text))
                {
                    MessageBox.Show("Informe a entidade");
                    return;
                }

                if (string.IsNullOrEmpty(txtServico.Text))
                {
                    MessageBox.Show("Informe o serviço");
                    return;
                }

                if (!dtinicio.SelectedDateTime.HasValue)
                {
                    MessageBox.Show("Informe a data de início");
                    return;
                }

                if (!txtQtd.Value.HasValue)
                {
                    MessageBox.Show("Informe a quantidade");
                    return;
                }

        
                List<string> itemNomes = new List<string>();
                List<object> itemValores = new List<object>();
                Motor.Carrega.NomeCliente = txtEntidade.Text;

                EvsaLin.DocumentoRentatix documento = EvsaLin.DocumentoRentatix.Criar(EvsaLin.TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.CONTRATO).Codigo, Conversor.GetNumero(txtEntidade.Tag));
                // A document code of 0 means creation failed; the method returns without any
                // message.
                if (documento.Codigo == 0) return;

                EvsaLin.DocumentoRentatix.FecharDocumento(documento.Codigo, Preco, "", "");
         
                // Reloads the document so its NumDocumento is available for the contract row and
                // the success message.
                documento = documento.Get(2);

                // The names here and the values below are matched by position, so both lists must
                // keep the same order.
                itemNomes = new List<string>();
                itemNomes.Add(Constante.Campo.CodEntidade);
                itemNomes.Add(Constante.Campo.CodServico);
                itemNomes.Add(Constante.Campo.CodDocumento);
                itemNomes.Add(Constante.Campo.NumDocumento);
                itemNomes.Add(Constante.Campo.DataInicio);
                itemNomes.Add(Constante.Campo.Limite);
                itemNomes.Add(Constante.Campo.Duracao);
                itemNomes.Add(Constante.Campo.Precounitario);
                itemNomes.Add(Constante.Campo.Total);

                itemValores = new List<object>();
                itemValores.Add(txtEntidade.Tag);
                itemValores.Add(txtServico.Tag);
                itemValores.Add(documento.Codigo);
                itemValores.Add(documento.NumDocumento);
                itemValores.Add(Conversor.GetDate(dtinicio.SelectedDateTime.Value));
                // bool.GetHashCode gives 1 for true and 0 for false, so the limit flag is stored
                // as 1 or 0.
                itemValores.Add(chLimite.IsOn.GetHashCode());
                itemValores.Add(Conversor.GetNumero(txtQtd.Value));
                // Unit price and total both receive Preco; the total is not multiplied by the
                // duration.
                itemValores.Add(Preco);
                itemValores.Add(Preco);

                CodContrato = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Contrato, itemNomes, itemValores));
                if (CodContrato == 0)
                {
                    MessageBox.Show("Não foi possível gravar o contrato.");
                    return;
                }

                MessageBox.Show("Contrato " + documento.NumDocumento + " Feito com sucesso.");
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Starts with the limit off, so the quantity is 0 and read-only until the user turns it
        /// on.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.chLimite.IsOn = false;
            this.chUrgente_Toggled(null, null);
        }
    }
}
