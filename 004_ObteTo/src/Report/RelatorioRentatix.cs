namespace ObteTo.Report
{
    /// <summary>
    /// O cabeçalho da empresa nos documentos impressos (conjunto de dados EmpresaDs).
    /// </summary>
    public class RelatorioRentatix
    {
        public string Descricao { get; set; }
        public string Nif { get; set; }
        public byte[] Logotipo { get; set; }
        public string Telefone { get; set; }
        public string Email { get; set; }
        public string Endereco { get; set; }
        public string Provincia { get; set; }
        public string Regime { get; set; }
        public string SoftwareCertificado { get; set; }
        public string ValorExtenso { get; set; }
        public string ContasBancarias { get; set; }
    }
}
