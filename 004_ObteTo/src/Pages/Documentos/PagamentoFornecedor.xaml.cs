/*
 * A WPF page that pays a supplier's open purchase documents from the cash balance or from a bank
 * account balance. After a supplier is picked, LoadFacturas lists that supplier's closed purchases
 * that still have PorPagar above zero, either the first N by code or those within a date range,
 * and shows their sum in txtTotal. The total button goes through TotalPagamanto and GerarRecibo,
 * which pays every listed purchase on one receipt. The partial button goes through
 * ParcelarPagamento and GerarReciboParcelar, which pays an amount typed in a dialog against the
 * selected row. LoadDadosgrid fills the shared fields ordem, valor, IdDocumento and dtFactura that
 * both payment paths read, and Recibo carries the receipt between attempts until LimparEReiniciar
 * resets the page.
 */
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Definicoes;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EvsaLin;
using static ObteTo.Pages.Documentos.PagamentoFornecedor;


namespace ObteTo.Pages.Documentos
{

	public partial class PagamentoFornecedor : Page
	{
        /// <summary>
        /// Last grid row taken by LoadDadosgrid; it is replaced only when a row is selected, so
        /// with no current selection the previously taken row is used again, and LimparEReiniciar
        /// sets it back to null.
        /// </summary>
        private DataRowView DadosRows;
		/// <summary>
		/// Supplier code as text, written straight into the query text of LoadFacturas and
		/// LoadLimitMax; it stays null until a supplier is chosen or loaded by LoadDocumento.
		/// </summary>
		private string idEntidacadastro;
		/// <summary>
		/// Document code passed to the second constructor; the parameterless LoadFacturas filters
		/// on it, and with the first constructor it stays 0.
		/// </summary>
		private int codigo;

		private decimal valueini = 1;

		/// <summary>
		/// Set only in Page_Loaded; the date picker handlers reload the list only once it is true,
		/// so the dates set in the constructor do not trigger a query before the page is loaded.
		/// </summary>
		private bool carrega = false;
		
		/// <summary>
		/// Purchase number or numbers of the rows being paid, built by LoadDadosgrid and used in
		/// the receipt observation and the success message.
		/// </summary>
		private string ordem = null;

		/// <summary>
		/// Amount of the rows being paid, kept as text: one row's Total in single mode, or the
		/// running sum of all listed Totals in total mode.
		/// </summary>
		private string valor = null;

		/// <summary>
		/// Code of the purchase whose document is loaded for the supplier, name and payment
		/// description: the selected row in single mode, or the last listed row in total mode.
		/// </summary>
		private string IdDocumento = null;

		/// <summary>
		/// Holds one Codigo per listed purchase in total mode; its only column is added in
		/// Page_Loaded, and SaldarCompras reads column 0 of each row.
		/// </summary>
		private DataTable dtFactura = new DataTable();

		private DataTable dtDocumentos = new DataTable();
        /// <summary>
        /// Receipt being paid; a Codigo of 0 means no receipt has been created yet.
        /// </summary>
        private DocumentoRentatix Recibo = new DocumentoRentatix();
		private DocumentoRentatix Documento = new DocumentoRentatix();

		/// <summary>
		/// Looked up once when the page is built; its Codigo is the type of every receipt created
		/// here.
		/// </summary>
		private TipoDocumentoRentatix TipoDocumento = TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.PAGAMENTO_FORNECEDOR);

