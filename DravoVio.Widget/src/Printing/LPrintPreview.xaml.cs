using System.Windows;
using System.Windows.Documents;

namespace DravoVio.Widget.Printing
{
    /// <summary>
    /// Print preview window, the same as the devices' PrintPreviewVW.
    /// </summary>
    public partial class LPrintPreview : Window
    {
        /// <summary>
        /// The document is the DataContext so the DocumentViewer's Document="{Binding}" picks it up
        /// directly.
        /// </summary>
        public LPrintPreview(IDocumentPaginatorSource document)
        {
            InitializeComponent();
            this.DataContext = document;
        }
    }
}
