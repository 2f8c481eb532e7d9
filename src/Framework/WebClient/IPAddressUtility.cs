/*
 * Static network helper whose private check accepts only Ethernet, gigabit Ethernet and Wi-Fi
 * interface types; any other type, such as loopback, returns false.
 */
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace LanleVan.Framework.WebClient
{
    public static class IPAddressUtility
    {
        private static bool IsAdapterAddress(NetworkInterfaceType interfaceType)
        {
            return interfaceType == NetworkInterfaceType.Ethernet ||
                interfaceType == NetworkInterfaceType.GigabitEthernet ||
                interfaceType == NetworkInterfaceType.Wireless80211;
        }
    }
}
