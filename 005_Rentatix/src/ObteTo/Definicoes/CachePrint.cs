/*
 * Holds the print settings for the A4, ticket and order outputs in static properties shared by the
 * whole program. The setters are private and LoadCache is the only member here that assigns them.
 * Until LoadCache runs, the properties keep their type defaults (0, null, false).
 */
using System;
using System.Data;
using ObteTo.Utilidades;


namespace ObteTo.Definicoes
{
    /// <summary>
    /// Cache do formulário de impressão
    /// </summary>
    public static class CachePrint
    {
        //código da definição
        public static Int32 Codigo { get; private set; }
        //descrição
        public static string DescricaoA4 { get; private set; }
        //msg impressão
        public static string Mensagem { get; private set; }
        //qualidade de impressão
        public static string Qualidade { get; private set; }
        //cópias
        public static Int32 CopiasA4 { get; private set; }
        //ativado
        public static Boolean Cor { get; private set; }

        //descrição
        public static string DescricaoTicktet { get; private set; }
        //cópias
        public static Int32 CopiasTictet { get; private set; }
        //visualizar antes de imprimir padrão
        public static Boolean Visualizar { get; private set; }

        public static string DescricaoPedido { get; private set; }
        //cópias
        public static Int32 CopiasPedido { get; private set; }
        //visualizar antes de imprimir padrão
        public static Boolean VisualizarPedido { get; private set; }

        public static Int32 CodModulo { get; private set; }
        public static Int32 CodEmpresa { get; private set; }

        /// <summary>
        /// Carregar dados com base em um dataTable
        /// </summary>
        /// <param name="dados">DataTable com dados</param>
        public static void LoadCache(DataTable dados)
        {
            // Every assignment sits in one try, so a failure partway leaves a mix of values.
            // Properties set before the failing line hold the new values, and the rest keep
            // whatever they held before.
            try
            {
                // Only the first row is read and any further rows are ignored. An empty table
                // makes Rows[0] throw, and that exception is caught below.
                Codigo = Conversor.GetNumero(dados.Rows[0]["Codigo"]);
                // A DBNull cell is not null, so ?. does not skip it. DBNull's ToString gives an
                // empty string, not null.
                DescricaoA4 = dados.Rows[0]["DescricaoA4"]?.ToString();
                Mensagem = dados.Rows[0]["Mensagem"]?.ToString();
                Qualidade = dados.Rows[0]["Qualidade"]?.ToString();
                CopiasA4 = Conversor.GetNumero(dados.Rows[0]["CopiasA4"]);
                Cor = Conversor.GetStringToBool(dados.Rows[0]["Cor"]);
                DescricaoTicktet = dados.Rows[0]["DescricaoTicktet"]?.ToString();
                CopiasTictet = Conversor.GetNumero(dados.Rows[0]["CopiasTictet"]);
                Visualizar = Conversor.GetStringToBool(dados.Rows[0]["Visualizar"]);
                DescricaoPedido = dados.Rows[0]["DescricaoPedido"]?.ToString();
                CopiasPedido = Conversor.GetNumero(dados.Rows[0]["CopiasPedido"]);
                VisualizarPedido = Conversor.GetStringToBool(dados.Rows[0]["VisualizarPedido"]);
                CodModulo = Conversor.GetNumero(dados.Rows[0]["CodModulo"]);
                CodEmpresa = Conversor.GetNumero(dados.Rows[0]["CodEmpresa"]);
            }
            catch(Exception ex)
            {
                // The error only goes to the console, so the caller cannot tell that loading
                // failed.
                Console.WriteLine("Erro ao carregar dados no CacheLayoutImpressao: " + ex.Message);
            }
        }
    }
}
