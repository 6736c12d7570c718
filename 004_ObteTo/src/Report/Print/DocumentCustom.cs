/*
 * Builds an entity's account statement from MySQL queries over documentos, pagamentos and their
 * lookup tables, and derives balances from it. Extrato returns two separate tables for a date
 * range, one of payment rows and one of document rows. Extrato2 merges document, receipt and
 * payment rows into a single table with DEBITO and CREDITO columns, sorted by date. SaldoConta and
 * DebitoActual run Extrato over all dates up to now and net the two tables' positive totals. Every
 * entity code passes through NumeroSql before it is spliced into query text, and the shared static
 * Semfactura flag changes the document query of both statement methods.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using static ObteTo.Business.Motor;

namespace ObteTo.Report.Print
{
    public static class DocumentCustom
    {
        /// <summary>
        /// When true, Extrato and Extrato2 add an inner join on pagamentos. Only documents with at
        /// least one payment row then appear, once each. Only SaldoConta and
        /// DebitoActual set it, and both put it back to false after their call.
        /// </summary>
        static bool Semfactura = false;

        /// <summary>
        /// Turns the entity code into plain digits, or the literal NULL when it is not a whole
        /// number. NumberStyles.Integer accepts surrounding spaces and a leading sign, so " 42 "
        /// becomes "42" and "-7" stays "-7", while "abc" or an empty string becomes NULL. The
        /// condition "CodEntidade=NULL" is never true in SQL, so such input yields empty tables
        /// rather than an error.
        /// </summary>
        static string NumeroSql(string valor)
        {
            long numero;
            return long.TryParse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture, out numero) ? numero.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

        /// <summary>
        /// Returns a two-element array: index 0 holds the payment rows and index 1 holds the
        /// document rows, even though the locals are named the other way round. Any exception
        /// inside the try block yields null instead of the array.
        /// </summary>
        public static object[] Extrato(string CodEntidade, DateTime Inicio, DateTime Termino)
        {
            CodEntidade = NumeroSql(CodEntidade);
            try
            {
                DataTable TableCredito = new DataTable();
                DataTable TableDebito = new DataTable();
                string Query = string.Empty;
                // Widens the range to whole days: a Termino at 14:30 becomes 23:59:59 of that day,
                // and Inicio drops its time to midnight, so rows dated anywhere on either end day
                // fall inside the between clause.
                DateTime InicioReal = new DateTime(Inicio.Year, Inicio.Month, Inicio.Day, 00, 00, 00);
                DateTime TerminoReal = new DateTime(Termino.Year, Termino.Month, Termino.Day, 23, 59, 59);
                // With the flag set, the derived table holds each payment's document code once, so
                // a document with three payments still produces a single row.
                string join = Semfactura == true ? "join (select distinct CodDocumento from pagamentos) pagamentos on pagamentos.CodDocumento=documentos.Codigo" : "";

                // Document rows: closed documents whose type is financially CRÉDITO, minus payment
                // notes, credit notes, current-account deposits and receipts. Because the where
                // clause keeps only CRÉDITO types, the if() always relabels TIPO as DÉBITO.
                Query = string.Format(@"
    SELECT 
    documentos.Data as DATA,
    concat( tipodocumento.Descricao,' Nº ',documentos.Numdocumento) as DESCRICAO,
     if(tipodocumento.Financeiro='{9}','{10}',tipodocumento.Financeiro) as TIPO, 
    documentos.Total as VALOR,  
    tipodocumento.Descricao as OPERACAO, 
    Usuarios.username as USUARIO 
    from documentos 
    LEFT OUTER JOIN tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento 
    join turnovendedor on  turnovendedor.Codigo=documentos.CodTurno
    join Usuarios on Usuarios.Codigo=turnovendedor.CodUsuario
    {0}

    where documentos.CodEntidade={1}  
    and documentos.CodEstado={2} 
    and tipodocumento.Financeiro='{9}' 
    and tipodocumento.Descricao!='{3}'
    and tipodocumento.Descricao!='{4}'
    and tipodocumento.Descricao!='{5}'
    and tipodocumento.Descricao!='{6}'
    and documentos.Data between '{7}' 
    and '{8}' order by documentos.Data  desc
                     ", join, CodEntidade, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), TipoDocumentos.NOTA_DE_PAGAMENTO, TipoDocumentos.NOTA_DE_CREDITO, TipoDocumentos.DEPOSITO_CONTA_CORRENTE, TipoDocumentos.RECIBO,
                     Conversor.GetDataTimeMysql(InicioReal.ToString()), Conversor.GetDataTimeMysql(TerminoReal.ToString()), "CRÉDITO", "DÉBITO");
                TableCredito = Conexao.Select(Query);


                // Payment rows for the entity, excluding payments on invoices, credit notes and
                // purchases, filtered by payment date. Unlike the document query, this one has no
                // document-state filter and ignores Semfactura.
                Query = @"
              SELECT 
              pagamentos.DATA,
              pagamentos.Descricao as DESCRICAO, 
              tipodocumento.Financeiro AS TIPO, 
              pagamentos.Valor AS VALOR,
              tipodocumento.Descricao as OPERACAO, 
              Usuarios.username as USUARIO 
              from pagamentos
              inner join documentos on documentos.Codigo=pagamentos.CodDocumento 
              inner join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento
              inner join turnovendedor on turnovendedor.Codigo=documentos.CodTurno
              inner join Usuarios on Usuarios.Codigo=turnovendedor.CodUsuario 
              where documentos.CodEntidade=
                " + CodEntidade + @"  
              and 
              tipodocumento.Descricao!='" + TipoDocumentos.FACTURA + @"' and tipodocumento.Descricao!='" + TipoDocumentos.NOTA_DE_CREDITO + @"'
              and tipodocumento.Descricao!='" + TipoDocumentos.COMPRA + @"'
              and pagamentos.Data between '" + Conversor.GetDataTimeMysql(InicioReal.ToString()) + @"' 
              and '" + Conversor.GetDataTimeMysql(TerminoReal.ToString()) + @"' order by pagamentos.Data  desc
                      ";
                TableDebito = Conexao.Select(Query);
                return new object[] { TableDebito, TableCredito };
            }
            catch (Exception ex)
            {
                // The caught exception is discarded; callers only see null.
                return null;
            }
        }
        /// <summary>
        /// Returns one table with DATA, DESCRICAO, DEBITO and CREDITO columns, built from three
        /// queries that share that column order, or null if any step throws.
        /// </summary>
        public static DataTable Extrato2(string CodEntidade, DateTime Inicio, DateTime Termino)
        {
            CodEntidade = NumeroSql(CodEntidade);
            try
            {
                DataTable TableCredito = new DataTable();
                DataTable TableDebito = new DataTable();
                string Query = string.Empty;
                DateTime InicioReal = new DateTime(Inicio.Year, Inicio.Month, Inicio.Day, 00, 00, 00);
                DateTime TerminoReal = new DateTime(Termino.Year, Termino.Month, Termino.Day, 23, 59, 59);
                string join = Semfactura == true ? "join (select distinct CodDocumento from pagamentos) pagamentos on pagamentos.CodDocumento = documentos.Codigo" : "";
                // In this document query, a RECIBO row gets DEBITO 0.00 and CREDITO equal to its
                // total. A 'FACTURA RECIBO' row gets CREDITO equal to its total, and its DEBITO is
                // also its total unless its description matches RECIBO. Placeholder {8} sits
                // inside an SQL line comment, so the RECIBO exclusion there has no effect.
                Query = string.Format(@"
    SELECT 
    documentos.Data as DATA,
    concat( tipodocumento.Descricao,' N.º ',documentos.Numdocumento) as DESCRICAO,
    if(tipodocumento.Descricao='{0}',0.00,documentos.Total) as DEBITO,
    if(tipodocumento.Descricao='FACTURA RECIBO' or 
    tipodocumento.Descricao='{1}',documentos.Total,0.00 ) AS CREDITO
    from documentos 
    LEFT OUTER JOIN tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento 
    join turnovendedor on  turnovendedor.Codigo = documentos.CodTurno
    {2}

    where documentos.CodEntidade={3}  
    and documentos.CodEstado={4} 
    and tipodocumento.Financeiro='CRÉDITO' 
    and tipodocumento.Descricao!='{5}'
    and tipodocumento.Descricao!='{6}'
    and tipodocumento.Descricao!='{7}'
   -- and tipodocumento.Descricao!='{8}'
    and documentos.Data between '{9}' and '{10}'
     order by documentos.Data  desc
                     ", TipoDocumentos.RECIBO
                      , TipoDocumentos.RECIBO
                     , join
                     , CodEntidade, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)
                     , TipoDocumentos.NOTA_DE_PAGAMENTO
                     , TipoDocumentos.NOTA_DE_CREDITO
                     , TipoDocumentos.DEPOSITO_CONTA_CORRENTE
                     , TipoDocumentos.RECIBO
                     , Conversor.GetDataTimeMysql(InicioReal.ToString()), Conversor.GetDataTimeMysql(TerminoReal.ToString()));

                TableCredito = Conexao.Select(Query);


                // Documents linked to pagamentorecibos as the receipt become DEBITO rows described
                // by type name only. Because this is an inner join, a document matching two
                // pagamentorecibos rows appears twice.
                Query = string.Format(@"
    SELECT 
    documentos.Data as DATA,
    tipodocumento.Descricao as DESCRICAO,
    documentos.Total as DEBITO,
    0.00  AS CREDITO
    from documentos 
    LEFT OUTER JOIN tipodocumento on tipodocumento.Codigo = documentos.Codtipodocumento 
    join turnovendedor on  turnovendedor.Codigo = documentos.CodTurno
    join pagamentorecibos on  pagamentorecibos.CodRecibo=documentos.Codigo
    where documentos.CodEntidade={0}  
    and documentos.CodEstado={1} 
    and tipodocumento.Financeiro='{2}' 
    and tipodocumento.Descricao!='{3}'
    and tipodocumento.Descricao!='{4}'
    and tipodocumento.Descricao!='{5}'
    and documentos.Data between '{6}' 
    and '{7}' order by documentos.Data  desc
                     ", CodEntidade, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)
                      , "CRÉDITO"
                      , TipoDocumentos.NOTA_DE_PAGAMENTO
                      , TipoDocumentos.NOTA_DE_CREDITO
                      , TipoDocumentos.DEPOSITO_CONTA_CORRENTE
                      , Conversor.GetDataTimeMysql(InicioReal.ToString()), Conversor.GetDataTimeMysql(TerminoReal.ToString()));
                TableDebito = Conexao.Select(Query);
                // Loads the receipt rows into TableCredito. This works because both queries return
                // the same four columns in the same order.
                TableDebito.AsEnumerable().CopyToDataTable(TableCredito, LoadOption.OverwriteChanges);

                // Payments of closed documents become CREDITO rows, excluding invoice, credit-note, purchase
                // and invoice-receipt documents. The filter is on the payment date.
                Query = $@"
              SELECT 
              pagamentos.Data as DATA,
              pagamentos.Descricao as DESCRICAO, 
			  0.00 AS DEBITO,
              pagamentos.Valor AS CREDITO
              from pagamentos
              inner join documentos on documentos.Codigo=pagamentos.CodDocumento 
              inner join tipodocumento on tipodocumento.Codigo=documentos.Codtipodocumento
              inner join turnovendedor on turnovendedor.Codigo=documentos.CodTurno
              where documentos.CodEntidade=
                {CodEntidade}  
              and documentos.CodEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)} and 
              tipodocumento.Descricao!='{TipoDocumentos.FACTURA}' 
              and tipodocumento.Descricao!='{TipoDocumentos.NOTA_DE_CREDITO}'
              and tipodocumento.Descricao!='{TipoDocumentos.COMPRA}'
              and tipodocumento.Descricao!='{TipoDocumentos.Factura_Recibo}'
              and pagamentos.Data between '{Conversor.GetDataTimeMysql(InicioReal.ToString())}' 
              and '{Conversor.GetDataTimeMysql(TerminoReal.ToString())}' order by pagamentos.Data desc
                      ";
                TableDebito = Conexao.Select(Query);

                TableDebito.AsEnumerable().CopyToDataTable(TableCredito, LoadOption.OverwriteChanges);

                // Each query sorts only its own rows, so the combined table is sorted again.
                // ToTable materialises the view's order into the returned table.
                TableCredito.DefaultView.Sort = "DATA desc";
                TableCredito = TableCredito.DefaultView.ToTable();
                return TableCredito;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Nets the whole history up to now. The Semfactur parameter defaults to true, so by
        /// default only documents that have at least one payment count.
        /// </summary>
        public static double SaldoConta(string CodEntidade,bool Semfactur=true)
        {
            Semfactura = Semfactur;
            DataTable TableCredito = new DataTable();
            DataTable TableDebito = new DataTable();
            // The default DateTime is the earliest representable date, so the range covers every
            // record up to this moment.
            var resp = Extrato(CodEntidade, new DateTime(), DateTime.Now);
            // Cleared before the null check, so the flag does not leak into later Extrato or
            // Extrato2 calls even when this method throws.
            Semfactura = false;
            if (resp == null)
                throw new InvalidOperationException("Não foi possível obter o extrato.");
            // Index 0 is Extrato's payment table, so Credito below totals payments, and Debito
            // totals the document table.
            TableCredito = (DataTable)resp[0];
            TableDebito = (DataTable)resp[1];

            // The VALOR>0 filter leaves out zero and negative rows. For example, payments of 100
            // and 50 against documents totalling 120 give 150 − 120 = 30.
            double Credito = Conversor.GetDouble(TableCredito.Compute("sum(VALOR)", "VALOR>0"));
            double Debito = Conversor.GetDouble(TableDebito.Compute("sum(VALOR)", "VALOR>0"));
            double Saldo = Credito - Debito;
            return Saldo;
        }
        public static double DebitoActual(string CodEntidade, bool Semfactur=true)
        {
            Semfactura = Semfactur;
            DataTable TableCredito = new DataTable();
            DataTable TableDebito = new DataTable();
            var resp = Extrato(CodEntidade, new DateTime(), DateTime.Now);
            Semfactura = false;
            if (resp == null)
                throw new InvalidOperationException("Não foi possível obter o extrato.");
            TableCredito = (DataTable)resp[0];
            TableDebito = (DataTable)resp[1];

            double Credito = Conversor.GetDouble(TableCredito.Compute("sum(VALOR)", "VALOR>0"));
            double Debito = Conversor.GetDouble(TableDebito.Compute("sum(VALOR)", "VALOR>0"));
            // Same totals as SaldoConta with the sign reversed, so the example above gives 120 −
            // 150 = −30.
            double Saldo = Debito - Credito;
            return Saldo;
        }
    }
}
