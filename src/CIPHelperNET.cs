/*
 * Reads a network adapter's IP address from a native export and returns it as an IPAddress. Both
 * overloads pass a 256-character buffer to the native call. They treat a nonzero result as
 * failure, drop any '%' zone suffix and parse the rest. Only the second overload returns the zone
 * id, through its ref parameter; any failure or exception yields null.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;

using System.Runtime.InteropServices;

using System.Diagnostics;
using System.Text;

namespace IPHelperNET
{
    /// <summary>
    /// Summary description for CIPHelperNET.
    /// </summary>
    public class CIPHelperNET
    {
        #region "\u30cd\u30a4\u30c6\u30a3\u30d6\u30b3\u30fc\u30eb\u8a2d\u5b9a\u3002"
        /// <summary>
        /// The native call takes zoneId, the text buffer and its size by reference, and the
        /// wrappers treat a zero result as success.
        /// </summary>
        [DllImport("IPHelper.dll")]
        public static extern long GetAdapterAddress(bool isIPv6, uint ifType, ref uint zoneId, StringBuilder address, ref uint length);
        #endregion

        /// <summary>
        /// \u30cd\u30c3\u30c8\u30ef\u30fc\u30af\u30a2\u30c0\u30d7\u30bf\u306eIP\u30a2\u30c9\u30ec\u30b9\u3092\u53d6\u5f97\u3059\u308b\u3002
        /// </summary>
        public static System.Net.IPAddress GetAdapterAddress(bool isIPv6, uint ifType)
        {
            try
            {
                uint zone = 0;
                uint length = 0;
                StringBuilder sb = new StringBuilder(256);
                // The buffer's capacity of 256 is passed as the size the native side may fill.
                length = (uint)sb.Capacity;

                long ret = GetAdapterAddress(isIPv6, ifType, ref zone, sb, ref length);
                // Only the low 32 bits decide success; any nonzero value there returns null
                // without parsing.
                ret = ret & 0xFFFFFFFF;
                if (ret != 0)
                {
                    return null;
                }

                IPAddress ip = null;

                // Text such as "fe80::1%12" splits into "fe80::1" and "12", so only the address
                // part is parsed; text without '%' is parsed whole.
                string[] addr = sb.ToString().Split('%');
                if (addr.Length > 1)
                {
                    ip = IPAddress.Parse(addr[0]);
                }
                else
                {
                    ip = IPAddress.Parse(sb.ToString());
                }
                return ip;

            }
            catch (Exception e)
            {
                // Parse errors and other exceptions are logged here and then fall through to the
                // null return.
                System.Diagnostics.Debugger.Log(0, "ERROR", "[IPHelperNET.dll]  CIPHelper.GetAdapterAddress()  NG:" + e.Message);
            }

            return null;
        }

        /// <summary>
        /// \u30cd\u30c3\u30c8\u30ef\u30fc\u30af\u30a2\u30c0\u30d7\u30bf\u306eIP\u30a2\u30c9\u30ec\u30b9\u3092\u53d6\u5f97\u3059\u308b\u3002
        /// </summary>
        public static System.Net.IPAddress GetAdapterAddress(bool isIPv6, uint ifType, ref uint zoneId)
        {
            try
            {
                uint length = 0;
                StringBuilder sb = new StringBuilder(256);
                length = (uint)sb.Capacity;

                // zoneId is passed straight through, so the caller's variable receives whatever
                // zone the native call writes.
                long ret = GetAdapterAddress(isIPv6, ifType, ref zoneId, sb, ref length);
                ret = ret & 0xFFFFFFFF;
                if (ret != 0)
                {
                    return null;
                }

                IPAddress ip = null;

                string[] addr = sb.ToString().Split('%');
                if (addr.Length > 1)
                {
                    ip = IPAddress.Parse(addr[0]);
                }
                else
                {
                    ip = IPAddress.Parse(sb.ToString());
                }
                return ip;

            }
            catch (Exception e)
            {
                System.Diagnostics.Debugger.Log(0, "ERROR", "[IPHelperNET.dll]  CIPHelper.GetAdapterAddress()  NG:" + e.Message);
            }

            return null;
        }

    }
}
