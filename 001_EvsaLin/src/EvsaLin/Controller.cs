/*
 * Counts the rows of a table, whole or filtered by a criteria string, by loading it through Motor
 * and reading Rows.Count, and creates the database tables through a generator. Before loading, the
 * table name is set as Motor.Carrega.MensagemProcessamento. SELECT, LEFTJOIN and INNERJOIN return
 * null whatever they are given.
 */
using System;
using System.Windows;
using ObteTo.Business;
using ObteTo.Utilidades;

namespace EvsaLin
{
    public class Controller
    {
        public static object SELECT(string sql)
        {
            return null;
        }
        public static object LEFTJOIN(string tabelas, string[] campos, string[] criterios, string[] criterios_)
        {
            return null;
        }
        public static object INNERJOIN(string tabelas, string[] campos, string[] criterios, string[] criterios_)
        {
            return null;
        }
        public static int ContaRegisto(string Tabela)
        {
            int total = 0;
            try
            {
                Motor.Carrega.MensagemProcessamento = Tabela;
                total = Motor.BuscarTabela(Tabela).Rows.Count;
            }
            catch (Exception ex)
            {
                // A failure returns 0, the same as an empty table, so only the message left in the
                // shared static Erro tells the two apart.
                total = 0;
                Erro = ex.Message;
            }
            return total;
        }

        public static int ContaRegisto(string Tabela, string criterio)
        {
            int total = 0;
            try
            {
                Motor.Carrega.MensagemProcessamento = Tabela;

                total = Motor.BuscarTabela_com_Criterio(Tabela, criterio).Rows.Count;

            }
            catch (Exception ex)
            {
                total = 0;
                Erro = ex.Message;
            }

            return total;
        }

        public static void CriarTabelas() 
        {
            ObteTo.Database.GerardorBD gerador = new ObteTo.Database.GerardorBD();

            gerador.CriarTabelas(ObteTo.Database.Definicoes.BancoDadosNome);
        }

        public static string Erro
         { get; set; }
    }
}
