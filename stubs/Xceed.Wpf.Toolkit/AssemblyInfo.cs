// Stand-in for Extended.Wpf.Toolkit (assembly Xceed.Wpf.Toolkit, not served here): the XAML namespace
// URI that 004_ObteTo's XAML files use (xmlns:xctk).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]
