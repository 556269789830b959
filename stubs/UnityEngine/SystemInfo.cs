// Stand-in for UnityEngine.SystemInfo: this machine's values.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        public static string deviceModel
        {
            get
            {
                const string dmi = "/sys/class/dmi/id/product_name";
                string model = System.IO.File.Exists(dmi) ? System.IO.File.ReadAllText(dmi).Trim() : "";
                return model.Length > 0 ? model : RuntimeInformation.OSArchitecture.ToString();
            }
        }
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }
}
