namespace ObteTo.Report.Print
{
    /// <summary>
    /// PDF is an alias of ESCOLHA. Both equal 0, so a switch cannot treat them as separate cases.
    /// </summary>
    public enum Defultpapel
    {
     ESCOLHA,
     A4, 
     TICKETNORMAL,
     TICKETPEQUENA,
     /// <summary>
     /// O papel que o utilizador escolhe na janela de impressão, como ESCOLHA.
     /// </summary>
     PDF = ESCOLHA
    
    }
}
