/*
 * Declares an empty view page that only runs InitializeComponent when created.
 */
namespace DravoVio.Device.MasterCompact.View
{
    public partial class BlankVW : LViewGensysCompact
    {
        public BlankVW()
        {
            InitializeComponent();
        }
    }
}
