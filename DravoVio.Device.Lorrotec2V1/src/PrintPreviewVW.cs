/*
 * Window that shows a paginated document as a print preview, handing the passed document to its
 * XAML bindings as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Documents;


namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for PrintPreviewVW.xaml
	/// </summary>
	public partial class PrintPreviewVW : Window
	{
		public PrintPreviewVW(IDocumentPaginatorSource  document)
		{
			this.InitializeComponent();
			this.DataContext = document;
		}
		
		
	}
}
