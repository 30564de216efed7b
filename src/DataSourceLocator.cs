/*
 * Collects database server instances from the local registry, read through the 32-bit view and, on
 * a 64-bit system, also the 64-bit view, and optionally from a network scan by
 * SqlDataSourceEnumerator. FindRegistryServers returns the registry entries as found. FindServers
 * merges both sources, sorts them by their "server\instance" text and drops repeats. A static list
 * of server names is also held here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Linq;
using Microsoft.Win32;

internal sealed partial class DataSourceLocator
{
	/// <summary>
	/// Adds one entry per value name under a fixed subkey, with this machine's name as the server,
	/// the value name as the instance and no version. A missing subkey adds nothing.
	/// </summary>
	private static void AddRegistryServers(RegistryKey baseKey, ref DataSourceLocator.DataSourceList list)
	{
		string machineName = Environment.MachineName;
		try
		{
			RegistryKey registryKey = baseKey.OpenSubKey(StringDecoder.Decode(49314058));
			if (registryKey != null)
			{
				string[] valueNames = registryKey.GetValueNames();
				foreach (string instanceName in valueNames)
				{
					DataSourceLocator.DataSourceInfo item = new DataSourceLocator.DataSourceInfo();
					item.SetServerName(machineName);
					item.SetInstanceName(instanceName);
					list.Add(item);
				}
				registryKey.Close();
			}
		}
		catch (Exception ex)
		{
			// Any failure surfaces as a plain Exception that names the base key, followed by the
			// original message text.
			throw new Exception(string.Format(StringDecoder.Decode(49313993) + Environment.NewLine, baseKey.Name) + ex.Message);
		}
	}

	/// <summary>
	/// Repeats are kept here, so an instance seen in both views can appear twice.
	/// </summary>
	public static DataSourceLocator.DataSourceList FindRegistryServers()
	{
		DataSourceLocator.DataSourceList list = new DataSourceLocator.DataSourceList();
		using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
		{
			DataSourceLocator.AddRegistryServers(baseKey, ref list);
		}
		if (Environment.Is64BitOperatingSystem)
		{
			using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			{
				DataSourceLocator.AddRegistryServers(baseKey, ref list);
			}
		}
		return list;
	}

	public static DataSourceLocator.DataSourceList FindServers(bool localOnly)
	{
		DataSourceLocator.DataSourceList list = new DataSourceLocator.DataSourceList();
		list.AddRange(DataSourceLocator.FindRegistryServers());
		if (!localOnly)
		{
			// Queried only when localOnly is false. Cells are read with ToString, so a DBNull
			// instance becomes an empty string and the entry's server info is the bare server
			// name.
			foreach (DataRow dataRow in SqlDataSourceEnumerator.Instance.GetDataSources().Rows)
			{
				string serverName = dataRow[StringDecoder.Decode(49313925)].ToString();
				string instanceName = dataRow[StringDecoder.Decode(49313908)].ToString();
				string version = dataRow[StringDecoder.Decode(49313897)].ToString();
				DataSourceLocator.DataSourceInfo item = new DataSourceLocator.DataSourceInfo();
				item.SetServerName(serverName);
				item.SetInstanceName(instanceName);
				item.SetVersion(version);
				list.Add(item);
			}
		}
		// Entries are sorted by server info, then only the first entry for each server and instance
		// is kept. For example, an instance found in both registry views appears once.
		IEnumerable<DataSourceLocator.DataSourceInfo> enumerable = from n in list
		orderby n.GetServerInfo()
		select n;
		// OrderBy keeps the original order among equal keys, and registry entries were added
		// first. So a registry entry beats a network entry with the same text, and that network
		// entry's version is dropped. The == test is case-sensitive, so names that differ only in
		// case both stay.
		list = new DataSourceLocator.DataSourceList();
		foreach (DataSourceLocator.DataSourceInfo candidate in enumerable.ToList<DataSourceLocator.DataSourceInfo>())
		{
			if (list.Where((DataSourceLocator.DataSourceInfo x) => x.GetServerInfo() == candidate.GetServerInfo()).Count<DataSourceLocator.DataSourceInfo>() == 0)
			{
				list.Add(candidate);
			}
		}
		return list;
	}

	public static IEnumerable<string> GetServerNames()
	{
		return DataSourceLocator.serverNames;
	}

	public static void SetServerNames(IEnumerable<string> value)
	{
		DataSourceLocator.serverNames = value;
	}

	/// <summary>
	/// Static, so one value is shared by all callers; it is null until SetServerNames runs.
	/// </summary>
	private static IEnumerable<string> serverNames;

	public sealed partial class DataSourceInfo
	{
		public override string ToString()
		{
			return this.GetServerInfo();
		}

		public void SetServerName(string value)
		{
			this.serverName = value;
		}

		public string GetInstanceName()
		{
			return this.instanceName;
		}

		public void SetInstanceName(string value)
		{
			this.instanceName = value;
		}

		public void SetVersion(string value)
		{
			this.version = value;
		}

		/// <summary>
		/// "server\instance", or the server alone when the instance is empty.
		/// </summary>
		public string GetServerInfo()
		{
			return string.IsNullOrEmpty(this.instanceName) ? this.serverName : this.serverName + "\\" + this.instanceName;
		}

		private string serverName;

		private string instanceName;

		private string version;
	}

	public sealed class DataSourceList : List<DataSourceLocator.DataSourceInfo>
	{
		public DataSourceList()
		{
		}
	}
}
