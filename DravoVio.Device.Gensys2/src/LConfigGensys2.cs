using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;
using System.Drawing.Design;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// Device parameters
    /// </summary>
    public class LConfigGensys2 : LPropertyChanged, LConfigIF
    {
        /// <summary>
        /// Device name
        /// </summary>
        public string Name { get; set; }

        // web remote config

        /// <summary>
        /// Password for webserver
        /// </summary>
        public string Password { get; set; }        

        /// <summary>
        /// TCP port
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// HTTP port
        /// </summary>
        public string HTTPPort { get; set; }

        /// <summary>
        /// Model generator name
        /// </summary>
        public string HwTypeInRange { get; set; }

        /// <summary>
        /// Remote IP
        /// </summary>
        public string RemoteName { get; set; }

        /// <summary>
        /// Remote port TCP
        /// </summary>
        public ushort RemotePort { get; set; }

        /// <summary>
        /// Remote port HTTP
        /// </summary>
        public ushort RemoteHTTPPort { get; set; }

        public byte RecvProgress { get; set; }

        /// <summary>
        /// Remote connection user name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="displayName"></param>
        public LConfigGensys2(string displayName)
        {
            // The displayed name is kept as the hardware type; Name always starts as the fixed
            // default below.
            HwTypeInRange = displayName;

            Name = "GENSYS 2.0";
            Password = "";

            // Local and remote ports default to the same pair, 7024 for TCP and 80 for HTTP; the
            // local ones are stored as strings.
            Port = "7024";
            HTTPPort = "80";

            RemoteName = "";
            RemotePort = 7024;
            RemoteHTTPPort = 80;

            RecvProgress = 0;
            UserName = "";
        }
    }
}
