/*
 * Holds user-related values such as Nomecompleto, Nivel, Perfil, Tema and caixa in static
 * properties. It also offers a helper that shortens a full name to its first and last words.
 */
using Rentatix.resource.RentatixThema;
using System;
using System.Data;
using System.Drawing;
using System.Linq;

namespace Rentatix.Cache
{
    public static class CacheUser
    {
        /// <summary>
        /// Splits on every space, so repeated or trailing spaces yield empty pieces. "Ana  Maria
        /// Silva" gives "Ana Silva", but "Ana Silva " gives "Ana " because its last piece is empty.
        /// A name without a space is returned unchanged, and a null name throws on Contains.
        /// </summary>
        public static string FistAndLast(string Nomecompleto)
        {
            string nomes = null;
            if(Nomecompleto.Contains(" "))
            {
                string s = Nomecompleto.Replace(" ", "#");
                string[] dividirstring = s.Split('#');
                int tamanho = dividirstring.Length - 1;
                nomes = dividirstring[0] + " " + dividirstring[tamanho];
            }
            else
            {
                nomes = Nomecompleto;
            }
           
            return nomes;
        }
        public static string Genero { get; private set; }
        public static string Nomecompleto { get; private set; }
        public static string Nivel { get; private set; }
        public static string Perfil { get; private set; }
        public static Image imagem { get; private set; }
        public static TemaType Tema { get; private set; }
        public static string Palavrapase { get; private set; }
        public static string caixa { get; private set; }
        public static string Idcaixa { get; private set; }
        public static string CodTurno { get; private set; }
        public static string NTurno { get; private set; }
        public static double SaldoInicial { get; private set; }
        public static bool EstadoPerfil { get; private set; }
        public static bool EstadoMeuPerfil { get; private set; }
        public static DateTime DataAbertura { get; private set; }
        /// <summary>
        /// PERMICOESPOS is a public field rather than a property, so any code can replace it.
        /// </summary>
        public static CachePermicaoSoft.VENDAS2 PERMICOESPOS;
        /// <summary>
        /// Not stored: every read calls VerificarPalavrapass again.
        /// </summary>
        public static bool PalavraPasseExpirada
        {
            get
            {
                return VerificarPalavrapass();
            }

        }

        private static bool VerificarPalavrapass()
        {
            DataTable data = new DataTable();
            bool cache = false;
            try
            {
                
                
            }
            catch (Exception)
            {
               
            }
            return cache; 
        }
    }
}
