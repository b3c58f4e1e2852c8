using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Widget
{
    /// <summary>
    /// One point of a curve: its X as text and its Y value.
    /// </summary>
    public class LCurveItem
    {
        public string Name { get; set; }

        public double Value { get; set; }
    }

    /// <summary>
    /// Modal editor for a curve given point by point: each Y is edited in a number field kept
    /// within DataMin..DataMax at DataAccuracy decimals, and the curve is drawn beside them over
    /// RangeMinX..RangeMaxX. Data is null until the user accepts with OK.
    /// </summary>
    public partial class LCurveEditor : Window
    {
        private List<LCurveItem> _items = new List<LCurveItem>();

        private List<LNumericUpDown> _fields = new List<LNumericUpDown>();

        /// <summary>
        /// The editor's own texts by key; callers put the translation under each key.
        /// </summary>
        public Dictionary<string, string> Lang { get; private set; }

        public string LabelX { get; set; }

        public string LabelY { get; set; }

        /// <summary>
        /// Decimal places of the Y values; -1 leaves them unrounded.
        /// </summary>
        public int DataAccuracy { get; set; }

        public double RangeMinX { get; set; }

        public double RangeMaxX { get; set; }

        public double DataMin { get; set; }

        public double DataMax { get; set; }

        public List<LCurveItem> Data { get; private set; }

        public LCurveEditor()
        {
            InitializeComponent();
            Lang = new Dictionary<string, string>() { { "OK", "OK" }, { "Cancel", "Cancel" } };
            DataAccuracy = -1;
        }

        public void AddItem(string x, double y)
        {
            _items.Add(new LCurveItem() { Name = x, Value = y });
        }

        /// <summary>
        /// Builds one row per point under the LabelX / LabelY headings and shows the editor.
        /// </summary>
        public void ShowEditor()
        {
            CmdOK.Content = Lang["OK"];
            CmdCancel.Content = Lang["Cancel"];

            AddRow(new TextBlock() { Text = LabelX, Margin = new Thickness(5) }, new TextBlock() { Text = LabelY, Margin = new Thickness(5) });
            foreach (LCurveItem item in _items)
            {
                LNumericUpDown field = new LNumericUpDown() { Minimum = DataMin, Maximum = DataMax, DecimalPlaces = DataAccuracy, Value = item.Value, Margin = new Thickness(2) };
                field.ValueChanged += (s, e) => DrawCurve();
                _fields.Add(field);
                AddRow(new TextBlock() { Text = item.Name, Margin = new Thickness(5), HorizontalAlignment = HorizontalAlignment.Right }, field);
            }
            ShowDialog();
        }

        private void AddRow(UIElement left, UIElement right)
        {
            int row = GrdPoints.RowDefinitions.Count;
            GrdPoints.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            Grid.SetRow(left, row);
            Grid.SetRow(right, row);
            Grid.SetColumn(right, 1);
            GrdPoints.Children.Add(left);
            GrdPoints.Children.Add(right);
        }

        /// <summary>
        /// X runs from RangeMinX at the left edge to RangeMaxX at the right; Y from the lowest
        /// point at the bottom to the highest at the top.
        /// </summary>
        private void DrawCurve()
        {
            PlnCurve.Points.Clear();
            if (_fields.Count == 0)
                return;

            double width = CnvCurve.ActualWidth;
            double height = CnvCurve.ActualHeight;
            double min = _fields.Min(f => f.Value);
            double max = _fields.Max(f => f.Value);
            for (int i = 0; i < _fields.Count; i++)
            {
                double x = double.Parse(_items[i].Name, CultureInfo.CurrentCulture);
                double px = (x - RangeMinX) / (RangeMaxX - RangeMinX) * width;
                double py = max == min ? height / 2 : (max - _fields[i].Value) / (max - min) * height;
                PlnCurve.Points.Add(new Point(px, py));
            }
        }

        private void CnvCurve_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DrawCurve();
        }

        private void CmdOK_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < _items.Count; i++)
                _items[i].Value = _fields[i].Value;
            Data = _items;
            DialogResult = true;
        }
    }
}
