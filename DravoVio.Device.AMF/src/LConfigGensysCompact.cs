using DravoVio.Util;

#if GENSYSCOMPACTV2
namespace DravoVio.Device.GensysCompactV2
#elif MASTERCOMPACT
namespace DravoVio.Device.MasterCompact
#else
namespace DravoVio.Device.AMF
#endif
{
    /// <summary>
    /// Connection settings of one controller: host, password, Modbus/TCP and HTTP ports.
    /// </summary>
    public class LConfigGensysCompact : LPropertyChanged, LConfigIF
    {
        /// <summary>
        /// Host of the controller.
        /// </summary>
        public string Name { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Modbus/TCP port.
        /// </summary>
        public string Port { get; set; }

        public string HTTPPort { get; set; }

        public string HwTypeInRange { get; set; }

        /// <summary>
        /// Host and ports of the open connection (the host upper-cased).
        /// </summary>
        public string RemoteName { get; set; }

        public ushort RemotePort { get; set; }

        public ushort RemoteHTTPPort { get; set; }

        /// <summary>
        /// The display name serves as both the host and the hardware type until a host is
        /// chosen; the ports default to 502 and 80.
        /// </summary>
        public LConfigGensysCompact(string displayName)
        {
            HwTypeInRange = displayName;
            Name = displayName;
            Password = "";
            Port = "502";
            HTTPPort = "80";
            RemoteName = "";
            RemotePort = 502;
            RemoteHTTPPort = 80;
        }
    }
}
