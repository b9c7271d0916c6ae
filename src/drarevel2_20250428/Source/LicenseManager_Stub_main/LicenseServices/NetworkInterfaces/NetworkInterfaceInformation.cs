using System;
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

        public string Name { get { return _name; } }
        public string Description { get { return _description; } }
        public string Type { get { return _type; } }
        public string MacAddress { get { return _macAddress; } }
        public string IpAddress { get { return _ipAddress; } }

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
    }
}
