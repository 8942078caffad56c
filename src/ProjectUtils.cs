namespace Agilent.TMFramework.InternalUtils
{
	using System;
	using System.IO;
	using Microsoft.Win32;
	using System.Reflection;
	using System.Diagnostics;

	/// <summary>
	/// InstallPaths returns path structure of the system
	/// </summary>
	public sealed class InstallPaths
	{
		private InstallPaths()
		{
			// disallow derivation
		}

		/// <summary>
		/// gets the install directory of the current version of the test automation framework
		/// </summary>
		/// <returns>string</returns>
		private static string GetTMFrameworkInstallDir()
		{
			string frameworkDir = string.Empty;
			// The version suffix is appended below, e.g. assembly 2.1.5 reads
			// Software\Agilent\TMFramework\v2.1.5, with a "v" and the build number, unlike the
			// toolkit keys.
			string regSubkey = @"Software\Agilent\TMFramework";

			Version assemblyVersion = typeof(InstallPaths).Module.Assembly.GetName().Version;
			if (assemblyVersion != null) 
			{
				string versionKey = string.Format(@"\v{0}.{1}.{2}", assemblyVersion.Major.ToString(), 
					assemblyVersion.Minor.ToString(), assemblyVersion.Build.ToString());
				regSubkey += versionKey;

				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regSubkey); 
				if (regKey != null) 
				{
					// A key present without InstallDir yields an empty string, which callers treat
					// the same as no install.
					frameworkDir = (string)regKey.GetValue("InstallDir", string.Empty);
					
					regKey.Close();
				}
			}
			else 
			{
				Trace.WriteLine("Could not get version from InternalUtils assembly - GetTMFrameworkInstallDir returning blank string");
			}
			
			return frameworkDir;
		}

		/// <summary>
		/// gets the install directory of the current version of the test automation toolkit
		/// </summary>
		/// <returns>string</returns>
		private static string GetTMToolkitInstallDir()
		{
			string toolkitDir = string.Empty;
			string regSubkey = @"Software\Agilent\TMToolkit";
			
			Version assemblyVersion = typeof(InstallPaths).Module.Assembly.GetName().Version;
			if (assemblyVersion != null) 
			{
				// Only major and minor are used and there is no "v", e.g. 2.1.5 reads
				// Software\Agilent\TMToolkit\2.1.
				string versionKey = string.Format(@"\{0}.{1}", assemblyVersion.Major.ToString(), assemblyVersion.Minor.ToString());
				regSubkey += versionKey;

				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regSubkey); 
				if (regKey != null) 
				{
					toolkitDir = (string)regKey.GetValue("InstallDir", string.Empty);
					
					regKey.Close();
				}
			}
			else 
			{
				Trace.WriteLine("Could not get version from InternalUtils assembly - GetTMToolkitInstallDir returning blank string");
			}

			return toolkitDir;
		}

		/// <summary>
		/// gets the install directory of the current version of the vxipnp redist
		/// </summary>
		/// <returns>string</returns>
		private static string GetTMToolkitRedistInstallDir()
		{
			string toolkitRedistDir = string.Empty;
			string regSubkey = @"Software\Agilent\TMToolkitRedist";
			
			Version assemblyVersion = typeof(InstallPaths).Module.Assembly.GetName().Version;
			if (assemblyVersion != null) 
			{
				string versionKey = string.Format(@"\{0}.{1}", assemblyVersion.Major.ToString(), assemblyVersion.Minor.ToString());
				regSubkey += versionKey;

				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regSubkey); 
				if (regKey != null) 
				{
					toolkitRedistDir = (string)regKey.GetValue("InstallDir", string.Empty);
					
					regKey.Close();
				}
			}
			else 
			{
				Trace.WriteLine("Could not get version from InternalUtils assembly - GetTMToolkitRedistInstallDir returning blank string");
			}

			return toolkitRedistDir;
		}

		/// <summary>
		/// gets the install directory of the current version of the test automation framework during development
		/// </summary>
		/// <returns>string</returns>
		/// <remarks>looks for a environment variable SWOOSH_ROOT and appends static path (no devDir)</remarks>
		private static string GetTMFrameworkDevInstallDir()
		{
			string devDir = string.Empty;

			string swooshDir = System.Environment.GetEnvironmentVariable("SWOOSH_ROOT");
			if (!string.IsNullOrEmpty(swooshDir)) 
			{
				// The returned dev path already ends in a backslash and no subfolder is added for
				// it, so every directory getter falls back to this same folder.
				devDir = swooshDir + @"\swoosh\Src\BuiltComponents\Debug\";
			}	
			return devDir;
		}

		/// <summary>
		/// Returns the full path to the VXIpnp Framework or Dev Source Assemblies Directory
		/// </summary>
		/// <returns>string</returns>
		public static string GetTMFrameworkAssembliesDir() 
		{
			string tmfassemblydir = string.Empty;
			tmfassemblydir = InstallPaths.GetTMFrameworkInstallDir();
			// An empty registry result means no regular install; the result can still be empty if
			// SWOOSH_ROOT is unset too.
			if (tmfassemblydir.Length == 0) 
			{
				tmfassemblydir = InstallPaths.GetTMFrameworkDevInstallDir();
			}
			else 
			{
				tmfassemblydir = System.IO.Path.Combine(tmfassemblydir, @"Assemblies");
			}
			return tmfassemblydir;
		}

		/// <summary>
		/// Returns the full name to the VXIpnp framework driver wrapper directory
		/// </summary>
		/// <returns>string</returns>
		public static string GetTMFrameworkDriverWrappersDir() 
		{
			string wrpdir = string.Empty;
			wrpdir = InstallPaths.GetTMFrameworkInstallDir();
			if (wrpdir.Length == 0) 
			{
				wrpdir = InstallPaths.GetTMFrameworkDevInstallDir();
			}
			else 
			{
				wrpdir = System.IO.Path.Combine(wrpdir, @"Driver Wrappers");
			}
			return wrpdir;
		}

		/// <summary>
		/// returns the full path for the directory containing the VXIpnp framework primary interop assembly (PIA) modules
		/// </summary>
		/// <returns>string</returns>
		public static string GetTMFrameworkPiaDir() 
		{
			string piadir = string.Empty;
			piadir = InstallPaths.GetTMFrameworkInstallDir();
			if (piadir.Length == 0) 
			{
				piadir = InstallPaths.GetTMFrameworkDevInstallDir();
			}
			else 
			{
				piadir = System.IO.Path.Combine(piadir, @"Primary Interop Assemblies");
			}
			return piadir;
		}

		/// <summary>
		/// returns the full path to the toolkit bin directory
		/// </summary>
		/// <returns>string</returns>
		public static string GetTMToolkitBinDir() 
		{
			string tmtoolkitBin = string.Empty;

			tmtoolkitBin = InstallPaths.GetTMToolkitInstallDir();
			if (tmtoolkitBin.Length == 0) 
			{
				// Otherwise assume development environment
				tmtoolkitBin = InstallPaths.GetTMFrameworkDevInstallDir();
			}
			else 
			{
				tmtoolkitBin = System.IO.Path.Combine(tmtoolkitBin, @"Bin");
			}
			return tmtoolkitBin;
		}

		/// <summary>
		/// returns the full path to the redist bin directory
		/// </summary>
		/// <returns>string</returns>
		public static string GetTMToolkitRedistBinDir() 
		{
			string tmRedistBin = string.Empty;

			// First try the TMFRedist registry key (this will be set if using regular install))
			tmRedistBin = InstallPaths.GetTMToolkitRedistInstallDir();
			// With a redist install this returns its Bin; otherwise it falls back to the toolkit
			// Bin or the dev folder.
			if (tmRedistBin.Length > 0) 
			{
				tmRedistBin = System.IO.Path.Combine(tmRedistBin, @"Bin");
				return tmRedistBin;
			}
			// If TMFRedist was not found then return the GetTMToolkitBinDir()
			else 
			{
				tmRedistBin = InstallPaths.GetTMToolkitBinDir();
			}

			return tmRedistBin;
		}
	}

	/// <summary>
	/// Response for any DTE version utilities
	/// </summary>
	public sealed class DteUtils 
	{
		/// <summary>
		/// Determine if the VS DTE object version is 7.1 or better 7.11 or 8.0
		/// </summary>
		/// <param name="versionString">Version obtained from DTE.Version</param>
		/// <returns>True if version is greater than or equal to "7.1"</returns>
		/// <remarks>Caller should handle exceptions.</remarks>
		public static bool IsVisualStudioVersion71OrGreater(string versionString)
		{
			double version = 0.0;

			try 
			{
				// Invariant culture makes "7.1" parse the same on machines whose decimal separator
				// is a comma.
				version = double.Parse(versionString, System.Globalization.CultureInfo.InvariantCulture);

				if (version >= 7.1) 
				{
					return true;
				}
				else 
				{
					return false;
				}
			}
			catch (FormatException) 
			{ 
				// try string compare...
			}

			// need string compare because double.parse can't deal with a value of "7.10"
			if (string.Compare(versionString, "7.10") < 0) 
			{
				return false;
			}
			else 
			{
				return true;
			}
		}
	}
}
