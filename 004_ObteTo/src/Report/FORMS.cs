/*
 * Five window identifiers with implicit values, numbered 0 to 4 in declaration order.
 */
namespace ObteTo.Report
{
    public enum FORMS
    {
        MAIN,
        POS,
        SETTINGS,
        RELATORIO,
        CONTROL
    }
}
