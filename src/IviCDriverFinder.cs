namespace Agilent.TMFramework.InternalUtils
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Reflection;
	using Ivi.ConfigServer.Interop;
	using Microsoft.Win32;
	using System.Collections;

	/// <summary>
	/// The IviCDriverFinder class contains methods to search the IviConfigStore.xml for 
	/// IviC drivers (implementaiton .dll, header file, and function panel).  The methods
	/// will also determine the path to the bin, include, and drivers directory for the IviC
	/// driver.  This is quite a bit more complex then the VXIpnp IviDriver, which does not have these capabilities 
	/// </summary> 
	public sealed class IviCDriverFinder 
	{	

		/// <summary>
		/// Construct an IviCDriverFinder by reading the default Config Store
		/// </summary>
		public IviCDriverFinder()
		{
			IviConfigStore configStore = new IviConfigStore(); 
			// Loads the master store from disk; any failure to deserialize propagates out of the
			// constructor.
			configStore.Deserialize(configStore.MasterLocation);		
			this.Setup(configStore);
			
		}

		/// <summary>
		/// Construct an IviCDriverFinder with the given IviConfigStore
		/// </summary>
		[CLSCompliant(false)] 
		public IviCDriverFinder(IviConfigStore configStore)
		{
			if (configStore == null) 
			{
				throw new ArgumentNullException("configStore");
			}
			this.Setup(configStore); 	
		}

		private void Setup(IviConfigStore configStore) 
		{
		
			m_configStore = configStore;
			// Keys are module names, so the list is ordered by name and DriverPrefixes follows
			// that order.
			m_iviCDrivers = new SortedList();
			this.ScanConfigStore();
		}
		/// <summary>
		/// Returns the IviConfigStore wrapper class associated with this driver finder class
		/// </summary> 
		[CLSCompliant(false)] 
		public IviConfigStore ConfigStore 
		{
			get 
			{
				return m_configStore;
			}
		}

		/// <summary>
		/// Returns an array of Prefixes of the IviCDrivers that are present in the IviConfigStore
		/// </summary>
		public string [] DriverPrefixes
		{
			get
			{
				string[] theDriverPrefixes = new string [m_iviCDrivers.Count];  
				IList values; 
				values = m_iviCDrivers.GetValueList(); 
				for (int i = 0; i < values.Count; i++)
				{
					IviCDriverInfo temp = (IviCDriverInfo) values[i];
					theDriverPrefixes[i] = (string) temp.Prefix; 
				}
				return theDriverPrefixes; 
			}
		}

		/// <summary>
		/// Base directory of the IviC drivers, read from the registry
		/// </summary>
		public static string IviCDriverBaseDir
		{
			get
			{
				// The registry value is cached once found; an empty result is not cached, so each
				// read retries the registry until a path appears.
				if (s_ivicDriverBaseDir.Length == 0) 
				{
					s_ivicDriverBaseDir = RegSearchForIviCPath(); 
				}
				return s_ivicDriverBaseDir; 
			}
		}

		/// <summary>
		/// Bin directory of the IviC drivers
		/// </summary>
		public static string IviCDriverBinDir
		{
			get
			{
				string binDir = string.Empty;
				if (IviCDriverBaseDir.Length > 0) 
				{
					binDir = System.IO.Path.Combine(IviCDriverBaseDir,"Bin"); 
				}
				return binDir; 
			}
		}

		/// <summary>
		/// Drivers directory of the IviC drivers
		/// </summary>
		public static string IviCDriverDriversDir
		{
			get
			{
				string driversDir = string.Empty;
				if (IviCDriverBaseDir.Length > 0) 
				{
					driversDir = System.IO.Path.Combine(IviCDriverBaseDir, "Drivers"); 
				}
				return driversDir; 
			}
		}

		/// <summary>
		/// Include directory of the IviC drivers
		/// </summary>
		public static string IviCDriverIncludeDir
		{
			get
			{
				string includeDir = string.Empty;
				if (IviCDriverBaseDir.Length > 0) 
				{
					includeDir = System.IO.Path.Combine(IviCDriverBaseDir, "Include"); 
				}
				return includeDir; 
			}
		}

		/// <summary>
		/// Attempts to return the IviC Driver Prefix for the instrument name given.  Returns an empty string
		/// if the instrument could not be found.
		/// </summary>
		public string IviCDriverPrefixForInstrument(string instrumentName)
		{		
			string IviCDriver = string.Empty; 
			// Matching is case-insensitive and by suffix, e.g. "Agilent 34401A" matches a
			// supported model "34401a"; the first driver in name order that matches wins.
			string inputModel = instrumentName.ToLower(); 
			bool hitFlag = false;
			foreach(IviCDriverInfo driverInfo in m_iviCDrivers.Values) 
			{
				string supMod = driverInfo.SupportedModels;
				string [] model = supMod.Split(',');
				foreach (string tempModel in model)  
				{
					string trimmedModel = tempModel.Trim().ToLower();
					// Empty entries from trailing or doubled commas are skipped, otherwise every
					// name would match an empty suffix.
					if (trimmedModel.Length > 0 && inputModel.EndsWith(trimmedModel)) 
					{
						hitFlag = true;
						break;
					}
				}
				if (hitFlag == true) 
				{
					IviCDriver = driverInfo.Prefix;
					break;
				}
			}

			//If we didn't get a complete hit (using the full
			//model number), try a partial match
			if (hitFlag == false) 
			{
				// Only reached when no full model matched; the partial rule lives in
				// DriverFinderUtils.
				IviCDriver = DriverFinderUtils.PrefixForModelInfo(DriverPrefixes, instrumentName, false);
			}
			return IviCDriver;
		}

		

		/// <summary>
		/// For a given prefix, this method will return the IviComDriverSoftwareModule in the IviConfigStore pointed to by the current driver finder
		/// </summary> 
		[CLSCompliant(false)] 
		public IviSoftwareModule GetIviSoftwareModule(string prefix)
		{
			foreach (IviSoftwareModule temp in m_configStore.SoftwareModules) 
			{
				// Prefix comparison is exact and case-sensitive; the first module that also passes
				// the IVI-C check is returned.
				if (temp.Prefix == prefix) 
				{
					if (IviCDriverFinder.IsSoftwareModuleIviC(temp) == true) 
					{
						return temp;
					}
				}
			}
			return null;	
		}
				

		/// <summary>
		/// Given any software module determine if it is an IviC driver, in which case the method returns true and
		/// false if not. 
		/// </summary>
		[CLSCompliant(false)] 
		public static bool IsSoftwareModuleIviC(IviSoftwareModule swModule)
		{
			// A module counts as IVI-C only when its panel, dll and header files are all found and
			// its ModulePath is empty or points at a file that does not exist.
			if (swModule.Prefix != string.Empty) 
			{
				bool dllExist = DriverFinderUtils.VppIviCDllExists(IviCDriverDriversDir, IviCDriverBinDir,swModule.Prefix); 
				bool hExist = DriverFinderUtils.VppIviCHExists(IviCDriverDriversDir, IviCDriverIncludeDir, swModule.Prefix);
				bool fpExist = DriverFinderUtils.VppIviCFPExists(IviCDriverDriversDir, swModule.Name, swModule.Prefix); 	
				if (fpExist == true)
				{
					if (dllExist == true) 
					{
						if (hExist == true) 
						{
							string more_info = swModule.ModulePath; 
							if ((more_info == string.Empty) || (!System.IO.File.Exists(more_info)))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// For a given IviC Driver prefix, returns the path to the .dll file with read access.
		/// </summary>
		/// <remarks>
		/// Usually the path is: &lt;install_dir&gt;\cldevsrv\sysdrivers\agilent***\build_drv_rel_noeval\***_32.dll. This method
		/// should always be preferred when trying to find an IviC driver then type it in since it will adapt to field
		/// installations.  This method will return a empty string if the file is not found. 
		/// </remarks>
		public string GetIviCDllPath(string prefix)
		{
			IviSoftwareModule iviCModule; 
			iviCModule = this.GetIviSoftwareModule(prefix); 
			if (iviCModule != null) 
			{
				string ivicDriverDir; 
				ivicDriverDir = DriverFinderUtils.GetVppIviCDriverDir(IviCDriverDriversDir, iviCModule.Name, prefix);
				return DriverFinderUtils.GetVppIviCDllPath(ivicDriverDir, IviCDriverBinDir, prefix);
			}
			return string.Empty; 
		}

		/// <summary>
		/// For a given IviC Driver prefix, returns the path to the .h file with read access.  
		/// </summary>
		/// <remarks>
		/// Usually the path is &lt;install_dir&gt;\cldevsrv\sysdrivers\agilent***\include\***.h
		/// This method will return a empty string if the file is not found.
		/// </remarks>
		public string GetIviCHPath(string prefix) 
		{
			IviSoftwareModule iviCModule; 
			iviCModule = this.GetIviSoftwareModule(prefix); 
			if (iviCModule != null) 
			{
				string ivicDriverDir; 
				ivicDriverDir = DriverFinderUtils.GetVppIviCDriverDir(IviCDriverDriversDir, iviCModule.Name,prefix);
				return DriverFinderUtils.GetVppIviCHPath(ivicDriverDir, IviCDriverIncludeDir, prefix); 
			}
			return string.Empty; 
		}

		/// <summary>
		/// For a given IviC Driver prefix, returns the path to the .fp file with read access.  
		/// </summary>
		/// <remarks>
		/// Usually the path is &lt;install_dir&gt;\cldevsrv\sysdrivers\agilent***\drv_panels\***.fp
		/// This method will return a empty string if the file is not found.
		/// </remarks>
		public string GetIviCFPPath(string prefix) 
		{
			IviSoftwareModule iviCModule; 
			iviCModule = this.GetIviSoftwareModule(prefix); 
			if (iviCModule != null) 
			{
				return DriverFinderUtils.GetVppIviCFPPath(IviCDriverDriversDir, iviCModule.Name,prefix);
			}
			return string.Empty; 
		}

		

		private void ScanConfigStore()
		{
			foreach (IviSoftwareModule swModule in m_configStore.SoftwareModules) 
			{
				if (IviCDriverFinder.IsSoftwareModuleIviC(swModule) == true) 
				{
					IviCDriverInfo iviDriver = new IviCDriverInfo(swModule.Prefix, swModule.SupportedInstrumentModels, swModule.ModulePath);
					// SortedList.Add throws ArgumentException on a duplicate module name, so two
					// IVI-C modules with one name make construction fail.
					m_iviCDrivers.Add(swModule.Name, iviDriver); 
				}
			}
		}

		private static string RegSearchForIviCPath()
		{
			//Check the registry for IviC base dir. 
			RegistryKey key =  
				Registry.LocalMachine.OpenSubKey(s_ivicRegPath);
			if (key != null)
			{
				string ret_val;														
				// A missing value returns null from GetValue, which is mapped to an empty string
				// so callers can test Length.
				ret_val = (string)key.GetValue(s_ivicPathRegKeyName);
				key.Close();
				if (ret_val == null) 
				{
					return string.Empty;
				}
				else 
				{
					return ret_val; 
				}
			}
			return string.Empty;			
		}

		private IviConfigStore m_configStore;
		private SortedList m_iviCDrivers;
		private static string s_ivicDriverBaseDir = string.Empty;
		private static string s_ivicRegPath = @"SOFTWARE\IVI";
		private static string s_ivicPathRegKeyName = @"IVIStandardRootDir";
	}

	/// <summary>
	/// For wrapping IviC drivers
	/// </summary>
	public sealed class IviCWrapperUtils 
	{
		private IviCWrapperUtils() 
		{
		}

		/// <summary>
		/// Wrapper name suffix (version information)
		/// </summary>
		public static string WrapperNameSuffix
		{
			get 
			{
				System.Version currentWrapperVersion1 = Assembly.GetExecutingAssembly().GetName().Version; 
				// Only major and minor of this assembly go into the name, e.g. version 2.1 and
				// prefix "ag34401" give "ag34401IviCNETWrapper.2.1.dll".
				string friendlyVersion = "." + currentWrapperVersion1.Major.ToString() + "." + currentWrapperVersion1.Minor.ToString();
				return "IviCNETWrapper" + friendlyVersion; 
			}
		}

		/// <summary>
		/// Construct the wrapper file name for given prefix
		/// </summary> 
		public static string WrapperFileName(string prefix)
		{
			string assemblyFileName = prefix + WrapperNameSuffix + ".dll";
			return assemblyFileName;
		}

		/// <summary>
		/// Get path to existing wrapper with same prefix, returns empty string if file not found
		/// </summary> 
		public static string PathToExistingWrapper(string prefix) 
		{
			string assemblyFullFileName = UserCreatedWrapperFullFileName(prefix);
			if (System.IO.File.Exists(assemblyFullFileName)) 
			{
				// GetAssemblyName throws if the file is not a managed assembly, so a stray file of
				// that name raises an exception instead of being returned.
				AssemblyName wrapper = AssemblyName.GetAssemblyName(assemblyFullFileName);
				return assemblyFullFileName;
			}
			return string.Empty;
		}

		/// <summary> 
		/// Directory to put the wrapper.  Currently put it in the same place the actual IviC driver would go 
		/// </summary>
		public static string UserCreatedWrapperInstallDir
		{
			get 
			{
				return IviCDriverFinder.IviCDriverBinDir; 
			}
		}

		/// <summary>
		/// Full path to where the InteropAssembly would be stored
		/// </summary> 
		public static string UserCreatedWrapperFullFileName(string prefix) 
		{
			string installDir = UserCreatedWrapperInstallDir;
			string wrapperFileName = WrapperFileName(prefix);
			// If no IVI-C base directory is registered, installDir is empty and the result is just
			// the bare file name.
			string fullPath = System.IO.Path.Combine(installDir, wrapperFileName);
			return fullPath;
		}

		/// <summary>
		/// Gets full path to DLL if it exists
		/// </summary>
		public static string PathToRawDriver(string prefix) 
		{
			string installDir = IviCDriverFinder.IviCDriverBinDir;
			string driver64Path = System.IO.Path.Combine(installDir, prefix + ".dll");
			string driver32Path = System.IO.Path.Combine(installDir, prefix + "_32.dll");
			// The plain name is preferred over the _32 name; when neither exists the _32 path is
			// returned anyway, so callers must check that it exists.
			if (System.IO.File.Exists(driver64Path)) 
			{
				return driver64Path;
			}
			if (System.IO.File.Exists(driver32Path)) 
			{
				return driver32Path;
			}
			else 
			{
				return driver32Path;
			}
		}
	}
	
	/// <summary>
	/// This is a private class for organizing information about IVI-C Drivers.
	/// </summary>
	internal sealed class IviCDriverInfo
	{
		public IviCDriverInfo(string prefix, string supportedModels, string modulePath)				
		{
			this.m_prefix = prefix; 
			this.m_supportedModels = supportedModels;
			this.m_modulePath = modulePath;
		}
		public string Prefix
		{
			get
			{
				return m_prefix; 
			}
		}
		public string SupportedModels
		{
			get
			{
				return m_supportedModels; 
			}
		}
		private string m_prefix; 
		private string m_supportedModels;
		private string m_modulePath;
	}

	/// <summary>
	/// Contains information about a wrapper assembly. This is considered internal because it depends on
	/// specific Ivi features (ComDriver) which may not be supported by other instrument drivers
	/// </summary>
	public sealed class IviComDriverInteropAssemblyInfo
	{
		public string AssemblyName
		{
			set
			{
				// Setters map null to an empty string, so these properties never return null.
				m_assemblyName = (value != null) ? value : string.Empty; 
			}
			get
			{
				return m_assemblyName;
			}
		}
		public string CoclassName
		{
			set
			{
				m_coclassName = (value != null) ? value : string.Empty; 
			}
			get
			{
				return m_coclassName;
			}
		}
		public string TypeName
		{
			set
			{
				m_typeName = (value != null) ? value : string.Empty; 
			}
			get
			{
				return m_typeName;
			}
		}
		public string CodeBase
		{
			set
			{
				m_codeBase = (value != null) ? value : string.Empty; 
			}
			get
			{
				return m_codeBase;
			}
		}

		private string m_assemblyName = string.Empty; 
		private string m_coclassName = string.Empty; 
		private string m_typeName = string.Empty; 
		private string m_codeBase = string.Empty; 
	}
}
