/*
 * Shows one checkbox per keypad key and keeps the device's D1_KEY_INHIBITION word in step with
 * them, one bit per key. When the view loads, it takes the device from its DataContext and asks it
 * to refresh the checkbox states from that word. Each Click handler then reads the current word,
 * sets or clears only its own bit, and writes the whole word back, so the other keys' bits are
 * kept. Bits used: Shift 0, Right 1, Low 2, Left 3, High 4, Enter 5, Esc 6, Auto 14.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1.View
{
    #region ButtonInhibitVW : LViewLorrotec2

    /// <summary>
    /// Interaction logic for ButtonInhibitVW.xaml
    /// </summary>
    public partial class ButtonInhibitVW : LViewLorrotec2
    {
        /// <summary>
        /// Device whose Data holds D1_KEY_INHIBITION; it is set only in the Loaded handler, and
        /// every click handler reads through it.
        /// </summary>
        LDeviceLorrotec2 dev;

        /// <summary>
        /// Initialize ButtonInhibitVW View Class
        /// </summary>
        public ButtonInhibitVW()
        {

            InitializeComponent();

            this.Loaded += new RoutedEventHandler(ButtonInhibitVW_Loaded);

            // The handlers are wired once here, but they only work after Loaded has assigned dev.
            CheckAutoButton.Click += new RoutedEventHandler(OnClickAutoButtonInhib);
            CheckEscButton.Click += new RoutedEventHandler(OnClickEscButtonInhib);
            CheckEnterButton.Click += new RoutedEventHandler(OnClickEnterButtonInhib);
            CheckHighButton.Click += new RoutedEventHandler(OnClickHighButtonInhib);
            CheckLeftButton.Click += new RoutedEventHandler(OnClickLeftButtonInhib);
            CheckLowButton.Click += new RoutedEventHandler(OnClickLowButtonInhib);
            CheckRightButton.Click += new RoutedEventHandler(OnClickRightButtonInhib);
            CheckShiftButton.Click += new RoutedEventHandler(OnClickShiftButtonInhib);

        }

        void ButtonInhibitVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must be an LDeviceLorrotec2; any other type leaves dev null.
            dev = base.DataContext as LDeviceLorrotec2;
            // This runs on every Loaded, so showing the view again repeats this call on the
            // device.
            dev.MAJButtonInhibitionBitfield();
        }

        /// <summary>
        /// Variable to display in this page
        /// </summary>
        public static List<string> PageVars { get { return _group1; } }

        private static List<string> _group1 = new List<string>() { "D1_KEY_INHIBITION" };

        /// <summary>
        /// Auto uses bit 14 (value 16384), away from the low key bits 0 to 6.
        /// </summary>
        private void OnClickAutoButtonInhib(object sender, RoutedEventArgs e)
        {
            // The stored value must convert to 0..65535. Convert.ToUInt16 throws OverflowException
            // outside that range, and the handler then writes nothing.
            int inhibition = Convert.ToUInt16(dev.Data["D1_KEY_INHIBITION"].Value);
            // Checking the box sets the bit, unchecking clears it, and a null (indeterminate)
            // state writes nothing. For example, word 0x0041 with Auto checked gives 0x0041 |
            // 0x4000 = 0x4041 (16449).
            if (CheckAutoButton.IsChecked == true)
            {
                // The OR result is written back as an int, not a ushort.
                dev.Data["D1_KEY_INHIBITION"].Value = ((inhibition | (1 << 14)));
            }
            else if (CheckAutoButton.IsChecked == false)
            {
               // Clearing bit 14 from 0x4041 gives 0x4041 & ~0x4000 = 0x0041.
               dev.Data["D1_KEY_INHIBITION"].Value = (inhibition & ~(1 << 14));
            }
        }

        /// <summary>
        /// Esc uses bit 6 (value 64). Unchecking Esc on word 0x0041 gives 0x0041 &amp; ~0x40 =
        /// 0x0001.
        /// </summary>
        private void OnClickEscButtonInhib(object sender, RoutedEventArgs e)
        {
            int inhibition = Convert.ToUInt16(dev.Data["D1_KEY_INHIBITION"].Value);
            if (CheckEscButton.IsChecked == true)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = ((inhibition | (1 << 6)));
            }
            else if (CheckEscButton.IsChecked == false)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = (inhibition & ~(1 << 6));
            }
        }

        /// <summary>
        /// Enter uses bit 5 (value 32), with the same read, modify and write steps.
        /// </summary>
        private void OnClickEnterButtonInhib(object sender, RoutedEventArgs e)
        {
            int inhibition = Convert.ToUInt16(dev.Data["D1_KEY_INHIBITION"].Value);
            if (CheckEnterButton.IsChecked == true)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = ((inhibition | (1 <<5)));
            }
            else if (CheckEnterButton.IsChecked == false)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = (inhibition & ~(1 << 5));
            }
        }
        /// <summary>
        /// High uses bit 4 (value 16).
        /// </summary>
        private void OnClickHighButtonInhib(object sender, RoutedEventArgs e)
        {
            int inhibition = Convert.ToUInt16(dev.Data["D1_KEY_INHIBITION"].Value);
            if (CheckHighButton.IsChecked == true)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = ((inhibition | (1 <<4)));
            }
            else if (CheckHighButton.IsChecked == false)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = (inhibition & ~(1 << 4));
            }
        }

        /// <summary>
        /// Left uses bit 3 (value 8).
        /// </summary>
        private void OnClickLeftButtonInhib(object sender, RoutedEventArgs e)
        {
            int inhibition = Convert.ToUInt16(dev.Data["D1_KEY_INHIBITION"].Value);
            if (CheckLeftButton.IsChecked == true)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = ((inhibition | (1 <<3)));
            }
            else if (CheckLeftButton.IsChecked == false)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = (inhibition & ~(1 << 3));
            }
        }

        /// <summary>
        /// Low uses bit 2 (value 4).
        /// </summary>
        private void OnClickLowButtonInhib(object sender, RoutedEventArgs e)
        {
            int inhibition = Convert.ToUInt16(dev.Data["D1_KEY_INHIBITION"].Value);
            if (CheckLowButton.IsChecked == true)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = ((inhibition | (1 << 2)));
            }
            else if (CheckLowButton.IsChecked == false)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = (inhibition & ~(1 << 2));
            }
        }

        /// <summary>
        /// Right uses bit 1 (value 2).
        /// </summary>
        private void OnClickRightButtonInhib(object sender, RoutedEventArgs e)
        {
            int inhibition = Convert.ToUInt16(dev.Data["D1_KEY_INHIBITION"].Value);
            if (CheckRightButton.IsChecked == true)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = ((inhibition | (1 <<1)));
            }
            else if (CheckRightButton.IsChecked == false)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = (inhibition & ~(1 << 1));
            }
        }

        /// <summary>
        /// Shift uses bit 0 (value 1). Checking it on word 0x0040 gives 0x0041.
        /// </summary>
        private void OnClickShiftButtonInhib(object sender, RoutedEventArgs e)
        {
            int inhibition = Convert.ToUInt16(dev.Data["D1_KEY_INHIBITION"].Value);
            if (CheckShiftButton.IsChecked == true)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = ((inhibition | (1 << 0)));
            }
            else if (CheckShiftButton.IsChecked == false)
            {
                dev.Data["D1_KEY_INHIBITION"].Value = (inhibition & ~(1 << 0));
            }
        }

    }

    #endregion
}
