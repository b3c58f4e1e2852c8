/*
 * Holds one channel's connection settings as plain auto-properties, with defaults set in the
 * constructor. Local ports are stored as strings and remote ports as ushort, and both pairs
 * default to 502 and 80.
 */
using DravoVio.Util;
using System.Windows.Controls;
using System.Windows;

namespace DravoVio.Device.GensysCompactV1
{
    /// <summary>
    /// Application settings for each channel.
    /// </summary>
    public class LConfigGensysCompact : LPropertyChanged, LConfigIF
    {
        /// <summary>
        /// Name of channel.
        /// </summary>
        public string Name { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Port Number of channel.
        /// </summary>
        public string Port { get; set; }

        public string HTTPPort { get; set; }

        public string HwTypeInRange { get; set; }

        public string RemoteName { get; set; }

        public ushort RemotePort { get; set; }
        public ushort RemoteHTTPPort { get; set; }

        public byte RecvProgress { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// The display name seeds both Name and HwTypeInRange; the password, user name and remote
        /// name start empty, and the receive progress starts at zero.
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
            RecvProgress = 0;
            UserName = "";
        }

    }
}
