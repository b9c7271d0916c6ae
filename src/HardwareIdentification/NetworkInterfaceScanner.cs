/*
 * Derives a hardware id for the host from its network adapters and caches it. GetInterfaceList
 * first uses GetAdapterName and MatchesFilter to check that some non-loopback adapter has a
 * non-empty physical address. If one does, GetMacAddress picks the id from the running adapters;
 * otherwise GetHardwareIdAlternate supplies it. A blank id raises InvalidOperationException, so
 * uuid only ever holds a non-blank value. GetInterfaceList returns the networkInterfaces list,
 * which only GetMacAddress builds; it stays null until that method first finds a running
 * non-loopback adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using LicenseServices.NetworkInterfaces;

namespace HardwareIdentification
{
	internal class NetworkInterfaceScanner
	{
		private List<NetworkInterfaceInformation> networkInterfaces;

		private string uuid;

		/// <summary>
		/// The host's hardware id, as GetInterfaceList works it out.
		/// </summary>
		public string Uuid
		{
			get
			{
				// The first read runs the full scan. GetInterfaceList either stores a non-blank id
				// or throws, so later reads return the cached value without touching the adapters.
				if (this.uuid == null)
				{
					this.GetInterfaceList();
				}
				return this.uuid;
			}
		}

		public List<NetworkInterfaceInformation> GetInterfaceList()
		{
			List<NetworkInterfaceInformation> result = null;
			string text = MatchesFilter(GetAdapterName()) ? GetMacAddress() : LicenseServices.NetworkInterfaces.NetworkInterfaceInformation.GetHardwareIdAlternate();
			if (string.IsNullOrWhiteSpace(text))
			{
				throw new InvalidOperationException(Bootstrap.Bootstrapper.om(21985));
			}
			this.uuid = text;
			result = this.networkInterfaces;
			return result;
		}

		/// <summary>
		/// Any non-blank string passes. An adapter with an empty address, or no adapter at all,
		/// sends GetInterfaceList to the alternate id.
		/// </summary>
		public bool MatchesFilter(string e)
		{
			return !string.IsNullOrWhiteSpace(e);
		}

		/// <summary>
		/// Prefers the first non-loopback adapter that is up, then falls back to the first
		/// non-loopback one. Returns null when only loopback adapters exist or there are no
		/// adapters.
		/// </summary>
		public string GetAdapterName()
		{
			List<NetworkInterface> list = NetworkInterface.GetAllNetworkInterfaces().ToList();
			if (list.Any())
			{
				List<NetworkInterface> source = list.Where((NetworkInterface networkInterface) => networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToList();
				if (source.Any())
				{
					List<NetworkInterface> list2 = source.Where((NetworkInterface networkInterface) => networkInterface.OperationalStatus == OperationalStatus.Up).ToList();
					if (list2.Any())
					{
						return list2.First().GetPhysicalAddress().ToString();
					}
					return source.First().GetPhysicalAddress().ToString();
				}
			}
			return null;
		}

		public string GetMacAddress()
		{
			uint num = 0u;
			string result = null;
			List<NetworkInterface> source = NetworkInterface.GetAllNetworkInterfaces().ToList().Where((NetworkInterface networkInterface) => networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToList();
			if (source.Any())
			{
				List<NetworkInterface> networkInterfaceList = source.Where((NetworkInterface networkInterface) => networkInterface.OperationalStatus == OperationalStatus.Up).ToList();
				if (networkInterfaceList.Any())
				{
					// The list is rebuilt on each call, so entries from an earlier scan are
					// dropped.
					this.networkInterfaces = new List<NetworkInterfaceInformation>();
					int num2 = -1;
					while (true)
					{
						num2++;
						if (num2 >= networkInterfaceList.Count)
						{
							break;
						}
						NetworkInterface networkInterfaceFromList = networkInterfaceList[num2];
						System.Net.NetworkInformation.IPInterfaceProperties iPProperties = networkInterfaceFromList.GetIPProperties();
						UnicastIPAddressInformationCollection unicastAddresses = iPProperties.UnicastAddresses;
						List<UnicastIPAddressInformation> list = unicastAddresses.Where((UnicastIPAddressInformation address) => address.Address.AddressFamily == AddressFamily.InterNetwork).ToList();
						// An adapter with no unicast address at all is skipped. IPv4 is preferred
						// only when choosing which address to test for emptiness.
						if (string.IsNullOrEmpty((list.Any() ? list : unicastAddresses.ToList()).FirstOrDefault()?.Address.ToString()))
						{
							continue;
						}
						ManagementBaseObject managementBaseObject = null;
						var managementObjectFromNetworkInterface = LicenseServices.NetworkInterfaces.NetworkInterfaceInformation.GetManagementObjectFromNetworkInterface(networkInterfaceFromList);
						if (managementObjectFromNetworkInterface != null)
						{
							// Only the first management object is kept. The finally block disposes
							// the enumerator even when MoveNext throws.
							var enumerator = managementObjectFromNetworkInterface.GetEnumerator();
							try
							{
								if (enumerator.MoveNext())
								{
									managementBaseObject = enumerator.Current;
								}
							}
							finally
							{
								((IDisposable)enumerator)?.Dispose();
							}
						}
						if (managementBaseObject == null)
						{
							continue;
						}
						string hardwareId = LicenseServices.NetworkInterfaces.NetworkInterfaceInformation.GetHardwareId(managementBaseObject);
						decimal receiveSpeedInKbps = LicenseServices.NetworkInterfaces.NetworkInterfaceInformation.GetReceiveSpeedInKbps(networkInterfaceFromList);
						if (receiveSpeedInKbps != 0m)
						{
							List<NetworkInterfaceInformation> list2 = networkInterfaces;
							NetworkInterfaceInformation networkInterfaceInformation = new NetworkInterfaceInformation();
							string name = networkInterfaceFromList.Name;
							networkInterfaceInformation.Name = name;
							networkInterfaceInformation.HardwareId = hardwareId;
							// num never changes, so each entry's timestamp is 0.
							networkInterfaceInformation.CreationTimestampOfHardwareId = num;
							networkInterfaceInformation.ReceiveSpeedInKbps = receiveSpeedInKbps;
							list2.Add(networkInterfaceInformation);
						}
					}
					// With two or more entries, the fastest wins: speeds of 100000 and 1000000
					// Kbps give the second adapter's HardwareId. With one entry or none, the
					// result is instead the MAC of the first running adapter, which need not be
					// the listed one.
					if (networkInterfaces.Count() > 1)
					{
						networkInterfaces = networkInterfaces.OrderByDescending((NetworkInterfaceInformation network) => network.ReceiveSpeedInKbps).ToList();
						result = networkInterfaces.First().HardwareId;
					}
					else
					{
						result = networkInterfaceList.First().GetPhysicalAddress().ToString();
					}
				}
			}
			return result;
		}
	}
}
