/*
 * Holds one company's financial settings as static properties, filled by LoadCache from the first
 * row of a table and read from anywhere without another query. Each column goes through a
 * Conversor helper that matches the property type: GetDouble for rates and values, GetStringToBool
 * for flags, GetNumero for codes.
 */
using ObteTo.Utilidades;
using System.Data;

namespace Rentatix.Cache
{
    public static class CacheFinanca
    {
        public static double TaxaRetencao { get; private set; }
        public static double TaxaFormacao { get; private set; }
        public static int Codigo { get; private set; }
        public static double ValorRetencao { get; private set; }
        public static bool Retencaoinfo { get; private set; }
        public static double SeloImposto { get; private set; }
        public static bool Limitedebito { get; private set; }
        public static int Secundaria { get; private set; }
        public static int CodEmpresa { get; private set; }
        /// <summary>
        /// Reads only Dados.Rows[0]. If the table has no rows or lacks a column, the exception is
        /// swallowed. Properties assigned before that point hold the new values, and the rest keep
        /// their previous values, or their defaults on a first load.
        /// </summary>
        public static void LoadCache(DataTable Dados)
        {
            try
            {
                TaxaRetencao = ObteTo.Utilidades.Conversor.GetDouble(Dados.Rows[0]["TaxaRetencao"]);
                TaxaFormacao = ObteTo.Utilidades.Conversor.GetDouble(Dados.Rows[0]["TaxaFormacao"]);
                ValorRetencao = ObteTo.Utilidades.Conversor.GetDouble(Dados.Rows[0]["ValorRetencao"]);
                Retencaoinfo = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Retencaoinfo"]);
                SeloImposto = ObteTo.Utilidades.Conversor.GetDouble(Dados.Rows[0]["SeloImposto"]);
                Limitedebito = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Limitedebito"]);
                Secundaria = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Secundaria"]);
                Codigo = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Codigo"]);
                CodEmpresa = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["CodEmpresa"]);

            }
            catch  { }
        }
    }
}
