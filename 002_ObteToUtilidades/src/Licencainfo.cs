using System;

namespace ObteTo.Utilidades
{
    /// <summary>
    /// Uma licença lida da tabela licencas (CacheRentatix.Licencas / Expiradas).
    /// </summary>
    public class Licencainfo
    {
        public string Licenca { get; set; }
        public Edition Edition { get; set; }
        public LicenseType Modulo { get; set; }
        public DateTime DataExpiracao { get; set; }
        public int DiasValidos { get; set; }
        /// <summary>
        /// A linha não se deixou ler: sem chave ou sem data de expiração.
        /// </summary>
        public bool Erro { get { return string.IsNullOrEmpty(Licenca) || DataExpiracao == DateTime.MinValue; } }
    }

    public enum Edition
    {
        Pro,
        COMMERCIAL
    }

    public enum LicenseType
    {
        Billing,
        Restaurant,
        MODULE_COMMERCIAL,
        MODULE_HOTEL,
        MODULE_BARBEARIA,
        MODULE_ENERGIA,
        MODULE_LAUNDRY
    }
}
