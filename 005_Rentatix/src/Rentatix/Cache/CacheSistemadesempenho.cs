/*
 * Holds a company's system-behaviour settings as static properties, set from the first row of a
 * table. Some column names differ from the property names: Prazo feeds Prazovencimento, Comprar
 * feeds Comprarfornecedorpadrao and Relatonline feeds Relatorioonline.
 */
using System.Data;

namespace Rentatix.Cache
{
    public static class CacheSistemadesempenho
    {
        public static int Prazovencimento { get; private set; }
        public static bool Entradacadastro { get; private set; }
        public static bool Recalcular { get; private set; }
        public static bool Comprarfornecedorpadrao { get; private set; }
        public static bool Otimizarsistema { get; private set; }
        public static bool Relatorioonline { get; private set; }
        public static bool Eliminarseguraca { get; private set; }
        public static int Eliminarsegurdia { get; private set; }
        public static int CodEmpresa { get; private set; }
        /// <summary>
        /// Reads only Dados.Rows[0]. An empty table or a missing column throws inside the try and
        /// is swallowed, so properties after the failing one keep their earlier values.
        /// </summary>
        public static void LoadCache(int CodEmpresa, DataTable Dados)
        {
            try
            {
                Prazovencimento = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Prazo"]);
                Entradacadastro = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Entradacadastro"]);
                Recalcular = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Recalcular"]);
                Comprarfornecedorpadrao = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Comprar"]);
                Relatorioonline = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Relatonline"]);
                Otimizarsistema = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Otimizar"]);
                Eliminarseguraca = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Eliminarsegur"]);
                Eliminarseguraca = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Eliminarsegur"]);
                Eliminarsegurdia = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Eliminarsegurdia"]);
                // The class name qualifies CodEmpresa so that the property, not the parameter with
                // the same name, receives the row's value.
                CacheSistemadesempenho.CodEmpresa = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["CodEmpresa"]);

            }
            catch { }
        }
    }
}
