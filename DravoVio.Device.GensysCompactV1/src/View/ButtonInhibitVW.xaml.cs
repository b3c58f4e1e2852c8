/*
 * Maps fifteen check boxes onto single bits of the device value D1_KEY_INHIBITION, read as a
 * 16-bit field. When the view loads, it takes the device from its DataContext and calls
 * MAJButtonInhibitionBitfield on it. After that, each Click handler reads the current field, sets
 * or clears its own bit from the box's new IsChecked state, and writes the whole field back. Every
 * click is therefore a read-modify-write of the whole word that leaves the other bits as they
 * were. The masks run from 0x4000 (CheckAutoButton) down to 0x0001 (CheckShiftButton), and bit 15
 * is not touched here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.GensysCompactV1.View
{
    public partial class ButtonInhibitVW : LViewGensysCompact
    {
        /// <summary>
        /// The single device variable this page reads and writes; PageVars exposes it to callers.
        /// </summary>
        private static List<String> _group1 = new List<string> 
        {
            "D1_KEY_INHIBITION",
        };
        /// <summary>
        /// Returns the static list itself, not a copy, so anything a caller adds or removes changes
        /// the list for every ButtonInhibitVW.
        /// </summary>
        public static List<String> PageVars
        {
            get { return ButtonInhibitVW._group1; }
        }

        /// <summary>
        /// Set only in the Loaded handler, and every Click handler dereferences it, so the handlers
        /// depend on Loaded having run first.
        /// </summary>
        private LDeviceGensysCompact dev;

        /// <summary>
        /// Wires one Click handler per check box; each handler owns exactly one bit, and no two
        /// handlers use the same mask.
        /// </summary>
        public ButtonInhibitVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ButtonInhibitVW_Loaded);
            CheckAutoButton.Click += new RoutedEventHandler(OnClickAutoButtonInhib);
            CheckTestButton.Click += new RoutedEventHandler(OnClickTestButtonInhib);
            CheckManButton.Click += new RoutedEventHandler(OnClickManButtonInhib);
            CheckStartButton.Click += new RoutedEventHandler(OnClickStartButtonInhib);
            CheckStopButton.Click += new RoutedEventHandler(OnClickStopButtonInhib);
            CheckDisjGEButton.Click += new RoutedEventHandler(OnClickDisjGEButtonInhib);
            CheckDisjBusButton.Click += new RoutedEventHandler(OnClickDisjBusButtonInhib);
            CheckInfoButton.Click += new RoutedEventHandler(OnClickInfoButtonInhib);
            CheckEscButton.Click += new RoutedEventHandler(OnClickEscButtonInhib);
            CheckEnterButton.Click += new RoutedEventHandler(OnClickEnterButtonInhib);
            CheckHighButton.Click += new RoutedEventHandler(OnClickHighButtonInhib);
            CheckLeftButton.Click += new RoutedEventHandler(OnClickLeftButtonInhib);
            CheckLowButton.Click += new RoutedEventHandler(OnClickLowButtonInhib);
            CheckRightButton.Click += new RoutedEventHandler(OnClickRightButtonInhib);
            CheckShiftButton.Click += new RoutedEventHandler(OnClickShiftButtonInhib);
        }

        /// <summary>
        /// Loaded can fire again if the view is removed from the visual tree and added back; each
        /// time, dev is re-read from DataContext and MAJButtonInhibitionBitfield is called again.
        /// </summary>
        void ButtonInhibitVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            dev.MAJButtonInhibitionBitfield();
        }

        /// <summary>
        /// Sets or clears bit 14 (0x4000). Example: with the field at 0x0003, checking the box
        /// writes 0x0003 | 0x4000 = 0x4003, and unchecking it again writes 0x4003 &amp; ~0x4000 =
        /// 0x0003.
        /// </summary>
        private void OnClickAutoButtonInhib(object sender, RoutedEventArgs e)
        {
            // The value is read fresh on every click rather than cached, so changes made elsewhere
            // between clicks are kept; Convert.ToUInt16 throws if the stored value is negative or
            // above 65535.
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            // WPF toggles a CheckBox before raising Click, so IsChecked already holds the new
            // state; a null (indeterminate) state matches neither branch and leaves the field
            // unchanged.
            if (CheckAutoButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x4000;
            else if (CheckAutoButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x4000;
        }

        /// <summary>
        /// Bit 13 (0x2000), with the same read-modify-write as the CheckAutoButton handler.
        /// </summary>
        private void OnClickTestButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckTestButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x2000;
            else if (CheckTestButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x2000;
        }

        /// <summary>
        /// Bit 12 (0x1000).
        /// </summary>
        private void OnClickManButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckManButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x1000;
            else if (CheckManButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x1000;
        }

        /// <summary>
        /// Bit 11 (0x0800).
        /// </summary>
        private void OnClickStartButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckStartButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0800;
            else if (CheckStartButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0800;
        }

        /// <summary>
        /// Bit 10 (0x0400).
        /// </summary>
        private void OnClickStopButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckStopButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0400;
            else if (CheckStopButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0400;
        }

        /// <summary>
        /// Bit 9 (0x0200).
        /// </summary>
        private void OnClickDisjGEButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckDisjGEButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0200;
            else if (CheckDisjGEButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0200;
        }

        /// <summary>
        /// Bit 8 (0x0100); this handler and the ones above cover the upper byte of the field.
        /// </summary>
        private void OnClickDisjBusButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckDisjBusButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0100;
            else if (CheckDisjBusButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0100;
        }

        /// <summary>
        /// Bit 7 (0x0080), the top bit of the lower byte.
        /// </summary>
        private void OnClickInfoButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckInfoButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0080;
            else if (CheckInfoButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0080;
        }

        /// <summary>
        /// Bit 6 (0x0040).
        /// </summary>
        private void OnClickEscButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckEscButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0040;
            else if (CheckEscButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0040;
        }

        /// <summary>
        /// Bit 5 (0x0020).
        /// </summary>
        private void OnClickEnterButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckEnterButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0020;
            else if (CheckEnterButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0020;
        }

        /// <summary>
        /// Bit 4 (0x0010).
        /// </summary>
        private void OnClickHighButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckHighButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0010;
            else if (CheckHighButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0010;
        }

        /// <summary>
        /// Bit 3 (0x0008). Example: with the field at 0x000F and the box unchecked, the handler
        /// writes 0x000F &amp; ~0x0008 = 0x0007.
        /// </summary>
        private void OnClickLeftButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckLeftButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0008;
            else if (CheckLeftButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0008;
        }

        /// <summary>
        /// Bit 2 (0x0004).
        /// </summary>
        private void OnClickLowButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckLowButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0004;
            else if (CheckLowButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0004;
        }

        /// <summary>
        /// Bit 1 (0x0002).
        /// </summary>
        private void OnClickRightButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckRightButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0002;
            else if (CheckRightButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0002;
        }

        /// <summary>
        /// Bit 0 (0x0001), the lowest bit; clearing uses ~0x0001, an int with every other bit set,
        /// so the AND keeps bits 1 to 15 of the field unchanged.
        /// </summary>
        private void OnClickShiftButtonInhib(object sender, RoutedEventArgs e)
        {
            int tempBitField = Convert.ToUInt16(dev.Data[("D1_KEY_INHIBITION")].Value);
            if (CheckShiftButton.IsChecked == true)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField | 0x0001;
            else if (CheckShiftButton.IsChecked == false)
                dev.Data[("D1_KEY_INHIBITION")].Value = tempBitField & ~0x0001;
        }
    }
}
