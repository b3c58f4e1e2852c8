namespace DravoVio.Device.Gensys2.Define
{
    /// <summary>
    /// Define Header Protocol - TCP
    /// </summary>
    public class LHeaderProtocol
    {
        /// <summary>
        /// Main command type
        /// </summary>
        public LCommand LCmd;

        /// <summary>
        /// Request Identification
        /// </summary>
        public LIdentify LId;

        /// <summary>
        /// Variable type
        /// </summary>
        public LType LType;

        /// <summary>
        /// Variable name
        /// </summary>
        public LName LName;

        /// <summary>
        /// Variable number
        /// </summary>
        public int LNum;
    }
}
