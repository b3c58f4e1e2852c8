namespace DravoVio.Device.MasterCompact
{
    /// <summary>
    /// One line of an EasyFlex equation: a bit field, two variable numbers, the operator, the
    /// condition and the variable that takes the result. LDataGensysCompact keeps EasyFlexNbLine
    /// of them, all 0 until set.
    /// </summary>
    public class EasyFlexLine
    {
        public int Bitfield { get; set; }
        public int Variable1 { get; set; }
        public int Variable2 { get; set; }
        public int Operator { get; set; }
        public int Condition { get; set; }
        public int Result { get; set; }
    }
}
