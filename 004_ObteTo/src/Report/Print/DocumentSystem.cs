/*
 * Computes money balances from active or closed payments: per cash register, per bank account,
 * company-wide cash, and per shift. Each method sums Valor grouped by a type column, then splits
 * credits from debits with DataTable.Compute on the literal strings CREDITO and DEBITO and
 * subtracts them. Several methods merge a second query's rows into the first table with
 * CopyToDataTable before computing, so both sets add to the same totals. Numeric identifiers pass
 * through NumeroSql before being spliced into SQL text, and the module filter comes from
 * Motor.Modulo.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using static ObteTo.Business.Motor;

namespace ObteTo.Report.Print
{
    public static class DocumentSystem
    {
        /// <summary>
        /// Same normalisation as in DocumentCustom: digits with an optional sign survive, while
        /// anything else becomes NULL, which matches no rows.
        /// </summary>
        static string NumeroSql(string valor)
        {
            long numero;
            return long.TryParse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture, out numero) ? numero.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

        /// <summary>
        /// Cash balance of one register: payments with no account (IdConta null) on active
        /// documents in active shifts of the current module. Because of the inner join, only shifts
        /// that have a confirmarturno row count. Credits minus debits; the result can be negative.
        /// Any failure, including the query itself, returns 0.
        /// </summary>
        public static double GetSaldoCaixa(string idcaixa)
        {
            idcaixa = NumeroSql(idcaixa);
            double total = 0;
            double credito = 0;
            double debito = 0;

            DataTable dt = new DataTable();

            string Query = "SELECT sum(Valor) as Total, pagamentos.Tipo " +
                                     " FROM pagamentos " +
                                     " inner join documento on pagamentos.IdDocumento=documento.IdDocumento " +
                                     " inner join turno on turno.IdTurno=documento.IdTurno " +
                                     " inner join confirmarturno on confirmarturno.IdTurno=turno.IdTurno " +
                                     $" where documento.IdEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)} and turno.IdEstado= {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)}" +
                                     $" and documento.IdModulo={Motor.Modulo} and pagamentos.IdCaixa={idcaixa} and IdConta is null " +
                                     " group by pagamentos.Tipo";
            try
            {
                dt = Conexao.Select(Query);
                credito = Conversor.GetDouble(dt.Compute("sum(Total)", "Tipo='CREDITO'"));
                debito = Conversor.GetDouble(dt.Compute("sum(Total)", "Tipo='DEBITO'"));
                total = credito - debito;
                return total;
            }
            catch (Exception ex)
            {
                return total;
            }

        }
        /// <summary>
        /// Company cash balance across all registers. The first query takes account-less payments
        /// from active documents in active, confirmed shifts. The second adds account-less payments
        /// on payment-note, purchase and value-transfer documents, with the payment itself active
        /// and no shift state or confirmation check. Both feed the same totals, so a payment
        /// matching both queries counts twice. The result is floored at 0. Only failures after the
        /// two selects are caught; a failing select propagates its exception.
        /// </summary>
        public static double GetSaldoCashempresa()
        {
            double total = 0;
            double credito = 0;
            double debito = 0;

            DataTable dt = new DataTable();

            string Query = "SELECT sum(Valor) as Total, pagamentos.Tipo " +
                                     " FROM pagamentos " +
                                     " inner join documento on pagamentos.IdDocumento=documento.IdDocumento " +
                                     " inner join turno on turno.IdTurno=documento.IdTurno " +
                                    " inner join confirmarturno on confirmarturno.IdTurno=turno.IdTurno " +

                                     $" where documento.IdEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)} and turno.IdEstado= {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)}" +
                                     $" and documento.IdModulo={Motor.Modulo} and  IdConta is null " +
                                     " group by pagamentos.Tipo";

            dt = Conexao.Select(Query.ToString());
            DataTable dt2 = new DataTable();
            // The if() zeroes payments tied to an account instead of filtering them out. A group
            // therefore still appears, with Total 0.00, when all its payments are on accounts.
            Query = "SELECT sum( if(IdConta is null,Valor,0.00))as Total, pagamentos.Tipo " +
                " FROM pagamentos " +
                " inner join documento on pagamentos.IdDocumento=documento.IdDocumento " +
                " inner join tipodoc on tipodoc.IdTipoDoc=documento.IdDocType " +
                 " inner join turno on turno.IdTurno=documento.IdTurno " +
                $" where documento.IdEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)} and " +
                $" pagamentos.IdEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)}   " +
                 $" and documento.IdModulo={Motor.Modulo} and " +
                $" (tipodoc.Descricao='{TipoDocumentos.NOTA_DE_PAGAMENTO}'  " +
                $"Or tipodoc.Descricao='{TipoDocumentos.COMPRA}' " +
                $"Or tipodoc.Descricao='{TipoDocumentos.TRANSFERENCIADEVALOR}')" +
                " group by pagamentos.Tipo";

            dt2 = Conexao.Select(Query);

            dt2.AsEnumerable().CopyToDataTable(dt, LoadOption.OverwriteChanges);


            try
            {
                credito = Conversor.GetDouble(dt.Compute("sum(Total)", "Tipo='CREDITO'"));
                debito = Conversor.GetDouble(dt.Compute("sum(Total)", "Tipo='DEBITO'"));
                total = credito - debito;
                // A negative or zero balance is reported as 0. For example, credits of 500 against
                // debits of 700 give 0, not −200.
                total = total <= 0 ? 0 : total;
                return total;
            }
            catch (Exception ex)
            {
                return total;
            }

        }
        /// <summary>
        /// Balance of one bank account. The first query takes that account's payments on active
        /// documents in active shifts, with no payment-state check. The second adds that account's
        /// active payments on payment-note, purchase, value-transfer and initial-capital documents,
        /// without the shift-state check. The merged totals are netted and floored at 0, and a
        /// failing select throws rather than returning 0.
        /// </summary>
        public static double GetSaldoBankhempresa(string idconta)
        {
            idconta = NumeroSql(idconta);
            double total = 0;
            double credito = 0;
            double debito = 0;

            DataTable dt = new DataTable();

            string Query = "SELECT sum(Valor) as Total, pagamentos.Tipo " +
                                     " FROM pagamentos " +
                                     " inner join documento on pagamentos.IdDocumento=documento.IdDocumento " +
                                     " inner join turno on turno.IdTurno=documento.IdTurno " +
                                     $" where documento.IdEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)} and turno.IdEstado= {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)}" +
                                     $" and documento.IdModulo={Motor.Modulo} and pagamentos.IdConta={idconta} " +
                                     " group by pagamentos.Tipo";
            dt = Conexao.Select(Query.ToString());
            DataTable dt2 = new DataTable();

            // The account and payment-state test sits inside the sum rather than the where clause,
            // so other payments of these document types contribute 0.00 instead of being excluded.
            Query = $"SELECT sum( if(pagamentos.IdConta={idconta} and " +
                $" pagamentos.IdEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)} ,Valor,0.00) ) as Total, pagamentos.Tipo " +
                " FROM pagamentos " +
                " inner join documento on pagamentos.IdDocumento=documento.IdDocumento " +
                " inner join tipodoc on tipodoc.IdTipoDoc=documento.IdDocType " +
                 " inner join turno on turno.IdTurno=documento.IdTurno " +
                $" where documento.IdEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)} " +
                $" and documento.IdModulo={Motor.Modulo} and " +
                $" (tipodoc.Descricao='{TipoDocumentos.NOTA_DE_PAGAMENTO}' " +
                $"Or tipodoc.Descricao='{TipoDocumentos.COMPRA}' " +
                $"Or tipodoc.Descricao='{TipoDocumentos.TRANSFERENCIADEVALOR}' " +
                $"Or tipodoc.Descricao='{TipoDocumentos.CAPITALINICIAL}') " +
                " group by pagamentos.Tipo";

            dt2 = Conexao.Select(Query);

            dt2.AsEnumerable().CopyToDataTable(dt, LoadOption.OverwriteChanges);

            try
            {
                credito = Conversor.GetDouble(dt.Compute("sum(Total)", "Tipo='CREDITO'"));
                debito = Conversor.GetDouble(dt.Compute("sum(Total)", "Tipo='DEBITO'"));
                total = credito - debito;
                total = total <= 0 ? 0 : total;
                return total;
            }
            catch (Exception ex)
            {
                return total;
            }
        }
        /// <summary>
        /// Plain account balance: that account's payments on active documents of the current
        /// module, with no shift join, no extra document types and no floor, so it can be negative.
        /// Any failure returns 0.
        /// </summary>
        public static double GetSaldoBanco(string idconta)
        {
            idconta = NumeroSql(idconta);
            double total = 0;
            double credito = 0;
            double debito = 0;

            DataTable dt = new DataTable();

            string Query = "SELECT sum(Valor) as Total, pagamentos.Tipo " +
                                     " FROM pagamentos " +
                                     " inner join documento on pagamentos.IdDocumento=documento.IdDocumento " +
                                     $" where documento.IdEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)} " +
                                     $" and documento.IdModulo={Motor.Modulo} and pagamentos.IdConta={idconta} " +
                                     " group by pagamentos.Tipo";
            try
            {
                dt = Conexao.Select(Query);
                credito = Conversor.GetDouble(dt.Compute("sum(Total)", "Tipo='CREDITO'"));
                debito = Conversor.GetDouble(dt.Compute("sum(Total)", "Tipo='DEBITO'"));
                total = credito - debito;
                return total;
            }
            catch (Exception ex)
            {
                return total;
            }


        }
        /// <summary>
        /// Per-shift balances as [cash, bank], where payment methods described exactly as NUMERÁRIO
        /// count as cash and all others as bank. Groups come from active documents of the current
        /// module in that shift. No exception is caught, and a shift code with no turnovendedor row
        /// makes Rows[0] throw.
        /// </summary>
        public static double[] GetSaldoCaixaandBank(string Idturno)
        {
            Idturno = NumeroSql(Idturno);
            DataTable dt = new DataTable();
            double credito = 0;
            double credito_bank = 0;
            double valorinicial = 0;
            double debito = 0;
            double debito_bank = 0;
            string Query = $@"SELECT formapagamento.Descricao,sum(Valor) as Total, tipodocumento.Financeiro as Tipo  FROM pagamentos
                            inner join documentos on pagamentos.CodDocumento=documentos.Codigo
                            inner join formapagamento on pagamentos.CodFormaPagamento=formapagamento.Codigo
                            inner join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                            where documentos.CodEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ATIVO)} and documentos.CodModulo={Motor.Modulo}
                            and documentos.CodTurno={Idturno}
                            group by tipodocumento.Financeiro, pagamentos.CodFormaPagamento
             ";
            dt = Conexao.Select(Query);
            credito = Conversor.GetDouble(dt.Compute("sum(Total)", "Descricao='NUMERÁRIO' and Tipo='CREDITO'"));
            credito_bank = Conversor.GetDouble(dt.Compute("sum(Total)", "Descricao<>'NUMERÁRIO' and Tipo='CREDITO'"));
            debito = Conversor.GetDouble(dt.Compute("sum(Total)", "Descricao='NUMERÁRIO' and Tipo='DEBITO'"));
            debito_bank = Conversor.GetDouble(dt.Compute("sum(Total)", "Descricao<>'NUMERÁRIO' and Tipo='DEBITO'"));

            Query = "SELECT ValorInicial FROM turnovendedor where Codigo= " + Idturno;
            dt = Conexao.Select(Query);
            valorinicial = Conversor.GetDouble(dt.Rows[0][0]);
            // Cash is netted first and the shift's opening value added after, and each figure is
            // floored at 0. For example, cash credit 300, cash debit 50 and opening 100 give 350,
            // while bank credit 200 against bank debit 250 gives 0.
            credito_bank -= debito_bank;
            credito -= debito;
            //Nos créditos nos de juntar o valor inicial
            credito += valorinicial;
            return new double[] { credito < 0 ? 0 : credito, credito_bank < 0 ? 0 : credito_bank };

        }
        /// <summary>
        /// Gross per-shift totals from closed documents, with no module filter: element 0 is cash
        /// credits plus the opening value plus bank credits, and element 1 is all debits. Nothing
        /// is netted or floored. For example, cash 300, bank 200 and opening 100 give 600.
        /// </summary>
        public static double[] GetCreditoandDebito(string Idturno)
        {
            Idturno = NumeroSql(Idturno);
            DataTable dt = new DataTable();
            double credito = 0;
            double credito_bank = 0;
            double valorinicial = 0;
            double debito = 0;
            double debito_bank = 0;
            string Query = $@"SELECT formapagamento.Descricao,sum(Valor) as Total, tipodocumento.Financeiro as Tipo  FROM pagamentos
                            inner join documentos on pagamentos.CodDocumento=documentos.Codigo
                            inner join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                            inner join formapagamento on pagamentos.CodFormaPagamento=formapagamento.Codigo
                            where documentos.CodEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}
                            and documentos.CodTurno={Idturno}
                            group by tipodocumento.Financeiro, pagamentos.CodFormaPagamento;
             ";
            dt = Conexao.Select(Query);
            credito = Conversor.GetDouble(dt.Compute("sum(Total)", "Descricao='NUMERÁRIO' and Tipo='CREDITO'"));
            credito_bank = Conversor.GetDouble(dt.Compute("sum(Total)", "Descricao<>'NUMERÁRIO' and Tipo='CREDITO'"));
            debito = Conversor.GetDouble(dt.Compute("sum(Total)", "Descricao='NUMERÁRIO' and Tipo='DEBITO'"));
            debito_bank = Conversor.GetDouble(dt.Compute("sum(Total)", "Descricao<>'NUMERÁRIO' and Tipo='DEBITO'"));
            Query = "SELECT ValorInicial FROM turnovendedor where Codigo= " + Idturno;
            dt = Conexao.Select(Query);
            valorinicial = Conversor.GetDouble(dt.Rows[0][0]);
            credito += valorinicial;
            return new double[] { credito + credito_bank, debito + debito_bank };

        }
    }
}
