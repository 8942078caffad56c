// Stand-in for the IVI Configuration Server interop (Ivi.ConfigServer.Interop), which no package
// registry serves. It holds only the members that this library calls: sessions keep their data
// components in memory, and a configuration store is read from a plain XML file that lists
// software modules, for example:
//   <IviConfigStore>
//     <SoftwareModule Name="ag34401" Prefix="ag34401" ModulePath="" ProgID=""
//                     SupportedInstrumentModels="34401A,34410A" />
//   </IviConfigStore>
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Win32;

namespace Ivi.ConfigServer.Interop
{
	public class IviDataComponent
	{
		public string Name { get; set; } = string.Empty;
		public bool ReadOnly { get; set; }
		public string UsedInSession { get; set; } = string.Empty;
	}

	public class IviString : IviDataComponent
	{
		public string Value { get; set; } = string.Empty;
	}

	public class IviBoolean : IviDataComponent
	{
		public bool Value { get; set; }
	}

	public class IviInteger : IviDataComponent
	{
		public int Value { get; set; }
	}

	public class IviDataComponentCollection
	{
		private readonly List<IviDataComponent> m_components = new List<IviDataComponent>();

		/// <summary>
		/// Throws COMException when no component has the name, as the COM collection does.
		/// </summary>
		public IviDataComponent this[string name]
		{
			get
			{
				IviDataComponent found = m_components.Find(c => c.Name == name);
				if (found == null)
					throw new COMException("No data component named " + name);
				return found;
			}
		}

		public void Add(IviDataComponent component)
		{
			m_components.Add(component);
		}
	}

	public class IviSession
	{
		public IviDataComponentCollection DataComponents { get; } = new IviDataComponentCollection();
	}

	public class IviLogicalName
	{
		public IviSession Session { get; set; }
	}

	public class IviSoftwareModule
	{
		public string Name { get; set; } = string.Empty;
		public string Prefix { get; set; } = string.Empty;
		public string ModulePath { get; set; } = string.Empty;
		public string ProgID { get; set; } = string.Empty;
		public string SupportedInstrumentModels { get; set; } = string.Empty;
	}

	public class IviConfigStore
	{
		private readonly List<IviSoftwareModule> m_softwareModules = new List<IviSoftwareModule>();

		/// <summary>
		/// Data\IviConfigurationStore.xml under the IVI root folder named in the registry.
		/// </summary>
		public string MasterLocation
		{
			get
			{
				string root = string.Empty;
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IVI"))
				{
					if (key != null)
						root = (string)key.GetValue("IVIStandardRootDir", string.Empty);
				}
				return Path.Combine(root, "Data", "IviConfigurationStore.xml");
			}
		}

		public IEnumerable SoftwareModules
		{
			get { return m_softwareModules; }
		}

		public void Deserialize(string path)
		{
			XmlDocument document = new XmlDocument();
			document.Load(path);
			m_softwareModules.Clear();
			foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("SoftwareModule"))
			{
				IviSoftwareModule module = new IviSoftwareModule();
				module.Name = element.GetAttribute("Name");
				module.Prefix = element.GetAttribute("Prefix");
				module.ModulePath = element.GetAttribute("ModulePath");
				module.ProgID = element.GetAttribute("ProgID");
				module.SupportedInstrumentModels = element.GetAttribute("SupportedInstrumentModels");
				m_softwareModules.Add(module);
			}
		}
	}
}
