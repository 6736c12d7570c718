/*
 * Keeps a company's point-of-sale options in static properties, loaded in one pass from the first
 * row of a settings table. Flags go through GetStringToBool and counts through GetNumero.
 * Documento and Prazo get fallbacks when stored as zero, and Prazo also gates the penalty values.
 */
using ObteTo.Utilidades;
using System.Data;
using System.Text;

namespace Rentatix.Cache
{
    public static class CachePostodevenda
    {
        public static bool ConsumidorAltenativo { get; private set; }
        public static bool ProdutoInsufiente { get; private set; }
        public static bool ViewModograde { get; private set; }
        public static bool Leitorbarra { get; private set; }
        public static bool Monstraimposto { get; private set; }
        public static bool QuantidadeLancamento { get; private set; }
        public static bool Ordenarporalfabeto { get; private set; }
        public static bool Saidaporpedido { get; private set; }
        public static int CodEmpresa { get; private set; }
        public static int Documento { get; private set; }
        public static int Prazo { get; private set; }
        public static int DiaMulta { get; private set; }
        public static double Multa { get; private set; }
        public static string Observacao { get;private set; }
        public static string Pos { get;private set; }
        /// <summary>
        /// The CodEmpresa property is taken from the row. The class prefix in that assignment is
        /// what points at the property, since the parameter with the same name would otherwise hide
        /// it inside this method.
        /// </summary>
        public static void LoadCache(int CodModulo, int CodEmpresa, DataTable Dados)
        {
            try
            {
                CachePostodevenda.ConsumidorAltenativo = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Altenativo"]);
                CachePostodevenda.ProdutoInsufiente= ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Insufiente"]);
                CachePostodevenda.ViewModograde = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Modograde"]);
                CachePostodevenda.Leitorbarra = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Leitorbarra"]);
                QuantidadeLancamento = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Quantidade"]);
                Ordenarporalfabeto =ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Ordenaralfabeto"]);
                Monstraimposto= ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Monstraimposto"]);
                Saidaporpedido= ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Saidaporpedido"]);
                Pos =  ObteTo.Utilidades.Conversor.GetString(Dados.Rows[0]["Pos"]);
                // A stored 0 becomes 1, so Documento is never 0 after this line runs: stored 0
                // gives 1, stored 3 gives 3.
                Documento = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Documento"]) == 0 ? 1 : ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Documento"]);
                // A zero Prazo falls back to 7: stored 0 gives Prazo 7, stored 15 gives 15.
                Prazo = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Prazo"])==0 ? 7 : ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Prazo"]);
                // DiaMulta and Multa test the stored Prazo, not the adjusted property. So a stored
                // 0 sets both penalty values to 0 even though Prazo became 7. With a stored Prazo
                // of 10, both copy their own columns.
                DiaMulta = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Prazo"]) == 0 ? 0 : ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["DiaMulta"]);
                Multa = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["Prazo"]) == 0 ? 0 : ObteTo.Utilidades.Conversor.GetDouble(Dados.Rows[0]["Multa"]);
                Observacao =  ObteTo.Utilidades.Conversor.GetString(Dados.Rows[0]["Observacao"]);
                CachePostodevenda.CodEmpresa = ObteTo.Utilidades.Conversor.GetNumero(Dados.Rows[0]["CodEmpresa"]);
              
            }
            catch { }
        }
    }
}
