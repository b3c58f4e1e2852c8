/*
 * Label whose Content follows its Value property: each change of Value, including one from a
 * binding, copies the new string into Content, while CtxObject is only stored alongside.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Widget
{
    /// <summary>
    /// Label showing a variable's formatted state value. CtxObject carries the variable itself.
    /// </summary>
    public class StateLabel : Label
    {
        /// <summary>
        /// No change callback, so setting it leaves the display as it is.
        /// </summary>
        public static readonly DependencyProperty CtxObjectProperty =
            DependencyProperty.Register("CtxObject", typeof(object), typeof(StateLabel));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(StateLabel),
                new FrameworkPropertyMetadata(null, OnValueChanged));

        public object CtxObject
        {
            get { return GetValue(CtxObjectProperty); }
            set { SetValue(CtxObjectProperty, value); }
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Setting Value to null clears Content; setting the same string again raises no change, so
        /// Content set directly stays until Value actually changes.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StateLabel)d).Content = e.NewValue;
        }
    }
}