		public PagamentoFornecedor()
		{
			InitializeComponent();
			dtinicio.SelectedDateTime = DateTime.Now;
			dtFim.SelectedDateTime = DateTime.Now;

			dtinicio.DisplayDateEnd=DateTime.Now;
			dtFim.DisplayDateEnd=DateTime.Now;


			// Before anything is shown, removes the open shift's payment rows whose Descricao is
			// null. SQL_SAFE_UPDATES is switched off around the delete because MySQL's safe update
			// mode rejects a DELETE whose WHERE does not use a key, and it is switched back on
			// afterwards.
			Conexao.Select(@"set SQL_SAFE_UPDATES = 0;
                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;
                                            set SQL_SAFE_UPDATES = 1;", CodigoTurnoAberto);
			// The date pickers stay disabled until the date filter checkbox is ticked.
			EnableControl(false);
			rbNumerario.IsChecked = true;
		}
		public PagamentoFornecedor(int codigo)
		{
			InitializeComponent();
			dtinicio.SelectedDateTime = DateTime.Now;
			dtFim.SelectedDateTime = DateTime.Now;

			dtinicio.DisplayDateEnd = DateTime.Now;
			dtFim.DisplayDateEnd = DateTime.Now;

			Conexao.Select(@"set SQL_SAFE_UPDATES = 0;
                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;
                                            set SQL_SAFE_UPDATES = 1;", CodigoTurnoAberto);
			EnableControl(false);
			rbNumerario.IsChecked = true;

			// The field must be set before LoadDocumento, because the parameterless LoadFacturas
			// it calls filters on this.codigo.
			this.codigo = codigo;

			LoadDocumento(codigo);
        }

        private void LoadDocumento(int codigo)
        {
            try
            {
                // Loads the given document to find its supplier; the supplier code is needed
                // before LoadFacturas can build its query.
                var d = new DocumentoRentatix( codigo ).Get(2);
                txtEntidade.Text = d.Entidade.Nome;
                // Places the caret after the supplier name.
                txtEntidade.SelectionStart = d.Entidade.Nome.Length;
                idEntidacadastro = d.Entidade.Codigo.ToString();

                double saldo = DocumentoRentatix.SaldoDisponivel(idEntidacadastro);

                // Lists only the document passed to the constructor, and only if it still meets
                // the open-purchase filter; any exception here is swallowed, leaving the page
                // without a supplier.
                LoadFacturas();
            }
            catch { }
        }

        private void EnableControl(bool start)
		{
			dtinicio.IsEnabled = start;
			dtFim.IsEnabled = start;
		}
		/// <summary>
		/// Lets the user pick a supplier: active suppliers (status 1) of the current company whose
		/// entity code is above 3.
		/// </summary>
		private void BuscarArtigos_Click(object sender, RoutedEventArgs e)
		{
			string query = $@"SELECT entidades.Codigo,Nome FROM fornecedor
                                join entidades on entidades.Codigo = fornecedor.CodEntidade
                                where status=1 and  entidades.Codigo>3 and entidades.CodEmpresa = {Empresa.Codigo} ";

			// The query is run once only to check that at least one supplier exists; the dialog
			// receives the same text and runs it itself.
			if (Conexao.Select(query).Rows.Count > 0)
			{
				Dialogo.frmListfill.Titulo = "Fornecedor";
				Dialogo.frmListfill.Titulopesquisa = "Procurar em Fornecedor";
				Dialogo.frmListfill.Query = query;
				Dialogo.frmListfill.QueryPesquisa = " and Nome like'%****%'";
				Dialogo.frmListfill.campos = new List<string>()
				{
					"Nome",
				};
				// On confirmation, DadosRows[0] is the entity Codigo and DadosRows[1] is Nome, in
				// the order of the SELECT columns.
				if (new Dialogo.frmListfill(Dialogo.frmListfill.ListaTipo.None).ShowDialog().GetValueOrDefault())
				{
					// The count is reset to 1 so that a new supplier first shows only its
					// lowest-coded open purchase.
					txtNum.Value = 1;
					txtEntidade.Text = Dialogo.frmListfill.DadosRows[1].ToString();
					txtEntidade.SelectionStart = txtEntidade.Text.Length;
					idEntidacadastro = Dialogo.frmListfill.DadosRows[0].ToString();

					double saldo = DocumentoRentatix.SaldoDisponivel(idEntidacadastro);

					LoadFacturas(txtNum.Value.GetNumero());
				}
			}
			else
			{
				MessageBox.Show("Não tem nenhum Fornecedor disponivél", "Sem fornecedor");
			}
		}
		/// <summary>
		/// Lists the supplier's closed purchase documents of module Modulo that still owe
		/// something. With the date filter off, rows are ordered by Codigo and cut to Numero: with
		/// Numero 3 and five open purchases, the three lowest codes are shown. With the filter on,
		/// Numero is ignored and every purchase dated between the two pickers is returned.
		/// </summary>
		public void LoadFacturas(int Numero)
		{

			string query = $"SELECT " +
						   $"Documentos.Codigo, " +
						   $"Documentos.Numdocumento as ordem, " +
						   $"Documentos.data as DataFecho," +
						   $"Documentos.PorPagar as Total";
			query += $" FROM documentos ";
			query += $" inner join entidades on documentos.CodEntidade=entidades.Codigo   ";
			query += $" where " +
					 $"documentos.PorPagar>0.00 and " +
					 $"CodModulo={Modulo} and " +
					 $"documentos.CodEstado= {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}";


			query += $" And documentos.CodEntidade ={idEntidacadastro}" +
					 $" and documentos.CodTipoDocumento={TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo} ";
			if (chBusca.IsChecked.GetValueOrDefault())
			{
				// The two dates are formatted by GetDataTimeMysqlStartAnd, true for the start
				// bound and false for the end bound.
				query += " and documentos.Data between '" + dtinicio.SelectedDateTime.Value.GetDataTimeMysqlStartAnd(true) + "' and '" + dtFim.SelectedDateTime.Value.GetDataTimeMysqlStartAnd(false) + "'";
			}
			else
			{
				query += " order by documentos.Codigo  limit " + Numero.ToString();
			}
			try
			{
				// Caps txtNum at the supplier's number of open purchases before the list is
				// loaded.
				LoadLimitMax();
				DataTable dtfact = new DataTable();

				dtfact = Conexao.Select(query);

				// Sums Total over the rows; every row already has PorPagar above 0.00, so the
				// condition keeps all of them. This sum is the amount the total button will try to
				// pay.
				double valor = dtfact.Compute("sum(Total)", "Total>0").GetDouble();


				txtTotal.Text = valor.ToString("N2");
				gradeDocumentos.ItemsSource = dtfact.DefaultView;

				// With no rows, the method returns before the columns are rebuilt, so the grid
				// keeps its previous column set.
				if (gradeDocumentos.Items.Count == 0)
				{
					return;
				}
				gradeDocumentos.Columns.Clear();


				// Only ordem, DataFecho and Total are shown; Codigo stays in each row view, where
				// LoadDadosgrid reads it.
				DataGridTextColumn Ordem = new DataGridTextColumn();
				Ordem.Binding = new Binding("ordem");
				Ordem.Header = "ordem";
				Ordem.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

				DataGridTextColumn total = new DataGridTextColumn();
				total.Binding = new Binding("DataFecho");
				total.Header = "DataFecho";
				total.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

				DataGridTextColumn resto = new DataGridTextColumn();
				resto.Binding = new Binding("Total") { StringFormat = "N2" };
				resto.Header = "Total";
				resto.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

				gradeDocumentos.Columns.Add(Ordem);
				gradeDocumentos.Columns.Add(total);
				gradeDocumentos.Columns.Add(resto);
			}
			catch (Exception e4)
			{
				MessageBox.Show("erro \n" + e4, "ReceberPagamentos");
			}
		}

		/// <summary>
		/// Same filter as LoadFacturas(int) plus Documentos.Codigo equal to the constructor's code,
		/// so at most one row is listed and neither the count nor the date filter applies.
		/// </summary>
		public void LoadFacturas()
		{

			string query = $"SELECT " +
						   $"Documentos.Codigo, " +
						   $"Documentos.Numdocumento as ordem, " +
						   $"Documentos.data as DataFecho," +
						   $"Documentos.PorPagar as Total";
			query += $" FROM documentos ";
			query += $" inner join entidades on documentos.CodEntidade=entidades.Codigo   ";
			query += $" where " +
					 $"documentos.PorPagar>0.00 and " +
					 $"CodModulo={Modulo} and " +
					 $"documentos.CodEstado= {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}";


			query += $" And documentos.CodEntidade ={idEntidacadastro}" +
					 $" and documentos.CodTipoDocumento={TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo} " +
					 $" and Documentos.Codigo = {codigo} ";

			try
			{
				LoadLimitMax();
				DataTable dtfact = new DataTable();

				dtfact = Conexao.Select(query);

				double valor = dtfact.Compute("sum(Total)", "Total>0").GetDouble();


				txtTotal.Text = valor.ToString("N2");
				gradeDocumentos.ItemsSource = dtfact.DefaultView;

				if (gradeDocumentos.Items.Count == 0)
				{
					return;
				}
				gradeDocumentos.Columns.Clear();


				DataGridTextColumn Ordem = new DataGridTextColumn();
				Ordem.Binding = new Binding("ordem");
				Ordem.Header = "ordem";
				Ordem.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

				DataGridTextColumn total = new DataGridTextColumn();
				total.Binding = new Binding("DataFecho");
				total.Header = "DataFecho";
				total.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

				DataGridTextColumn resto = new DataGridTextColumn();
				resto.Binding = new Binding("Total") { StringFormat = "N2" };
				resto.Header = "Total";
				resto.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);

				gradeDocumentos.Columns.Add(Ordem);
				gradeDocumentos.Columns.Add(total);
				gradeDocumentos.Columns.Add(resto);
			}
			catch (Exception e4)
			{
				MessageBox.Show("erro \n" + e4, "ReceberPagamentos");
			}
		}

		/// <summary>
		/// Sets txtNum.Maximum to the number of open purchases of the supplier, with 1 as the
		/// floor: four open purchases give a maximum of 4, and none gives 1.
		/// </summary>
		public void LoadLimitMax()
		{
			string query = $"SELECT Documentos.Codigo ";
			query += $" FROM documentos ";
			query += $" inner join entidades on documentos.CodEntidade=entidades.codigo ";
			query += $" where " +
					 $"documentos.PorPagar>0.00 and " +
					 $"CodModulo={Modulo} and " +
					 $"documentos.CodEstado= {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}";


			query += $" And documentos.CodEntidade ={idEntidacadastro}" +
					 $" and documentos.CodTipoDocumento={TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo}";
			query += " order by documentos.Codigo  ";
			try
			{
				DataTable dtfact = new DataTable();

				dtfact = Conexao.Select(query);

				if (dtfact.Rows.Count != 0)
				{
					if (dtfact.Rows.Count == 1)
					{
						txtNum.Maximum = 1.GetNumero();
					}
					else
					{
						txtNum.Maximum = dtfact.Rows.Count.GetNumero();
					}
				}
				else
				{
					txtNum.Maximum = 1.GetNumero();
				}
			}
			catch (Exception e4)
			{
				MessageBox.Show("erro \n" + e4, "ReceberPagamentos");
			}
		}

		private void txtNum_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
		{
			try
			{
				// Without a supplier the count is held at 1.
				if (String.IsNullOrWhiteSpace(txtEntidade.Text) && txtNum.Value != 1)
				{
					txtNum.Value = 1;
				}
				// With a supplier but an empty list the count is also held at 1, so it cannot be
				// raised until some purchase is listed.
				if (gradeDocumentos.Items.Count == 0 && !String.IsNullOrWhiteSpace(txtEntidade.Text) && txtNum.Value != 1)
				{
					txtNum.Value = 1;
				}
				// Any other change reloads the list with the new count; an exception resets the
				// count to 1.
				if (gradeDocumentos.Items.Count > 0 && !String.IsNullOrWhiteSpace(txtEntidade.Text))
				{
					LoadFacturas(txtNum.Value.GetNumero());
				}
			}
			catch
			{
				txtNum.Value = 1;
			}
		}

		private void chBusca_Checked(object sender, RoutedEventArgs e)
		{
			ChBusca_Changed();
		}

		private void chBusca_Unchecked(object sender, RoutedEventArgs e)
		{
			ChBusca_Changed();
		}
        /// <summary>
        /// Shared by the checked and unchecked handlers of the date filter checkbox.
        /// </summary>
        private void ChBusca_Changed()
        {
            try
            {
                // Without a supplier the box is forced back off; the != false guard stops the
                // resulting Unchecked event from setting it again.
                if (string.IsNullOrWhiteSpace(txtEntidade.Text))
                {
                    if (chBusca.IsChecked != false)
                        chBusca.IsChecked = false;
                    return;
                }

                // The pickers follow the checkbox, and the reload switches between the count limit
                // and the date range.
                EnableControl(chBusca.IsChecked.GetValueOrDefault());
                LoadFacturas(txtNum.Value.GetNumero());
            }
            catch (Exception ex)
            {

            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{				
				// Gives dtFactura the Codigo column that LoadDadosgrid(true) fills and
				// SaldarCompras reads; carrega then lets date changes reload the list.
				dtFactura.Columns.Add("Codigo");
				carrega = true;
			}
			catch (Exception ex)
			{	
				
			}
		}

		private void btnTotal_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Button b = (Button)sender;
				// Does nothing when no purchase is listed.
				if(gradeDocumentos.Items.Count<1)
					return;

				TotalPagamanto();
				
			}
			catch (Exception ex)
			{
				
			}

		}

