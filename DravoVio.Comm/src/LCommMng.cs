/*
 * Creates a communication object from a type name and keeps a process-wide list of hosts marked as
 * connected. The host list is static, so every LCommMng instance and caller sees the same entries,
 * and add and remove report whether the list changed.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DravoVio.Comm
{
    /// <summary>
    /// Lop quan ly danh sach giao tiep
    /// </summary>
    public class LCommMng
    {
        public LCommIF comm;

        public LCommIF CreateComm(string name)
        {
            // Only these two exact names are recognized; any other name leaves comm as it was and
            // returns it, which is null until a recognized name has been used.
            if (name == "DravoVio.Comm.LCommEthernet")
            {
                comm = new LCommEthernet();
            }
            else if (name == "DravoVio.Comm.LCommModbusTCP")
            {
                comm = new LCommModbusTCP();
            }

            return comm;
        }


        private static readonly List<string> CurrentHostConnected = new List<string>();

        //================
        public static bool AddHostConnected(string host)
        {
            PrintHostConnected();
            // Duplicates are refused: a host already listed returns false and the list stays as it
            // was.
            if (!isHostConnected(host))
            {
                CurrentHostConnected.Add(host);
                PrintHostConnected();
                return true;
            }

            return false;
        }

        //================
        public static bool RemoveHostConnected(string host)
        {
            PrintHostConnected();
            if (isHostConnected(host))
            {
                CurrentHostConnected.Remove(host);
                PrintHostConnected();
                return true;
            }

            return false;
        }

        //=====================
        public static bool isHostConnected(string host)
        {
            return CurrentHostConnected.Contains(host);
        }

        //==============
        public static void PrintHostConnected()
        {
            foreach (string host in CurrentHostConnected)
            {
            }
        }
    }
}
