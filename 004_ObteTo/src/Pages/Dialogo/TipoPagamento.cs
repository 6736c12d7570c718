/*
 * Lists three payment modes; Total, as the first member, is the default value 0.
 */
namespace ObteTo.Pages.Dialogo
{
    public enum TipoPagamento
    {
        Total,
        Parcelar,
        Unitaria
       
    }
}
