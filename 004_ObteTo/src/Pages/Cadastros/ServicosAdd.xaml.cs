/*
 * A WPF window that creates, edits or clones a service record (saved with Servico = 1) along with
 * its price, VAT rate, family, exemption reason and photo. The constructor fills the lookup combos
 * and, for a positive product code, copies the stored record into the fields. The carraga flag
 * stays false until Window_Loaded, so price recalculation waits until the combos and fields are
 * ready. Gravar validates the input, rejects duplicate descriptions and barcodes, and builds a
 * ProdutoRentatix. A new record then gets stock, unit and zero-quantity entry rows; an existing
 * one gets its stock and unit rows refreshed before the product update.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using EvsaLin;
using Rentatix.Cache;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Lógica interna para ServicosAdd.xaml
    /// </summary>
    public partial class ServicosAdd : Window
    {
        #region variaveis Locais
        double Estoque = 0;

        /// <summary>
        /// True when the window was opened to copy an existing record; Gravar then zeroes
        /// CodigoProduto so the copy is inserted as a new row.
        /// </summary>
        bool Clone = false;
        private bool confencionavel = false;
        private bool promocao = false;
        private bool Retalho = false;
        private string PecoVariado = "N",
                        QtdDecimal = "N",
                        MedidaMetroQuadrado = "N",
                        Expira = "N",
                        CodProduto = "0";
        public static int type = 0;
        /// <summary>
        /// Row order of dtMotivo matches the item order of cmbMotivoIsencao, which Gravar relies on
        /// to map the selected index back to a code.
        /// </summary>
        DataTable tabela = new DataTable();
        int CodigoProduto = 0;
        DataTable dtImposto = new DataTable();
        DataTable dtFamilia = new DataTable();
        DataTable dtMotivo = new DataTable();
        /// <summary>
        /// Photo bytes loaded by Editar; a clone saves these bytes when no new file was picked.
        /// </summary>
        byte[] img = null;
        /// <summary>
        /// Guard read by CalcularPreco; set to true only at the end of Window_Loaded.
        /// </summary>
        bool carraga = false;
        string IdEstadoIva, IdMotivoIsensao, IdFamilia, NomeUpdate, BarcodUpdade;
        bool Mesmonome, Mesmobarcod;
        List<string> produtos;
        #endregion

        #region contrutores da class
        /// <summary>
        /// With the default arguments the window starts empty for a new service. LoadDados runs
        /// before Editar so the combos already hold their items when Editar sets their Text to the
        /// stored values.
        /// </summary>
        public ServicosAdd(string CodProduto = "0", string Idarmazem = "0", bool Clone = false)
        {
            InitializeComponent();
            Motor.CacheEmpres.LoadCache(Motor.Empresa.Codigo);
            this.Clone = Clone;
            this.CodProduto = CodProduto;
            LoadDados();
            // A code that converts to 0 skips Editar and leaves the window in insert mode.
            CodigoProduto = Conversor.GetNumero(CodProduto);
            if (CodigoProduto > 0)
            {
                Editar();
            }
        }
        #endregion

        #region Metodos da classe

        /// <summary>
        /// Reads record 1 of the product's data and copies it into the controls; the cost price and
        /// sale price come from the product's unit row, not from the product itself.
        /// </summary>
        private void Editar()
        {
            try
            {
                if (CodigoProduto == 0) return;

                ProdutoRentatix p = new ProdutoRentatix(CodigoProduto).Get(1);
                txtDescricao.Text = p.Descricao;
                txtCodigoBarra.Text = p.Barra;
                chkTecnico.IsChecked = Conversor.GetBooleano(p.ServicoTecnico);
                chkPrecoVariado.IsChecked = Conversor.GetBooleano(p.Orcamento);
                chkImposto.IsChecked = Conversor.GetBooleano(p.TaxaFormacao);
                txtPreco.Text = ProdutoUnidadeRentatix.GetByPrecoUnidade(this.CodigoProduto).ToString("N2");
                // This stored sale price is shown only briefly, because Window_Loaded calls
                // CalcularPreco and replaces it with cost plus the selected VAT.
                txtPrecoVenda.Text = ProdutoUnidadeRentatix.GetByPrecoVendaUnidade(this.CodigoProduto).ToString();
                cmbEstadoImposto.Text = p.Taxa.Taxa.ToString("N2");
                // A missing or unreadable photo is ignored, and the default image stays in place.
                try
                {
                    var bitmap = new BitmapImage();
                    img = ConversorImagens.ImagemParaByte(p.Foto);
                    using (var ms = new MemoryStream(img))
                    {
                        bitmap.BeginInit();
                        bitmap.StreamSource = ms;
                        // OnLoad decodes the whole image during EndInit, so the bitmap still works
                        // after the using block disposes the MemoryStream.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.EndInit();
                    }

                    ImgPerfil.Source = bitmap;
                }
                catch { }
                txtUrgente.Value = p.TaxaUrgente;
                txtUrgenteSuper.Value = p.SuperTaxaUrgente;
                cmbFamilia.Text = p.familia.Descricao;
                cmbMotivoIsencao.Text = Motor.GetPorCodigo(ObteTo.Definicoes.Constante.Tabela.Motivoisensao, p.CodIsencaoIva, ObteTo.Definicoes.Constante.Campo.Motivo);
                // This does nothing while the constructor runs, because carraga is still false.
                CalcularPreco();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A 0% rate enables the exemption reason. Any other rate disables it and clears the
        /// selection, so Gravar neither requires nor saves a reason.
        /// </summary>
        private void cmbEstadoImposto_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CalcularPreco();
                if (Conversor.GetDouble(cmbEstadoImposto.SelectedItem) == 0)
                {
                    cmbMotivoIsencao.IsEnabled = true;
                }
                else
                {
                    cmbMotivoIsencao.IsEnabled = false;
                    cmbMotivoIsencao.SelectedIndex = -1;
                }

            }
            catch (Exception erro) { MessageBox.Show(string.Format("bug:\n{0}", erro)); }
        }

        /// <summary>
        /// Sale price is cost plus VAT: for example, a cost of 100 and a selected rate of 14 give
        /// VAT 14.00 and a sale price of 114.00, both shown with two decimals.
        /// </summary>
        private void CalcularPreco()
        {
            // Skips any calls that arrive during construction, such as text and selection events
            // raised while Editar fills the fields.
            if (!carraga) return;
            double preco = 0;
            double Total = 0;
            double ValorImposto = 0;
            try
            {
                preco = Conversor.GetDouble(txtPreco.Text);
                ValorImposto = preco * Conversor.GetDouble(cmbEstadoImposto.SelectedItem) / 100;
                Total = preco + ValorImposto;
                txtValorIVA.Text = ValorImposto.ToString("N2");
                txtPrecoVenda.Text = Total.ToString("N2");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Loads the cached settings and the three lookup lists.
        /// </summary>
        private void LoadDados()
        {
            try
            {
                Motor.CacheSistemadesempenh.LoadCache(Motor.Empresa.Codigo);
                BuscaFamilia();
                BuscaImposto();
                BuscarMotivo();
                // Outside the general tax regime both tax combos are disabled, and Gravar's
                // required-field checks for them are skipped because they test IsEnabled.
                if (CacheEmpresa.RegimeTributacao != "REGIME GERAL" && CacheEmpresa.RegimeTributacao != "GERAL")
                {
                    cmbEstadoImposto.IsEnabled = false;
                    cmbMotivoIsencao.IsEnabled = false;
                }
            }
            catch (Exception erro) { MessageBox.Show(string.Format("bug:\n{0}", erro)); }
        }

        /// <summary>
        /// Adds one item per exemption row, in table order, so the item index equals the row index.
        /// </summary>
        private void BuscarMotivo()
        {
            try
            {
                dtMotivo = Motor.BuscarTabela(Constante.Tabela.Motivoisensao);
                for (int i = 0; i < dtMotivo.Rows.Count; i++)
                {
                    cmbMotivoIsencao.Items.Add(dtMotivo.Rows[i][Constante.Campo.Motivo]);
                }
            }
            catch (Exception) { }
        }

        private void BuscaFamilia()
        {
            try
            {
                // Clearing first lets AddFamilia_Click call this again to refresh the list without
                // duplicate entries.
                cmbFamilia.Items.Clear();
                dtFamilia = Motor.BuscarTabela(FamiliaRentatix.Tabela);
                for (int i = 0; i < dtFamilia.Rows.Count; i++)
                {
                    cmbFamilia.Items.Add(dtFamilia.Rows[i][FamiliaRentatix.Campos.Descricao]);
                }
            }
            catch (Exception) { }
        }

        private void BuscaImposto()
        {
            try
            {
                // Only rates that belong to the tax found by this description are listed.
                int CodImposto = Motor.BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "IMPOSTO SOBRE O VALOR ACRESCENTADO");
                dtImposto = Motor.BuscarTabela_com_Criterio(TaxaImpostoRentatix.Tabela, TaxaImpostoRentatix.Campos.CodImposto + "=" + CodImposto);
                cmbEstadoImposto.Items.Clear();
                for (int i = 0; i < dtImposto.Rows.Count; i++)
                {
                    cmbEstadoImposto.Items.Add(dtImposto.Rows[i][TaxaImpostoRentatix.Campos.Taxa]);
                }
                // Selects the first rate by default; the SelectionChanged this raises does no
                // price calculation yet, because carraga is false.
                cmbEstadoImposto.SelectedIndex = 0;
            }
            catch (Exception) { }
        }
        #endregion

        #region Events       

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A brand-new record starts with no exemption reason selected; edits and clones
                // keep the reason Editar set.
                if (CodProduto == "0" && !Clone)
                {
                    cmbMotivoIsencao.SelectedIndex = -1;
                }

                // The urgent and super-urgent fee fields are shown only when the current module is
                // the laundry module; otherwise they stay hidden but are still saved.
                if(Motor.Modulo == Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Modulos, Constante.Modulos.LAVANDARIA))
                {
                    lblUrgente.Visibility = Visibility.Visible;
                    txtUrgente.Visibility = Visibility.Visible;
                    lblUrgenteSuper.Visibility = Visibility.Visible;
                    txtUrgenteSuper.Visibility = Visibility.Visible;
                }
                // From here on, price and rate changes recompute the VAT and sale price.
                carraga = true;
                CalcularPreco();
            }
            catch (Exception) { }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            Gravar();
        }

        /// <summary>
        /// Validates the input, checks for duplicates, then inserts or updates the record with its
        /// related stock and unit rows, and closes the window on success. Any exception is shown to
        /// the user and the window stays open.
        /// </summary>
        private void Gravar()
        {
            // Collects the names of empty required fields as a comma-separated list, for example
            // "Descrição,Família,".
            string erMsg = "";

            erMsg += String.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição," : "";
            erMsg += (cmbFamilia.Text.Length == 0) ? "Família," : "";
            erMsg += ((cmbEstadoImposto.IsEnabled && cmbEstadoImposto.Text.Length == 0) ? "Estado do imposto," : "");
            erMsg += ((cmbMotivoIsencao.IsEnabled && cmbMotivoIsencao.Text.Length == 0) ? "Motivo de isensão," : "");

            if (!Verificar.CaposObrigatorios(erMsg)) return;

            try
            {

                // Zeroing the code makes a clone take the insert branch and treats the copied
                // record's description and barcode as belonging to another product.
                if (Clone)
                {
                    CodigoProduto = 0;
                }

                // Descriptions are compared in upper case. A match on the record's own code is
                // allowed, so an edit can keep its name; a match on another code blocks the save
                // only when that product belongs to the current company.
                int getProduto = Motor.BuscarCodigoPelaDescricao(EvsaLin.ProdutoRentatix.Tabela, txtDescricao.Text.ToUpper());
                if (getProduto > 0)
                {
                    if (getProduto != CodigoProduto)
                    {
                        if (ProdutoRentatix.VerificarProdutoNaEmpresa(getProduto))
                        {
                            MessageBox.Show("Já existe um produto ou serviço com esta descricao " + txtDescricao.Text.Trim() + ".", "Salvar", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                }
                // The record's own code is passed so that, while editing, its current barcode is
                // not counted as a duplicate.
                if (!ProdutoRentatix.VerificarBarraNaEmpresa(txtCodigoBarra.Text, this.CodigoProduto))
                {

                }
                else
                {
                    MessageBox.Show("Já existe um produto com o código de barra " + txtCodigoBarra.Text.Trim() + ".", "Salvar", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // A zero or negative cost price is allowed only when the variable-price box is
                // checked.
                if (Conversor.GetDouble(txtPreco.Text) <= 0 && chkPrecoVariado.IsChecked == false)
                {
                    MessageBox.Show("Deve adicionar um preco", "Salvar", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                byte[] newImage = null;

                // The photo is read only when a file was picked in this window. Otherwise an edit
                // keeps the stored photo and a clone takes the one Editar loaded.
                if (!string.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {
                        newImage = File.ReadAllBytes(selectedImagePath);
                    }
                    catch { }
                }
                // A plain edit with no newly picked file leaves newImage null.
                if (newImage == null && Clone)
                {
                    newImage = img;
                }
                int CodIncanso = 0;
                ProdutoRentatix p = new ProdutoRentatix();
                p.Codigo = CodigoProduto;
                p.Descricao = Motor.RetirarCaracteresEspeciais(txtDescricao.Text.ToUpper());
                p.Barra = txtCodigoBarra.Text;
                p.Internacional = "";
                // The selected rate is turned into its table code by matching its text, with
                // commas replaced by dots and wrapped in quotes; for example 14,5 becomes '14.5'.
                // No selected rate throws here, which is caught and shown below.
                p.Taxa.Codigo = Motor.ProcurarCodigo(TaxaImpostoRentatix.Tabela, "'" + cmbEstadoImposto.SelectedItem.ToString().Replace(",", ".") + "'", TaxaImpostoRentatix.Campos.Codigo, TaxaImpostoRentatix.Campos.Taxa);
                p.familia.Codigo = Motor.GetCodigoPelaDescricao(FamiliaRentatix.Tabela, cmbFamilia.SelectedItem.ToString());
                p.Servico = 1;
                p.ServicoTecnico = Conversor.GetNumero(chkTecnico.IsChecked);
                p.TaxaFormacao = Conversor.GetNumero(chkImposto.IsChecked);
                p.Foto = ConversorImagens.byteparaImagem(newImage);
                p.Orcamento = Conversor.GetNumero(chkPrecoVariado.IsChecked);
                p.ServicoVariavel = 0;
                p.Revendedor = 0;
                p.Kit = 0;
                p.TaxaUrgente = Conversor.GetDouble(txtUrgente.Value);
                p.SuperTaxaUrgente = Conversor.GetDouble(txtUrgenteSuper.Value);
                p.Interno = 0;
                // A second barcode check, made through the built product, runs before anything is
                // written.
                if (p.VerificarCodigoBarra())
                {
                    MessageBox.Show(" Código de barra já utilizado.", "Salvar", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Motivo items were added in dtMotivo row order, so the combo index is the row
                // index. Column 0 of that row is stored as the code. This applies only when the
                // 0% rate is selected.
                if (cmbMotivoIsencao.SelectedIndex >= 0 && Conversor.GetDouble(cmbEstadoImposto.SelectedItem) == 0)
                {
                    CodIncanso = Conversor.GetNumero(dtMotivo.Rows[cmbMotivoIsencao.SelectedIndex][0]);
                }
                p.CodIsencaoIva = CodIncanso;

                string msg = string.Empty;
                // For a new record, Inserir must run first because it returns the code that the
                // stock, unit and entry rows use. Entrada runs after GravarUnidade because it
                // looks up the unit row that GravarUnidade creates.
                if (CodigoProduto == 0)
                {
                    CodigoProduto = p.Inserir();
                    GravarStock();
                    GravarUnidade();
                    Entrada();
                    msg = "Produto adicionado com sucesso";
                }
                else
                {
                    // For an existing record, the stock and unit rows are refreshed before the
                    // product row is updated.
                    GravarStock();
                    AtualizarUnidade();
                    p.Actualizar();
                    msg = "Produto editado com sucesso";
                }
                // Set after a successful save so other screens that read this flag can tell that
                // the data has changed.
                Motor.Carrega.Alterou = true;
                MessageBox.Show(msg);
                this.Close();
            }
            catch (Exception erro) { MessageBox.Show(string.Format("bug:\n{0}", erro)); }
        }

        /// <summary>
        /// Finds the product's row for the "UNIDADE" unit and writes both prices only when the sale
        /// price on screen differs from the stored one. Because the comparison is exact, a change
        /// to the cost alone that leaves the sale price the same is not saved. Errors are ignored.
        /// </summary>
        private void AtualizarUnidade()
        {
            try
            {
                ProdutoUnidadeRentatix u = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(CodigoProduto, Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"))).Get(2);
                if (u.PrecoVenda != Conversor.GetDouble(txtPrecoVenda.Text))
                {
                    u.Preco = Conversor.GetDouble(txtPreco.Text);
                    u.PrecoVenda = Conversor.GetDouble(txtPrecoVenda.Text);
                    u.Actualizar();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates the product's single "UNIDADE" unit row with quantity 1 and the prices on
        /// screen; errors are ignored.
        /// </summary>
        private void GravarUnidade()
        {
            try
            {
                ProdutoUnidadeRentatix u = new ProdutoUnidadeRentatix();
                u.Produto.Codigo = this.CodigoProduto;
                u.Unidade.Codigo = Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE");
                u.Qtdade = 1;
                u.Preco = Conversor.GetDouble(txtPreco.Text);
                u.PrecoVenda = Conversor.GetDouble(txtPrecoVenda.Text);
                u.Inserir();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Uses the stock row for this product in the default warehouse (found by
        /// GetByProdutoArmazem and loaded with Get(2)), sets its warehouse, product and status 1,
        /// and calls Inserir on it. It runs in both the insert and the edit branch, and errors are
        /// ignored.
        /// </summary>
        private void GravarStock()
        {
            try
            {
                int Armazem = 0;
                Armazem = ArmazemRentatix.GetArmazemPadrao();
                StockRentatix s = new StockRentatix(StockRentatix.GetByProdutoArmazem(CodigoProduto, Armazem)).Get(2);
                s.Armazem.Codigo = Armazem;
                s.Produto.Codigo = this.CodigoProduto;
                s.status = 1;
                s.Inserir();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Set only when a file is picked in Button_Click; Gravar reads the file's bytes from this
        /// path at save time.
        /// </summary>
        private string selectedImagePath = null;
        /// <summary>
        /// Opens a Windows Forms file picker filtered to jpg, jpeg, png and bmp files and previews
        /// the chosen file from its path. A cancel or a failed load leaves the previous path and
        /// image unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            

            try
            {
                var dialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp"
                };

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    selectedImagePath = dialog.FileName;

                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(selectedImagePath);
                    bitmap.EndInit();

                    ImgPerfil.Source = bitmap;
                }
            }
            catch { }
        }


        /// <summary>
        /// Writes a stock entry with zero quantity, cost and total that links the new product's
        /// unit row to its stock row in the default warehouse. It runs only for new records, and
        /// errors are ignored.
        /// </summary>
        private void Entrada()
        {
            try
            {
                int Armazem = 0;
                Armazem = ArmazemRentatix.GetArmazemPadrao();
                ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(CodigoProduto, Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"))).Get(1);
                StockEntradaRentatix se = new StockEntradaRentatix();
                se.Codigo = 0;
                se.ProdutoUnidade.Codigo = pu.Codigo;
                se.Stock.Codigo = StockRentatix.GetByProdutoArmazem(CodigoProduto, Armazem);
                se.Custo = 0;
                se.Qtdade = 0;
                se.Descricao = txtDescricao.Text;
                se.Total = 0;
                se.Abreviatura = pu.Unidade.Unidade;
                se.QtdadeUnidade = pu.Qtdade;
                se.Actual = 0;
                se.Inserir();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Recomputes on each change to the cost text once the window has loaded.
        /// </summary>
        private void txtPreco_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalcularPreco();
        }
        #endregion

        /// <summary>
        /// Opens the family dialog modally and then reloads the family list, so a family added
        /// there can be chosen at once.
        /// </summary>
        private void AddFamilia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FamiliaAdd ad = new FamiliaAdd();
                ad.ShowDialog();
                BuscaFamilia();
            }
            catch { }
        }
    }
}
