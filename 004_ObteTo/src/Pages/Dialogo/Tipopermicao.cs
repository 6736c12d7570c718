/*
 * Five permission kinds with no explicit values, numbered 0 to 4 in declaration order.
 */
namespace ObteTo.Pages.Dialogo
{
    public enum Tipopermicao
    {
        REFERENCIADEENTIDADE,
        IMPORTARDOCUMENTO,
        DESCONTO,
        CANCELAR,
        FINALINZAR
    }
}
