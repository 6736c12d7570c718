/*
 * Five label formats; each member name carries its size in millimetres.
 */
using Microsoft.Reporting.WinForms;

namespace ObteTo.Report
{
   public enum EtiquetaType
    {
        Etiqueta32mmx25mm,
        Etiqueta38mmx13mm,
        Etiqueta54mmx17mm,
        FolhaA4Etiq62mmx29mm,
        FolhaA4Etiq381mmx212mm


    }
}
