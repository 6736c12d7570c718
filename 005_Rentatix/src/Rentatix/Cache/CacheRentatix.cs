using System.Collections.Generic;
using ObteTo.Utilidades;

namespace Rentatix.Cache
{
    /// <summary>
    /// Classe estatico que contem as configurações do sistema, como a versão do software, websites, o Nivel de utilizador,o numero de certificacao, mensagem da factura, a listagem de licensas adiquirida
    /// </summary>
    public static class CacheRentatix
    {
        static string certificasao = "489/AGT/2024";
        static int versao=12;
        static int versaoAPP = 100;
        static string WebsiteEmpresa = "-Rentatix www.rentatix.example";
        static string Softnome = "Rentatix Restaurante";
        static string sms = "Processado por programa válido 489/AGT/2024 | © ObteTo";
        /// <summary>
        /// The certification number is fixed in code and also written into the footer texts below,
        /// so a change must touch all three.
        /// </summary>
        public static string Certificacao { get { return certificasao; } }
        public static string VersaoDylnadeAppView 
        
        
        { 
            get 
            {  
                // Puts dots after the first and second digits: 100 becomes "1.0.0". This needs at
                // least three digits; a value under 100 throws ArgumentOutOfRangeException.
                string s = versaoAPP.ToString().Insert(1, ".").Insert(3,".");
                return s; 
            } 
        }
        public static List<Licencainfo> Licencas { get; set; }
        public static List<Licencainfo> Expiradas { get; set; }
        /// <summary>
        /// False by default; Licencas and Expiradas start as null until assigned.
        /// </summary>
        public static bool TriallSoft { get; set; } = false;
        public static bool Suspend { get; set; }
        public static string Processo { get { return sms; } }
        /// <summary>
        /// Footer text for internal documents that are not invoices.
        /// </summary>
        public static string ProcessoInterni
        {
            get { return "DOCUMENTO INTERNO. NÃO SERVE DE FACTURA. EMITIDO POR PROGRAMA VALIDADO 489/AGT/2024 | © Mirante Sistemas"; }
        }
        public static string Nivel { get;private set; }
        /// <summary>
        /// Returns the same text as Processo.
        /// </summary>
        public static string MensagemFactura { get { return sms; } }
      
    }
}
