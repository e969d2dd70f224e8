// The program's WPF-free files keep unused WPF usings; these empty namespaces satisfy them here.
namespace System.Windows.Controls { }
