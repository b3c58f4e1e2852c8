using System.Windows.Controls;

namespace DravoVio.Widget
{
    /// <summary>
    /// Body of the AMF archived-faults view: the device's alarm log (Data.Logging.Alarms of the
    /// DataContext), one line per entry, as the view copies and prints it.
    /// </summary>
    public partial class LogWidgets : UserControl
    {
        public LogWidgets()
        {
            InitializeComponent();
        }
    }
}
