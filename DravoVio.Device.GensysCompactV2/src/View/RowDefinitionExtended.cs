/*
 * Adds a Visible dependency property to a grid row definition. When Visible is false, the row's
 * height and minimum height are coerced to zero so the row collapses; when it is true again, the
 * values set on the row apply.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV2.View
{
    public class RowDefinitionExtended : RowDefinition
    {
        public static DependencyProperty VisibleProperty;

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        static RowDefinitionExtended()
        {
            // Defaults to true, and each change re-runs the height coercions below.
            VisibleProperty = DependencyProperty.Register(
                "Visible",
                typeof(bool),
                typeof(RowDefinitionExtended),
                new PropertyMetadata(true, new PropertyChangedCallback(OnVisibleChanged)));

            // For this type, Height defaults to one star and passes through coercion. A hidden row
            // therefore reports a pixel height of 0, while the height set in XAML stays as the
            // base value and returns when Visible is true again.
            HeightProperty.OverrideMetadata(
                typeof(RowDefinitionExtended),
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star),
                null,
                new CoerceValueCallback(CoerceWidth)));

            MinHeightProperty.OverrideMetadata(
                typeof(RowDefinitionExtended),
                new FrameworkPropertyMetadata(0.0,
                null,
                new CoerceValueCallback(CoerceMinWidth)));
        }
        public static void SetVisible(DependencyObject obj, Boolean nVisible)
        {
            obj.SetValue(VisibleProperty, nVisible);
        }

        public static Boolean GetVisible(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(VisibleProperty);
        }

        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Re-coercion is needed because Height and MinHeight are not re-evaluated on their own
            // when Visible changes.
            obj.CoerceValue(HeightProperty);
            obj.CoerceValue(MinHeightProperty);
        }

        private static object CoerceWidth(DependencyObject obj, object nValue)
        {
            RowDefinitionExtended wRDef = (RowDefinitionExtended)obj;
            if (!wRDef.Visible)
            {
                return new GridLength(0);
            }

            return nValue;
        }

        private static object CoerceMinWidth(DependencyObject obj, object nValue)
        {
            RowDefinitionExtended wRDef = (RowDefinitionExtended)obj;
            if (!wRDef.Visible)
            {
                return 0.0;
            }

            return nValue;
        }
    }
}
