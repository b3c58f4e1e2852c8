/** @file InfoDisplay1VW.xaml.cs
 *  @brief SCADA-ONE Lorrotec2V1 정보 입력(모니터링) 화면
 *  @date 2019-01-31
 */

#region << using >>

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DravoVio.Device.Lorrotec2V1.Define;

#endregion

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class InfoDisplay1VW : LViewLorrotec2
    {
        /// <summary>
        /// The ten slot variable names; PageVars returns this fixed list, not the per-instance list
        /// of variables being polled.
        /// </summary>
        private static List<string> _InfoVars = new List<string>()
        { "D1_INFO_11", "D1_INFO_12",
          "D1_INFO_21", "D1_INFO_22",
          "D1_INFO_31", "D1_INFO_32",
          "D1_INFO_41", "D1_INFO_42",
          "D1_INFO_51", "D1_INFO_52"
        };

        /// <summary>
        /// Holds the text a TextBox had when it gained focus; CheckVarInfor falls back to this text
        /// when a typed number matches no variable.
        /// </summary>
        private String _oldVar { get; set; }
        /// <summary>
        /// Filled by GetPageVars in slot order, so lValue[i] is the variable resolved for lVar[i],
        /// or null when that slot's number matched nothing; it always ends up with ten entries.
        /// </summary>
        private List<string> lValue = new List<string>();
        /// <summary>
        /// Variables downloaded on each timer tick: the four fixed status variables, then each slot
        /// variable that resolved, so between 4 and 14 names, with a repeat when two slots resolve
        /// to the same variable.
        /// </summary>
        private List<string> _pageVars = new List<string>();
        /// <summary>
        /// The first ten entries line up index for index with lValue; the last four are the fixed
        /// status variables that GetPageVars also adds.
        /// </summary>
        private List<string> lVar = new List<string>()
        { "D1_INFO_11",
          "D1_INFO_12",
          "D1_INFO_21",
          "D1_INFO_22",
          "D1_INFO_31",
          "D1_INFO_32",
          "D1_INFO_41",
          "D1_INFO_42",
          "D1_INFO_51",
          "D1_INFO_52",
          "D1_GEN_STATE",
          "D1_ENGINE_MODE",
          "D1_POWER_TIMER",
          "D1_ENGINE_TIMER"
        };

        /// <summary>
        /// A System.Timers.Timer, so Elapsed runs on a thread-pool thread rather than the UI
        /// thread.
        /// </summary>
        private Timer tmrScadaUnit;
        private LDeviceLorrotec2 dev;

        public InfoDisplay1VW()
        {
            InitializeComponent();
            // The device only arrives through DataContext, so setup waits for Loaded rather than
            // running in the constructor.
            this.Loaded += new RoutedEventHandler(InfoDisplay1VW_Loaded);
            this.Unloaded += new RoutedEventHandler(InfoDisplay1VW_Unloaded);
        }

        /// <summary>
        /// View ASSY Loading 완료 이벤트 처리
        /// </summary>
        private void InfoDisplay1VW_Loaded(object sender, RoutedEventArgs e)
        {
            // device 할당
            dev = this.DataContext as LDeviceLorrotec2;
            // Without a device nothing is bound and no timer starts.
            if (dev != null) {
                GetPageVars();
                // lValue has ten entries, so this loop binds only lVar[0] through lVar[9]; the
                // four fixed status entries are not bound here.
                for (int i = 0; i < lValue.Count; i++) {
                    SetVarBinding(lVar[i], lValue[i]);
                }
                InitScadaTimer();
            }
        }

        /// <summary>
        /// View ASSY Unloading 완료 이벤트 처리
        /// </summary>
        private void InfoDisplay1VW_Unloaded(object sender, RoutedEventArgs e)
        {
            // 스캐다 모니터링 타이머  Disable
            if (tmrScadaUnit != null) {
                // This only stops the polling; the next Loaded builds a new timer through
                // InitScadaTimer.
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Polls every 2000 ms.
            tmrScadaUnit.Interval = 2 * 1000;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Poll 모니터링 타이머 핸들러
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Scada 모니터링 자료 업로드
        /// </summary>
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // No download is requested while bloc_device is true.
            if (dev != null && !dev.bloc_device) {
                dev.DownloadData(LCommType.SCADA_ONE, _pageVars);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (null == tb) return;
            // Tag holds the slot variable name, such as D1_INFO_11, that the box edits.
            if (null == tb.Tag) return;
            String inputText = tb.Text.Trim();
            // A blank entry leaves the slot unchanged.
            if (inputText.Length == 0) return;

            int var = 0;
            try {
                Trace.WriteLine("TextBox_LostFocus=" + inputText);
                var = Convert.ToInt32(inputText);
                // Text that is not a number, or is out of int range, throws and returns with no
                // change. A number matching no variable is replaced by the earlier text; if that
                // text is not numeric either, the conversion throws and the edit is dropped.
                var = CheckVarInfor(var);
            } catch (Exception) {
                return;
            }

            // With the earlier number restored by CheckVarInfor, this lookup can still fail, and
            // then nothing is written.
            LVariableIF var_if = dev.GetVarByNum(Convert.ToString(var));
            if (var_if == null) return;

            // Example: typing 57 where variable number 57 exists stores 57 in the slot, then
            // rebinds the slot's labels to that variable's name.
            dev.Data[tb.Tag.ToString()].Value = var;
            SetVarBinding(tb.Tag.ToString(), var_if.Name);
            // Rebuilds _pageVars so the next timer tick also downloads the newly chosen variable.
            GetPageVars();
        }

		private void TextBox_GotFocus(object sender, RoutedEventArgs e)
		{
            TextBox tb = sender as TextBox;
            if (tb != null) {
                _oldVar = tb.Text;
            }
		}

		/// <summary>
		/// Binds up to three Labels named varName plus _Value, _Label and _Unit to the properties
		/// of Data[varDst] on the DataContext; a Label that is not found is skipped.
		/// </summary>
		private void SetVarBinding(string varName, string varDst)
        {
            Label lbl;
            Binding binding;
            lbl = FindName(varName + "_Value") as Label;
            if (lbl != null) {
                binding = new Binding();
                // The path is resolved against the DataContext, which is the device, and OneWay
                // means the Labels only display values.
                binding.Path = new PropertyPath("Data[" + varDst + "].ValueFormatted");
                binding.Mode = BindingMode.OneWay;
                lbl.SetBinding(ContentProperty, binding);
            }
            lbl = FindName(varName + "_Label") as Label;
            if (lbl != null) {
                binding = new Binding();
                binding.Path = new PropertyPath("Data[" + varDst + "].Label");
                binding.Mode = BindingMode.OneWay;
                lbl.SetBinding(ContentProperty, binding);
            }
            lbl = FindName(varName + "_Unit") as Label;
            if (lbl != null) {
                binding = new Binding();
                binding.Path = new PropertyPath("Data[" + varDst + "].Unit.Label");
                binding.Mode = BindingMode.OneWay;
                lbl.SetBinding(ContentProperty, binding);
            }
        }

        /// <summary>
        /// Resolves each slot's stored number to a variable name and rebuilds both lists; it is
        /// called on Loaded and after each accepted edit.
        /// </summary>
        private void GetPageVars()
        {
            _pageVars.Clear();
            lValue.Clear();
            // The fixed status variables always come first, whether or not any slot resolves.
            _pageVars.Add("D1_GEN_STATE");
            _pageVars.Add("D1_ENGINE_MODE");
            _pageVars.Add("D1_POWER_TIMER");
            _pageVars.Add("D1_ENGINE_TIMER");

            // The slot's Value is a variable number, which is turned into a string and looked up;
            // only a resolved name is added to _pageVars, while lValue receives null, so its index
            // still matches lVar.
            LVariableIF var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_11"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }

            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_12"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }

            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_21"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }
            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_22"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }

            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_31"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }

            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_32"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }

            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_41"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }

            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_42"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }

            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_51"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }

            var_if = dev.GetVarByNum(Convert.ToString(dev.Data["D1_INFO_52"].Value));
            if (var_if != null) {
                lValue.Add(var_if.Name);
                _pageVars.Add(var_if.Name);
            }
            else { lValue.Add(null); }


            // Logs the final download list for tracing.
            foreach (String strTemp in _pageVars) {
                Trace.WriteLine("_pageVars=" + strTemp);
            }
        }
        
        /// <summary>
        /// Returns the number unchanged when a variable has it, otherwise the earlier text
        /// converted to an int.
        /// </summary>
        private int CheckVarInfor(int var)
        {
            LVariableIF var_if = dev.GetVarByNum(Convert.ToString(var));
            if (var_if == null) return Convert.ToInt32(_oldVar);
            Trace.WriteLine("CheckVarInfor=" + var);

            return var;
        }

        /// <summary>
        /// Lets callers see the slot names without creating a view.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _InfoVars; }
        }
    }
}
