namespace DravoVio.Device.GensysCompactV2
{
    /// <summary>
    /// Base of the GENSYS COMPACT V2 pages; all behaviour comes from LViewAS (the live pages run
    /// their own Scada timers).
    /// </summary>
    public class LViewGensysCompact : LViewAS
    {
        public LViewGensysCompact() : base()
        {
        }
    }
}
