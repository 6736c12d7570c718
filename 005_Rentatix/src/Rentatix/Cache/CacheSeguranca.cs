/*
 * Loads a company's password policy from one table row and checks candidate passwords against it.
 * AlgoritmoPasssegura reads the policy flags that LoadCache sets, so LoadCache must run first.
 * Before that, every flag is false and any password returns 0.
 */
using ObteTo.Utilidades;
using System;
using System.Data;

namespace Rentatix.Cache
{
    public static class CacheSeguranca
    {
        public static void LoadCache( int CodEmpresa, DataTable Dados)
        {
            try
            {
                Diaexpiracao = ObteTo.Utilidades.Conversor.GetNumero( Dados.Rows[0]["Diaexpiracao"]);
                Minimo = ObteTo.Utilidades.Conversor.GetStringToBool( Dados.Rows[0]["Minimo"]);
                Maiscula = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Maiscula"]);
                Menoscula = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Menoscula"]);
                Numero = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Numero"]);
                Especial = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Especial"]);
                Copiaautomatica = ObteTo.Utilidades.Conversor.GetStringToBool(Dados.Rows[0]["Copiaauto"]);
            }
            catch   { }
        }
        public static int Diaexpiracao { get; private set; }
        public static bool Copiaautomatica { get; private set; }
        static bool Minimo { get; set; }
        static bool Maiscula { get; set; }
        static bool Menoscula { get; set; }
        static bool Numero { get; set; }
        static bool Especial { get; set; }
        static bool mayuscula = false;
        static bool minuscula = false;
        static bool numero = false;
        static bool carespecial = false;
        static bool Minino8 = false;
        /// <summary>
        /// Returns 0 when the password meets the policy. Otherwise it returns the first rule that
        /// fails, in this order: 1 for under 8 characters with Minimo on, 2 for no upper case, 3
        /// for no digit, 4 for no special character, 5 for no lower case. For example, "abc12345"
        /// with Maiscula on returns 2. A null password throws on Length.
        /// </summary>
        public static int AlgoritmoPasssegura(string password, int CodEmpresa)
        {
            // The per-character flags are static fields, so they are reset here on each call;
            // otherwise a previous password's characters would carry over.
            carespecial = false; mayuscula = false; numero = false; Minino8 = false; minuscula = false;
            int res = 0;
            if (password.Length>=8 || !Minimo)
            {
                Minino8 = true;
            }
            for (int i=0; i<password.Length;i++)
            {
                // Each character counts in one class only. Anything that is not upper case, lower
                // case or a digit counts as special, spaces included.
                if (Char.IsUpper(password, i))mayuscula = true;
                else if (Char.IsLower(password, i))minuscula = true;
                else if (Char.IsDigit(password, i))numero = true;
                else carespecial=true;
            }
            if (Minino8) res = 0; else return 1;
            if (Maiscula && mayuscula) res = 0; else if(Maiscula && !mayuscula)return 2;
            if (numero && Numero) res = 0; else if(!numero && Numero)return 3;
            if (carespecial && Especial) res = 0; else if(!carespecial && Especial) return 4;
            if (Menoscula && minuscula) res = 0;else if(Menoscula && !minuscula) return 5;
            return res;
        }
    }
}
