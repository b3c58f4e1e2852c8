/*
 * Shows a document in a preview window: the paginator source becomes the DataContext, so the XAML
 * bindings display it.
 */
using System.Windows;
using System.Windows.Documents;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Logique d'interaction pour PrintPreviewVW.xaml
    /// </summary>
    public partial class PrintPreviewVW : Window
    {
        public PrintPreviewVW(IDocumentPaginatorSource document)
        {
            InitializeComponent();
            this.DataContext = document;
        }
    }
}
