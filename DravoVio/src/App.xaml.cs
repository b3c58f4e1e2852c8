using System.Windows;

namespace DravoVio
{
    /// <summary>
    /// The program: its resources hold the view model locator, and each device merges its own
    /// resource dictionary into them.
    /// </summary>
    public partial class App : Application
    {
    }
}
