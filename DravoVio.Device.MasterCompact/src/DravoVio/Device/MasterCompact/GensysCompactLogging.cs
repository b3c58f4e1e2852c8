namespace DravoVio.Device.MasterCompact
{
    /// <summary>
    /// The archives of the controller. LDataGensysCompact creates it with the data; no MASTER
    /// COMPACT page reads an archive, so it holds nothing.
    /// </summary>
    public class LLoggingGensysCompact
    {
        public LLoggingGensysCompact()
        {
        }
    }
}
