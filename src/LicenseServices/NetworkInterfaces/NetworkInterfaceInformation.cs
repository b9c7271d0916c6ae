using System;
using System.Management;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;

namespace LicenseServices.NetworkInterfaces
{
    /// <summary>
    /// Basic network interface information
    /// </summary>
    public class NetworkInterfaceInformation : IEquatable<NetworkInterfaceInformation>
    {
        private string _name;
        private string _description;
        private string _type;
        private string _macAddress;
        private string _ipAddress;

        public string Name { get { return _name; } set { _name = value; } }
        public string Description { get { return _description; } }
        public string Type { get { return _type; } }
        public string MacAddress { get { return _macAddress; } }
        public string IpAddress { get { return _ipAddress; } }
        public string HardwareId { get; set; }
        public uint CreationTimestampOfHardwareId { get; set; }
        public decimal ReceiveSpeedInKbps { get; set; }

        public NetworkInterfaceInformation() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetworkInterfaceInformation(string name, string description, string type, 
                                           PhysicalAddress macAddress, string ipAddress) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(NetworkInterfaceInformation other) { return true; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) { return true; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode() { return 0; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(NetworkInterfaceInformation lhs, NetworkInterfaceInformation rhs) { return true; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(NetworkInterfaceInformation lhs, NetworkInterfaceInformation rhs) { return true; }

        /// <summary>
        /// The system's own id where no network interface gives one (WMI, on Windows only; elsewhere null)
        /// </summary>
        public static string GetHardwareIdAlternate()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return null;

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct"))
            {
                foreach (ManagementBaseObject system in searcher.Get())
                    return (string)system["UUID"];
            }

            return null;
        }

        /// <summary>
        /// The WMI adapter of a network interface (WMI exists on Windows only; elsewhere null)
        /// </summary>
        public static ManagementObjectCollection GetManagementObjectFromNetworkInterface(NetworkInterface networkInterface)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return null;

            string query = String.Format("SELECT * FROM Win32_NetworkAdapter WHERE GUID = '{0}'", networkInterface.Id);
            return new ManagementObjectSearcher(query).Get();
        }

        /// <summary>
        /// The hardware id of a WMI adapter: its MAC address
        /// </summary>
        public static string GetHardwareId(ManagementBaseObject adapter)
        {
            string macAddress = (string)adapter["MACAddress"];
            return macAddress != null ? macAddress.Replace(":", String.Empty) : null;
        }

        public static decimal GetReceiveSpeedInKbps(NetworkInterface networkInterface)
        {
            return networkInterface.Speed / 1000m;
        }
    }
}
