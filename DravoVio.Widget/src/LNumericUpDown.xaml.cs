using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravoVio.Widget
{
    /// <summary>
    /// A number field with up and down buttons. Value is kept within Minimum..Maximum and rounded
    /// to DecimalPlaces; DecimalPlaces -1 (the default) leaves the value as it comes, and the
    /// default range takes any double, since most views bind only Value.
    /// ValueChanged is raised from the property itself, so a value set by a binding raises it too.
    /// Value binds two-way by default, so an edited value reaches its source.
    /// </summary>
    public partial class LNumericUpDown : UserControl
    {
        #region Dependency properties

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(LNumericUpDown),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(LNumericUpDown),
                new FrameworkPropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(LNumericUpDown),
                new FrameworkPropertyMetadata(double.MaxValue, OnRangeChanged));

        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(LNumericUpDown),
                new FrameworkPropertyMetadata(-1, OnRangeChanged));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<double>), typeof(LNumericUpDown));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        #endregion

        public LNumericUpDown()
        {
            InitializeComponent();
            UpdateText();
        }

        #region Value rules

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            LNumericUpDown nud = (LNumericUpDown)d;
            double value = (double)baseValue;

            if (nud.DecimalPlaces >= 0)
                value = Math.Round(value, nud.DecimalPlaces, MidpointRounding.AwayFromZero);
            if (value < nud.Minimum)
                value = nud.Minimum;
            if (value > nud.Maximum)
                value = nud.Maximum;
            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LNumericUpDown nud = (LNumericUpDown)d;
            nud.UpdateText();
            nud.RaiseEvent(new RoutedPropertyChangedEventArgs<double>((double)e.OldValue, (double)e.NewValue, ValueChangedEvent));
        }

        /// <summary>
        /// A new range or number of decimals applies the rules again to the value last asked for.
        /// </summary>
        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LNumericUpDown nud = (LNumericUpDown)d;
            nud.CoerceValue(ValueProperty);
            nud.UpdateText();
        }

        #endregion

        #region Text and buttons

        private void UpdateText()
        {
            if (DecimalPlaces >= 0)
                TxtValue.Text = Value.ToString("F" + DecimalPlaces, CultureInfo.CurrentCulture);
            else
                TxtValue.Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Takes the typed text as the new value; text that is not a number is replaced by the
        /// current value. SetCurrentValue keeps the bindings set on Value.
        /// </summary>
        private void CommitText()
        {
            double value;
            if (double.TryParse(TxtValue.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                SetCurrentValue(ValueProperty, value);
            UpdateText();
        }

        /// <summary>
        /// One step is one unit of the last decimal shown: 0.01 with two decimals, 1 without.
        /// </summary>
        private void Step(int direction)
        {
            CommitText();
            double step = DecimalPlaces > 0 ? Math.Pow(10, -DecimalPlaces) : 1;
            SetCurrentValue(ValueProperty, Value + direction * step);
        }

        private void TxtValue_LostFocus(object sender, RoutedEventArgs e)
        {
            CommitText();
        }

        private void TxtValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                CommitText();
        }

        private void CmdUp_Click(object sender, RoutedEventArgs e)
        {
            Step(1);
        }

        private void CmdDown_Click(object sender, RoutedEventArgs e)
        {
            Step(-1);
        }

        #endregion
    }
}
