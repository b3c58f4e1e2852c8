using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DravoVio.Widget
{
    /// <summary>
    /// Round dial face with the letter of the quantity it stands for. The meter views only place
    /// and show or hide their gauges and give them no value, so the face shows none.
    /// </summary>
    public class CircularGaugeControl : UserControl
    {
        protected CircularGaugeControl(string quantity)
        {
            Grid face = new Grid() { Width = 150, Height = 150, Margin = new Thickness(5) };
            face.Children.Add(new Ellipse() { Stroke = Brushes.Gray, StrokeThickness = 2 });
            face.Children.Add(new TextBlock() { Text = quantity, FontSize = 24, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center });
            Content = face;
        }
    }

    /// <summary>Phase to phase voltage.</summary>
    public class CircularGaugeControlU : CircularGaugeControl
    {
        public CircularGaugeControlU() : base("U") { }
    }

    /// <summary>Phase to neutral voltage.</summary>
    public class CircularGaugeControlV : CircularGaugeControl
    {
        public CircularGaugeControlV() : base("V") { }
    }

    /// <summary>Current.</summary>
    public class CircularGaugeControlI : CircularGaugeControl
    {
        public CircularGaugeControlI() : base("I") { }
    }

    /// <summary>Current, the single gauge of the meter pages.</summary>
    public class CircularGaugeControlI2 : CircularGaugeControl
    {
        public CircularGaugeControlI2() : base("I") { }
    }

    /// <summary>Generator active power.</summary>
    public class CircularGaugeControlPGen : CircularGaugeControl
    {
        public CircularGaugeControlPGen() : base("P") { }
    }

    /// <summary>Generator reactive power.</summary>
    public class CircularGaugeControlQGen : CircularGaugeControl
    {
        public CircularGaugeControlQGen() : base("Q") { }
    }
}
