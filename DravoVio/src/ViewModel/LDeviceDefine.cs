/*
 * Holds one model's full product reference, its short code and its help-button visibility, as the
 * NewDeviceVM tables pair them with display labels.
 */
using System.Windows;

namespace DravoVio.ViewModel
{
    public class LDeviceDefine
    {

        public string RefProduct { get; set; }
        public string ShortRefProduct { get; set; }
        public Visibility PDFDocVisibility { get; set; }

        public LDeviceDefine(string refProduct, string shortRefProduct, Visibility IsDocVisibility)
        {
            RefProduct = refProduct;
            ShortRefProduct = shortRefProduct;
            PDFDocVisibility = IsDocVisibility;
        }
    }
}
