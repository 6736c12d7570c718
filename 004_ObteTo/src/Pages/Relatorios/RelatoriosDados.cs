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
        INNER JOIN stock ON stock.CodProduto = produtounidade.CodProduto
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
            // GROUP BY documentos.Codigo gives one row per document, ordered by date and then
            // document number. Imposto per line is Preco * Qtdade * Taxa / 100; for example,
            // 200 × 3 at 14 gives 84.
            var tabela = (DataTable)Motor.Conexao.Select(querylistaginas);

            // The loop runs before the totals row is added, so the totals are not counted into
            // themselves.
            decimal totalvalor = 0;
            decimal totalimpostos = 0;
            decimal totalDesconto = 0;
            foreach (DataRow dr in tabela.Rows)
            {
                totalvalor += Conversor.GetDecimal(dr["Total"]);
                totalimpostos += Conversor.GetDecimal(dr["Imposto"]);
                totalDesconto += Conversor.GetDecimal(dr["Desconto"]);
            }
            //Colunas para totais
            DataRow numerostot = tabela.NewRow();
            // Only Nome and the three sums are set. Hora and NumDocumento stay DBNull, so the
            // DATA and DOCUMENTO cells of this row are blank. The label goes in Nome because
            // the CLIENTE column shows it.
            numerostot["Nome"] = "TOTAL GERAL";
            numerostot["Total"] = totalvalor;
            numerostot["Imposto"] = totalimpostos;
            numerostot["Desconto"] = totalDesconto;
            tabela.Rows.Add(numerostot);
            return tabela;
        }

        /// <summary>
        /// RelatorioDocumentosPage, lista: os documentos do período do módulo e da empresa; financeiro
        /// (CREDITO ou DEBITO) filtra o tipo, null dá todos.
        /// </summary>
        public static DataTable ListaDocumentos(DateTime inicio, DateTime fim, object financeiro)
        {
            // This list only excludes ISENTO, so both CREDITO and DEBITO can be chosen here.
            string contaFluxoCaixa = financeiro == null ? "" : $"AND tipodocumento.Financeiro='{financeiro}'";

            // In this query the administrator suffix has spaces on both sides ("X -
            // ADMINISTRADOR"). The other two queries produce "X -ADMINISTRADOR".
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

            DataTable dt = Motor.Conexao.Select(query);

            // Documents with no VAT are dropped. ToTable copies only the filtered rows, so the
            // grid binds to them alone.
            dt.DefaultView.RowFilter = $"Valor>0.00";
            dt = dt.DefaultView.ToTable();
            return dt;
        }

        /// <summary>
        /// RelatorioProdutosPage, CURVA ABC: os produtos vendidos no período pelo total, com a parte de
        /// cada um nas vendas (GetTotalSaida), a acumulada e a classe A (até 80%), B (até 95%) ou C.
        /// </summary>
        public static DataTable CurvaAbc(DateTime inicio, DateTime fim)
        {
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
            var dt = (DataTable)Conexao.Select(sql);
            double vendas = EvsaLin.DocumentoRentatix.GetTotalSaida(inicio, fim);
            double ac = 0;
            string classificacao = "";

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                double individual = Conversor.GetDouble(dt.Rows[i]["Total"]) / vendas * 100;
                ac += individual;

                dt.Rows[i]["Individual"] = individual.ToString("N2");
                dt.Rows[i]["Acumulada"] = ac.ToString("N2");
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
            // Extrato returns debits at index 0 and credits at index 1. Credit rows are copied
            // into the debit table, so the two tables' columns must line up.
            object[] extractData = DocumentCustom.Extrato(cliente, inicio, fim);
            DataTable dtDebito = (DataTable)extractData[0];
            DataTable dtCredito = (DataTable)extractData[1];
            dtCredito.AsEnumerable().CopyToDataTable(dtDebito, LoadOption.OverwriteChanges);
            // Sorting the view by DATA and calling ToTable produces a new table already in
            // date order. Debits and credits are interleaved chronologically rather than
            // grouped by type.
            dtDebito.DefaultView.Sort = ("DATA");
            dtDebito = dtDebito.DefaultView.ToTable();
            return dtDebito;
        }

        /// <summary>
        /// RelatorioLavandariaPage, faturação: por dia de entrada, as ordens, as peças e o valor.
        /// </summary>
        public static DataTable FaturacaoLavandaria(DateTime inicio, DateTime fim)
        {
            // COUNT(DISTINCT) is needed because the join repeats an order once per piece line;
            // otherwise an order with three lines would count as 3. TotalFaturado sums
            // quantity times unit price, e.g. 3 × 500 + 2 × 250 = 2000.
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
            DataTable data = (DataTable)Conexao.Select(sql);
            return data;
        }

        /// <summary>
        /// RelatorioEnergiaPage, Pagamentos: os pagamentos de contratos do mês (mes/ano).
        /// </summary>
        public static DataTable PagamentosEnergia(int mes, int ano)
        {
            string mesAno = $"{mes}/{ano}";
            // Atraso counts days from day DiaMulta of the payment's own month. Paid on the
            // 14th with DiaMulta 10 gives 4, and a negative value means paid before that day.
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

            DataTable dadosMes = (DataTable)Motor.Conexao.Select(sql);
            return dadosMes;
        }

        /// <summary>
        /// RelatorioArmamPage, INVENTÁRIO DE VALORIZAÇÃO DE MERCADORIA: o stock com quantidade de cada
        /// produto, das entradas de documentos fechados; familia e armazem null dão todos.
        /// </summary>
        public static DataTable ValorizacaoMercadoria(object familia, object armazem)
        {
            var cmbFamilia = familia == null ? "" : string.Format(" and produtos.CodFamilia={0}", familia);
            var cmbArmazem = armazem == null ? "" : string.Format(" and stock.CodArmazem={0}", armazem);
            // Only entries linked to a document in the closed state are counted, because
            // documentos is an inner join here. Custo and PrecoVenda are not aggregated, while
            // quantity is summed per product.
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
            var dt = (DataTable)Motor.Conexao.Select(query);
            // Products whose summed stock is zero or negative are dropped. ToTable copies only
            // the visible rows into a new table, so the grid and the exports both see the
            // filtered set.
            dt.DefaultView.RowFilter = "Qtdade>0.00";
            dt = dt.DefaultView.ToTable();
            return dt;
        }
    }
}
