using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace pellaVo
{
    /// <summary>
    /// Builds the hardware id of this machine (gsUniqueID.GetUniqueID) from the origin text and,
    /// as chosen, the Windows serial number and the disk drive signature read through WMI.
    /// </summary>
    public static class SystemInfo
    {
        public static bool UseWindowsSerialNumber = false;
        public static bool UseDiskDriveSignature = false;

        public static string GetSystemInfo(string origen)
        {
            string info = origen;
            if (UseWindowsSerialNumber) info += GetWmiValue("Win32_OperatingSystem", "SerialNumber");
            if (UseDiskDriveSignature) info += GetWmiValue("Win32_DiskDrive", "Signature");

            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(info));
            StringBuilder id = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                if (i > 0 && i % 2 == 0) id.Append('-');
                id.Append(hash[i].ToString("X2"));
            }
            return id.ToString();
        }

        // First value found of the property; empty where the machine doesn't give it.
        static string GetWmiValue(string wmiClass, string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        if (mo[property] != null) return mo[property].ToString();
                    }
                }
            }
            catch
            {
            }
            return "";
        }
    }
}
