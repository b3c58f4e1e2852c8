namespace DravoVio.Device.MasterCompact
{
    /// <summary>
    /// Base of the MASTER COMPACT pages; all behaviour comes from LViewAS (each live page runs its
    /// own Scada timer).
    /// </summary>
    public class LViewGensysCompact : LViewAS
    {
        public LViewGensysCompact() : base()
        {
        }
    }
}
