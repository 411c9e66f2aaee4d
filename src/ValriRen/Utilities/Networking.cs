using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace ValriRen.Utilities
{
    public class Networking
    {
        /// <summary>
        /// Gets the IP address of the machine currently running any Valriren player.
        /// </summary>
        /// <returns>First IPv4 address of the source machine as a string.</returns>
        public string GetIPAddress()
        {
            // Create temp ip address array and return value ip address object.
            Byte[] abytes = new Byte[4];
            IPAddress ipreturn = new IPAddress(abytes);
            
            // Get IP addess list and set the first ip address object to return ip address object.
            IPAddress[] ipaddresslist = Dns.GetHostAddresses(GetComputerName());
            for (int i = 0; i < ipaddresslist.Length; i++)
            {
                // Only IPv4 is accepted, and the first one in DNS order is used.
                if (ipaddresslist[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    ipreturn = ipaddresslist[i];
                    break;
                }
            }

            //Convert ip object to string and return.
            return ipreturn.ToString();
        }

        private string GetComputerName()
        {
            return Dns.GetHostName();
        }
        
        /// <summary>
        /// Gets the Physical address of the source machine
        /// </summary>
        /// <returns>Physical Address in hexadecimal of the source machine.</returns>
        public string GetMACAddress()
        {
            string macaddress = string.Empty;

            //Retrieve all the network intercafes of the host
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

            //If nics has a length > 0 then the host has network intercafe to retrieve the address from
            if (nics.Length > 0)
            {
                // The first working interface with an address of its own is used; loopback and
                // tunnel interfaces have none.
                NetworkInterface nic = nics.FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                    && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                macaddress = nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
            }

            return macaddress;
        }
    }
}
