/*
 * Builds the report tables for the report, write-off and inventory pages by formatting SQL text,
 * running it through Conexao.Select and, for some reports, reshaping the result in memory before
 * returning it. Each method stands alone: it reads the current company, module and closed or open
 * state codes from Motor and EstadoRentatix at call time and inlines them, with the caller's
 * filters, straight into the query text. Date ranges go through
 * Conversor.GetDataTimeMysqlStartAnd, with true passed for the start bound and false for the end
 * bound in most methods. Post-processing either adds a totals row, fills computed columns, filters
 * through DefaultView.RowFilter, or copies rows into a new typed table.
 */
using System;
using System.Data;
using System.Linq;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Report.Print;
using ObteTo.Utilidades;
using Rentatix.Cache;
using static EvsaLin.EstadoRentatix;
using static ObteTo.Business.Motor;

namespace ObteTo.Pages.Relatorios
{
    /// <summary>
    /// As linhas e os totais que as páginas de relatórios mostram, lidos da base de dados para os
    /// filtros que a página passa. A página põe a tabela na grelha e exporta-a.
    /// </summary>
    public static class RelatoriosDados
    {
        /// <summary>
        /// RelatorioComercioPage, RESUMO DE VENDAS: uma linha por factura ou factura-recibo fechada do
        /// período e a linha TOTAL GERAL.
        /// </summary>
        public static DataTable ResumoVendas(DateTime inicio, DateTime fim)
        {
            //Documentos 
            // The stock row is the one the line's entries belong to, taken once even when the line
            // drew on several; joined by product, a product stocked in two warehouses counted each
            // line once per warehouse.
            string querylistaginas = @"
        SELECT 
            documentos.Nome, 
            SUM(stocksaida.Preco * stocksaida.Qtdade * stocksaida.Taxa / 100) AS Imposto,
            SUM(stocksaida.Desconto) AS Desconto,
            SUM(stocksaida.Preco * stocksaida.Qtdade) AS Total, 
            documentos.NumDocumento, 
            documentos.Hora
        FROM stocksaida
        INNER JOIN produtounidade ON produtounidade.Codigo = stocksaida.CodProdutoUnidade
        INNER JOIN stock ON stock.Codigo = (SELECT stockentrada.CodStock FROM stocksaidaentrada INNER JOIN stockentrada ON stockentrada.Codigo = stocksaidaentrada.CodStockEntrada WHERE stocksaidaentrada.CodStockSaida = stocksaida.Codigo LIMIT 1)
        INNER JOIN armazem ON armazem.Codigo = stock.CodArmazem
        INNER JOIN produtos ON produtos.Codigo = produtounidade.CodProduto
        INNER JOIN documentos ON documentos.Codigo = stocksaida.CodDocumento
        INNER JOIN turnovendedor ON turnovendedor.Codigo = documentos.CodTurno
        INNER JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
        INNER JOIN entidades ON entidades.Codigo = documentos.CodEntidade
        WHERE documentos.CodEstado = {0}
          AND (tipodocumento.codigo = {1} 
               OR tipodocumento.codigo = {2})
          AND armazem.Codempresa = {3}
          AND documentos.Data BETWEEN '{4}'
                                  AND '{5}'
        GROUP BY documentos.Codigo
        ORDER BY documentos.Data, documentos.NumDocumento, documentos.Nome, documentos.CodEntidade
    ";

            //recolha dos documentos
            querylistaginas = String.Format(querylistaginas,
            EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO),
            ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA),//A
            ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo),//A
            Motor.Empresa.Codigo,
                Conversor.GetDataTimeMysqlStartAnd(inicio, true),
                Conversor.GetDataTimeMysqlStartAnd(fim, false)
                );
            // The query yields one row per document, because the lines are grouped by
            // documentos.Codigo. Imposto is Preco × Qtdade × Taxa / 100 before any discount, so a
            // line with Preco 1000, Qtdade 2 and Taxa 14 adds 280 to Imposto and 2000 to Total.
            var tabela = Motor.Conexao.Select(querylistaginas);

            // The totals are decimals starting at zero, so an empty period still gets a TOTAL
            // GERAL row, with every total at 0.
            decimal totalvalor = 0;
            decimal totalimpostos = 0;
            decimal totalDesconto = 0;
            // The loop runs before the totals row is added, so that row is never summed into
            // itself.
            foreach (DataRow dr in tabela.Rows)
            {
                totalvalor += Conversor.GetDecimal(dr["Total"]);
                totalimpostos += Conversor.GetDecimal(dr["Imposto"]);
                totalDesconto += Conversor.GetDecimal(dr["Desconto"]);
            }
            //Colunas para totais
            DataRow numerostot = tabela.NewRow();
            // NumDocumento and Hora are left unset on the totals row, so they stay DBNull. The
            // grid can tell this row apart by its Nome alone.
            numerostot["Nome"] = "TOTAL GERAL";
            numerostot["Total"] = totalvalor;
            numerostot["Imposto"] = totalimpostos;
            numerostot["Desconto"] = totalDesconto;
            // The totals row is appended last, after the ORDER BY, so it always sits at the bottom
            // of the grid.
            tabela.Rows.Add(numerostot);
            return tabela;
        }

        /// <summary>
        /// RelatorioComercioPage, TOP CLIENTES: os clientes das facturas e facturas-recibo fechadas do
        /// período, com o total das suas linhas, os que mais compraram primeiro, até limite.
        /// </summary>
        public static DataTable TopClientes(DateTime inicio, DateTime fim, double? limite)
        {
            //Documentos 
            // The stock row is the one the line's entries belong to, taken once even when the line
            // drew on several; joined by product, a product stocked in two warehouses counted each
            // line once per warehouse.
            string querylistaginas = @"
    SELECT 
        entidades.Nome,
        SUM(stocksaida.Total) AS quantidade
    FROM stocksaida
    INNER JOIN produtounidade ON produtounidade.Codigo = stocksaida.CodProdutoUnidade
    INNER JOIN produtos ON produtos.Codigo = produtounidade.CodProduto
    INNER JOIN stock ON stock.Codigo = (SELECT stockentrada.CodStock FROM stocksaidaentrada INNER JOIN stockentrada ON stockentrada.Codigo = stocksaidaentrada.CodStockEntrada WHERE stocksaidaentrada.CodStockSaida = stocksaida.Codigo LIMIT 1)
    INNER JOIN armazem ON armazem.Codigo = stock.CodArmazem
    INNER JOIN documentos ON documentos.Codigo = stocksaida.CodDocumento
    INNER JOIN entidades ON entidades.Codigo = documentos.CodEntidade
    INNER JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
    WHERE documentos.CodEstado = {0} 
      AND (tipodocumento.codigo = {1} 
       OR tipodocumento.codigo = {2})
      AND armazem.Codempresa = {3}
      AND stock.status = 1
      AND documentos.Hora BETWEEN '{4}' 
                               AND '{5}'
    GROUP BY entidades.Codigo
    ORDER BY SUM(stocksaida.qtdade * stocksaida.preco) DESC
    LIMIT {6}";


            //recolha dos documentos
            querylistaginas = String.Format(querylistaginas,
            EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO),
            ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA),//A
            ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo),//A
            Motor.Empresa.Codigo,
                Conversor.GetDataTimeMysqlStartAnd(inicio, true),
                Conversor.GetDataTimeMysqlStartAnd(fim, false),
                limite
                );
            // The ranking uses SUM(qtdade × preco), but the shown column is SUM(stocksaida.Total).
            // A limite of 10 becomes LIMIT 10, while String.Format writes a null limite as
            // nothing.
            var tabela = Motor.Conexao.Select(querylistaginas);
            return tabela;
        }

        /// <summary>
        /// RelatorioDocumentosPage, lista: os documentos do período do módulo e da empresa; financeiro
        /// (CREDITO ou DEBITO) filtra o tipo, null dá todos.
        /// </summary>
        public static DataTable ListaDocumentos(DateTime inicio, DateTime fim, object financeiro)
        {
            // A null financeiro leaves this clause empty, so every non-ISENTO type is listed. Any
            // other value is written between quotes through its ToString, e.g. CREDITO gives AND
            // tipodocumento.Financeiro='CREDITO'.
            string contaFluxoCaixa = financeiro == null ? "" : $"AND tipodocumento.Financeiro='{financeiro}'";

            // Nome is the entity of the staff member who owns the document's shift, reached
            // through turnovendedor, usuarios and funcionarios. When that user's profile is
            // ADMINISTRADOR, the name gets a suffix, so X shows as "X - ADMINISTRADOR".
            string queryLista = $@" SELECT tipodocumento.Descricao, documentos.numdocumento AS Ndoc, tipodocumento.Financeiro AS TIPO, 
                                       documentos.data AS DataAbertura, estado.descricao AS Estado, documentos.Total, 
                                       IF(permicoes.Descricao='ADMINISTRADOR', CONCAT(entidades.Nome,' - ','ADMINISTRADOR'), entidades.Nome) AS Nome 
                                FROM documentos
                                INNER JOIN tipodocumento ON documentos.CodTipoDocumento = tipodocumento.Codigo
                                INNER JOIN turnovendedor ON documentos.CodTurno = turnovendedor.Codigo
                                INNER JOIN estado ON documentos.CodEstado = estado.Codigo
                                INNER JOIN usuarios ON usuarios.Codigo = turnovendedor.CodUsuario
                                INNER JOIN funcionarios ON funcionarios.Codigo = usuarios.CodFuncionario
                                INNER JOIN entidades ON entidades.Codigo = funcionarios.CodEntidade
                                INNER JOIN permicoes ON permicoes.Codigo = usuarios.CodPerfil
                                WHERE documentos.CodModulo = {Motor.Modulo} 
                                AND documentos.CodEmpresa = {Motor.Empresa.Codigo}
                                AND tipodocumento.Financeiro != 'ISENTO' 
                                {contaFluxoCaixa}
                                AND documentos.Data BETWEEN '{Conversor.GetDataTimeMysqlStartAnd(inicio, true)}' 
                                AND '{Conversor.GetDataTimeMysqlStartAnd(fim, false)}'
                                ORDER BY tipodocumento.Descricao";

            // The rows come back sorted only by document type description, so documents of one
            // type keep whatever order the database returns within that type.
            DataTable tabela = Motor.Conexao.Select(queryLista);
            return tabela;
        }

        /// <summary>
        /// RelatorioImpostoPage, MAPA DE IMPOSTO DE IVA: o IVA de cada documento de crédito fechado do
        /// período.
        /// </summary>
        public static DataTable MapaIva(DateTime inicio, DateTime fim)
        {
            // Only closed CREDITO documents of the current module and company are included.
            // VAT per line is Taxa × discounted price × Qtdade / 100. For example, Taxa 14,
            // Preco 1000, desconto 10 and Qtdade 2 give 14 × 900 × 2 / 100 = 252.
            string query = $@"
              select tipodocumento.descricao, documentos.NumDocumento as Ndoc, stocksaida.Taxa as Imposto, 
                    sum(stocksaida.Taxa * (stocksaida.Preco - (stocksaida.Preco * stocksaida.desconto / 100)) * stocksaida.Qtdade / 100) as Valor, 
                    sum(stocksaida.Total) as Total from stocksaida
                    join documentos on stocksaida.CodDocumento = documentos.Codigo 
                    join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento 
                    join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade
                    join produtos on produtos.Codigo = produtounidade.CodProduto 
                    where documentos.CodModulo={Motor.Modulo} 
                    and documentos.Codempresa = {Motor.Empresa.Codigo}
                    and documentos.CodEstado={GetIdEstado(Status.FECHADO)}
                    and tipodocumento.Financeiro='CREDITO'
                    and documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(inicio)}' and '{Conversor.GetDataTimeMysqlStartAnd(fim, false)}'
                    group by documentos.Codigo, documentos.Numdocumento
                    order by documentos.Numdocumento
           ";

            // Grouping is per document, so Valor is that document's VAT summed over all its lines.
            DataTable dt = Motor.Conexao.Select(query);

            // The filter drops documents whose VAT comes to zero, such as those with only
            // zero-rate lines. A null Valor also fails the comparison and is dropped.
            dt.DefaultView.RowFilter = $"Valor>0.00";
            // ToTable copies only the rows the view shows into a new table. That makes the filter
            // permanent, and the caller gets a table with no pending RowFilter.
            dt = dt.DefaultView.ToTable();
            return dt;
        }

        /// <summary>
        /// RelatorioProdutosPage, CURVA ABC: os produtos vendidos no período pelo total, com a parte de
        /// cada um nas vendas (GetTotalSaida), a acumulada e a classe A (até 80%), B (até 95%) ou C.
        /// </summary>
        public static DataTable CurvaAbc(DateTime inicio, DateTime fim)
        {
            // Rows are grouped by description and unit price, so one product sold at two prices
            // gives two rows. Individual, Acumulada and Classificacao start as empty string
            // columns for the loop below to fill.
            string sql = string.Format($@"
                         select stocksaida.descricao, stocksaida.Preco as Precounitario, sum(stocksaida.qtdade) as qtdade, 
                         sum(stocksaida.Preco * stocksaida.qtdade) as Total, '' as Individual, '' as Acumulada, '' as Classificacao from stocksaida
                         join documentos on documentos.Codigo = stocksaida.CodDocumento 
                         join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                         where tipodocumento.Financeiro = 'CREDITO' 
                         and documentos.CodEstado={GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO)}
                         and documentos.CodModulo={Motor.Modulo} 
                         and documentos.Codempresa = {Empresa.Codigo}
                         and documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(inicio, true)}' and '{Conversor.GetDataTimeMysqlStartAnd(fim, false)}'
                         group by stocksaida.descricao, stocksaida.Preco order by sum(stocksaida.Preco * stocksaida.qtdade) desc
             ");
            // The result is sorted by Total descending, which the loop needs so that the running
            // share rises from the best seller down.
            var dt = Conexao.Select(sql);
            // The divisor is the period's sales total from GetTotalSaida, not the sum of these
            // rows. The shares therefore add up to 100 only when both cover the same documents. A
            // zero total makes the double division give infinity or NaN.
            double vendas = EvsaLin.DocumentoRentatix.GetTotalSaida(inicio, fim);
            double ac = 0;
            string classificacao = "";

            // Worked example, with sales of 1000 and rows totalling 500, 300, 150 and 50. The
            // shares are 50, 30, 15 and 5, and the running shares 50, 80, 95 and 100. That gives
            // classes A, A, B and C, since each bound is inclusive.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Individual is this row's share of all sales in percent. It is computed as a
                // double and written as text afterwards.
                double individual = Conversor.GetDouble(dt.Rows[i]["Total"]) / vendas * 100;
                // ac is the running share up to and including this row, and it carries over
                // between iterations.
                ac += individual;

                dt.Rows[i]["Individual"] = individual.ToString("N2");
                dt.Rows[i]["Acumulada"] = ac.ToString("N2");
                // The three branches test ac against 80 and 95. If ac is NaN, none of them
                // matches, so classificacao keeps the previous row's value, or "" on the first
                // row.
                if (ac <= 80)
                {
                    classificacao = "A";
                }
                else if (ac > 80 && ac <= 95)
                {
                    classificacao = "B";
                }
                else
                {
                    if (ac > 95)
                    {
                        classificacao = "C";
                    }
                }
                // The share columns are written with ToString("N2"), so they hold
                // culture-formatted text such as 12.50 or 12,50, not numbers.
                dt.Rows[i]["Classificacao"] = classificacao;
            }
            return dt;
        }

        /// <summary>
        /// RelatorioFinancasPage, CONTA CORRENTE: os pagamentos e os documentos do cliente no período
        /// (DocumentCustom.Extrato) numa só tabela, por data.
        /// </summary>
        public static DataTable ContaCorrente(string cliente, DateTime inicio, DateTime fim)
        {
            // Extrato returns an object array with the debit table at index 0 and the credit table
            // at index 1. Both must be DataTables, or the casts below throw.
            object[] extractData = DocumentCustom.Extrato(cliente, inicio, fim);
            DataTable dtDebito = (DataTable)extractData[0];
            DataTable dtCredito = (DataTable)extractData[1];
            // The credit rows are appended into the debit table itself, so dtDebito becomes the
            // combined statement. The copy maps columns between the two tables.
            dtCredito.AsEnumerable().CopyToDataTable(dtDebito, LoadOption.OverwriteChanges);
            // Sorting the view alone would not reorder the rows. ToTable below materialises the
            // DATA order into a new table.
            dtDebito.DefaultView.Sort = ("DATA");
            dtDebito = dtDebito.DefaultView.ToTable();
            return dtDebito;
        }

        /// <summary>
        /// RelatorioLavandariaPage, faturação: por dia de entrada, as ordens, as peças e o valor.
        /// </summary>
        public static DataTable FaturacaoLavandaria(DateTime inicio, DateTime fim)
        {
            // Each day of entry gives one row: orders are counted once each through
            // COUNT(DISTINCT), while pieces and value are summed over every piece line of those
            // orders.
            string sql = @" SELECT 
                            DATE(os.Dataentrada) AS Data,
                            COUNT(DISTINCT os.Codigo) AS TotalPedidos,
                            SUM(po.Quantiadade) AS TotalPecas,
                            SUM(po.Quantiadade * po.Precounitario) AS TotalFaturado
                        FROM 
                            ordens_servicos os
                        INNER JOIN 
                            pecas_ordem po ON os.Codigo = po.CodOrdem
                        WHERE   os.Dataentrada BETWEEN '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(inicio, true) + "' AND '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(fim, true) + @"'
                        GROUP BY 
                            DATE(os.Dataentrada)
                        ORDER BY 
                            Data; ";
            // The query is built by string concatenation, with the two converted dates inserted
            // between quotes.
            DataTable data = Conexao.Select(sql);
            return data;
        }

        /// <summary>
        /// RelatorioEnergiaPage, Pagamentos: os pagamentos de contratos do mês (mes/ano).
        /// </summary>
        public static DataTable PagamentosEnergia(int mes, int ano)
        {
            // For mes 3 and ano 2024 this gives "3/2024". The WHERE clause also tries "03/2024",
            // so payments stored with a two-digit month match too.
            string mesAno = $"{mes}/{ano}";
            // atraso is the number of days between the payment date and day DiaMulta of the
            // payment's own month. With DiaMulta 10, a payment on the 15th gives 5, and one on the
            // 5th gives -5. The data column is formatted text, but ORDER BY uses the raw doc.Data,
            // so the sort stays chronological.
            string sql = $@"
                SELECT 
                    DATE_FORMAT(doc.Data, '%d/%m/%Y') AS data,
                    e.Serie AS serie,
                    c.NumDocumento AS ficha,
                    e.Nome AS nome,
                    e.Potencia AS potencia,
                    DATEDIFF(
                        doc.Data,
                        STR_TO_DATE(CONCAT(YEAR(doc.Data), '-', MONTH(doc.Data), '-', {CachePostodevenda.DiaMulta}), '%Y-%m-%d')
                    ) AS atraso,
                    pc.Total AS VALOR
                FROM pagamentocontrato pc
                JOIN documentos doc ON doc.Codigo = pc.CodRecibo
                JOIN contrato c ON c.Codigo = pc.CodContrato
                JOIN entidades e ON e.Codigo = c.CodEntidade
                WHERE (pc.NumDocumento = '{mesAno}' or  pc.NumDocumento = '0{mesAno}')
                ORDER BY doc.Data DESC;
            ";

            // Every payment row matching the month string is returned, whatever company or module
            // it belongs to, since the query has no such filter.
            DataTable dadosMes = Motor.Conexao.Select(sql);
            return dadosMes;
        }

        /// <summary>
        /// RelatorioArmamPage, INVENTÁRIO DE VALORIZAÇÃO DE MERCADORIA: o stock com quantidade de cada
        /// produto, das entradas de documentos fechados; familia e armazem null dão todos.
        /// </summary>
        public static DataTable ValorizacaoMercadoria(object familia, object armazem)
        {
            // A null familia or armazem gives an empty clause, which drops that filter. Any other
            // value is inserted as written.
            var cmbFamilia = familia == null ? "" : string.Format(" and produtos.CodFamilia={0}", familia);
            var cmbArmazem = armazem == null ? "" : string.Format(" and stock.CodArmazem={0}", armazem);
            // The armazem clause goes in at {1} and the familia clause at {3}. Grouping by
            // stock.CodProduto sums the remaining Actual over every entry of the product.
            // PrecoVenda and Custo are not aggregated, so each shows one entry's value.
            string query = string.Format(@"SELECT produtos.Descricao, 
                    sum(stockentrada.Actual) as Qtdade, produtounidade.PrecoVenda,
                    stockentrada.Custo, familias.Descricao as familia  FROM stockentrada
                    inner join stock on stock.codigo = stockentrada.CodStock
                    inner join produtounidade on  produtounidade.Codigo = stockentrada.CodProdutoUnidade
                    inner join produtos on stock.CodProduto = produtos.Codigo
                    left join familias on produtos.CodFamilia = familias.Codigo
                    inner join documentos on documentos.Codigo = stockentrada.CodDocumento
                    where documentos.CodEstado={0} 
                    {1}
                    and documentos.Codempresa = {2}  and  stock.status = 1
                    {3}
                    group by stock.CodProduto
                    order by produtos.Descricao
             ",
                 EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO),
                 cmbArmazem,
                  Motor.Empresa.Codigo,
                  cmbFamilia);
            // Only entries from closed documents of the current company, in active stock rows, are
            // counted.
            var dt = Motor.Conexao.Select(query);
            // Products whose summed remaining quantity is zero or less are dropped, and ToTable
            // makes that filter part of the returned table.
            dt.DefaultView.RowFilter = "Qtdade>0.00";
            dt = dt.DefaultView.ToTable();
            return dt;
        }

        /// <summary>
        /// BaixaPage, baixas pendentes: as saídas dos documentos de baixa abertos do módulo e da
        /// empresa, a mais recente primeiro.
        /// </summary>
        public static DataTable BaixasPendentes()
        {
            // Joining stocksaidaentrada gives one row per entry an outgoing line drew on. Grouping
            // by CodStockSaida collapses these back to one row per outgoing line. Total uses the
            // unit's current PrecoVenda times the line quantity, and QtdAtual is the stock row's
            // quantity.
            string sql = string.Format("SELECT documentos.Codigo as CodDocumento,produtos.Codigo as CodProduto, produtos.Descricao, " +
                        "produtounidade.PrecoVenda,stock.Qtdade as QtdAtual, (produtounidade.PrecoVenda*stocksaida.Qtdade)\r\n                            as Total, armazem.Descricao as Origem,  armazem.Codigo  as IdOrigem, produtounidade.Codigo as CodProdutoUnidade,\r\n                            stocksaida.Codigo as CodStocksaida, stock.Codigo as CodStock, stocksaida.Qtdade FROM stocksaida " +
                        "inner join documentos on documentos.Codigo= stocksaida.CodDocumento\r\n                            join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\n                            inner join stockentrada on stockentrada.Codigo= stocksaidaentrada.CodStockEntrada "
                    + "inner join stock on stock.Codigo = stockentrada.CodStock\r\n                            inner join produtounidade on stocksaida.CodProdutoUnidade = produtounidade.Codigo\r\n                            inner join produtos on produtos.Codigo = produtounidade.CodProduto "
                    + "inner join armazem on armazem.Codigo=stock.CodArmazem\r\n                            where documentos.CodEstado={0}  and documentos.CodModulo={1} and Documentos.CodEmpresa = {2}\r\n                            and documentos.CodTipoDocumento={3}  group by stocksaidaentrada.CodStockSaida  order by stocksaida.Codigo desc;",
                        EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.ABERTO),
                        Business.Motor.Modulo, Business.Motor.Empresa.Codigo,
                        EvsaLin.TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.BAIXA).Codigo);
            // The rows are only read here and are handed back as returned.
            return Business.Motor.Conexao.Select(sql);
        }

        /// <summary>
        /// InventarioPage, produtos a inventariar: os produtos do armazém com a quantidade das suas
        /// entradas nesse armazém.
        /// </summary>
        public static DataTable ProdutosInventario(string CodArmazem)
        {
            // CodArmazem goes through Conversor.GetNumero before being inlined, so only its
            // numeric value reaches the SQL. Quantidade sums Actual only for entries of that
            // warehouse, and a product with no entries still appears with 0 because of the left
            // join.
            string query = "SELECT produtos.Codigo as CodProduto, produtos.Descricao,produtounidade.PrecoVenda,\r\n                         " +
                     "sum(if(stockentrada.Actual is null,0.00,if(stock.CodArmazem = " + Conversor.GetNumero(CodArmazem) + " ,stockentrada.Actual,0.00))) as Quantidade, \r\n                         " +
                     "if(stockentrada.QtdadeUnidade is null,stock.Qtdade,\r\n                         " +
                     "stockentrada.QtdadeUnidade) as QtdDecimal,produtos.Foto as Imagem,produtos.Barra,produtos.CodFamilia , stock.CodArmazem, produtounidade.Codigo as CodProdutoUnidade " +
                     " FROM produtos\r\n\t\t\t\t\t    " +
                     "inner join stock on stock.CodProduto=produtos.Codigo\r\n                        " +
                     "inner join produtounidade on produtounidade.CodProduto = produtos.Codigo\r\n\t\t\t\t\t    " +
                     "left join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo and stockentrada.CodStock = stock.Codigo  \r\n\t\t\t\t\t    " +
                     "left join documentos on stockentrada.CodDocumento=documentos.Codigo\r\n\t\t\t\t\t    " +
                     "where produtos.Servico=0 and  stock.CodArmazem=" + Conversor.GetNumero(CodArmazem) + " and  stock.status = 1\r\n\t\t\t\t\t    " +
                     "group by produtos.Codigo,stockentrada.QtdadeUnidade ORDER BY produtos.Descricao ASC ;";

            // Grouping is by product and QtdadeUnidade, so a product whose entries carry different
            // unit quantities appears once per distinct value. QtdDecimal falls back to
            // stock.Qtdade when QtdadeUnidade is null, and services are excluded.
            return Conexao.Select(query);
        }

        /// <summary>
        /// RelatorioProdutosPage, PRESTES A EXPIRAR: os lotes com stock no armazém cujos DiaLote dias
        /// antes da validade já chegaram, com os dias que faltam (Diasutil); produtoTag "0" dá todos.
        /// </summary>
        public static DataTable PrestesExpirar(object armazem, string produtoTag)
        {
            string sql = string.Empty;
            // A produtoTag of "0" means every product. Any other tag is appended as a product code
            // without conversion.
            string produto = produtoTag != "0" ? " and produtos.Codigo=" + produtoTag : "";
            // The SQL keeps lots with stock left that expire later than now and whose warning
            // window of DiaLote days before expiry has already started. For example, a lot
            // expiring in 20 days with DiaLote 30 is kept, while one with DiaLote 10 is not.
            sql = string.Format($@"
                    SELECT produtos.Descricao, stockentrada.Actual as QtdAtual, entradalote.Descricao as lote , 
                    entradalote.DataFabrico,entradalote.DataVencimento as DataExpiracao,entradalote.DiaLote as UsarAnte FROM stockentrada
                    join produtounidade on produtounidade.Codigo = stockentrada.CodProdutoUnidade
                    inner join produtos on produtos.Codigo = produtounidade.CodProduto
                    inner join entradalote on entradalote.CodEntrada = stockentrada.Codigo
                    join stock on stock.Codigo = stockentrada.CodStock
                    where stockentrada.Actual>0.00
                    and stock.codarmazem={armazem}  and  stock.status = 1
                    {produto}
                        AND DATE_ADD(NOW(), INTERVAL 0 DAY) >= DATE_SUB(entradalote.DataVencimento, INTERVAL entradalote.DiaLote DAY)
						AND entradalote.DataVencimento > NOW()
                    order by entradalote.datavencimento desc
                 ");
            // The rows are copied into a new typed table, and the days left are checked again in
            // C#.
            var dt = Conexao.Select(sql);
            // The output drops UsarAnte and adds Diasutil, the days left until expiry, as an int.
            DataTable dtx = new DataTable();
            dtx.Columns.Add("Descricao", typeof(string));
            dtx.Columns.Add("QtdAtual", typeof(double));
            dtx.Columns.Add("lote", typeof(string));
            dtx.Columns.Add("DataFabrico", typeof(DateTime));
            dtx.Columns.Add("DataExpiracao", typeof(DateTime));
            dtx.Columns.Add("Diasutil", typeof(int));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // DataExpiracao and UsarAnte are read back through Conversor, so the check below
                // works on converted values and not on raw cells.
                DateTime dataExp = Conversor.GetDateTime(dt.Rows[i]["DataExpiracao"]);
                int UsarAr = Conversor.GetNumero(dt.Rows[i]["UsarAnte"]);

                // x is the time from now until expiry, in days, converted by GetNumero. A lot 20
                // days from expiry gives 20.
                int x = Conversor.GetNumero(dataExp.Subtract(DateTime.Now).TotalDays);

                // A row is kept only if 0 < x ≤ UsarAnte. A lot whose converted day count is 0 is
                // therefore dropped here, even though the SQL kept it.
                if (x <= UsarAr && x > 0)
                {
                    // The cells are copied as they are, with x in the Diasutil column, and the
                    // rows keep the SQL's order of latest expiry first.
                    dtx.Rows.Add(dt.Rows[i]["Descricao"], dt.Rows[i]["QtdAtual"], dt.Rows[i]["lote"], dt.Rows[i]["DataFabrico"], dt.Rows[i]["DataExpiracao"], x);
                }

            }
            // The table holds only lots that passed both the SQL filter and the day check, and it
            // may be empty.
            return dtx;
        }
    }
}
