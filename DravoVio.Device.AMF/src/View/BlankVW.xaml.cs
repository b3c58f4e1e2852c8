namespace DravoVio.Device.AMF.View
{
    /// <summary>
    /// Page of a navigation node without a page of its own: its children, as buttons
    /// (DataContext: ViewModel.BlankVM).
    /// </summary>
    public partial class BlankVW : LViewGensysCompact
    {
        public BlankVW()
        {
            InitializeComponent();
        }
    }
}
