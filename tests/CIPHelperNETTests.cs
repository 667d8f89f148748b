/*
 * Tests check CIPHelperNET's address lookups against what .NET's NetworkInterface reports, using
 * type 24 for loopback and type 6 for Ethernet, and also check the raw call's length and error
 * reporting.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using IPHelperNET;
using Xunit;

public class CIPHelperNETTests
{
    // What .NET lists on adapters of the type: each address, without its zone, and the adapter's index.
    static (IPAddress, int)[] Listed(NetworkInterfaceType type) =>
        NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType == type)
            .SelectMany(n => n.GetIPProperties().UnicastAddresses.Select(u =>
                (new IPAddress(u.Address.GetAddressBytes()), n.GetIPProperties().GetIPv6Properties().Index)))
            .ToArray();

    [Fact]
    public void FindsIPv4ByType()
    {
        Assert.Equal(IPAddress.Loopback, CIPHelperNET.GetAdapterAddress(false, 24));
        IPAddress ip = CIPHelperNET.GetAdapterAddress(false, 6);
        Assert.Contains(ip, Listed(NetworkInterfaceType.Ethernet).Select(a => a.Item1));
    }

    [Fact]
    public void FindsIPv6AndItsZone()
    {
        Assert.Equal(IPAddress.IPv6Loopback, CIPHelperNET.GetAdapterAddress(true, 24));
        uint zoneId = 0;
        IPAddress ip = CIPHelperNET.GetAdapterAddress(true, 6, ref zoneId);
        // A zero ScopeId shows the zone comes back only through zoneId, so the pair can match
        // Listed, which also drops zones.
        Assert.Equal(0, ip.ScopeId);
        Assert.Contains((ip, (int)zoneId), Listed(NetworkInterfaceType.Ethernet));
    }

    [Fact]
    public void NativeCallReportsLengthAndErrors()
    {
        uint zoneId = 0, length = 256;
        StringBuilder sb = new StringBuilder(256);
        Assert.Equal(0, CIPHelperNET.GetAdapterAddress(false, 24, ref zoneId, sb, ref length) & 0xFFFFFFFF);
        Assert.Equal(("127.0.0.1", 9u), (sb.ToString(), length));

        // With room for only 9, the text plus its terminator (10) does not fit.
        length = 9;
        Assert.NotEqual(0, CIPHelperNET.GetAdapterAddress(false, 24, ref zoneId, new StringBuilder(256), ref length) & 0xFFFFFFFF);
        Assert.Equal(10u, length);

        // No adapter has type 0, so the lookup yields null.
        Assert.Null(CIPHelperNET.GetAdapterAddress(false, 0));
    }
}
