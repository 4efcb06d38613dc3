using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace LordaTo.CommonApi.StyleGrab
{
    public class WMICardGrab
    {
        /// <summary>
        /// The SHA-1, in hex, of the MAC address of this machine's first network card that has one.
        /// </summary>
        public static string GetSHA1MachineCode()
        {
            string mac = "";
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                string address = nic.GetPhysicalAddress().ToString();
                if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && address.Trim('0') != "")
                {
                    mac = address;
                    break;
                }
            }
            using (SHA1 sha1 = SHA1.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha1.ComputeHash(Encoding.ASCII.GetBytes(mac)))
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}