		private void btnParcelar_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Button b = (Button)sender;
				if (gradeDocumentos.Items.Count < 1)
					return;			
				// The partial payment pays the selected row only.
				if (gradeDocumentos.SelectedIndex == -1)
				{
					MessageBox.Show("Deve selecionar um documento!");
					return;
				}

				ParcelarPagamento();
				
			}
			catch (Exception ex)
			{
				
			}
		}

		private void ParcelarPagamento()
		{
			try
			{				
				// With three or more rows listed, the first row cannot be paid partially; with one
				// or two rows, any selected row goes through.
				if(gradeDocumentos.Items.Count>2 && gradeDocumentos.SelectedIndex == 0)
				{
					MessageBox.Show("Deve selecionar o documento a ser liquidado.",
						"Pagamento parcelar");
					return;
				}				

				GerarReciboParcelar();
			}
			catch
			{

			}
		}
		/// <summary>
		/// Pays part of the selected purchase. The amount comes from frmPrecovariadoTouch and must
		/// not exceed the balance shown in txtSaldo, and it must be strictly below the document's
		/// PorPagar. With PorPagar 500 and a balance of 1000, 499.99 is accepted and 500 is
		/// rejected, so settling a purchase completely goes through the total path.
		/// </summary>
		private void GerarReciboParcelar()
		{
			try
			{												
				// Single mode: fills ordem, valor and IdDocumento from the selected row.
				LoadDadosgrid();

				string observacao = "Comprovativo de pagamento parcelar referente a seguinte compra: ";
				observacao += ordem;


				// The row's outstanding Total is passed to EfectuarPagamento as the receipt value,
				// while the amount actually paid is the dialog's preco.
				double valorrecibo = valor.GetDouble();

				if (rbNumerario.IsChecked == true)
				{
					// The document is read again from the database, so the PorPagar check uses the
					// stored value rather than the grid text.
					var documento = new DocumentoRentatix(IdDocumento).Get();
					if (new frmPrecovariadoTouch(true, 0).ShowDialog() == false)
						return;

					if (frmPrecovariadoTouch.preco > txtSaldo.Text.GetDouble() ||
						frmPrecovariadoTouch.preco >= documento.PorPagar)
					{
						MessageBox.Show("Valor Invalido");
						return;
					}

					// The receipt is created only once. If EfectuarPagamento returns false, Recibo
					// keeps its Codigo, and the next attempt for the same supplier reuses that
					// receipt instead of creating another. It is reset only after a successful
					// payment.
					if (Recibo.Codigo == 0 || Recibo.Entidade.Codigo != documento.Entidade.Codigo)
					{
						Carrega.NomeCliente = documento.Nome;
						Recibo = DocumentoRentatix.Criar(TipoDocumento.Codigo, documento.Entidade.Codigo);
					}

					if (Recibo.Codigo == 0)
						return;

					// Cash mode pays with form code 1 and no account link (0).
					if (Recibo.EfectuarPagamento(1, observacao, valorrecibo,
						frmPrecovariadoTouch.preco, 0,0,Moeda,true))
					{
						// The two-argument overload links the purchase to the receipt without an
						// explicit amount.
						double preco = DocumentoRentatix.GravarDocumentoPagamentoFornecedor(documento.Codigo, Recibo.Codigo);

						DataTable dtfact = PagamentoRentatix.GetByDocumento(Recibo.Codigo);

						// Every payment row of the receipt gets a description naming its payment
						// form and the purchase's type and number.
						for (int i = 0; i < dtfact.Rows.Count; i++)
						{
							PagamentoRentatix pag = new PagamentoRentatix(dtfact.Rows[i][PagamentoRentatix.Campos.Codigo]).Get();

							pag.Descricao = "Pagamento " +
								pag.FormaPagamento.Descricao +
								" referente ao documento " + documento.TipoDocumento.Descricao +
								" - " + documento.NumDocumento;
							pag.Actualizar();
						}

						// Lowers the outstanding amount by what was paid: 500 minus 200 leaves
						// 300, and the purchase stays listed as open.
						documento.PorPagar -= frmPrecovariadoTouch.preco;
						documento.Actualizar();

						// Closes the receipt with the paid amount.
						DocumentoRentatix.FecharDocumento(Recibo.Codigo, frmPrecovariadoTouch.preco, documento.Morada, "");

						MessageBox.Show("A Compra Nº " + ordem + " foi paga com Sucesso!");

						showRelatorio(Recibo.Codigo.ToString());

						// Recibo is emptied here, after success only, so the next payment creates
						// a new receipt.
						LoadFacturas(txtNum.Value.GetNumero());
						Recibo = new DocumentoRentatix();

						LimparEReiniciar();
					}
				}
				else
				{
					// Account mode: the dialog offers the payment forms of the selected account,
					// and formaconta is the link between that account and the chosen form whose
					// Codigo is passed with the payment.
					if (new frmFomaSelect(cbmConta.SelectedValue.GetNumero()).ShowDialog() == true)
					{
						var forma = new FormaPagamentoRentatix(frmFomaSelect.Codigo).Get();

						var formaconta = new FormaPagamentoContaRentatix().Get(
							cbmConta.SelectedValue.GetNumero(),
							forma.Codigo);

						var documento = new DocumentoRentatix(IdDocumento).Get();
						if(new frmPrecovariadoTouch(true, 0).ShowDialog()==false)
						 return;

						if (frmPrecovariadoTouch.preco > txtSaldo.Text.GetDouble() || 
							frmPrecovariadoTouch.preco>=documento.PorPagar)
						{
							MessageBox.Show("Valor Invalido");
							return;
						}

						if (Recibo.Codigo == 0 || Recibo.Entidade.Codigo != documento.Entidade.Codigo)
						{
							Carrega.NomeCliente = documento.Nome;
							Recibo = DocumentoRentatix.Criar(TipoDocumento.Codigo, documento.Entidade.Codigo);
						}

						if (Recibo.Codigo == 0)
							return;

						// Same steps as the cash branch, using the chosen form code and the
						// account link instead of 1 and 0.
						if (Recibo.EfectuarPagamento(frmFomaSelect.Codigo.GetNumero(),
							observacao,
							valorrecibo, 
							frmPrecovariadoTouch.preco, 
							formaconta.Codigo,0,Moeda,true))
						{
							double preco = DocumentoRentatix.GravarDocumentoPagamentoFornecedor(documento.Codigo, Recibo.Codigo);

							DataTable dtfact = PagamentoRentatix.GetByDocumento(Recibo.Codigo);

							for (int i = 0; i < dtfact.Rows.Count; i++)
							{
								PagamentoRentatix pag = new PagamentoRentatix(dtfact.Rows[i][PagamentoRentatix.Campos.Codigo]).Get();

								pag.Descricao = "Pagamento " +
									pag.FormaPagamento.Descricao +
									" referente ao documento " + documento.TipoDocumento.Descricao +
									" - " + documento.NumDocumento;
								pag.Actualizar();
							}
							documento.PorPagar -= frmPrecovariadoTouch.preco;
							documento.Actualizar();

							DocumentoRentatix.FecharDocumento(Recibo.Codigo, frmPrecovariadoTouch.preco, documento.Morada, "");

							MessageBox.Show("Pagamento da Compra Nº " + ordem + " foi emitido com Sucesso!");

							showRelatorio(Recibo.Codigo.ToString());

							LoadFacturas(txtNum.Value.GetNumero());
							Recibo = new DocumentoRentatix();

							LimparEReiniciar();
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Erro ao registar o pagamento: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
			}

		}

		/// <summary>
		/// Returns the page to its state with no supplier after a payment, clearing the shared
		/// fields that LoadDadosgrid fills.
		/// </summary>
		private void LimparEReiniciar()
		{
			try
			{
				dtFactura.Rows.Clear();
				ordem = string.Empty;
				valor = "0";
				IdDocumento = string.Empty;
				DadosRows = null;

				txtEntidade.Text = string.Empty;
				// The balance of the mode still checked is read again, as it stands after the
				// payment.
				if (rbNumerario.IsChecked == true) rbNumerario_Checked(null, null); else cbmConta_SelectionChanged(null, null);
				// The list, total and count are cleared, and the date pickers are disabled again.
				txtTotal.Text = "0";
				txtNum.Value = 1;
				gradeDocumentos.ItemsSource = null;

				EnableControl(false);

				Recibo = new DocumentoRentatix();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Erro ao limpar e reiniciar: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
		private void TotalPagamanto()
		{
			try
			{
				if (gradeDocumentos.Items.Count < 1)
				{
					return;
				}
				GerarRecibo();
			}
			catch
			{

			}
		}

		/// <summary>
		/// Clears the shared fields first, then refills them from the grid: in single mode from the
		/// selected row, and with total true from every listed row. If reading the rows throws, the
		/// first grid row is used instead.
		/// </summary>
		private void LoadDadosgrid(bool total= false)
		{
			dtFactura.Rows.Clear();
			ordem = null;
			valor = "0";
			IdDocumento = null;
			try
			{
				if (!total)
				{
					if (gradeDocumentos.SelectedItem is DataRowView drv)
					{
						DadosRows = drv;
					}

					if (DadosRows != null)
					{
						ordem = DadosRows["ordem"].ToString();
						valor = DadosRows["Total"].ToString();
						// IdDocumento was just set to null, and appending to null gives only the
						// code.
						IdDocumento += DadosRows["Codigo"].ToString();
					}
				}
				else
				{
					// Total mode: for rows numbered 12 and 15 with Totals 120.5 and 79.5, ordem
					// becomes "12, 15", valor becomes "200", IdDocumento ends as the code of row
					// 15, and both codes are added to dtFactura.
					foreach (var item in gradeDocumentos.Items)
					{
						if (item is DataRowView drv)
						{
							ordem += drv["ordem"].ToString()+", ";
							double newValor = drv["Total"].ToString().GetDouble();
							double currentValor = valor.GetDouble();
							valor = (currentValor + newValor).ToString();
							IdDocumento = drv["Codigo"].ToString();

							dtFactura.Rows.Add(IdDocumento);
						}
						
					}
					// Replaces the trailing ", " with a full stop, giving "12, 15.".
					if(!string.IsNullOrEmpty(ordem) && ordem.Length>=2)
						ordem = ordem.Substring(0,ordem.Length-2)+".";
				}
			}
			catch(Exception ex)
			{
				if (gradeDocumentos.Items.Count > 0)
				{
					if (gradeDocumentos.Items[0] is DataRowView drv)
					{
						DadosRows = drv;
						ordem = DadosRows["ordem"].ToString();
						valor = DadosRows["Total"].ToString();
						IdDocumento = DadosRows["Codigo"].ToString();
					}
				}
			}
		}

        /// <summary>
        /// Pays the whole listed total on one receipt, settling each listed purchase.
        /// </summary>
        private void GerarRecibo()
        {
            try
            {				
                // Total mode: valor holds the sum of every listed row, and dtFactura holds their
                // codes for SaldarCompras.
                LoadDadosgrid( true);

                string observacao = "Comprovativo de pagamento parcelar referente a seguinte compra: ";
                observacao += ordem;

                double valorrecibo = valor.GetDouble();
                var saldo = txtSaldo.Text.GetDouble();

                // The whole listed amount must fit within the balance shown for the current mode.
                if (saldo < valorrecibo)
                {
                    MessageBox.Show("Saldo Insuficiente");
                    return;
                }
                if (rbNumerario.IsChecked == true)
                {
                    // The last listed row's purchase supplies the supplier, the name and the
                    // payment description for the whole receipt.
                    var documento = new DocumentoRentatix(IdDocumento).Get();

                    if (Recibo.Codigo == 0 || Recibo.Entidade.Codigo != documento.Entidade.Codigo)
                    {
                        Carrega.NomeCliente = documento.Nome;
                        Recibo = DocumentoRentatix.Criar(TipoDocumento.Codigo, documento.Entidade.Codigo);
                    }

                    if (Recibo.Codigo == 0)
                        return;

                    // The receipt value and the paid amount are both the full listed sum.
                    if (Recibo.EfectuarPagamento(1, observacao, valorrecibo,
                        valorrecibo, 0,0, Moeda,false))
                    {
                        // Runs only after the payment is recorded, so a failed payment leaves
                        // every purchase untouched.
                        SaldarCompras();

                        DataTable dtfact = PagamentoRentatix.GetByDocumento(Recibo.Codigo);
                        for (int i = 0; i < dtfact.Rows.Count; i++)
                        {
							PagamentoRentatix pag = new PagamentoRentatix(dtfact.Rows[i][PagamentoRentatix.Campos.Codigo]).Get();

							pag.Descricao = "Pagamento " +
								pag.FormaPagamento.Descricao +
								" referente ao documento " + documento.TipoDocumento.Descricao +
								" - " + documento.NumDocumento;
							pag.Actualizar();
						}


                        DocumentoRentatix.FecharDocumento(Recibo.Codigo, valorrecibo, documento.Morada, "");

                        MessageBox.Show("A Compra Nº " + ordem + " foi paga com Sucesso!");

                        showRelatorio(Recibo.Codigo.ToString());

                        LoadFacturas(txtNum.Value.GetNumero());
                        Recibo = new DocumentoRentatix();

                        LimparEReiniciar();
                    }
                }
                else
                {
                    // Account mode refuses to go on until an account is selected.
                    if (cbmConta.SelectedValue.GetNumero() <= 0)
                    {
                        MessageBox.Show("Selecione uma conta por favor");
                        return;
                    }

                    if (new frmFomaSelect(cbmConta.SelectedValue.GetNumero()).ShowDialog() == true)
                    {
                        var forma = new FormaPagamentoRentatix(frmFomaSelect.Codigo).Get();

                        var formaconta = new FormaPagamentoContaRentatix().Get(
                            cbmConta.SelectedValue.GetNumero(),
                            forma.Codigo);

                        var documento = new DocumentoRentatix(IdDocumento).Get();

                        if (Recibo.Codigo == 0 || Recibo.Entidade.Codigo != documento.Entidade.Codigo)
                        {
                            Carrega.NomeCliente = documento.Nome;
                            Recibo = DocumentoRentatix.Criar(TipoDocumento.Codigo, documento.Entidade.Codigo);
                        }

                        if (Recibo.Codigo == 0)
                            return;

                        if (Recibo.EfectuarPagamento(frmFomaSelect.Codigo.GetNumero(),
                            observacao,
                            valorrecibo,
                            valorrecibo,
                            formaconta.Codigo,0,Moeda,false))
                        {
                            SaldarCompras();

                            DataTable dtfact = PagamentoRentatix.GetByDocumento(Recibo.Codigo);

                            for (int i = 0; i < dtfact.Rows.Count; i++)
                            {
								PagamentoRentatix pag = new PagamentoRentatix(dtfact.Rows[i][PagamentoRentatix.Campos.Codigo]).Get();

								pag.Descricao = "Pagamento " +
									pag.FormaPagamento.Descricao +
									" referente ao documento " + documento.TipoDocumento.Descricao +
									" - " + documento.NumDocumento;
								pag.Actualizar();
							}


                            DocumentoRentatix.FecharDocumento(Recibo.Codigo, valorrecibo, documento.Morada, "");

                            MessageBox.Show("A Compra Nº " + ordem + " foi paga com Sucesso!");

                            showRelatorio(Recibo.Codigo.ToString());

                            LoadFacturas(txtNum.Value.GetNumero());
                            Recibo = new DocumentoRentatix();

                            LimparEReiniciar();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao registar o pagamento: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Total mode pays every listed purchase on one receipt: each one (dtFactura) gets its own
        /// pagamentofornecedor row for what it still owes, and its PorPagar drops to 0.
        /// </summary>
        private void SaldarCompras()
        {
            for (int f = 0; f < dtFactura.Rows.Count; f++)
            {
                // Each purchase is reloaded, so the amount recorded is its stored PorPagar and not
                // the grid text.
                DocumentoRentatix compra = new DocumentoRentatix(dtFactura.Rows[f][0]).Get(0);
                DocumentoRentatix.GravarDocumentoPagamentoFornecedor(compra.Codigo, Recibo.Codigo, compra.PorPagar);
            }
        }

        /// <summary>
        /// The parameter receives the receipt code. Nothing is printed if the print settings dialog
        /// is cancelled; otherwise the receipt report opens with the chosen print settings.
        /// </summary>
        private void showRelatorio(string IdDocumento)
		{
			frmPrintsetting frmPrintsetting = new frmPrintsetting(DocumentoIdPrint.PagamentoFornecedor,Constante.TipoDocumentos.PAGAMENTO_FORNECEDOR);
			frmRelatorioView relatorio;
			if (frmPrintsetting.ShowDialog() == false)
				return;
			else
			{
				relatorio = new frmRelatorioView(DocumentoIdPrint.PagamentoFornecedor, IdDocumento, frmPrintsetting.DataPrint2);
			}

			relatorio.ShowDialog();
		}


		/// <summary>
		/// Returns the singular wording when the count is 1 and the date filter is off, and the
		/// plural wording in every other case.
		/// </summary>
		private string ModoResponsivo()
		{
			string tt = null;
			if (int.Parse(txtNum.Value.ToString()) == 1 && chBusca.IsChecked == false)
			{
				tt = " esta Compra";
			}
			else
			{
				tt = " estas Compras";
			}
			return tt;
		}
		/// <summary>
		/// Both date pickers reload the list only after Page_Loaded has set carrega.
		/// </summary>
		private void dtinicio_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
		{
			if (carrega)
				LoadFacturas(txtNum.Value.GetNumero());
		}

		private void dtFim_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
		{
			if (carrega)
				LoadFacturas(txtNum.Value.GetNumero());
		}

        /// <summary>
        /// Cash mode: the account list is emptied, and Tag is set to null first so that
        /// cbmConta_SelectionChanged ignores the selection changes this causes. txtSaldo then shows
        /// the cash balance.
        /// </summary>
        private void rbNumerario_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                cbmConta.Tag = null;
                cbmConta.ItemsSource = null;
                cbmConta.SelectedIndex = -1;

                txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoNumerario().ToString("N2");
                cbmConta.IsEnabled = false;
            }
            catch 
            {
                
            }
        }

        /// <summary>
        /// Account mode: lists every bank account as "description - IBAN" with its Codigo as the
        /// value. The balance reads zero until an account is selected.
        /// </summary>
        private void rbConta_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    DataTable dtconta = new DataTable();
                    string sqlconta = @"
                   SELECT Codigo, concat(descricao,' - ',Iban) as conta FROM contabancaria;
                        ";
                    txtSaldo.Text = "0,00";

                    dtconta = Conexao.Select(sqlconta);

                    // Tag becomes non-null before the items are set, so cbmConta_SelectionChanged
                    // now reacts to selections, including the first account being selected below.
                    cbmConta.Tag = 0;
                    cbmConta.IsEnabled = true;
                    cbmConta.ItemsSource = dtconta.DefaultView;
                    cbmConta.DisplayMemberPath = "conta";
                    cbmConta.SelectedValuePath = "Codigo";
                    
                    if (dtconta.Rows.Count > 0)
                    {
                        cbmConta.SelectedIndex = 0;
                    }
                }
                catch
                {
                }
            }
            catch 
            {
                
            }
        }

        /// <summary>
        /// Acts only while Tag is non-null, which happens in account mode. It stores the selected
        /// index in Tag and shows that account's bank balance. If nothing is selected,
        /// SelectedValue is null, the exception is swallowed, and txtSaldo keeps its old text.
        /// </summary>
        private void cbmConta_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbmConta.Tag != null)
                {
                    cbmConta.Tag = cbmConta.SelectedIndex;

                    txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoBancario(cbmConta.SelectedValue.ToString()).ToString("N2");


                    // Fills the SMSHtml template: '#' becomes "Conta" and "***" becomes the
                    // combo's text, giving "Conta " and the account label on a second line.
                    string html = SMSHtml.Replace("#", "Conta").Replace("***", cbmConta.Text);
                    cbmConta.ToolTip = html;
                }
            }
            catch 
            {
            }
        }

		/// <summary>
		/// Tooltip template whose '#' and '***' markers are replaced in cbmConta_SelectionChanged.
		/// </summary>
		private string SMSHtml = "# \n***";
	}
}
