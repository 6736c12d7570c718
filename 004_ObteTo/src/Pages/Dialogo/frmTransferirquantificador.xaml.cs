/*
 * Shows a dialog listing the stock entries of one product in an origin warehouse, so the user can
 * pick one entry and a quantity to move or write off. Both constructors store the ids and call
 * LoadDados, which fills GradeQtdades; selecting a row records its current quantity in QtdMax.
 * Gravar_Click dispatches on assinatura to one of two checks. When the quantity fits the row, the
 * check puts the result in the static Quantidade and CodStockEntrada and closes with DialogResult
 * true, so the caller reads those statics after the dialog returns.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmTransferirquantificador.xaml
    /// </summary>
    public partial class frmTransferirquantificador : Window
    {
        EvsaLin.DocumentoRentatix Documento = new EvsaLin.DocumentoRentatix();
        /// <summary>
        /// Static result, shared by every instance of the dialog. It is set from TxtQtd on each
        /// confirm attempt and reset to 0 when the quantity exceeds the row's stock.
        /// </summary>
        public static double Quantidade;
        /// <summary>
        /// Static result holding the first column (stockentrada.Codigo) of the row accepted on
        /// confirm.
        /// </summary>
        public static int CodStockEntrada;
        MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider Atalho;

        string IdProduto = "0";
        string IDarmazenOrigem = "0";
        string IDarmazenDestino = "0";
        /// <summary>
        /// Codigo of the last selected row, so that reselecting the same row does not reset TxtQtd.
        /// </summary>
        string IdQtd = "0";

        /// <summary>
        /// QtdAtual of the selected row. The Enter shortcut fires only while the typed quantity is
        /// strictly below it.
        /// </summary>
        double QtdMax = 0;

        bool medidadakg = false;
        /// <summary>
        /// 0 selects AssinaturaTransferencia and 1 selects AssinaturaBaixa in Gravar_Click. Each
        /// constructor sets it.
        /// </summary>
        int assinatura = 0;
        public frmTransferirquantificador(string IdProduto, string IDarmazenOrigem,string IDarmazenDestino, EvsaLin.DocumentoRentatix Doc)
        {
            InitializeComponent();
           Documento = Doc;
            GradeQtdades.AutoGenerateColumns = false;
            this.assinatura = 0;
            this.IDarmazenOrigem = IDarmazenOrigem;
            this.IDarmazenDestino = IDarmazenDestino;
            this.IdProduto = IdProduto;
        
            this.Tag = false;
            LoadDados();

        }
        /// <summary>
        /// This constructor also installs an application-wide key hook, so Enter and Alt+F4 reach
        /// Atalho_KeyUp.
        /// </summary>
        public frmTransferirquantificador(string IdProduto, string IDarmazenOrigem)
        {
            InitializeComponent();
            this.assinatura = 1;
            this.IDarmazenOrigem = IDarmazenOrigem;
            this.IdProduto = IdProduto;

            this.Tag = false;
            Atalho = new MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider();
            Atalho.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            Atalho.KeyUp += Atalho_KeyUp;
            Atalho.Enabled = true;
            LoadDados();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Turns the hook off so it stops raising KeyUp once the window is gone. Atalho is null
            // when the dialog came from the first constructor.
            if (Atalho != null) Atalho.Enabled = false;
            base.OnClosed(e);
        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter saves only for quantities strictly between 0 and QtdMax. For example, with
            // QtdMax 10, typing 10 and pressing Enter does nothing, while the Gravar button would
            // accept 10.
            if (Utilidades.Conversor.GetDouble(TxtQtd.Text) < this.QtdMax && Utilidades.Conversor.GetDouble(TxtQtd.Text) > 0)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Return)
                {
                    this.Gravar_Click(null, null);

                }
            }
            if (e.Alt && e.KeyCode == System.Windows.Forms.Keys.F4)
            {
                this.Cancelar_Click(null, null);
            }
        }

        private void LoadDados()
        {
            try
            {
                DataTable dt = new DataTable();
                string Sql = "";
                string Qtd = string.Empty;

                //Carregar dados do produto
                Sql = "SELECT * FROM produtos where Codigo=" + IdProduto;
                dt = Business.Motor.Conexao.Select(Sql);

                // Reads row 0, so a product code with no match throws and falls into the catch,
                // leaving the grid unfilled.
                lblDescricao.Content = dt.Rows[0]["Descricao"].ToString();

                dt = new DataTable();
                // Lists the entries with stock left (Actual > 0) in the origin warehouse, from
                // documents in the FECHADO state. A missing lot or expiry shows as text. Codigo
                // must stay the first column, because drw[0] reads it as the entry code.
                Sql = string.Format("  SELECT stockentrada.Codigo, produtos.Descricao, stockentrada.Actual as QtdAtual, if(entradalote.Descricao is null,'SEM LOTE',entradalote.Descricao) as Lote,\n" +
                    "if(entradalote.DataVencimento is null,'SEM VALIDADE',entradalote.DataVencimento) as Validade,documentos.Data as Data,stockentrada.custo, produtounidade.PrecoVenda, documentos.NumDocumento  FROM stockentrada \n" +
                     "inner join produtounidade on produtounidade.Codigo = stockentrada.CodProdutoUnidade\n" +
                "inner join produtos on produtos.Codigo= produtounidade.CodProduto \n" +
               "inner join documentos on stockentrada.CodDocumento=documentos.Codigo \n" +
               "inner join stock on stockentrada.CodStock = stock.Codigo\n" +
                "left join entradalote on entradalote.CodEntrada=stockentrada.Codigo \n" +
                "where stock.CodArmazem={0} and produtounidade.CodProduto={1} and \n" +
                "documentos.CodEstado={2} and stockentrada.Actual > 0 ", this.IDarmazenOrigem, this.IdProduto, EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO));

                dt = Business.Motor.Conexao.Select(Sql);

                // The view is bound even when empty, which clears any previous rows.
                GradeQtdades.ItemsSource = dt.DefaultView;

                if (dt.Rows.Count > 0)
                {
                    GradeQtdades.ItemsSource = dt.DefaultView;
                }

            }
            catch (Exception ex)
            {
            }
        }

        private void Gravar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Utilidades.Conversor.GetDouble(TxtQtd.Text) <= 0) return;
                if (this.assinatura == 0) this.AssinaturaTransferencia();
                if (this.assinatura == 1) this.AssinaturaBaixa();
            }
            catch
            {
            }
        }

        private void AssinaturaTransferencia()
        {
            if (GradeQtdades.SelectedItem != null)
            {


                // Quantidade is assigned before the check, so a rejected value is overwritten with
                // 0 below.
                Quantidade = Utilidades.Conversor.GetDouble(TxtQtd.Text);

                DataRowView drw = GradeQtdades.SelectedItem as DataRowView;

                // For example, if QtdAtual is 5, entering 7 shows the message and keeps the dialog
                // open, while entering 5 is accepted.
                if (Utilidades.Conversor.GetDouble(drw["QtdAtual"]) < Quantidade)
                {
                    Quantidade = 0;
                    System.Windows.Forms.MessageBox.Show("Quantidade invalida", "Transferencia",
                                  System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);

                }
                else
                {
                    CodStockEntrada = Utilidades.Conversor.GetNumero(drw[0]);
                    // Tag becomes true on both confirm and cancel, so only DialogResult tells the
                    // two apart.
                    this.Tag = true;
                    this.DialogResult = true;
                    Close();

                }



            }

        }


        /// <summary>
        /// Applies the same rule as AssinaturaTransferencia; only the message caption differs.
        /// </summary>
        private void AssinaturaBaixa()
        {
            if (GradeQtdades.SelectedItem != null)
            {
                
                Quantidade = Utilidades.Conversor.GetDouble(TxtQtd.Text);

                DataRowView drw = GradeQtdades.SelectedItem as DataRowView;

                if (Utilidades.Conversor.GetDouble(drw["QtdAtual"]) < Quantidade)
                {
                    Quantidade = 0;
                    System.Windows.Forms.MessageBox.Show("Quantidade invalida", "Baixa",
                                  System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);

                }
                else
                {
                    CodStockEntrada = Utilidades.Conversor.GetNumero(drw[0]);
                    this.Tag = true;
                    this.DialogResult = true;
                    Close();

                }



            }
        }

        private void Cancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = true;
            this.DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selecting row 0 raises GradeQtdades_SelectionChanged, which sets QtdMax and
                // IdQtd before the user types.
                GradeQtdades.SelectedIndex = 0;
                TxtQtd.Focus();
            }
            catch
            {
            }
        }

        private void GradeQtdades_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            

            try
            {
                DataRowView drw = GradeQtdades.SelectedItem as DataRowView;
                // Reselecting the row already recorded only refocuses the quantity box and keeps
                // what was typed.
                if (drw["Codigo"].ToString() == IdQtd)
                {
                    TxtQtd.Focus();
                    return;

                }

                IdQtd = drw["Codigo"].ToString();
                this.QtdMax = Utilidades.Conversor.GetDouble(drw["QtdAtual"]);
                // A new row resets the quantity to 0, so a value typed for one entry is not
                // carried over to another with a different QtdAtual.
                TxtQtd.Text = 0.ToString("N0");

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(String.Format("bug:\n{0}",ex));
            }

        }
    }
}
