/*
 * Code-behind for a WPF page that edits ten scheduled device events, each kept in seven device
 * data variables whose names PageVars lists. When the page loads, each row is switched between its
 * date picker and its period controls according to the stored trigger type, and each day/month
 * list is bound and preselected. After that, per-row SelectionChanged, TextChanged and KeyDown
 * handlers turn user input into packed numbers written to device.Data. In Period mode PARAM1 holds
 * the period in its high byte and the day in its low byte, TRIGGER_TIME holds hours and minutes in
 * two bytes, and a duration is stored as total minutes split over two words. Controls are reached
 * through generated fields or by name via FindChild, and each row's last trigger type is
 * remembered so that only a real change of type resets that row's parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Text.RegularExpressions;
using System.Windows.Media;


using DravoVio;

using System.Windows.Input;



namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for SchedulerVW.xaml
    /// </summary>
    public partial class SchedulerVW : LViewGensysCompact
    {
        /// <summary>
        /// Grid row index where the row loops start; grid row i shows event i-1, so the starting
        /// value 2 stands for event 1. RefreshRowsDisplayed moves it forward as it reveals rows,
        /// and InitDateFieldsDisplay also starts from it, so when that runs at Loaded time it
        /// covers all ten events.
        /// </summary>
        private int lastDisplayedRow = 2;
        /// <summary>
        /// Each of these holds the trigger type last applied to its row. They start at -1, and the
        /// first selection after construction only records the stored type, so the stored PARAM1
        /// and PARAM2 are kept.
        /// </summary>
        private int TriggerType1_oldValue = -1;
        /// <summary>
        /// Each of these fields is read and written only by the TriggerType handler with the same
        /// number, so the rows never share this state.
        /// </summary>
        private int TriggerType2_oldValue = -1;
        private int TriggerType3_oldValue = -1;
        private int TriggerType4_oldValue = -1;
        private int TriggerType5_oldValue = -1;
        private int TriggerType6_oldValue = -1;
        private int TriggerType7_oldValue = -1;
        private int TriggerType8_oldValue = -1;
        private int TriggerType9_oldValue = -1;
        private int TriggerType10_oldValue = -1;

        /// <summary>
        /// Grid row index of event 10. The row loops run up to it inclusively, covering rows 2 to
        /// 11 for events 1 to 10. InitListDayMonth counts events rather than rows and uses it as an
        /// exclusive bound, which gives the same events 1 to 10.
        /// </summary>
        private const int LastEventRow = 11;

        /// <summary>
        /// Seventy names, seven for each of events 1 to 10, in the same order for every event:
        /// function, trigger type, PARAM1, PARAM2, trigger time, then the duration's low and high
        /// words. The handlers below build these same names by string concatenation, so a rename
        /// here must also be made there.
        /// </summary>
        private static List<String> _pageVars = new List<String> {
            "D1_SCHEDUL_EVENT1_FUNCTION","D1_SCHEDUL_EVENT1_TRIGGER_TYPE","D1_SCHEDUL_EVENT1_PARAM1","D1_SCHEDUL_EVENT1_PARAM2","D1_SCHEDUL_EVENT1_TRIGGER_TIME","D1_SCHEDUL_EVENT1_DURATION_LSB","D1_SCHEDUL_EVENT1_DURATION_MSB",
            "D1_SCHEDUL_EVENT2_FUNCTION","D1_SCHEDUL_EVENT2_TRIGGER_TYPE","D1_SCHEDUL_EVENT2_PARAM1","D1_SCHEDUL_EVENT2_PARAM2","D1_SCHEDUL_EVENT2_TRIGGER_TIME","D1_SCHEDUL_EVENT2_DURATION_LSB","D1_SCHEDUL_EVENT2_DURATION_MSB",
            "D1_SCHEDUL_EVENT3_FUNCTION","D1_SCHEDUL_EVENT3_TRIGGER_TYPE","D1_SCHEDUL_EVENT3_PARAM1","D1_SCHEDUL_EVENT3_PARAM2","D1_SCHEDUL_EVENT3_TRIGGER_TIME","D1_SCHEDUL_EVENT3_DURATION_LSB","D1_SCHEDUL_EVENT3_DURATION_MSB",
            "D1_SCHEDUL_EVENT4_FUNCTION","D1_SCHEDUL_EVENT4_TRIGGER_TYPE","D1_SCHEDUL_EVENT4_PARAM1","D1_SCHEDUL_EVENT4_PARAM2","D1_SCHEDUL_EVENT4_TRIGGER_TIME","D1_SCHEDUL_EVENT4_DURATION_LSB","D1_SCHEDUL_EVENT4_DURATION_MSB",
            "D1_SCHEDUL_EVENT5_FUNCTION","D1_SCHEDUL_EVENT5_TRIGGER_TYPE","D1_SCHEDUL_EVENT5_PARAM1","D1_SCHEDUL_EVENT5_PARAM2","D1_SCHEDUL_EVENT5_TRIGGER_TIME","D1_SCHEDUL_EVENT5_DURATION_LSB","D1_SCHEDUL_EVENT5_DURATION_MSB",
            "D1_SCHEDUL_EVENT6_FUNCTION","D1_SCHEDUL_EVENT6_TRIGGER_TYPE","D1_SCHEDUL_EVENT6_PARAM1","D1_SCHEDUL_EVENT6_PARAM2","D1_SCHEDUL_EVENT6_TRIGGER_TIME","D1_SCHEDUL_EVENT6_DURATION_LSB","D1_SCHEDUL_EVENT6_DURATION_MSB",
            "D1_SCHEDUL_EVENT7_FUNCTION","D1_SCHEDUL_EVENT7_TRIGGER_TYPE","D1_SCHEDUL_EVENT7_PARAM1","D1_SCHEDUL_EVENT7_PARAM2","D1_SCHEDUL_EVENT7_TRIGGER_TIME","D1_SCHEDUL_EVENT7_DURATION_LSB","D1_SCHEDUL_EVENT7_DURATION_MSB",
            "D1_SCHEDUL_EVENT8_FUNCTION","D1_SCHEDUL_EVENT8_TRIGGER_TYPE","D1_SCHEDUL_EVENT8_PARAM1","D1_SCHEDUL_EVENT8_PARAM2","D1_SCHEDUL_EVENT8_TRIGGER_TIME","D1_SCHEDUL_EVENT8_DURATION_LSB","D1_SCHEDUL_EVENT8_DURATION_MSB",
            "D1_SCHEDUL_EVENT9_FUNCTION","D1_SCHEDUL_EVENT9_TRIGGER_TYPE","D1_SCHEDUL_EVENT9_PARAM1","D1_SCHEDUL_EVENT9_PARAM2","D1_SCHEDUL_EVENT9_TRIGGER_TIME","D1_SCHEDUL_EVENT9_DURATION_LSB","D1_SCHEDUL_EVENT9_DURATION_MSB",
            "D1_SCHEDUL_EVENT10_FUNCTION","D1_SCHEDUL_EVENT10_TRIGGER_TYPE","D1_SCHEDUL_EVENT10_PARAM1","D1_SCHEDUL_EVENT10_PARAM2","D1_SCHEDUL_EVENT10_TRIGGER_TIME","D1_SCHEDUL_EVENT10_DURATION_LSB","D1_SCHEDUL_EVENT10_DURATION_MSB"
        };


        /// <summary>
        /// The lookups that walk the visual tree need that tree to exist, so row setup is deferred
        /// to the Loaded event instead of running right after InitializeComponent.
        /// </summary>
        public SchedulerVW()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(SchedulerVW_Loaded);
        }
  
        /// <summary>
        /// Returns the shared static list itself, so a caller that changes it changes it for every
        /// instance of the view.
        /// </summary>
        public static List<String> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Order matters here. InitDateFieldsDisplay makes the day/month combobox visible for every
        /// Period row, and InitListDayMonth then hides it again where the period is 0 and binds its
        /// list otherwise. Both cast DataContext to LDeviceGensysCompact and use it without a null
        /// check, so the DataContext must be set before the page loads.
        /// </summary>
        void SchedulerVW_Loaded(object sender, RoutedEventArgs e)
        {            
            InitDateFieldsDisplay();
            InitListDayMonth();
        }

        #region EventHandlers, Methods & Others

        /// <summary>
        /// Depth-first search of the visual tree under parent for the first element of type
        /// childItem. With a non-empty childName, that element must also be a FrameworkElement with
        /// that Name. Each child's subtree is searched fully before the next sibling, in
        /// VisualTreeHelper order. The result is null when parent is null or nothing matches, so
        /// callers that use the result directly need the named control to exist in the realized
        /// tree, which holds from Loaded on.
        /// </summary>
        public static childItem FindChild<childItem>(DependencyObject parent, string childName)
        where childItem : DependencyObject
        {
            // Confirm parent and childName are valid. 
            if (parent == null) return null;

            childItem foundChild = null;

            // Only visual children are counted, so elements not yet part of the rendered tree are
            // not reached.
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // If the child is not of the request child type child
                childItem childType = child as childItem;

                // A child of another type can still contain the target, so the search descends
                // into it.
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<childItem>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // A child of the right type whose name does not match is not itself a match,
                    // but its descendants are still searched in the else branch below.
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (childItem)child;
                        break;
                    }
                    else
                    {
                        // recursively drill down the tree
                        foundChild = FindChild<childItem>(child, childName);

                        // If the child is found, break so we do not overwrite the found child. 
                        if (foundChild != null) break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (childItem)child;
                    // With no name given, the first element of the requested type found
                    // depth-first is returned.
                    break;
                }
            }

            return foundChild;
        }

        /// <summary>
        /// For events 1 to 10, sets up each row's day/month combobox from the current selection of
        /// that row's period combobox. Period 0 hides it. Period 1 binds it to the SchedulerWeekDay
        /// options and period 2 to the SchedulerMonthDay options, and both then select the low byte
        /// of the stored PARAM1. Any other period value leaves the combobox untouched. The trigger
        /// type is not checked here, so the visibility that InitDateFieldsDisplay set stays in
        /// place in the bound cases.
        /// </summary>
        private void InitListDayMonth()
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_PARAM1;

            for (int i = 1; i < LastEventRow; i++)
            {
                // Only the low byte of this value, the day, is used below.
                D1_SCHEDUL_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT" + Convert.ToString(i) + "_PARAM1"].Value);
                // SelectedValue is an object, and Convert.ToInt32 turns a null selection into 0,
                // so a period combobox with nothing selected falls into the hide case.
                switch (Convert.ToInt32(FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i) + "_PARAM1_PERIOD").SelectedValue))
                {
                    case 0:    //No period
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i) + "_PARAM1_DAY_MONTH").Visibility = Visibility.Hidden;
                        break;

                    case 1:    //Weekly period (Display day in week)
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i) + "_PARAM1_DAY_MONTH").SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        // Masking with 0x00FF keeps only the day byte: a stored PARAM1 of 0x0105
                        // (261) selects value 5.
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i) + "_PARAM1_DAY_MONTH").SelectedValue = (D1_SCHEDUL_PARAM1 & 0x00FF);
                        break;

                    case 2:    //Monthly period (Display day in month)
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i) + "_PARAM1_DAY_MONTH").SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        // The same low-byte selection is made against the month-day list: PARAM1
                        // 0x021C (540) selects 28 (0x1C).
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i) + "_PARAM1_DAY_MONTH").SelectedValue = (D1_SCHEDUL_PARAM1 & 0x00FF);
                        break;
                }
            }
        }

        /// <summary>
        /// Reveals event rows in turn, starting at lastDisplayedRow, for as long as each event is
        /// in use: its function is not Disabled, its PARAM2 is nonzero and its duration box does
        /// not read zero. For each event in use it makes that event's row and the next row visible,
        /// so an empty row is offered after each configured event up to row 11. It stops at the
        /// first unused event, and lastDisplayedRow records how far it got, so the next call
        /// resumes there instead of starting again at event 1.
        /// </summary>
        private void RefreshRowsDisplayed()
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int D1_SCHEDUL_EVENT;
            int D1_SCHEDUL_PARAM;
            string[] split;
            uint duration;

            for (int i = lastDisplayedRow; i <= LastEventRow; i++)
            {
                // Row i shows event i-1, hence the offset in every variable and control name built
                // in this loop.
                D1_SCHEDUL_EVENT = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_FUNCTION"].Value);
                D1_SCHEDUL_PARAM = Convert.ToInt32(device.Data["D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_PARAM2"].Value);
                // The duration text is read as hours, then minutes after a colon. Convert.ToUInt32
                // throws FormatException on an empty or non-numeric hours part, so the box must
                // hold digits before any colon.
                split = FindChild<TextBox>(ScheduledEvents_grid, "duration" + Convert.ToString(i - 1)).Text.Split(':');
                // Hours go to the upper 16 bits and minutes to the lower 16, a form used here only
                // to test for zero. "0:00" and "0" give 0, "0:05" gives 5 and "1" gives 65536. A
                // missing minutes part counts as 0.
                duration = (((Convert.ToUInt32(split[0])) << 16) + (split.Length > 1 ? Convert.ToUInt16(split[1]) : (ushort)0));

                // Any one of these conditions marks the event as unused and ends the scan, and
                // lastDisplayedRow is not advanced for this event.
                if ((D1_SCHEDUL_EVENT == (int)LDataGensysCompact.ScheduledFunctions.Disabled) || (D1_SCHEDUL_PARAM == 0) || (duration == 0))
                {
                    //The last event is now disabled, exit loop
                    break;
                }
                else
                {
                    // The grid's row definitions must be RowDefinitionExtended for this cast to
                    // yield a row whose Visible can be set.
                    RowDefinitionExtended C = (ScheduledEvents_grid.RowDefinitions[i] as RowDefinitionExtended);
                    
                    C.Visible = true;          //Make visible event i

                    // Row 11 has no following row, so for event 10 only its own row is shown and
                    // lastDisplayedRow stays at 11. Example: starting from 2 with events 1 and 2
                    // in use and event 3 unused, rows 2, 3 and 4 end up visible and
                    // lastDisplayedRow is 4.
                    if (i != LastEventRow)
                    {
                        C = (ScheduledEvents_grid.RowDefinitions[i + 1] as RowDefinitionExtended);
                        C.Visible = true;      //Make visible event i+1
                        lastDisplayedRow = (i + 1);
                    }
                    else
                    {
                        lastDisplayedRow = i;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change of event 1's period combobox, but only while event 1's stored trigger
        /// type is Period. It shows or hides the day/month combobox and binds it to the weekday or
        /// month-day list. It then rebuilds PARAM1 with the new period in the high byte, keeping
        /// the old day byte while it is still within the new list and replacing it with 0
        /// otherwise.
        /// </summary>
        private void SchedulerPeriod1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            // A cleared selection carries no period, so nothing is stored.
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            // Read before the switch, so that the old day byte is still available after the
            // day/month list is rebound.
            int D1_SCHEDUL_EVENT1_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT1_PARAM1"].Value);

            // With any other trigger type the period is not written; the date picker handler also
            // writes PARAM1, with a different layout.
            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT1_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    // Period 0 needs no day, so the day/month combobox is hidden while keeping
                    // whatever items it already had.
                    case 0: //No period
                        D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        // Rebinding ItemsSource replaces the list, and the day selection is
                        // restored after the switch.
                        D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        break;
                }

                // The day byte counts as valid while it does not exceed Items.Count - 1. If the
                // new list has 7 entries and the stored day is 20, the day is reset to 0 and
                // weekly stores 0x0100 (256). A list that was never bound has 0 items, so the
                // limit is -1 and even a day byte of 0 takes this branch.
                if ((D1_SCHEDUL_EVENT1_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.SelectedValue = 0;
                    // Only the period survives: period 2 gives 2 << 8 = 512 (0x0200).
                    device.Data["D1_SCHEDUL_EVENT1_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT1_PARAM1 & 0x00FF);
                    // Day in the low byte plus period in the high byte: day 12 with period 2
                    // stores 12 + 512 = 524 (0x020C).
                    device.Data["D1_SCHEDUL_EVENT1_PARAM1"].Value = ((D1_SCHEDUL_EVENT1_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Same flow as the event 1 period handler but for event 2, except that each bound case
        /// also selects the stored day right after binding, before the range check below may
        /// replace it with 0.
        /// </summary>
        private void SchedulerPeriod2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT2_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT2_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT2_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {

                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT2_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT2_PARAM1 & 0x00FF);
                        break;
                }

                // Example for event 2: a stored 0x0107 (weekly, day 7) switched to monthly keeps
                // day 7 if the month-day list has at least 8 entries, and stores 0x0207 (519).
                if ((D1_SCHEDUL_EVENT2_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.SelectedValue = 0;
                    device.Data["D1_SCHEDUL_EVENT2_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT2_PARAM1 & 0x00FF);
                    device.Data["D1_SCHEDUL_EVENT2_PARAM1"].Value = ((D1_SCHEDUL_EVENT2_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Event 3's period handler. PARAM1 is rebuilt as day + (period &lt;&lt; 8), and only while
        /// event 3's trigger type is Period.
        /// </summary>
        private void SchedulerPeriod3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT3_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT3_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT3_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT3_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT3_PARAM1 & 0x00FF);
                        break;
                }

                // Period 0 leaves the previous list in place, so the day is checked against that
                // list. With PARAM1 0x0203 and the period set to 0, day 3 is kept and 3 + 0 = 3 is
                // stored if that list has more than 3 entries.
                if ((D1_SCHEDUL_EVENT3_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.SelectedValue = 0;
                    device.Data["D1_SCHEDUL_EVENT3_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT3_PARAM1 & 0x00FF);
                    device.Data["D1_SCHEDUL_EVENT3_PARAM1"].Value = ((D1_SCHEDUL_EVENT3_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Event 4's period handler, with the same checks and the same packing as event 3's.
        /// </summary>
        private void SchedulerPeriod4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT4_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT4_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT4_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT4_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT4_PARAM1 & 0x00FF);
                        break;
                }

                // An out-of-range day falls back to index 0. A stored day byte of 30 against a
                // 7-entry list stores the period alone, 0x0100 (256) for weekly.
                if ((D1_SCHEDUL_EVENT4_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.SelectedValue = 0;
                    device.Data["D1_SCHEDUL_EVENT4_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT4_PARAM1 & 0x00FF);
                    device.Data["D1_SCHEDUL_EVENT4_PARAM1"].Value = ((D1_SCHEDUL_EVENT4_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Event 5's period handler; nothing is written unless event 5's stored trigger type is
        /// Period.
        /// </summary>
        private void SchedulerPeriod5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT5_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT5_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT5_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT5_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT5_PARAM1 & 0x00FF);
                        break;
                }

                if ((D1_SCHEDUL_EVENT5_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.SelectedValue = 0;
                    // Day dropped: monthly stores 2 << 8 = 512.
                    device.Data["D1_SCHEDUL_EVENT5_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT5_PARAM1 & 0x00FF);
                    // Day kept: day 1 with weekly stores 1 + 256 = 257 (0x0101).
                    device.Data["D1_SCHEDUL_EVENT5_PARAM1"].Value = ((D1_SCHEDUL_EVENT5_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Event 6's period handler, reading and writing only event 6's PARAM1 and its day/month
        /// combobox.
        /// </summary>
        private void SchedulerPeriod6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT6_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT6_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT6_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT6_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT6_PARAM1 & 0x00FF);
                        break;
                }

                // The day byte is checked against the list bound just above, or against the old
                // list when the period is 0.
                if ((D1_SCHEDUL_EVENT6_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.SelectedValue = 0;
                    // With the day reset, weekly stores 256 and monthly stores 512.
                    device.Data["D1_SCHEDUL_EVENT6_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT6_PARAM1 & 0x00FF);
                    // Example: day 15 with monthly stores 15 + 512 = 527 (0x020F).
                    device.Data["D1_SCHEDUL_EVENT6_PARAM1"].Value = ((D1_SCHEDUL_EVENT6_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Event 7's period handler. The stored day byte is shown first, then kept or reset by the
        /// range check below.
        /// </summary>
        private void SchedulerPeriod7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT7_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT7_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT7_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT7_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT7_PARAM1 & 0x00FF);
                        break;
                }

                // Example: PARAM1 0x0209 changed to weekly keeps day 9 only if the weekday list
                // has at least 10 entries; otherwise 0x0100 is stored.
                if ((D1_SCHEDUL_EVENT7_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.SelectedValue = 0;
                    device.Data["D1_SCHEDUL_EVENT7_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT7_PARAM1 & 0x00FF);
                    device.Data["D1_SCHEDUL_EVENT7_PARAM1"].Value = ((D1_SCHEDUL_EVENT7_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Event 8's period handler; like the others, it acts only when the stored trigger type is
        /// Period.
        /// </summary>
        private void SchedulerPeriod8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT8_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT8_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT8_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT8_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT8_PARAM1 & 0x00FF);
                        break;
                }

                if ((D1_SCHEDUL_EVENT8_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.SelectedValue = 0;
                    // Day reset to 0, so PARAM1 becomes exactly the period shifted into the high
                    // byte.
                    device.Data["D1_SCHEDUL_EVENT8_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT8_PARAM1 & 0x00FF);
                    // Example: day 4 with weekly stores 4 + 256 = 260 (0x0104).
                    device.Data["D1_SCHEDUL_EVENT8_PARAM1"].Value = ((D1_SCHEDUL_EVENT8_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Event 9's period handler, with the same flow as events 2 to 8.
        /// </summary>
        private void SchedulerPeriod9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT9_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT9_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT9_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT9_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT9_PARAM1 & 0x00FF);
                        break;
                }

                // The comparison uses the count of the list now bound, so switching between the
                // weekday and month-day lists can turn a valid day into an invalid one.
                if ((D1_SCHEDUL_EVENT9_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.SelectedValue = 0;
                    device.Data["D1_SCHEDUL_EVENT9_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT9_PARAM1 & 0x00FF);
                    device.Data["D1_SCHEDUL_EVENT9_PARAM1"].Value = ((D1_SCHEDUL_EVENT9_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Event 10's period handler. Its controls are the generated fields with EVENT10 in their
        /// names.
        /// </summary>
        private void SchedulerPeriod10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data;
            data = device.Data as LDataGensysCompact;
            int D1_SCHEDUL_EVENT10_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT10_PARAM1"].Value);

            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT10_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                switch (Convert.ToInt32(cmb.SelectedValue))
                {
                    case 0: //No period
                        D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.Visibility = Visibility.Hidden;    //Hide the weekly or monthly combobox depending case
                        break;

                    case 1: //Weekly period (Display day in week)
                        D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerWeekDay"].Items });
                        D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT10_PARAM1 & 0x00FF);
                        break;

                    case 2: //Monthly period (Display day in month)
                        D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;    //Display the weekly or monthly combobox depending case
                        D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Mode = BindingMode.OneWay, Source = ((LDataGensysCompact)data).Constant.Options["SchedulerMonthDay"].Items });
                        D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT10_PARAM1 & 0x00FF);
                        break;
                }

                // Example: PARAM1 0x0000 switched to monthly with a bound list keeps day 0 and
                // stores 0x0200 (512).
                if ((D1_SCHEDUL_EVENT10_PARAM1 & 0x00FF) > (D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.Items.Count - 1))
                {
                    D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.SelectedValue = 0;
                    device.Data["D1_SCHEDUL_EVENT10_PARAM1"].Value = (Convert.ToInt16(cmb.SelectedValue) << 8);
                }
                else
                {
                    D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.SelectedValue = (D1_SCHEDUL_EVENT10_PARAM1 & 0x00FF);
                    device.Data["D1_SCHEDUL_EVENT10_PARAM1"].Value = ((D1_SCHEDUL_EVENT10_PARAM1 & 0x00FF) + (Convert.ToInt16(cmb.SelectedValue) << 8));
                }
            }
        }

        /// <summary>
        /// Shared handler for the day/month comboboxes of all ten events. It reads the event number
        /// from the control's name and, only while that event's trigger type is Period, replaces
        /// the low byte of PARAM1 with the selected day, keeping the period in the high byte.
        /// </summary>
        private void SchedulerDayMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            string index;
            int D1_SCHEDUL_EVENT1_PARAM1;
            
            // The number follows the first 'T' in the name, which is the one ending EVENT in names
            // such as D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH. Two characters are taken, and unless
            // they read "10" only the first is kept, so "3_" becomes "3". This relies on no 'T'
            // appearing before EVENT in the name.
            index = cmb.Name.Substring(cmb.Name.IndexOf('T') + 1, 2);
            if(index != "10"){
                index = cmb.Name.Substring(cmb.Name.IndexOf('T') + 1, 1);
            }
            
            if (Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT" + index + "_TRIGGER_TYPE"].Value) == (int)LDataGensysCompact.TriggerTypes.Period)
            {
                D1_SCHEDUL_EVENT1_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT" + index + "_PARAM1"].Value);
                // The variable holds PARAM1 of whichever event the name gave. Masking with 0xFF00
                // keeps the period: PARAM1 0x0205 with day 12 selected becomes 0x0200 + 12 =
                // 0x020C (524).
                device.Data["D1_SCHEDUL_EVENT" + index + "_PARAM1"].Value = ((D1_SCHEDUL_EVENT1_PARAM1 & 0XFF00) + Convert.ToInt16(cmb.SelectedValue));
            }

        }

        /// <summary>
        /// Reacts to event 1's trigger type combobox. On a real change of type it sets PARAM1 to 0
        /// and PARAM2 to 1 for Period or 0 otherwise, clears the date picker, and resets the period
        /// and day/month selections. Then, whether or not the type changed, it shows the Date or
        /// Period controls of the row and writes PARAM1 and PARAM2 back to the device data.
        /// </summary>
        private void TriggerType1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            // The trigger type is taken from the selected LItem's Value rather than from
            // SelectedValue.
            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT1_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT1_PARAM1"].Value);
            int D1_SCHEDUL_EVENT1_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT1_PARAM2"].Value);

            if (TriggerType1_oldValue == -1) TriggerType1_oldValue = TriggerType_newValue;
            if (TriggerType1_oldValue != TriggerType_newValue)
            {
                // A new type makes the old PARAM1 meaningless: in Period mode it packs period and
                // day, while the date picker handler packs two date parts into it.
                D1_SCHEDUL_EVENT1_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT1_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT1_PARAM2 = 0;
                }

                DATE_TEXTBOX_1.Text = "";
                // Changing these selections can raise the row's period and day/month handlers
                // immediately. PARAM1 is written at the end of this method, after them, so the
                // reset to 0 is what remains stored.
                D1_SCHEDUL_EVENT1_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType1_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_1.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT1_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT1_PARAM2_TB.Visibility = Visibility.Collapsed;
                    // In Date mode the date picker spans four grid columns while the period,
                    // day/month and PARAM2 controls are collapsed.
                    Grid.SetColumnSpan(DATE_TEXTBOX_1, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    // The span goes back to one column when the row switches to Period.
                    Grid.SetColumnSpan(DATE_TEXTBOX_1, 1);
                    DATE_TEXTBOX_1.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT1_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    // The day/month combobox is shown only when PARAM1's high byte, the period, is
                    // nonzero: 0x0203 shows it and 0x0003 does not. After a change of type PARAM1
                    // is 0, so it stays collapsed until a period is chosen.
                    if ((D1_SCHEDUL_EVENT1_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT1_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT1_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            // Written on every call, even when nothing changed, and also for trigger types that
            // have no case above.
            device.Data["D1_SCHEDUL_EVENT1_PARAM1"].Value = D1_SCHEDUL_EVENT1_PARAM1;
            device.Data["D1_SCHEDUL_EVENT1_PARAM2"].Value = D1_SCHEDUL_EVENT1_PARAM2;

        }

        /// <summary>
        /// Event 2 counterpart of the event 1 trigger type handler, keeping its state in
        /// TriggerType2_oldValue. A change to Period stores PARAM1 0 and PARAM2 1; a change to any
        /// other type stores 0 and 0.
        /// </summary>
        private void TriggerType2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT2_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT2_PARAM1"].Value);
            int D1_SCHEDUL_EVENT2_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT2_PARAM2"].Value);
            
            if (TriggerType2_oldValue == -1) TriggerType2_oldValue = TriggerType_newValue;
            if (TriggerType2_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT2_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT2_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT2_PARAM2 = 0;
                }

                DATE_TEXTBOX_2.Text = "";
                D1_SCHEDUL_EVENT2_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType2_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_2.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT2_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT2_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_2, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_2, 1);
                    DATE_TEXTBOX_2.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT2_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    // Example: a stored PARAM1 of 0x0105 keeps the day/month combobox visible on
                    // entering Period without a change of type.
                    if ((D1_SCHEDUL_EVENT2_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT2_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT2_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT2_PARAM1"].Value = D1_SCHEDUL_EVENT2_PARAM1;
            device.Data["D1_SCHEDUL_EVENT2_PARAM2"].Value = D1_SCHEDUL_EVENT2_PARAM2;
         }

        /// <summary>
        /// Event 3 counterpart of the trigger type handler, using TriggerType3_oldValue to tell a
        /// first selection from a real change.
        /// </summary>
        private void TriggerType3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT3_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT3_PARAM1"].Value);
            int D1_SCHEDUL_EVENT3_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT3_PARAM2"].Value);

            if (TriggerType3_oldValue == -1) TriggerType3_oldValue = TriggerType_newValue;
            if (TriggerType3_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT3_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT3_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT3_PARAM2 = 0;
                }

                DATE_TEXTBOX_3.Text = "";
                D1_SCHEDUL_EVENT3_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType3_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_3.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT3_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT3_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_3, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_3, 1);
                    DATE_TEXTBOX_3.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT3_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    // The high byte is the period; a value such as 0x0007 has period 0 and leaves
                    // the day/month combobox as it was.
                    if ((D1_SCHEDUL_EVENT3_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT3_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT3_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT3_PARAM1"].Value = D1_SCHEDUL_EVENT3_PARAM1;
            device.Data["D1_SCHEDUL_EVENT3_PARAM2"].Value = D1_SCHEDUL_EVENT3_PARAM2;
        }

        /// <summary>
        /// Event 4 counterpart of the trigger type handler; the reset branch runs only when the new
        /// type differs from TriggerType4_oldValue.
        /// </summary>
        private void TriggerType4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT4_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT4_PARAM1"].Value);
            int D1_SCHEDUL_EVENT4_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT4_PARAM2"].Value);

            if (TriggerType4_oldValue == -1) TriggerType4_oldValue = TriggerType_newValue;
            if (TriggerType4_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT4_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT4_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT4_PARAM2 = 0;
                }

                DATE_TEXTBOX_4.Text = "";
                D1_SCHEDUL_EVENT4_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType4_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_4.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT4_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT4_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_4, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_4, 1);
                    DATE_TEXTBOX_4.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT4_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    if ((D1_SCHEDUL_EVENT4_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT4_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT4_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT4_PARAM1"].Value = D1_SCHEDUL_EVENT4_PARAM1;
            device.Data["D1_SCHEDUL_EVENT4_PARAM2"].Value = D1_SCHEDUL_EVENT4_PARAM2;
        }

        /// <summary>
        /// Event 5 counterpart of the trigger type handler, with the same reset values and the same
        /// layout switch.
        /// </summary>
        private void TriggerType5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT5_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT5_PARAM1"].Value);
            int D1_SCHEDUL_EVENT5_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT5_PARAM2"].Value);

            if (TriggerType5_oldValue == -1) TriggerType5_oldValue = TriggerType_newValue;
            if (TriggerType5_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT5_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT5_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT5_PARAM2 = 0;
                }

                DATE_TEXTBOX_5.Text = "";
                D1_SCHEDUL_EVENT5_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType5_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_5.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT5_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT5_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_5, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_5, 1);
                    DATE_TEXTBOX_5.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT5_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    if ((D1_SCHEDUL_EVENT5_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT5_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT5_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT5_PARAM1"].Value = D1_SCHEDUL_EVENT5_PARAM1;
            device.Data["D1_SCHEDUL_EVENT5_PARAM2"].Value = D1_SCHEDUL_EVENT5_PARAM2;
        }

        /// <summary>
        /// Event 6 counterpart of the trigger type handler; the first selection after construction
        /// only records the type in TriggerType6_oldValue.
        /// </summary>
        private void TriggerType6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT6_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT6_PARAM1"].Value);
            int D1_SCHEDUL_EVENT6_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT6_PARAM2"].Value);

            if (TriggerType6_oldValue == -1) TriggerType6_oldValue = TriggerType_newValue;
            if (TriggerType6_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT6_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT6_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT6_PARAM2 = 0;
                }

                DATE_TEXTBOX_6.Text = "";
                D1_SCHEDUL_EVENT6_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType6_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_6.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT6_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT6_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_6, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_6, 1);
                    DATE_TEXTBOX_6.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT6_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    if ((D1_SCHEDUL_EVENT6_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT6_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT6_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT6_PARAM1"].Value = D1_SCHEDUL_EVENT6_PARAM1;
            device.Data["D1_SCHEDUL_EVENT6_PARAM2"].Value = D1_SCHEDUL_EVENT6_PARAM2;
        }

        /// <summary>
        /// Event 7 counterpart of the trigger type handler, writing event 7's PARAM1 and PARAM2 on
        /// every call.
        /// </summary>
        private void TriggerType7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT7_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT7_PARAM1"].Value);
            int D1_SCHEDUL_EVENT7_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT7_PARAM2"].Value);

            if (TriggerType7_oldValue == -1) TriggerType7_oldValue = TriggerType_newValue;
            if (TriggerType7_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT7_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT7_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT7_PARAM2 = 0;
                }

                DATE_TEXTBOX_7.Text = "";
                D1_SCHEDUL_EVENT7_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType7_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_7.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT7_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT7_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_7, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_7, 1);
                    DATE_TEXTBOX_7.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT7_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    if ((D1_SCHEDUL_EVENT7_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT7_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT7_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT7_PARAM1"].Value = D1_SCHEDUL_EVENT7_PARAM1;
            device.Data["D1_SCHEDUL_EVENT7_PARAM2"].Value = D1_SCHEDUL_EVENT7_PARAM2;
        }

        /// <summary>
        /// Event 8 counterpart of the trigger type handler, showing either DATE_TEXTBOX_8 or event
        /// 8's period controls.
        /// </summary>
        private void TriggerType8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT8_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT8_PARAM1"].Value);
            int D1_SCHEDUL_EVENT8_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT8_PARAM2"].Value);

            if (TriggerType8_oldValue == -1) TriggerType8_oldValue = TriggerType_newValue;
            if (TriggerType8_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT8_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT8_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT8_PARAM2 = 0;
                }

                DATE_TEXTBOX_8.Text = "";
                D1_SCHEDUL_EVENT8_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType8_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_8.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT8_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT8_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_8, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_8, 1);
                    DATE_TEXTBOX_8.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT8_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    if ((D1_SCHEDUL_EVENT8_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT8_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT8_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT8_PARAM1"].Value = D1_SCHEDUL_EVENT8_PARAM1;
            device.Data["D1_SCHEDUL_EVENT8_PARAM2"].Value = D1_SCHEDUL_EVENT8_PARAM2;
        }

        /// <summary>
        /// Event 9 counterpart of the trigger type handler, with TriggerType9_oldValue as its
        /// per-row memory.
        /// </summary>
        private void TriggerType9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT9_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT9_PARAM1"].Value);
            int D1_SCHEDUL_EVENT9_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT9_PARAM2"].Value);

            if (TriggerType9_oldValue == -1) TriggerType9_oldValue = TriggerType_newValue;
            if (TriggerType9_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT9_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT9_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT9_PARAM2 = 0;
                }

                DATE_TEXTBOX_9.Text = "";
                D1_SCHEDUL_EVENT9_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType9_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_9.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT9_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT9_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_9, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_9, 1);
                    DATE_TEXTBOX_9.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT9_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    if ((D1_SCHEDUL_EVENT9_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT9_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT9_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT9_PARAM1"].Value = D1_SCHEDUL_EVENT9_PARAM1;
            device.Data["D1_SCHEDUL_EVENT9_PARAM2"].Value = D1_SCHEDUL_EVENT9_PARAM2;
        }

        /// <summary>
        /// Event 10 counterpart of the trigger type handler, acting on DATE_TEXTBOX_10 and event
        /// 10's period, day/month and PARAM2 controls.
        /// </summary>
        private void TriggerType10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (sender as ComboBox);
            if (cmb == null) return;
            if (cmb.SelectedValue == null) return;

            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

            int TriggerType_newValue = Convert.ToInt32((cmb.SelectedItem as LItem).Value);

            int D1_SCHEDUL_EVENT10_PARAM1 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT10_PARAM1"].Value);
            int D1_SCHEDUL_EVENT10_PARAM2 = Convert.ToInt16(device.Data["D1_SCHEDUL_EVENT10_PARAM2"].Value);

            if (TriggerType10_oldValue == -1) TriggerType10_oldValue = TriggerType_newValue;
            if (TriggerType10_oldValue != TriggerType_newValue)
            {
                D1_SCHEDUL_EVENT10_PARAM1 = 0;

                if (TriggerType_newValue == (int)LDataGensysCompact.TriggerTypes.Period)
                {
                    D1_SCHEDUL_EVENT10_PARAM2 = 1;
                }
                else
                {
                    D1_SCHEDUL_EVENT10_PARAM2 = 0;
                }

                DATE_TEXTBOX_10.Text = "";
                D1_SCHEDUL_EVENT10_PARAM1_PERIOD.SelectedValue = 0;
                D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.SelectedValue = 0;
                D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                TriggerType10_oldValue = TriggerType_newValue;
            }

            switch (TriggerType_newValue)
            {
                case (int)LDataGensysCompact.TriggerTypes.Date:
                    DATE_TEXTBOX_10.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT10_PARAM1_PERIOD.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT10_PARAM2_TB.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(DATE_TEXTBOX_10, 4);
                    break;

                case (int)LDataGensysCompact.TriggerTypes.Period:
                    Grid.SetColumnSpan(DATE_TEXTBOX_10, 1);
                    DATE_TEXTBOX_10.Visibility = Visibility.Collapsed;
                    D1_SCHEDUL_EVENT10_PARAM1_PERIOD.Visibility = Visibility.Visible;
                    if ((D1_SCHEDUL_EVENT10_PARAM1 & 0xFF00) >> 8 != 0) D1_SCHEDUL_EVENT10_PARAM1_DAY_MONTH.Visibility = Visibility.Visible;
                    D1_SCHEDUL_EVENT10_PARAM2_TB.Visibility = Visibility.Visible;
                    break;
            }

            device.Data["D1_SCHEDUL_EVENT10_PARAM1"].Value = D1_SCHEDUL_EVENT10_PARAM1;
            device.Data["D1_SCHEDUL_EVENT10_PARAM2"].Value = D1_SCHEDUL_EVENT10_PARAM2;
        }


        /// <summary>
        /// Normalizes a trigger time box to hours and minutes and stores the result in the event's
        /// TRIGGER_TIME, hours in the high byte and minutes in the low byte. A comma, period,
        /// semicolon, h or H is accepted as the separator and turned into a colon in the short
        /// forms handled by the length switch. Hours are capped at 23 and minutes at 59. The event
        /// number is the part of the box's name after its last underscore.
        /// </summary>
        private void TriggerTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            int cursorPos;
            string separator;
            string[] split;

            // Skipped until the page is loaded, so text set while the view is being built is not
            // written to the device data.
            if (IsLoaded)
            {
                TextBox tb = (sender as TextBox);
                if (tb == null) return;

                string[] separatorList = { ",", ".", ";", "h", "H" };

                int i;

                separator = "";
                // The first listed separator found wins; if none is found, a colon is assumed.
                for (i = 0; i < 5; i++)
                {
                    if (tb.Text.Contains(separatorList[i]))
                    {
                        separator = separatorList[i];
                        break;
                    }
                }
                if (separator.Equals("")) separator = ":";

                string txt = "";
                cursorPos = tb.SelectionStart;

                // Only texts of one to three characters are rewritten here, each with a caret
                // position to use afterwards: "." becomes "00:", ".5" becomes "00:5", "5." becomes
                // "05:" and "12h" becomes "12:".
                switch (tb.Text.Length)
                {
                    case 1:
                        if (tb.Text == separator)
                        { 
                            txt = "00:";
                            cursorPos = 4;
                        }
                        break;

                    case 2:
                        if (tb.Text.Contains(separator))
                        {
                            if (tb.Text.IndexOf(separator[0]) == 0)
                            {
                                txt = "00:" + tb.Text.Replace(separator, "");
                                cursorPos = 4;
                            }
                            else
                            {
                                txt = "0" + tb.Text.Replace(separator, "") + ":";
                                cursorPos = 3;
                            }
                        }
                        break;

                    case 3:
                        txt = tb.Text.Replace(separator, ":");
                        cursorPos = 4;
                        break;
                }

                // Longer texts, and short ones that needed no rewrite, are used as typed.
                if (txt.Equals("")) txt = tb.Text;

                if (!txt.Equals(""))
                {
                    if (txt.Contains(":"))
                    {
                        split = txt.Split(':');
                        // An empty hours part, as in ":30", becomes "00", and hours above 23 are
                        // capped at 23.
                        if (split[0].Equals("")) split[0] = "00";
                        else if (Convert.ToInt16(split[0]) > 23) split[0] = "23";

                        // Minutes above 59 are capped at 59; an empty minutes part is handled in
                        // the next step.
                        if ((!split[1].Equals("")) && (Convert.ToInt16(split[1]) > 59)) split[1] = "59";

                        // A trailing colon is kept in the text so that typing can continue, while
                        // 0 minutes are stored.
                        if (split[1].Equals(""))
                        {
                            txt = split[0] + ":";
                            split[1] = "00";
                        }
                        else
                        {
                            txt = split[0] + ":" + split[1];
                        }

                        LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
                        string index = tb.Name.Substring(tb.Name.LastIndexOf('_')+1, tb.Name.Length-tb.Name.LastIndexOf('_')-1);
                        // Hours go in the high byte and minutes in the low byte: "07:45" stores 7
                        // * 256 + 45 = 1837 (0x072D).
                        device.Data["D1_SCHEDUL_EVENT" + index + "_TRIGGER_TIME"].Value = ((Convert.ToInt16(split[0])) << 8) + (Convert.ToInt16(split[1]));

                        // Assigning Text raises TextChanged again, and the normalized text maps to
                        // itself, so that nested pass stores the same value. SelectionStart is put
                        // back because replacing the text moves the caret.
                        tb.Text = txt;
                        tb.SelectionStart = cursorPos;
                    }
                    else
                    {
                        // Hours only: values above 23 become "23", and others are rewritten
                        // through a float, which drops leading zeros, so "07" becomes "7".
                        float val = Convert.ToInt16(txt);
                        if (Convert.ToInt16(txt) > 23)
                        {
                            txt = "23";
                        }
                        else
                        {
                            txt = Convert.ToString(val);
                        }

                        LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
                        string index = tb.Name.Substring(tb.Name.LastIndexOf('_') + 1, tb.Name.Length - tb.Name.LastIndexOf('_') - 1);
                        // With no minutes the low byte is 0: "9" stores 9 << 8 = 2304 (0x0900).
                        device.Data["D1_SCHEDUL_EVENT" + index + "_TRIGGER_TIME"].Value = (Convert.ToInt16(txt) << 8);

                        tb.Text = txt;
                        tb.SelectionStart = cursorPos;
                    }
                }
            }
        }


        /// <summary>
        /// Lets through only the keys that can form a time of up to five characters, such as 23:59,
        /// and marks every other key as handled. Digits are allowed, and separators too, while the
        /// text minus any selected characters (which typing would replace) is shorter than five. A
        /// separator is allowed only while no colon is present yet.
        /// </summary>
        private void TriggerTime_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;

            // Shift counts only when it is the sole modifier held, and Caps Lock being on counts
            // as well.
            bool isShiftKeyActive = ((System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift) ||
                System.Windows.Forms.Control.IsKeyLocked(System.Windows.Forms.Keys.Capital));

            // && binds tighter than ||, so a top-row digit needs the shift state above while a
            // numeric keypad digit is accepted on its own.
            bool NumericKeyDown = ((((int)e.Key >= (int)Key.D0) && ((int)e.Key <= (int)Key.D9)) && isShiftKeyActive == true ||
                (((int)e.Key >= (int)Key.NumPad0) && ((int)e.Key <= (int)Key.NumPad9)));
            // Comma, period, H, Oem1, Oem2 and the keypad decimal key count as separators;
            // TriggerTime_TextChanged turns them into a colon in the short forms it rewrites.
            bool SeparatorKeyDown = (e.Key == Key.OemComma || e.Key == Key.OemPeriod || e.Key == Key.H || e.Key == Key.Oem1 || e.Key == Key.Oem2 || e.Key == Key.Decimal);


            string txt = tb.Text;
            // Example: with "12:3" (4 characters) a digit is allowed; with "12:30" (5) no key is
            // let through unless part of the text is selected.
            if (txt.Length - tb.SelectionLength < 5)
            {
                if (NumericKeyDown) return;

                if (SeparatorKeyDown)
                {
                    if (!tb.Text.Contains(":"))
                        return;
                }
            }

            e.Handled = true;
        }


        /// <summary>
        /// Normalizes a duration box to hours, optionally followed by a colon and minutes, and caps
        /// it at 1000:00. It stores the total in minutes, split over the event's DURATION_MSB and
        /// DURATION_LSB variables. Unlike the trigger time handler, it replaces the separator it
        /// finds with a colon in any text before parsing. The event number is the first run of
        /// digits in the box's name.
        /// </summary>
        private void Duration_TextChanged(object sender, TextChangedEventArgs e)
        {
            int cursorPos;
            string index, separator;
            int i;
            string[] split;
            uint duration;

            // As with the trigger time, changes made before Loaded are not written back.
            if (IsLoaded)
            {
                TextBox tb = (sender as TextBox);
                if (tb == null) return;

                string[] separatorList = { ",", ".", ";", "h", "H" };

                separator = "";
                for (i = 0; i < 5; i++)
                {
                    if (tb.Text.Contains(separatorList[i]))
                    {
                        separator = separatorList[i];
                        break;
                    }
                }
                if (separator.Equals("")) separator = ":";

                string txt = tb.Text.Replace(separator, ":");
                cursorPos = tb.SelectionStart;

                if (!txt.Equals(""))
                {
                    if (txt.Contains(":"))
                    {
                        split = txt.Split(':');
                        // An empty hours part becomes "0000", which parses to 0; hours above 1000
                        // are capped at 1000.
                        if (split[0].Equals("")) split[0] = "0000";
                        else if (Convert.ToInt16(split[0]) > 1000) split[0] = "1000";

                        if (!split[1].Equals(""))
                        {
                            // Minutes above 59 are capped at 59, except at 1000 hours, where they
                            // become 00. Any minutes at exactly 1000 hours are also forced to 00,
                            // so the largest value accepted is 1000:00.
                            if (Convert.ToInt16(split[1]) > 59)
                            {
                                if (Convert.ToInt16(split[0]) < 1000)
                                {
                                    split[1] = "59";
                                }
                                else
                                {
                                    split[1] = "00";
                                }
                            }
                            else if ((Convert.ToInt16(split[0]) == 1000))
                            {
                                split[1] = "00";
                            }
                        }

                        // A trailing colon is kept for further typing, and the missing minutes
                        // count as 0.
                        if (split[1].Equals(""))
                        {
                            txt = split[0] + ":";
                            split[1] = "00";
                        }
                        else
                        {
                            txt = split[0] + ":" + split[1];
                        }

                        LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
                        // The first run of digits in the name is taken as the event number, so the
                        // name must contain no digits before it.
                        index = Regex.Match(tb.Name, @"\d+").Value;

                        // Total minutes: "2:30" gives 2 * 60 + 30 = 150. The caps keep the total
                        // at or below 1000 * 60 = 60000, which is under 65536, so the MSB word is
                        // 0 and the LSB word holds the whole value.
                        duration = ((Convert.ToUInt32(split[0])) * 60) + Convert.ToUInt16(split[1]);
                        device.Data["D1_SCHEDUL_EVENT" + index + "_DURATION_MSB"].Value = ((duration & 0xFFFF0000) >> 16);
                        device.Data["D1_SCHEDUL_EVENT" + index + "_DURATION_LSB"].Value = (duration & 0x0000FFFF);

                        // Reassigning the text raises a nested TextChanged that parses the
                        // normalized text to the same minutes, and the caret is put back where it
                        // was.
                        tb.Text = txt;
                        tb.SelectionStart = cursorPos;
                    }
                    else
                    {
                        // Hours only: capped at 1000, with leading zeros dropped by the float
                        // round trip, so "0012" becomes "12" and stores 720 minutes.
                        float val = Convert.ToInt16(txt);
                        if (Convert.ToInt16(txt) > 1000)
                        {
                            txt = "1000";
                        }
                        else
                        {
                            txt = Convert.ToString(val);
                        }

                        LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
                        index = Regex.Match(tb.Name, @"\d+").Value;

                        duration = (Convert.ToUInt32(txt)) * 60;
                        device.Data["D1_SCHEDUL_EVENT" + index + "_DURATION_MSB"].Value = ((duration & 0xFFFF0000) >> 16);
                        device.Data["D1_SCHEDUL_EVENT" + index + "_DURATION_LSB"].Value = (duration & 0x0000FFFF);

                        tb.Text = txt;
                        tb.SelectionStart = cursorPos;
                    }
                }
            }
        }

        /// <summary>
        /// Filters keys for a duration box holding up to four hour digits, a separator and two
        /// minute digits, seven characters in all, as in 1000:00. Allowed keys return early, and
        /// every other key is marked handled.
        /// </summary>
        private void Duration_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;

            bool isShiftKeyActive = ((System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift) ||
                System.Windows.Forms.Control.IsKeyLocked(System.Windows.Forms.Keys.Capital));

            bool NumericKeyDown = ((((int)e.Key >= (int)Key.D0) && ((int)e.Key <= (int)Key.D9)) && isShiftKeyActive == true ||
                (((int)e.Key >= (int)Key.NumPad0) && ((int)e.Key <= (int)Key.NumPad9)));
            bool SeparatorKeyDown = (e.Key == Key.OemComma || e.Key == Key.OemPeriod || e.Key == Key.H || e.Key == Key.Oem1 || e.Key == Key.Oem2 || e.Key == Key.Decimal);


            string txt = tb.Text;
            // From seven characters on, counting the text minus the selection that typing would
            // replace, no key is let through.
            if (txt.Length - tb.SelectionLength < 7)
            {
                int indexSeparator = tb.Text.IndexOf(':');
                int cursorPos = tb.SelectionStart;
                // Once a colon is present, no branch returns for a separator key, so a second
                // separator is always rejected.
                if (tb.Text.Contains(":"))
                {
                    // A caret at or before the colon edits the hours, and a digit is allowed there
                    // while the hours have fewer than four digits or some text is selected. With
                    // "123:4" and the caret at 1 a digit is allowed; with "1234:5" and the caret
                    // at 2 it is not.
                    if ((NumericKeyDown) && (cursorPos - 1 < indexSeparator))
                    {
                        if ((txt.Substring(0, indexSeparator).Length < 4) ||
                            (tb.SelectionLength != 0))
                        {
                            return;
                        }
                    }
                    // A caret after the colon edits the minutes, and a digit is allowed while they
                    // have fewer than two digits or some text is selected: "12:5" with the caret
                    // at the end takes one more digit, while "12:55" takes none.
                    if ((NumericKeyDown) && (cursorPos > indexSeparator))
                    {
                        if ((txt.Substring(indexSeparator + 1, txt.Length - (indexSeparator + 1)).Length < 2) ||
                            (tb.SelectionLength != 0))
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Without a colon, up to four hour digits may be typed.
                    if ((NumericKeyDown) && (txt.Length < 4))
                        return;

                    if (SeparatorKeyDown)
                    {
                        // A separator is accepted only where it leaves at most two characters
                        // after it for the minutes. In "1234" it is allowed with the caret after
                        // "12" and refused with the caret after "1".
                        if ((!tb.Text.Contains(":")) && (txt.Length - cursorPos <= 2))
                            return;
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Stores the date chosen in a row's date picker. The picker's text is split at '/': the
        /// first part goes to the low byte of PARAM1, the second to its high byte, and characters
        /// three and four of the third part go to PARAM2. Which part is day, month or year follows
        /// the picker's text format. The event number is the part of the picker's name after its
        /// last underscore, as in DATE_TEXTBOX_4.
        /// </summary>
        private void DATE_TEXTBOX_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded)
            {
                LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;

                int D1_SCHEDUL_EVENT1_PARAM1;

                DatePicker dp = (sender as DatePicker);
                string[] strComponents = dp.Text.Split('/');
                // Text without exactly two slashes, including an empty picker, is ignored.
                if (strComponents.Length != 3)
                    return;

                // The variable holds PARAM1 for whichever event the name gives. Parts "15" and "6"
                // give (6 << 8) + 15 = 1551 (0x060F).
                D1_SCHEDUL_EVENT1_PARAM1 = (Convert.ToInt16(strComponents[1]) << 8) + Convert.ToInt16(strComponents[0]);

                string index = dp.Name.Substring(dp.Name.LastIndexOf('_') + 1, dp.Name.Length - dp.Name.LastIndexOf('_') - 1);
                device.Data["D1_SCHEDUL_EVENT" + index + "_PARAM1"].Value = D1_SCHEDUL_EVENT1_PARAM1;
                // Substring(2, 2) needs a third part of at least four characters; for four digits
                // it keeps the last two, parsed as a number so a leading zero disappears.
                device.Data["D1_SCHEDUL_EVENT" + index + "_PARAM2"].Value = Convert.ToInt16(strComponents[2].Substring(2, 2));
            }
        }

        /// <summary>
        /// Sets each event row's controls from its stored trigger type. Date rows show the date
        /// picker across four columns and collapse the period, day/month and PARAM2 controls;
        /// Period rows show those three and collapse the picker. Rows of any other type are left as
        /// the layout defines them. The loop starts at lastDisplayedRow, which is 2 when this is
        /// called from Loaded, so all ten events are covered.
        /// </summary>
        private void InitDateFieldsDisplay()
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            
            for (int i = lastDisplayedRow; i <= LastEventRow; i++)
            {
                // Row i shows event i-1, so every name built here uses i - 1; each lookup throws
                // if FindChild finds no control of that name.
                switch (Convert.ToInt32(device.Data["D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_TRIGGER_TYPE"].Value))
                {
                    case (int)LDataGensysCompact.TriggerTypes.Date:
                        FindChild<DatePicker>(ScheduledEvents_grid, "DATE_TEXTBOX_" + Convert.ToString(i - 1)).Visibility = Visibility.Visible;
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_PARAM1_PERIOD").Visibility = Visibility.Collapsed;
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_PARAM1_DAY_MONTH").Visibility = Visibility.Collapsed;
                        // PARAM2_TB is looked up as any Control, so its concrete type does not
                        // matter to this method.
                        FindChild<Control>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_PARAM2_TB").Visibility = Visibility.Collapsed;
                        Grid.SetColumnSpan(FindChild<DatePicker>(ScheduledEvents_grid, "DATE_TEXTBOX_" + Convert.ToString(i - 1)), 4);
                        break;

                    case (int)LDataGensysCompact.TriggerTypes.Period:
                        Grid.SetColumnSpan(FindChild<DatePicker>(ScheduledEvents_grid, "DATE_TEXTBOX_" + Convert.ToString(i - 1)), 1);
                        FindChild<DatePicker>(ScheduledEvents_grid, "DATE_TEXTBOX_" + Convert.ToString(i - 1)).Visibility = Visibility.Collapsed;
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_PARAM1_PERIOD").Visibility = Visibility.Visible;
                        // Shown for every Period row here; InitListDayMonth, which runs next on
                        // Loaded, hides it again for rows whose period is 0.
                        FindChild<ComboBox>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_PARAM1_DAY_MONTH").Visibility = Visibility.Visible;
                        FindChild<Control>(ScheduledEvents_grid, "D1_SCHEDUL_EVENT" + Convert.ToString(i - 1) + "_PARAM2_TB").Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        #endregion
    }
}
