/*
 * Declares two plain string holders, one for a variable's name, label, unit and accuracy, the
 * other pairing a define with a default label.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;

using DravoVio.Comm;
using DravoVio.Util;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V2
{
    // ------------------------------------------------------------------------
    // 내부에서만 사용하는 클래스 정의하기
    // ------------------------------------------------------------------------

    #region RecvData..

    public class LVarModif
    {
        public String Name { get; set; }
        public String Label { get; set; }
        public String Unit { get; set; }
        public String Accu { get; set; }
        /// <summary>
        /// Every property starts as the "__UNKNOWN__" marker, so unset values read as that text
        /// instead of null.
        /// </summary>
        public LVarModif()
        {
            this.Name = "__UNKNOWN__";
            this.Label = "__UNKNOWN__";
            this.Unit = "__UNKNOWN__";
            this.Accu = "__UNKNOWN__";
        }
    }

    public class DefineDefaultLabel
    {
        public String Define;
        public String DefaultLabel;

        /// <summary>
        /// Unlike LVarModif, both fields start null here.
        /// </summary>
        public DefineDefaultLabel()
        {
            this.Define = null;
            this.DefaultLabel = null;
        }

        /// <summary>
        /// Stores both arguments as given, without validation.
        /// </summary>
        public DefineDefaultLabel(String Define, String DefaultLabel)
        {
            this.Define = Define;
            this.DefaultLabel = DefaultLabel;
        }
    }

    #endregion
}
