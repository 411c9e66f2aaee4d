/*
 * Checks that Networking reports an IPv4 address and the MAC of a working non-loopback interface.
 * It also checks that WebServerConfiguration starts with a single "root" folder entry and still
 * finds the root by name after other folders are inserted ahead of it.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using ValriRen.Utilities;
using ValriRen.Utilities.CustomTypes.HTTPServer;
using Xunit;

namespace Tests.ValriRen
{
    public class NetworkingTests
    {
        [Fact]
        public void AddressesOfThisMachine()
        {
            Networking networking = new Networking();
            // GetIPAddress returns text, so it is parsed here to check that it is an IPv4 address.
            IPAddress address = IPAddress.Parse(networking.GetIPAddress());
            Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, address.AddressFamily);
            // The loopback interface, listed first here, has no address of its own.
            string mac = networking.GetMACAddress();
            Assert.Contains(NetworkInterface.GetAllNetworkInterfaces(), n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().ToString() == mac);
        }

        [Fact]
        public void RootFolderIsFoundOrGetsADefault()
        {
            WebServerConfiguration config = new WebServerConfiguration();
            // A fresh configuration has exactly one folder entry, named "root", with directory
            // browsing off.
            Assert.Equal(@"c:\wwww", config.RootFolder);
            Assert.Equal(0, config.GetIndex("root"));
            Assert.Single(config.FolderParameters);
            Assert.False(config.FolderParameters[0].DirectoryBrowsing);

            // Inserting at index 0 pushes root to index 1. RootFolder then reports the new path at
            // index 1, so it locates root by name, not by position.
            config.FolderParameters.Insert(0, new VirtualFolderParameters { Name = "Images", Path = "/srv/images" });
            config.FolderParameters[1].Path = "/srv/www";
            Assert.Equal("/srv/www", config.RootFolder);
            // For a folder whose Name is "Images", Contains matches "images" but not "Images".
            Assert.True(config.Contains("images"));
            Assert.False(config.Contains("Images"));
            // An unknown name gives -1. The count of 2 shows that the lookups added no entries.
            Assert.Equal(-1, config.GetIndex("video"));
            Assert.Equal(2, config.FolderParameters.Count);
        }
    }
}
