/*
 * Defines TemaType with three values: Dark = 0, Laranja = 1, Azul = 2.
 */
namespace Rentatix.resource.RentatixThema
{
    public enum TemaType
    {
        Dark, Laranja, Azul
    }
}
