namespace ObteTo.Report.Print
{
    public enum Defultpapel
    {
     ESCOLHA,
     A4, 
     TICKETNORMAL,
     TICKETPEQUENA
    
    }
}
