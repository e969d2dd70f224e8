using System.Windows;

namespace obbevan
{
    public partial class App : Application
    {
    }
}
