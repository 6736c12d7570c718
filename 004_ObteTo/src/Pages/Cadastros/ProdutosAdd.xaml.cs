/*
 * Shows a form for adding, editing or cloning a product. It fills the family, VAT-rate and
 * exemption-reason combos, and loads an existing product into the fields when a code above zero is
 * passed. While the user types, it works out the VAT amount and sale price from the cost and the
 * chosen rate. On save, it validates the fields, checks for a duplicate description or barcode,
 * and builds a ProdutoRentatix. A new product is inserted, then gets its stock row, its "UNIDADE"
 * unit and a zero-quantity stock entry; an existing product has its stock row written and its unit
 * sale price updated before the product row is updated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using EvsaLin;
using ObteTo.Utilidades;
using static ObteTo.Business.Motor;

namespace ObteTo.Pages.Cadastros
{
    public partial class ProdutosAdd : Window
    {

        //Variavies Globais
        public static int type;

        double Estoque = 0;
        /// <summary>
        /// When true, Gravar resets CodigoProduto to 0 so the loaded product is saved as a new one.
        /// </summary>
        private bool Clone = false;
        bool confencionavel = false;
        bool promocao = false, Retalho = false;
        /// <summary>
        /// Kept as passed to the constructor; Window_Loaded compares it with "0" to tell a
        /// brand-new product from an edit.
        /// </summary>
        string PecoVariado = "N", QtdDecimal = "N", MedidaMetroQuadrado = "N", Expira = "N", CodProduto = "0";
        DataTable tabela = new DataTable();
        /// <summary>
        /// Bytes of the stored photo, filled by Editar; a clone saves these when no new image file
        /// was read.
        /// </summary>
        private byte[] img;
        string IdEstadoIva;
        string IdMotivoIsensao;
        string IdFamilia;
        /// <summary>
        /// Zero means insert, anything above zero means update. It starts as the parsed CodProduto,
        /// is reset by cloning and is replaced by the code that Inserir returns.
        /// </summary>
        int CodigoProduto = 0;
        DataTable dtImposto = new DataTable();
        DataTable dtFamilia = new DataTable();
        /// <summary>
        /// Row order matches the order of items in cmbMotivoIsencao, so a combo index can be used
        /// directly as a row index in Gravar.
        /// </summary>
        DataTable dtMotivo = new DataTable();
        string NomeUpdate = null;
        string BarcodUpdade = null;
        bool Mesmonome = false;
        bool Mesmobarcod = false;
        /// <summary>
        /// Stays false until Window_Loaded. Until then CalcularPreco does nothing, so setting
        /// fields during construction and Editar does not overwrite the loaded prices.
        /// </summary>
        bool carraga = false;
        /// <summary>
        /// Path picked in Button_Click. It is only read in Gravar, so choosing a file changes
        /// nothing in the database until save.
        /// </summary>
        string selectedImagePath = null;
        List<string> produtos;

        /// <summary>
        /// CodProduto "0" opens an empty form. Any other numeric code loads that product, and Clone
        /// makes the save create a copy.
        /// </summary>
        public ProdutosAdd(string CodProduto = "0", string Idarmazem = "0", bool Clone = false)
        {
            InitializeComponent();
            CacheEmpres.LoadCache(Empresa.Codigo);
            this.Clone = Clone;
            this.CodProduto = CodProduto;
            // Runs before Editar so the combos already hold their items when Editar sets their
            // Text to the stored family, rate and reason.
            LoadDados();
            CodigoProduto = Conversor.GetNumero(CodProduto);
            // The technician checkbox is shown only when the current module's code matches the
            // code found for the barbershop module description.
            if (Modulo == BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, ObteTo.Definicoes.Constante.Modulos.BARBEARIA))
            {
                chkTecnico.Visibility = Visibility.Visible;
            }

            if (CodigoProduto > 0)
            {
                Editar();
            }

        }
      
        /// <summary>
        /// Recomputes the price, then allows an exemption reason only for a 0% rate. Any other rate
        /// disables the reason combo and clears its selection.
        /// </summary>
        private void cmbEstadoImposto_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CalcularPreco();
                // The selected rate is parsed as a number, so a rate item reading 0 or 0,00 both
                // count as exempt.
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
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show($"bug:\n{ex}");
            }
            finally
            {

            }
        }

        /// <summary>
        /// Runs after the constructor and Editar. It turns on price calculation and recomputes
        /// once, so a loaded product's sale price is replaced by cost plus the VAT at the selected
        /// rate.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {



                // Only a new, non-cloned product starts with no exemption reason selected.
                if (CodProduto == "0" && Clone == false)
                {
                    cmbMotivoIsencao.SelectedIndex = -1;
                }
                if(Rentatix.Cache.CacheEmpresa.RegimeTributacao != "REGIME GERAL" && Rentatix.Cache.CacheEmpresa.RegimeTributacao != "GERAL")
                {

                }
                carraga = true;
                CalcularPreco();


            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Loads the system cache and the three lookup combos. Outside the general tax regime it
        /// locks both tax combos, so the first rate chosen by BuscaImposto stays selected.
        /// </summary>
        private void LoadDados()
        {
            try
            {
                ObteTo.Business.Motor.CacheSistemadesempenh.LoadCache(Empresa.Codigo);
                BuscaFamilia();
                BuscaImposto();
                BuscarMotivo();
                if (Rentatix.Cache.CacheEmpresa.RegimeTributacao != "REGIME GERAL" && Rentatix.Cache.CacheEmpresa.RegimeTributacao != "GERAL")
                {

                    cmbEstadoImposto.IsEnabled = false;
                    cmbMotivoIsencao.IsEnabled = false;
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show($"bug:\n{ex}");
            }
            finally
            {

            }
        }

        /// <summary>
        /// Items are appended without clearing first, so this is called once, from LoadDados.
        /// </summary>
        private void BuscarMotivo()
        {
            try
            {
                dtMotivo = BuscarTabela(ObteTo.Definicoes.Constante.Tabela.Motivoisensao);
                for (int i = 0; i < dtMotivo.Rows.Count; i++)
                {
                    cmbMotivoIsencao.Items.Add(dtMotivo.Rows[i][ObteTo.Definicoes.Constante.Campo.Motivo]);
                }
            }

            catch (Exception ex)
            {

            }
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
        /// Checks run in this order: required fields, duplicate description, duplicate barcode in
        /// the company, price, then the product's own barcode check. Any failure shows a message
        /// and returns before anything is written.
        /// </summary>
        private void Gravar()
        {
            // Collects the names of empty required fields, comma-separated; CaposObrigatorios gets
            // the list and a false result stops the save.
            string msm = "";
            msm += String.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição," : "";
            msm += cmbFamilia.Text.Length == 0 ? "Família," : "";
            msm += (cmbEstadoImposto.IsEnabled && cmbEstadoImposto.SelectedItem.ToString().Length == 0) ? "Estado do imposto," : "";
            // A locked reason combo is forced to the first reason so the later check finds an
            // index. That reason is still only stored when the 0% rate is selected.
            if (cmbMotivoIsencao.IsEnabled)
                msm += cmbMotivoIsencao.SelectedIndex == -1 ? "Motivo de isensão," : "";
            else
                cmbMotivoIsencao.SelectedIndex = 0;
            if (!ObteTo.Utilidades.Verificar.CaposObrigatorios(msm))
                return;
            try
            {

                // Cloning writes a new record, so the duplicate checks below treat the copied
                // product as a different one.
                if (Clone) { CodigoProduto = 0; }
                string Mensagem = string.Empty;

                // A match on the same code as the product being edited is allowed. A match on
                // another code is rejected only if that product exists in the current company.
                int procuraCodProduto = ObteTo.Business.Motor.BuscarCodigoPelaDescricao(ProdutoRentatix.Tabela, txtDescricao.Text.ToUpper());
                if (procuraCodProduto > 0 && procuraCodProduto != CodigoProduto)
                {
                    if (ProdutoRentatix.VerificarProdutoNaEmpresa(procuraCodProduto))
                    {
                        System.Windows.Forms.MessageBox.Show("Já existe um produto ou serviço com esta descricao " + txtDescricao.Text.Trim() + ".", "Salvar", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return;
                    }
                }
                if (ProdutoRentatix.VerificarBarraNaEmpresa(txtCodigoBarra.Text, CodigoProduto))
                {
                    System.Windows.Forms.MessageBox.Show("Já existe um produto com o código de barra " + txtCodigoBarra.Text.Trim() + ".", "Salvar", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                // A zero or unparseable cost is accepted only when variable price is ticked; that
                // checkbox is stored as Orcamento.
                if (Conversor.GetDouble(txtPreco.Text) <= 0 && chkPrecoVariado.IsChecked == false)
                {
                    System.Windows.Forms.MessageBox.Show("Deve adicionar um preco", "Salvar", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                // Converte a imagem para um array de bytes
                byte[] imageBytes = null;

                // The image file is read only at save time. If reading fails, imageBytes stays
                // null: an edit then keeps the stored photo and a clone takes the one Editar loaded.
                if (!string.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {
                        imageBytes = File.ReadAllBytes(selectedImagePath);
                    }
                    catch { }
                }

                int CodIsencao = 0;

                // The tax code is looked up by the rate text, quoted and with commas changed to
                // dots; a rate shown as 14,5 is searched as '14.5'. The family code is looked up
                // by its description.
                ProdutoRentatix pro = new ProdutoRentatix()
                {
                    Codigo = this.CodigoProduto,
                    Descricao = ObteTo.Business.Motor.RetirarCaracteresEspeciais(txtDescricao.Text.ToUpper()),
                    Barra = txtCodigoBarra.Text,
                    Internacional = "",
                    Taxa = { Codigo = ObteTo.Business.Motor.ProcurarCodigo(TaxaImpostoRentatix.Tabela, "'" + cmbEstadoImposto.SelectedItem.ToString().Replace(",", ".") + "'", TaxaImpostoRentatix.Campos.Codigo, TaxaImpostoRentatix.Campos.Taxa) },
                    familia = { Codigo = ObteTo.Business.Motor.GetCodigoPelaDescricao(FamiliaRentatix.Tabela, cmbFamilia.SelectedItem.ToString()) },
                    Servico = 0,
                    ServicoTecnico = Conversor.GetNumero(chkTecnico.IsChecked),
                    Foto = ConversorImagens.byteparaImagem(imageBytes ?? (Clone ? img : null)),
                    Lote = Conversor.GetNumero(chkCaducidade.IsChecked),
                    Balanca = Conversor.GetNumero(chkKg.IsChecked),
                    Dimensao = Conversor.GetNumero(chkMetroQuadrados.IsChecked),
                    Orcamento = Conversor.GetNumero(chkPrecoVariado.IsChecked),
                    ServicoVariavel = 0,
                    TaxaFormacao = 0,
                    Revendedor = 0,
                    Kit = 0,
                    Interno = 0

                };
                
                if (pro.VerificarCodigoBarra())
                {
                    System.Windows.Forms.MessageBox.Show(" Código de barra já utilizado.", "Salvar", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }


                // The reason is stored only for a 0% rate. Otherwise CodIsencaoIva stays 0, even
                // though the locked combo was forced to index 0 above.
                if (cmbMotivoIsencao.SelectedIndex >= 0 && Conversor.GetDouble(cmbEstadoImposto.SelectedItem) == 0)
                {
                    // Column 0 of the reason row at the combo's index gives the stored code.
                    CodIsencao = Conversor.GetNumero(dtMotivo.Rows[cmbMotivoIsencao.SelectedIndex][0]);

                }
                pro.CodIsencaoIva = CodIsencao;

                // Order matters here. Inserir must first provide the new code, because the stock
                // row and unit refer to it, and Entrada looks up both the unit and the stock row
                // created just before.
                if (CodigoProduto == 0)
                {
                    CodigoProduto = pro.Inserir();
                    GravarStock();
                    GravarUnidade();
                    Entrada();
                    Mensagem = "Produto adicionado com sucesso";
                }
                else
                {
                    // On edit, the product row is updated last, after stock and unit price.
                    GravarStock();
                    AtualizarUnidade();
                    pro.Actualizar();
                    Mensagem = "Produto editado com sucesso";
                }

                // Set only after either path completes, just before the success message and
                // closing.
                ObteTo.Business.Motor.Carrega.Alterou = true;
                System.Windows.Forms.MessageBox.Show(Mensagem);
                this.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show($"bug:\n{ex}");
            }
        }

        /// <summary>
        /// Loads the product's "UNIDADE" row and writes it back only when the sale price in the
        /// form differs from the stored one. Errors are discarded.
        /// </summary>
        private void AtualizarUnidade()
        {
            try
            {
                ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(this.CodigoProduto, BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"))).Get(2);

                if (pu.PrecoVenda != Conversor.GetDouble(txtPrecoVenda.Text))
                {
                    pu.PrecoVenda = Conversor.GetDouble(txtPrecoVenda.Text);
                    pu.Actualizar();
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Creates the base unit row with quantity 1, the cost as Preco and the computed sale price
        /// as PrecoVenda. Both values are parsed back from the text boxes.
        /// </summary>
        private void GravarUnidade()
        {
            try
            {
               ProdutoUnidadeRentatix pu = new ProdutoUnidadeRentatix()
                {
                    Produto = { Codigo = CodigoProduto },
                    Unidade = { Codigo = ObteTo.Business.Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE") },
                    Qtdade = 1,
                    Preco = Conversor.GetDouble(txtPreco.Text),
                    PrecoVenda = Conversor.GetDouble(txtPrecoVenda.Text)

                };
                pu.Inserir();
            }
            catch (System.Exception ex)
            {
            }
            finally
            {

            }
        }
        /// <summary>
        /// Loads the stock row for this product in the default warehouse, sets the product,
        /// warehouse and status 1, then calls Inserir. Any exception is discarded, so Gravar still
        /// reports success.
        /// </summary>
        private void GravarStock()
        {
            try
            {
                int codArmazem = 0;
                codArmazem = ArmazemRentatix.GetArmazemPadrao();
                StockRentatix s = new StockRentatix((object)StockRentatix.GetByProdutoArmazem(this.CodigoProduto, codArmazem)).Get(1);
                s.Armazem.Codigo = codArmazem;
                s.Produto.Codigo = CodigoProduto;
                s.status = 1;
                s.Inserir();
            }
            catch (System.Exception ex)
            {
            }
            finally
            {

            }
        }

        /// <summary>
        /// Records an opening stock entry with quantity, cost and total all 0. It uses the base
        /// unit's abbreviation and unit quantity, so it needs GravarUnidade and GravarStock to have
        /// run first.
        /// </summary>
        private void Entrada()
        {
            try
            {
                int codArmazem = 0;
                codArmazem = ArmazemRentatix.GetArmazemPadrao();
                ProdutoUnidadeRentatix pro = new ProdutoUnidadeRentatix(ProdutoUnidadeRentatix.GetByProdutoUnidade(this.CodigoProduto, BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"))).Get(1);
                StockEntradaRentatix stocke = new StockEntradaRentatix()
                {
                    Codigo = 0,
                    ProdutoUnidade = { Codigo = pro.Codigo },
                    Stock = { Codigo = StockRentatix.GetByProdutoArmazem(this.CodigoProduto, codArmazem) },
                    Custo = 0,
                    Qtdade = 0,
                    Descricao = txtDescricao.Text,
                    Total = 0,
                    Abreviatura = pro.Unidade.Unidade,
                    QtdadeUnidade = pro.Qtdade,
                    Actual = 0
                };
                stocke.Inserir();
            }
            catch (System.Exception ex)
            {
            }
            finally
            {

            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only jpg, jpeg, png and bmp files are offered; the chosen file is shown at once
                // as a preview.
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp"
                };

                if (openFileDialog.ShowDialog() == true)
                {
                    // Armazena o caminho da imagem para processar no método Gravar
                    selectedImagePath = openFileDialog.FileName;

                    // Exibe a imagem na interface
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(selectedImagePath);
                    image.EndInit();

                    ImgPerfil.Source = image;
                }
            }
            catch
            {

            }
        }
   

        private void txtPreco_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalcularPreco();
        }

        /// <summary>
        /// Sale price is cost plus cost times rate divided by 100. For example, cost 1000 at rate
        /// 14 gives 140 VAT and 1140 sale price, both shown with two decimals. Parse or format
        /// errors leave the fields unchanged.
        /// </summary>
        private void CalcularPreco()
        {
            if (!carraga) return;
            double cInsDouble = 0, pVendaDouble = 0, ivaLinhaSuperior = 0;
            try
            {
                cInsDouble = Conversor.GetDouble(txtPreco.Text);
                ivaLinhaSuperior = cInsDouble * Conversor.GetDouble(cmbEstadoImposto.SelectedItem) / 100;
                pVendaDouble = cInsDouble + ivaLinhaSuperior;
                txtValorIVA.Text = ivaLinhaSuperior.ToString("N2");
                txtPrecoVenda.Text = pVendaDouble.ToString("N2");

            }
            catch { }
        }



        /// <summary>
        /// The dialog is modal, so the family list is reloaded only after it closes and then
        /// includes any family just added.
        /// </summary>
        private void AddFamilia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FamiliaAdd su = new FamiliaAdd();
                su.ShowDialog();
                BuscaFamilia();
            }
            catch { }
        }

        /// <summary>
        /// Clears and refills the family combo from the whole family table, so it can be called
        /// again after a new family is added.
        /// </summary>
        private void BuscaFamilia()
        {
            try
            {
                cmbFamilia.Items.Clear();
                dtFamilia = BuscarTabela(FamiliaRentatix.Tabela);
                for (int i = 0; i < dtFamilia.Rows.Count; i++)
                {
                    cmbFamilia.Items.Add(dtFamilia.Rows[i][FamiliaRentatix.Campos.Descricao]);
                }
            }
            catch { }
        }

        /// <summary>
        /// Loads only the rates whose tax code matches the VAT tax description, then selects the
        /// first rate so the combo never starts empty.
        /// </summary>
        private void BuscaImposto()
        {
            try
            {
                int codImposto = BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "IMPOSTO SOBRE O VALOR ACRESCENTADO");
                dtImposto = BuscarTabela_com_Criterio(TaxaImpostoRentatix.Tabela, TaxaImpostoRentatix.Campos.CodImposto + "=" + codImposto);

                cmbEstadoImposto.Items.Clear();
                for (int i = 0; i < dtImposto.Rows.Count; i++)
                {
                    cmbEstadoImposto.Items.Add(dtImposto.Rows[i][TaxaImpostoRentatix.Campos.Taxa]);
                }

                cmbEstadoImposto.SelectedIndex = 0;
            }


            catch { }
        }
        /// <summary>
        /// Copies a stored product into the form. Its CalcularPreco call has no effect here because
        /// it runs from the constructor before Window_Loaded sets carraga.
        /// </summary>
        private void Editar()
        {
            try
            {
                if (CodigoProduto == 0) return;
                // The cost field can be edited only when cloning; a plain edit keeps the stored
                // cost locked.
                txtPreco.IsEnabled = Clone;
                ProdutoRentatix pro = new ProdutoRentatix(CodigoProduto).Get(1);
                txtDescricao.Text = pro.Descricao;
                txtCodigoBarra.Text = pro.Barra;
                chkMetroQuadrados.IsChecked = (Conversor.GetBooleano(pro.Dimensao));
                chkCaducidade.IsChecked = (Conversor.GetBooleano(pro.Lote));
                chkTecnico.IsChecked = (Conversor.GetBooleano(pro.ServicoTecnico));
                chkPrecoVariado.IsChecked = (Conversor.GetBooleano(pro.Orcamento));
                chkKg.IsChecked = (Conversor.GetBooleano(pro.Balanca));

                txtPreco.Text = ProdutoUnidadeRentatix.GetByPrecoUnidade(CodigoProduto).ToString("N2");
                txtPrecoVenda.Text = ProdutoUnidadeRentatix.GetByPrecoVendaUnidade(CodigoProduto).ToString();

                cmbEstadoImposto.Text = pro.Taxa.Taxa.ToString("N2");

                try
                {
                    // Carrega a imagem do banco de dados
                    BitmapImage imageSource = new BitmapImage();
                    // The stored photo is also kept in img so a clone can save it. OnLoad decodes
                    // the image during EndInit, so the MemoryStream can be disposed right after. A
                    // missing or unreadable photo is ignored.
                    img = ConversorImagens.ImagemParaByte(pro.Foto);
                    using (var ms = new MemoryStream(img))
                    {
                        imageSource.BeginInit();
                        imageSource.StreamSource = ms;
                        imageSource.CacheOption = BitmapCacheOption.OnLoad;
                        imageSource.EndInit();
                    }
                    ImgPerfil.Source = imageSource;
                }
                catch
                {
                }

                cmbFamilia.Text = pro.familia.Descricao;
                // The exemption reason is selected by the text found for the stored code in the
                // reason table.
                cmbMotivoIsencao.Text = GetPorCodigo(ObteTo.Definicoes.Constante.Tabela.Motivoisensao, pro.CodIsencaoIva, ObteTo.Definicoes.Constante.Campo.Motivo);
                CalcularPreco();
            }
            catch
            {

            }

        }

        /// <summary>
        /// Only Return is intercepted: it moves focus to the next control instead of reaching the
        /// window. Every other key passes through unchanged.
        /// </summary>
        private void txtCodigoBarra_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;  // Impede a ação padrão da tecla Enter
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                (sender as UIElement)?.MoveFocus(tRequest);  // Move o foco para o próximo campo
            }
        }
    }
}
