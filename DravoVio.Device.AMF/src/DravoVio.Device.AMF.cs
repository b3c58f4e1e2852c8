/*
 * Two plain data holders: LVarModif keeps a modifiable parameter's name, label, unit and
 * accumulation setting as strings, and DefineDefaultLabel pairs a definition with its default
 * label.
 */
namespace DravoVio.Device.AMF {

    /// <summary>
    /// LVarModif 减减 可修改参数属性
    /// </summary>
    public class LVarModif {
        public string Name { get; set; }

        /// <summary>
        /// 参数标签
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 参数单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 参数数据位置（是否累计值）
        /// </summary>
        public string Accu { get; set; }

        /// <summary>
        /// Every property starts as the same placeholder text, so a new object has no null
        /// property.
        /// </summary>
        public LVarModif() {
            Name = "__UNKNOWN__";
            Label = "__UNKNOWN__";
            Unit = "__UNKNOWN__";
            Accu = "__UNKNOWN__";
        }
    }

    /// <summary>
    ///  设置定义和设置默认标签
    /// </summary>
    public class DefineDefaultLabel{
        public string Define;
        public string DefaultLabel;

        /// <summary>
        /// Unlike LVarModif, both fields stay null until assigned.
        /// </summary>
        public DefineDefaultLabel() {
            this.Define = null;
            DefaultLabel = null;
        }

        /// <summary>
        /// The parameter names hide the fields, so "this." is needed on both assignments.
        /// </summary>
        public DefineDefaultLabel(string Define, string DefaultLabel) {
            this.Define = Define;
            this.DefaultLabel = DefaultLabel;
        }
    }

}
