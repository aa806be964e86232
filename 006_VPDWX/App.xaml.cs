using System.Windows;

namespace VPDWX
{
    /// <summary>
    /// The program's start.
    /// </summary>
    public partial class App : Application
    {
    }
}
