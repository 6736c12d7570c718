/*
 * Models one seller's cash shift stored in the turnovendedor table, and gathers the queries used
 * to open, close and report on it. AberturaCaixa fills a new shift from the current user, module,
 * company and date and inserts it, which sets Codigo. FechodeCaixa later reloads that shift by
 * code, works out balance, shortfall or surplus and a yearly sequence number, and writes it back
 * with Actualizar. Every save goes through GetCampos and GetValores, two lists that must stay
 * aligned by index. The static report methods build SQL keyed on the shift code and return an
 * empty DataTable when the query fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;


namespace EvsaLin
{
    public class TurnoVendedorRentatix
    {
        public int Codigo { get; set; }

        public DateTime Abertura { get; set; }

        public DateTime Fecho { get; set; }

        /// <summary>
        /// Opening float; FechodeCaixa adds it to cash and bank to get the expected total.
        /// </summary>
        public double ValorInicial { get; set; }

        public double Informado { get; set; }
        /// <summary>
        /// Saldo holds the payment balance from SaldoTurno. After FechodeCaixa, Excesso and Quebra
        /// hold surplus and shortfall, and at most one of them is non-zero.
        /// </summary>
        public double Saldo { get; set; }
        public double Excesso { get; set; }
        public double Quebra { get; set; }
        public double ValorFinalBank { get; set; }
        public double Numerario { get; set; }

        /// <summary>
        /// Set to "ABERTO" by AberturaCaixa and to "FECHADO" by FechodeCaixa; the numbering and
        /// several reports match the latter text.
        /// </summary>
        public string Estado { get; set; }

        public string Observacao { get; set; }

        /// <summary>
        /// Year of opening; NumeroOrdemDocumento counts the closed shifts whose Ano equals the
        /// current year.
        /// </summary>
        public int Ano { get; set; }

        /// <summary>
        /// Sequence text assigned at closing and stored in the column named by Campos.Numero.
        /// </summary>
        public string Numero { get; set; }

        /// <summary>
        /// Get fills only the Codigo of these three objects, and only usuario is loaded further
        /// when ciclos is positive.
        /// </summary>
        public UsuariosRentatix usuario = new UsuariosRentatix();
        public ModuloRentatix Modulo = new ModuloRentatix();
        public EvsaLin.EmpresasRentatix Empresa = new EvsaLin.EmpresasRentatix();

        public TurnoVendedorRentatix()
        {

        }

        /// <summary>
        /// Only the key is set here; Get must be called to fill the other fields.
        /// </summary>
        public TurnoVendedorRentatix(object Codigo)
        {
            this.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Codigo);
        }


        public TurnoVendedorRentatix Get(int ciclos)
        {
            try
            {

                if (Codigo > 0)
                {
                    DataTable Dt = ObteTo.Business.Motor.BuscarTabela_com_Criterio(ObteTo.Definicoes.Constante.Tabela.TurnoVendedor, ObteTo.Definicoes.Constante.Campo.Codigo + " = " + Codigo);

                    if (Dt.Rows.Count > 0)
                    {
                        this.usuario.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Dt.Rows[0][Campos.CodUsuario]);
                        this.Modulo.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Dt.Rows[0][Campos.CodModulo]);
                        this.Empresa.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Dt.Rows[0][Campos.CodEmpresa]);
                        this.Abertura = ObteTo.Utilidades.Conversor.GetDateTime(Dt.Rows[0][Campos.Abertura]);
                        this.Fecho = ObteTo.Utilidades.Conversor.GetDateTime(Dt.Rows[0][Campos.Fecho]);
                        this.Informado = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[0][Campos.Informado]);
                        this.Saldo = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[0][Campos.Saldo]);
                        this.Excesso = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[0][Campos.Excesso]);
                        this.Quebra = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[0][Campos.Quebra]);
                        this.ValorFinalBank = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[0][Campos.ValorFinalBank]);
                        this.Numerario = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[0][Campos.Numerario]);
                        this.ValorInicial = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[0][Campos.ValorInicial]);
                        // Text fields go through ToString, so a database null becomes an empty
                        // string, and GetCampos then leaves that column out on the next save.
                        this.Estado = Dt.Rows[0][Campos.Estado].ToString();
                        this.Observacao = Dt.Rows[0][Campos.Observacao].ToString();
                        this.Ano = ObteTo.Utilidades.Conversor.GetNumero(Dt.Rows[0][Campos.Ano]);
                        this.Numero = Dt.Rows[0][Campos.Numero].ToString();

                        // Only the user cascades; Modulo and Empresa keep just their codes.
                        if (ciclos > 0)
                        {
                            this.usuario.Get(ciclos);

                        }

                        return this;
                    }
                }

                // A missing row or a Codigo of 0 or less returns a new instance with Codigo 0. A
                // caught exception gives the same result, so a failure and a missing row look
                // alike to the caller.
                return new TurnoVendedorRentatix();
            }
            catch (Exception)
            {

                return new TurnoVendedorRentatix();
            }
        }

        /// <summary>
        /// A column is sent only when its value counts as set: a date other than default DateTime,
        /// an amount of 0 or more, a non-empty string, or an Ano or code above 0. For a shift just
        /// opened with a float of 0, this sends Abertura, all seven amounts as 0, Estado, Ano and
        /// the three codes, but not Fecho, Observacao or Numero.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();

            try
            {
                if (this.Abertura != new DateTime()) Campos.Add(TurnoVendedorRentatix.Campos.Abertura);
                if (this.Fecho != new DateTime()) Campos.Add(TurnoVendedorRentatix.Campos.Fecho);

                // Amounts use >= 0, so a zero is still written and only a negative amount is
                // skipped.
                if (this.ValorInicial >= 0) Campos.Add(TurnoVendedorRentatix.Campos.ValorInicial);
                if (this.Informado >= 0) Campos.Add(TurnoVendedorRentatix.Campos.Informado);
                if (this.ValorFinalBank >= 0) Campos.Add(TurnoVendedorRentatix.Campos.ValorFinalBank);
                if (this.Numerario >= 0) Campos.Add(TurnoVendedorRentatix.Campos.Numerario);
                if (this.Saldo >= 0) Campos.Add(TurnoVendedorRentatix.Campos.Saldo);
                if (this.Excesso >= 0) Campos.Add(TurnoVendedorRentatix.Campos.Excesso);
                if (this.Quebra >= 0) Campos.Add(TurnoVendedorRentatix.Campos.Quebra);
                if (!String.IsNullOrEmpty(this.Estado)) Campos.Add(TurnoVendedorRentatix.Campos.Estado);
                if (!String.IsNullOrEmpty(this.Observacao)) Campos.Add(TurnoVendedorRentatix.Campos.Observacao);
                if (this.Ano > 0) Campos.Add(TurnoVendedorRentatix.Campos.Ano);
                if (!String.IsNullOrEmpty(this.Numero)) Campos.Add(TurnoVendedorRentatix.Campos.Numero);
                if (this.usuario.Codigo > 0) Campos.Add(TurnoVendedorRentatix.Campos.CodUsuario);
                if (this.Modulo.Codigo > 0) Campos.Add(TurnoVendedorRentatix.Campos.CodModulo);
                if (this.Empresa.Codigo > 0) Campos.Add(TurnoVendedorRentatix.Campos.CodEmpresa);

            }
            catch (Exception)
            {


            }
            return Campos;
        }

        /// <summary>
        /// Repeats GetCampos condition for condition and in the same order; a change to one list
        /// without the other shifts every later value onto the wrong column.
        /// </summary>
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();

            try
            {
                if (this.Abertura != new DateTime()) Valores.Add(this.Abertura);
                if (this.Fecho != new DateTime()) Valores.Add(this.Fecho);

                if (this.ValorInicial >= 0) Valores.Add(this.ValorInicial);
                if (this.Informado >= 0) Valores.Add(this.Informado);
                if (this.ValorFinalBank >= 0) Valores.Add(this.ValorFinalBank);
                if (this.Numerario >= 0) Valores.Add(this.Numerario);
                if (this.Saldo >= 0) Valores.Add(this.Saldo);
                if (this.Excesso >= 0) Valores.Add(this.Excesso);
                if (this.Quebra >= 0) Valores.Add(this.Quebra);
                if (!String.IsNullOrEmpty(this.Estado)) Valores.Add(this.Estado);
                if (!String.IsNullOrEmpty(this.Observacao)) Valores.Add(this.Observacao);
                if (this.Ano > 0) Valores.Add(this.Ano);
                if (!String.IsNullOrEmpty(this.Numero)) Valores.Add(this.Numero);
                if (this.usuario.Codigo > 0) Valores.Add(this.usuario.Codigo);
                if (this.Modulo.Codigo > 0)Valores.Add(this.Modulo.Codigo);
                if (this.Empresa.Codigo > 0)Valores.Add(this.Empresa.Codigo);

            }
            catch (Exception)
            {


            }



            return Valores;
        }


        /// <summary>
        /// A positive Codigo turns the call into an update. Otherwise the new key returned by the
        /// insert becomes Codigo, so later saves of this instance go through Actualizar.
        /// </summary>
        public bool Inserir()
        {

            bool Retorno = false;

            try
            {
                if (this.Codigo > 0)
                {


                    return Actualizar();

                }

                // InsertGetCodigo returns the new key as text. If it does not convert to a
                // positive number, Retorno stays false.
                string O_resultado = ObteTo.Business.Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores());
                this.Codigo = ObteTo.Utilidades.Conversor.GetNumero(O_resultado);
                if (Codigo > 0)
                {
                    Retorno = true;
                }

            }
            catch (Exception ex)
            {

                return false;
            }

            return Retorno;
        }

        /// <summary>
        /// Updates the row whose key is Codigo, using only the columns GetCampos selects; an
        /// exception returns false.
        /// </summary>
        public bool Actualizar()
        {

            bool Retorno = false;

            try
            {
                Retorno = ObteTo.Business.Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), this.Codigo);
            }
            catch (Exception ex)
            {

                return false;
            }

            return Retorno;
        }


        /// <summary>
        /// Closes shift CodCaixa by filling in totals, state, closing time and sequence number,
        /// then saving. It returns Actualizar's result, or false if anything throws, including a
        /// failure in SaldoTurno.
        /// </summary>
        public static bool FechodeCaixa(double cash, double bank, double informado, int CodCaixa, string Observacao)
        {
           bool Retorno = false;


            try
            {
              
                // Get(0) reloads the stored shift without loading the user, so Abertura,
                // ValorInicial, Ano and the codes come from the database and are written back
                // unchanged.
                TurnoVendedorRentatix turno = new TurnoVendedorRentatix(CodCaixa).Get(0);
                // SaldoTurno rethrows its own errors; the catch below then returns false without
                // saving.
                double Saldo = SaldoTurno(CodCaixa);
                // Example: cash 800, bank 150 and float 50 give Vendas 1000. An informado of 970
                // then gives Quebra 30 and Excesso 0, an informado of 1020 gives Excesso 20 and
                // Quebra 0, and an equal amount leaves both at 0.
                double Vendas = cash + bank + turno.ValorInicial;
                turno.ValorFinalBank = bank;
                turno.Numerario = cash;
                turno.Saldo = Saldo;
                turno.Fecho = ObteTo.Business.Motor.getDataActual();
                turno.Informado = informado;
                turno.Quebra = Vendas > informado ? Vendas - informado : 0;
                turno.Excesso = informado > Vendas ? informado - Vendas : 0;
                // NumeroOrdemDocumento and several reports filter on this text.
                turno.Estado = "FECHADO";
                turno.Observacao = Observacao;
                // The number is taken before this update, so the count does not yet include this
                // shift and its +1 gives the next position. If the count fails, the result is an
                // empty string and GetCampos leaves Numero out.
                turno.Numero = NumeroOrdemDocumento();

                Retorno = turno.Actualizar();
            }
            catch (Exception)
            {


            }
            return Retorno;
        }



        /// <summary>
        /// Opens a shift for the current user, module and company. The returned object has a
        /// positive Codigo only when the insert succeeded; after a failure or a caught exception it
        /// keeps Codigo 0, which is how callers can tell.
        /// </summary>
        public static TurnoVendedorRentatix AberturaCaixa(double valorInicial = 0)
        {
            TurnoVendedorRentatix turno = new TurnoVendedorRentatix();
            try
            {
               
                turno.Abertura = ObteTo.Business.Motor.getDataActual();
                turno.Estado = "ABERTO";
                // The user code comes through GetNumero, and GetCampos writes it only when it is
                // above 0.
                turno.usuario.Codigo = ObteTo.Utilidades.Conversor.GetNumero(ObteTo.Business.Motor.UtilizadorCodigo);
                turno.Modulo.Codigo =ObteTo.Business.Motor.Modulo;
                turno.Empresa.Codigo = ObteTo.Business.Motor.Empresa.Codigo;
                // The default float of 0 is still stored, because amounts of 0 or more are always
                // included.
                turno.ValorInicial = valorInicial;
                turno.Ano = ObteTo.Business.Motor.getDataActual().Year;
                // The bool result is not kept; success shows only in Codigo.
                turno.Inserir();
            }
            catch (Exception) { }
            return turno;
        }


        /// <summary>
        /// Returns true only when no shift is open and the user answers Yes to opening one. When a
        /// shift is open, it returns false whether or not Notificar shows the message; when none is
        /// open, the question is asked regardless of Notificar.
        /// </summary>
        public static bool Verificar(bool Notificar)
        {
            bool Retorno = false;

            if (ObteTo.Business.Motor.VerificarTurnoAberto())
            {
                if (Notificar)
                {
                    MessageBox.Show("O Caixa já se encontra aberto", "Caixa", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Retorno = false;
                }


            }
            else
            {
                if (MessageBox.Show("O seu caixa encontra-se fechado. Deseja Abrir?", "Caixa", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    Retorno = true;
                }
            }
            return Retorno;
        }


        /// <summary>
        /// Sums payment amounts for the shift's documents whose codestado equals the id of the
        /// FECHADO status, giving one row per financeiro value with columns financeiro and Total.
        /// SaldoTurno reads this table.
        /// </summary>
        public static DataTable MinhasEntradasSaida(int CodCaixa)
        {
            DataTable Dt = new DataTable();
            String Sql = "select tipodocumento.financeiro, sum(pagamentos.valor) as Total from pagamentos ";

            Sql += " join documentos on documentos.codigo=pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento ";
            // CodCaixa is an int, so concatenation inserts only its digits.
            Sql += " where  documentos.codturno =" + CodCaixa + " and documentos.codestado = " + EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO) + " group by tipodocumento.financeiro";

            try
            {
                Object retorno = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)retorno;
            }
            catch (Exception)
            {
            }
            return Dt;
        }


        /// <summary>
        /// Totals documents of the shift per document type, matching the estado text FECHADO,
        /// leaving out ISENTO types and the COMPRA type, largest total first.
        /// </summary>
        public static DataTable DocumentoVendedor(int CodCaixa)
        {
            DataTable Dt = new DataTable();

            try
            {
                String Sql = "select tipodocumento.descricao, tipodocumento.financeiro, sum(documentos.Total) as Total from documentos";

                Sql += " join tipodocumento on documentos.codTipodocumento = tipodocumento.codigo";

                Sql += " where documentos.estado like 'FECHADO' and tipodocumento.financeiro <> 'ISENTO' and documentos.codtipodocumento <> " + ObteTo.Business.Motor.BuscarCodigoPelaDescricao(TipoDocumentoRentatix.Tabela, ObteTo.Definicoes.Constante.TipoDocumentos.COMPRA) + " AND documentos.codturno = " + CodCaixa + " group by tipodocumento.descricao, tipodocumento.financeiro order by total desc";
                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)resultado;

            }
            catch (Exception)
            {
            }
            return Dt;
        }



        /// <summary>
        /// Entradas is the sum of CREDITO rows, and every other financeiro value counts as a
        /// withdrawal. Example: CREDITO 1200 and DEBITO 300 give 900. No rows give 0.
        /// </summary>
        public static double SaldoTurno(int CodCaixa)
        {
            double Retorno = 0.00;

            try
            {
                // MinhasEntradasSaida already swallows query errors, so a failed query yields 0
                // here. The rethrow below covers only errors in this loop, such as a missing
                // column.
                DataTable EntradaSaidaCaixa = MinhasEntradasSaida(CodCaixa);
                double Entradas = 0.00;
                double Saidas = 0.00;

                for (int i = 0; i < EntradaSaidaCaixa.Rows.Count; i++)
                {
                    if (EntradaSaidaCaixa.Rows[i]["financeiro"].ToString() == "CREDITO")
                    {
                        Entradas = Entradas + ObteTo.Utilidades.Conversor.GetDouble(EntradaSaidaCaixa.Rows[i]["Total"]);
                    }
                    else
                    {
                        Saidas = Saidas + ObteTo.Utilidades.Conversor.GetDouble(EntradaSaidaCaixa.Rows[i]["Total"]);
                    }

                }
                Retorno = Entradas - Saidas;
            }
            catch (Exception)
            {

                // throw without an argument keeps the original stack trace; FechodeCaixa catches
                // it.
                throw;
            }
            return Retorno;
        }

        /// <summary>
        /// Lists the shift's movements as one table: room reservation lines, plus stock sale lines
        /// from closed credit documents. It fills Total for the rows that lack one.
        /// </summary>
        public static DataTable BuscarMovimentos(int CodCaixa)
        {
            DataTable Dt = new DataTable();
            try
            {
                // The result takes its column names from the first select. Reservation rows bring
                // a stored Total, and Desconto as Total minus Preco. Stock rows bring Total as '',
                // with Imposto = taxa × qtdade × (preco − preco × desconto/100)/100 summed; for
                // taxa 14, qtdade 2, preco 100 and desconto 10 that is 25.2, and Desconto is 10.
                String Sql = string.Format(@"select documentos.NumDocumento as descricao, reservaquarto.Preco, reservaquarto.Taxa as Imposto,reservaquarto.Total, 
				(reservaquarto.Total - reservaquarto.Preco ) as Desconto, 
				Sum(reservaquarto.Qtdade) as Qtdade,documentos.Sigla as abreviatura from entidades
                join tipoentidades on tipoentidades.codigo=entidades.codtipoentidade
                join documentos on documentos.codentidade=entidades.codigo
                join reservaquarto on reservaquarto.coddocumento=documentos.codigo
				join Tarifas on Tarifas.Codigo = reservaquarto.CodTarifa
                where entidades.status=1 AND documentos.codturno = {0}
				group by documentos.NumDocumento, reservaquarto.Preco,reservaquarto.Taxa,reservaquarto.Total, 
				documentos.Sigla,documentos.data
                union
                select stocksaida.descricao, stocksaida.preco, 
                sum(stocksaida.taxa* stocksaida.qtdade* (stocksaida.preco-(stocksaida.preco* stocksaida.desconto/100))/100) as Imposto,'' as Total,
                 sum(stocksaida.preco* stocksaida.desconto/100) as Desconto, sum(stocksaida.qtdade) as qtdade, stocksaida.abreviatura from stocksaida
                join documentos on documentos.codigo = stocksaida.codDocumento join tipodocumento on documentos.codTipodocumento = tipodocumento.codigo
                where documentos.estado like 'FECHADO' and tipodocumento.stock like 'DEBITO' and tipodocumento.financeiro like 'CREDITO'
                 AND documentos.codturno = {1}
                group by stocksaida.descricao, stocksaida.preco, stocksaida.abreviatura ", CodCaixa, CodCaixa);

                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)resultado;

                // Clearing ReadOnly on every column lets the loop below write into Total.
                foreach (DataColumn dc in Dt.Columns) dc.ReadOnly = false;

                for (int i = 0; i < Dt.Rows.Count; i++)
                {

                    // Rows whose Total converts to 0 are recomputed, which covers the stock rows
                    // with '' and any reservation row totalling zero.
                    if (ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Total"]) == 0)
                    {

                        double Valor = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Preco"]);

                        double Imposto = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Imposto"]);
                        // The name "qtdade" still finds the Qtdade column, because DataRow name
                        // lookup falls back to a case-insensitive match.
                        double Qtdade = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["qtdade"]);

                        double Desc = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Desconto"]);

                        // Example: Preco 100, qtdade 2, Imposto 25.2 and Desconto 10 give 200 +
                        // 25.2 − 10 = 215.2.
                        double total = (Valor * Qtdade) + Imposto - Desc;

                        // N2 stores text with two decimals, using the current culture's
                        // separators.
                        Dt.Rows[i]["Total"] = total.ToString("N2");
                    }
                }

            }
            catch (Exception)
            {
            }
            return Dt;
        }


        /// <summary>
        /// Stock lines sold in the shift's closed credit documents, grouped by description, price
        /// and abbreviation, in descending description order. Every row's Total is computed here,
        /// because the SQL returns it as ''.
        /// </summary>
        public static DataTable BuscarProdutosVendidos(int CodCaixa)
        {
            DataTable Dt = new DataTable();
            try
            {
                String Sql = string.Format(@"select stocksaida.descricao, stocksaida.preco, sum(stocksaida.preco* stocksaida.desconto/100) as Desconto,
                             sum(stocksaida.taxa* stocksaida.qtdade* (stocksaida.preco-(stocksaida.preco* stocksaida.desconto/100))/100) as Imposto, 
                             sum(stocksaida.qtdade) as qtdade, stocksaida.abreviatura,'' as Total from stocksaida 
                             join documentos on documentos.codigo = stocksaida.codDocumento join tipodocumento on documentos.codTipodocumento = tipodocumento.codigo
                             where documentos.estado like 'FECHADO' and tipodocumento.stock like 'DEBITO' and tipodocumento.financeiro like 'CREDITO' AND documentos.codturno ={0}
                            group by stocksaida.descricao, stocksaida.preco, stocksaida.abreviatura
                            order by descricao desc", CodCaixa);

                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)resultado;

                // Same as in BuscarMovimentos: columns are made writable so Total can be set.
                foreach (DataColumn dc in Dt.Columns) dc.ReadOnly = false;

                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    double Valor = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Preco"]);

                    double Imposto = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Imposto"]);
                    double Qtdade = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["qtdade"]);
                    double Desc = ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Desconto"]);

                    // Same formula as in BuscarMovimentos: 2 units at 100 with Imposto 25.2 and
                    // Desconto 10 give 215.20.
                    double total = (Valor * Qtdade) + Imposto - Desc;

                    Dt.Rows[i]["Total"] = total.ToString("N2");

                }

            }
            catch (Exception)
            {
            }
            return Dt;
        }


        /// <summary>
        /// Fee lines from closed stock-debit documents of the shift, with no financeiro filter.
        /// Grouping includes propinas.codigo, so each line stays its own row, and Total is shown as
        /// stored.
        /// </summary>
        public static DataTable BuscarPropinasPagas(int CodCaixa)
        {
            DataTable Dt = new DataTable();
            try
            {
                String Sql = string.Format(@"select propinas.descricao, Valor as preco, Desconto, propinas.Total from propinas
                                 join documentos on documentos.codigo = propinas.codDocumento 
				                 join tipodocumento on documentos.codTipodocumento = tipodocumento.codigo
                                 where documentos.estado like 'FECHADO' and tipodocumento.stock like 'DEBITO' AND documentos.codturno={0} 
                                 group by propinas.codigo,propinas.descricao, propinas.Valor,propinas.Desconto,propinas.Multa,propinas.Total
                                 order by propinas.descricao desc", CodCaixa);

                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)resultado;

            }
            catch (Exception)
            {
            }
            return Dt;
        }

        /// <summary>
        /// Like SaldoTurno, but it keeps only payments with codformapagamento 1, filters on
        /// pagamentos.codturno, and applies no document-state filter. Errors return 0 instead of
        /// being rethrown. Example: CREDITO 500 and DEBITO 120 give 380.
        /// </summary>
        public static double SaldoTurnoNumerario(int CodCaixa)
        {
            double Retorno = 0.00;

            try
            {
                String Sql = "select sum(pagamentos.valor) as Total, tipodocumento.financeiro from pagamentos join documentos on documentos.codigo = pagamentos.coddocumento";

                Sql = Sql + " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where pagamentos.codformapagamento = 1 and pagamentos.codturno=" + CodCaixa + " group by tipodocumento.financeiro";




                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                DataTable Dt = (DataTable)resultado;
                double Entradas = 0.00;
                double Saidas = 0.00;

                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    if (Dt.Rows[i]["financeiro"].ToString() == "CREDITO")
                    {
                        Entradas = Entradas + ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Total"]);
                    }
                    else
                    {
                        Saidas = Saidas + ObteTo.Utilidades.Conversor.GetDouble(Dt.Rows[i]["Total"]);
                    }

                }
                Retorno = Entradas - Saidas;
            }
            catch (Exception)
            {

            }
            return Retorno;
        }

        /// <summary>
        /// Document totals per financeiro for the shift, limited to closed documents dated from
        /// Inicio to Termino, both ends included by BETWEEN, with ISENTO and the COMPRA type left
        /// out.
        /// </summary>
        public static DataTable MinhasEntradaSaidaMes(DateTime Inicio, DateTime Termino, int CodCaixa)
        {
            DataTable Dt = new DataTable();

            String Sql = "select tipodocumento.financeiro, sum(documentos.total) as Total from documentos join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento ";

            // The SQL is built before the try, so an exception from GetByDescricao or from the
            // date formatting reaches the caller instead of returning an empty table.
            Sql = Sql + " where documentos.codturno =" + CodCaixa + " and tipodocumento.financeiro<>'ISENTO' and tipodocumento.codigo<> " + TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.COMPRA).Codigo + " and  documentos.estado like'FECHADO' and documentos.data between '" + ObteTo.Business.Motor.GetDataMysql(Inicio) + "' and '" + ObteTo.Business.Motor.GetDataMysql(Termino) + "' group by tipodocumento.financeiro";

            try
            {
                Object retorno = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)retorno;
            }
            catch (Exception)
            {
            }
            return Dt;
        }


        /// <summary>
        /// Every shift with the user's name, newest code first. A failure shows a message box and
        /// returns the empty table.
        /// </summary>
        public static DataTable MostrarCaixas()
        {
            DataTable Dt = new DataTable();
            try
            {
                String Sql = "select turnovendedor.codigo, turnovendedor.numerovenda, turnovendedor.abertura, turnovendedor.fecho, turnovendedor.estado, turnovendedor.Informado, turnovendedor.Saldo, turnovendedor.Quebra, usuarios.nome,turnovendedor.observacao, turnovendedor.Excesso from turnovendedor";

                Sql += " join usuarios on usuarios.codigo = turnovendedor.codusuario order by codigo desc";

                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)resultado;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao carregar os caixas " + ex);
            }
            return Dt;
        }

        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.TurnoVendedor;

        /// <summary>
        /// Builds "Rentatix|year/n", where n is one more than the number of shifts already closed
        /// this year. With 4 closed, it gives "Rentatix|&lt;year&gt;/5". It returns an empty string
        /// if the count fails.
        /// </summary>
        public static string NumeroOrdemDocumento()
        {

            try
            {

                // The year is read once so that the count filter and the text prefix use the same
                // value.
                int CurrentAno = ObteTo.Business.Motor.getDataActual().Year;
                String Sql = "select count(*) from turnovendedor where estado like 'FECHADO' and Ano=" + CurrentAno;
                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                DataTable Dt = (DataTable)resultado;



                // count(*) returns exactly one row, so cell [0][0] is the number of shifts already
                // closed.
                int Num = ObteTo.Utilidades.Conversor.GetNumero(Dt.Rows[0][0]) + 1;

                String NumFormatado = "Rentatix|" + CurrentAno + "/" + Num;

                return NumFormatado;
            }
            catch (Exception)
            {


            }
            return "";
        }

        /// <summary>
        /// Summary of one shift joined to its user's name. The table is empty when the code does
        /// not exist or the query fails.
        /// </summary>
        public static DataTable ResumoTurno(int CodCaixa)
        {
            DataTable Dt = new DataTable();

            try
            {

                String Sql = "select numerovenda, abertura,fecho, informado, saldo, quebra, excesso,  usuarios.nome, turnovendedor.observacao from turnovendedor";

                Sql = Sql + " join usuarios on usuarios.codigo = turnovendedor.codusuario where turnovendedor.codigo = " + CodCaixa;

                Object resultado = ObteTo.Business.Motor.Conexao.Select(Sql);
                Dt = (DataTable)resultado;

            }
            catch (Exception)
            {
            }
            return Dt;
        }

        /// <summary>
        /// Column names used when reading and saving a shift; Numero maps to the NumeroVenda
        /// column, which the report queries select as numerovenda.
        /// </summary>
        public static class Campos
        {
            public static string Codigo = ObteTo.Definicoes.Constante.Campo.Codigo;
            public static string Abertura = ObteTo.Definicoes.Constante.Campo.Abertura;
            public static string Fecho = ObteTo.Definicoes.Constante.Campo.Fecho;
            public static string ValorInicial = ObteTo.Definicoes.Constante.Campo.ValorInicial;
            public static string Informado = ObteTo.Definicoes.Constante.Campo.Informado;
            public static string Saldo = ObteTo.Definicoes.Constante.Campo.Saldo;
            public static string Excesso = ObteTo.Definicoes.Constante.Campo.Excesso;
            public static string Quebra = ObteTo.Definicoes.Constante.Campo.Quebra;
            public static string Estado = ObteTo.Definicoes.Constante.Campo.Estado;
            public static string Numero = ObteTo.Definicoes.Constante.Campo.NumeroVenda;
            public static string Ano = ObteTo.Definicoes.Constante.Campo.Ano;
            public static string CodUsuario = ObteTo.Definicoes.Constante.Campo.CodUsuario;
            public static string CodModulo = ObteTo.Definicoes.Constante.Campo.CodModulo;
            public static string CodEmpresa = ObteTo.Definicoes.Constante.Campo.CodEmpresa;
            public static string Observacao = ObteTo.Definicoes.Constante.Campo.Observacao;
            public static string ValorFinalBank = ObteTo.Definicoes.Constante.Campo.ValorFinalBank;
            public static string Numerario = ObteTo.Definicoes.Constante.Campo.Numerario;

        }

    }
}
