/*
 * Holds one device's connection and identity settings, with defaults set by the constructor. Ports
 * 502 and 80 are stored both as editable strings and as 16-bit remote values. Credentials and the
 * remote name start empty, and receive progress starts at zero.
 */
using System;
using System.Xml.Serialization;

using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1
{
    public class LConfigLorrotec2 : LPropertyChanged, LConfigIF
    {
        public string Name { get; set; }
        public string Password { get; set; }

        public string Port { get; set; }
        public string HTTPPort { get; set; }
        public string HwTypeInRange { get; set; }
        public string RemoteName { get; set; }
        public UInt16 RemotePort { get; set; }
        public UInt16 RemoteHTTPPort { get; set; }
        public Byte RecvProgress { get; set; }
        public string UserName { get; set; }

        public LConfigLorrotec2(string displayName)
        {
            // The display name passed in is kept as HwTypeInRange, while Name gets a fixed
            // default.
            HwTypeInRange = displayName;
            Name = "LORROTEC 2.0 - A51Vx";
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
