using System;
using System.Collections;
using System.IO;
using System.Reflection;

using Microsoft.Win32;


namespace Agilent.TMFramework.InternalUtils
{
	/// <summary>
    /// Represents a finder that finds VXIplug&play drivers installed in the VXIplug&play directory, i.e.
    /// driver directories that contain an FP file, a DLL and a header file named after the driver.
    /// </summary>
    /// <remarks><para>Driver names are matched against instrument model names. A strict lookup requires the
    /// driver name to start with the model name; a non-strict lookup accepts the model name anywhere in the
    /// driver name and also retries with trailing and leading letters stripped from the model name.</para>
    /// <para>The VXIplug&play base directory is read from the registry the first time the
    /// <see cref="VxipnpDriverBaseDir"><i>VxipnpDriverBaseDir</i></see> property is accessed and is cached thereafter.</para></remarks>
    public sealed class VxipnpDriverFinder
    {
		/// <summary>
        /// Initializes a new instance of <see cref="VxipnpDriverFinder">VxipnpDriverFinder</see> and enumerates the installed drivers.
        /// </summary>
        /// <remarks>This constructor is for internal use by the Framework. It is not meant for public consumption.</remarks>
        public VxipnpDriverFinder() 
            : this(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="VxipnpDriverFinder">VxipnpDriverFinder</see>.
        /// </summary>
        /// <remarks>This constructor is for internal use by the Framework. It is not meant for public consumption.</remarks>
        /// <param name="findNow"><i>true</i> to search for an enumerate installed drivers in the constructor.
        /// <i>false</i> to get a fast construction, while using more resources when you use the object.</param>
        public VxipnpDriverFinder(bool findNow) 
        {
            // With findNow false, the first VxipnpDriverNames access does the scan instead.
            if (findNow) 
            {
                GetVxipnpDriverDirectories();
            }
        }
        /// <summary>
        /// Gets the full path to the VXIplug&play directory this class is operating against. 
        /// </summary>
        /// <value>The full path to the VXIplug&play directory this class is operating against.</value>
        public static string VxipnpDriverBaseDir {
            get {
                // Empty means either not yet read or not found. On a machine without the registry
                // value, every access reads the registry again.
                if (s_vxiPnpDriverBaseDir.Length == 0) {
                    s_vxiPnpDriverBaseDir = RegSearchForVxipnpPath();
                }
                return s_vxiPnpDriverBaseDir;
            }
        }

        /// <summary>
        /// Gets value indicating whether the VxipnpDriverBaseDir exists or not.
        /// </summary>
        /// <value><i>true</i> if the <see cref="VxipnpDriverBaseDir">VxipnpDriverBaseDir</see> property returns a valid value and
        /// the system can access that directory.</value>
        public static bool VxipnpPathExist
        {
            get
            {
                // An empty base dir is rejected before the file system is touched.
                return (VxipnpDriverBaseDir.Length > 0) && Directory.Exists(VxipnpDriverBaseDir);
            }
        }

        /// <summary>
        /// Gets the full path to the VXIplug&play binaries directory. 
        /// </summary>
        /// <value>The full path to the VXIplug&play binaries directory.</value>
        public static string VxipnpDriverBinDir 
        {
            get 
            {
                string driverBinDir = string.Empty;
                // Stays empty when the base dir is unknown, rather than becoming a bare "bin"
                // relative to the current directory.
                if (VxipnpDriverBaseDir.Length > 0) 
                {
                    driverBinDir = Path.Combine(VxipnpDriverBaseDir, s_binDir);
                }
                return driverBinDir;
            }
        }

        /// <summary>
        /// Gets an array containing the names of all the VXIplug&play drivers found on the system.
        /// </summary>
        /// <value>A string array.</value> 
        /// <remarks>The VXIPNPPath registry key is searched only when the list of directories
        /// is empty.</remarks>
        /// <seealso cref="GetVxipnpDriverDirectories()">GetVxipnpDriverDirectories</seealso>
        public string[] VxipnpDriverNames 
        {
            get 
            {
				// An empty list is taken as not scanned, so a machine with no drivers rescans on
				// every access.
				if (m_vxiPnpDriverList.Length == 0) 
                {
                    GetVxipnpDriverDirectories();
                }
                return m_vxiPnpDriverList;
            }
        }

        /// <summary>
        /// Gets the path to the first driver whose supported instrument name list contains the instrument model name.
        /// </summary>
        /// <param name="instrName">The model name of the instrument.</param>
        public string VxipnpDriverPath(string instrName)
        {
            return VxipnpDriverPath(instrName, true);
        }

        /// <summary>
        /// Gets the path to the first driver whose supported instrument name list contains the instrument model name.
        /// </summary>
        /// <param name="instrName">The model name of the instrument.</param>
        /// <param name="strict"><i>true</i> for the driver model names to be exact model names to be found. <i>false</i> for non-exact matches allowed.</param>
        public string VxipnpDriverPath(string instrName, bool strict)
        {
            // The driver name must contain the model, and must start with it when strict.
            string driverName = DriverFinderUtils.PrefixForModelInfo(VxipnpDriverNames, instrName, strict);
            // No match still yields a path, base dir plus instrName, which is not checked for
            // existence.
            if (driverName.Length == 0)
            {
                driverName = Path.Combine(VxipnpDriverBaseDir, instrName);
            }
            else
            {
                driverName = Path.Combine(VxipnpDriverBaseDir, driverName);
            }
			return driverName;
        }
    
         /// <summary>
        /// Gets the value indicating whether VXIplug&play driver exists for the given model.
        /// </summary>
        /// <param name="instrName">The model name of the instrument.</param>
        /// <returns>True if the driver is registered and correctly installed.</returns>
        public bool DriverExists(string instrName) {
            return DriverExists(instrName, true);
        }

        /// <summary>
        /// Gets the value indicating whether VXIplug&play driver exists for the given model.</summary>
        /// <param name="instrName">The model name of the instrument.</param>
        /// <param name="strict"><i>true</i> if exact match is required for the driver test to return true. <i>false</i> otherwise.</param>
        /// <returns>True if the driver is registered and correctly installed.</returns>
        public bool DriverExists(string instrName, bool strict) {
            // Only the name match is tested here; the driver's files were checked when the list
            // was built.
            string str = VxipnpDriverName(instrName, strict);
            return (str.Length > 0);
        }

        /// <summary>
        /// Gets the name of the first the driver whose instrument name list contains the the instrument model name.
        /// </summary>
        /// <param name="instrName">The name of the instrument.</param>
        /// <returns>The name of the first driver whose instrument name list contains the the instrument model name.</returns>
        public string VxipnpDriverName(string instrName) {
            return DriverFinderUtils.PrefixForModelInfo(VxipnpDriverNames, instrName, true);
        }

        /// <summary>
        /// Gets the name of the first driver whose name matches the instrument model name, non-exact matches allowed.
        /// </summary>
        /// <param name="instrName">The name of the instrument.</param>
        /// <returns>The name of the first driver whose name matches the instrument model name.</returns>
        public string VxipnpDriverForInstrument(string instrName)
        {
            return DriverFinderUtils.PrefixForModelInfo(VxipnpDriverNames, instrName, false);
        }

        /// <summary>
        /// Gets the name of the first the driver whose instrument name list contains the the instrument model name.
        /// </summary>
        /// <param name="instrName">The name of the instrument.</param>
        /// <param name="strict"><i>true</i> if exact match is required for the driver test to return true. <i>false</i> otherwise.</param>
        /// <returns>The name of the first the driver whose instrument name list contains the the instrument model name.</returns>
        public string VxipnpDriverName(string instrName, bool strict) {
            return DriverFinderUtils.PrefixForModelInfo(VxipnpDriverNames, instrName, strict);
        }

        /* ***** The next 5 methods are for locating file-system components. ***** */

        /// <summary>
        /// Gets the full path to the first VXIplug&play driver dll.
        /// </summary>
        /// <param name="instrName">The name of the instrument.</param>
        /// <returns>The full path to the VXIplug&play driver dll or empty string if the full path could not be determined.</returns>
        public string VxipnpDriverDllPath(string instrName) {
            return VxipnpDriverDllPath(instrName, true);
        }

        /// <summary>
        /// Gets the full path to the first VXIplug&play driver dll.
        /// </summary>
        /// <param name="instrName">The name of the instrument.</param>
        /// <param name="strict"><i>true</i> if exact match is required for the driver test to return true. <i>false</i> otherwise.</param>
        /// <returns>The full path to the VXIplug&play driver dll or empty string if the full path could not be determined.</returns>
        public string VxipnpDriverDllPath(string instrName, bool strict) {
            // Lowered so the file name test below is case-insensitive. Without a driver match,
            // instrName itself serves as the file prefix.
            string driverName = VxipnpDriverName(instrName, strict).ToLower();
            string returnPath = string.Empty;
            if (driverName.Length == 0) {
                driverName = instrName.ToLower();
            }
            if (driverName.Length > 0) {
                string[] driverDlls = new string[0];
                // The bin listing is read once per finder and reused. An empty or missing bin
                // directory is read again on the next call.
                if (m_driverDlls.Length > 0) 
                {
                    driverDlls = m_driverDlls;
                }
                else if (Directory.Exists(VxipnpDriverBinDir))
                {
                    driverDlls = m_driverDlls = Directory.GetFiles(VxipnpDriverBinDir);
                    // In name order, as Windows lists them, so the driver's own DLL comes before
                    // wrappers named after it; other file systems list in no set order.
                    Array.Sort(driverDlls, StringComparer.OrdinalIgnoreCase);
                }

                string s1;
                foreach (string tempDriveStr in driverDlls) 
                {
                    s1 = Path.GetFileName(tempDriveStr).ToLower();
                    // A file matches when its lowered name starts with the driver name and
                    // contains ".dll" after the first character. Driver "ab12" accepts both
                    // "ab12_32.dll" and "ab12.dll".
                    if ((s1.IndexOf(driverName) == 0) && (s1.IndexOf(".dll") > 0)) 
                    {
                        returnPath = tempDriveStr;
                        break;
                    }
                }
            }
            return returnPath;
        }

        /// <summary>
        /// Initializes an array of VXIplug&play directories located in the VXIDir.
        /// </summary>
        /// <remarks>Only directories that contain a .FP file, a .DLL file and a .H file named after the directory
        /// are reported. Several threads may walk over the driver directories at the same time.</remarks>
        /// <returns>An array of VXIplug&play directories (names only).</returns>
        public string[] GetVxipnpDriverDirectories()
        {
            return GetVxipnpDriverDirectories(null);
        }

        /// <summary>
        /// Initializes an array of VXIplug&play directories located in the VXIDir.
        /// </summary>
        /// <param name="returnIgnoredDirs">An array that will receive the optional list of ignored directories. The array will be appended.</param>
        /// <returns>An array of VXIplug&play directories (names only).</returns>
        /// <remarks>Only directories that contain a .FP file, a .DLL file and a .H file named after the directory
        /// are reported. Several threads may walk over the driver directories at the same time.</remarks>
        public string[] GetVxipnpDriverDirectories(ArrayList returnIgnoredDirs)
        {
            string[] dirs = new string[0];
            string[] names = new string[0];
			
            if (Directory.Exists(VxipnpDriverBaseDir)) 
            {
                // Any exception during the walk discards partial results and reports no drivers.
                try 
                {
                    int count = 0;
                    // GetDirectories returns full paths; only the last component is compared and
                    // reported.
                    dirs = Directory.GetDirectories(VxipnpDriverBaseDir);
                    string[] foundNames = new string[dirs.Length];
                    for (int i = 0; i < dirs.Length; i++)
                    {
                        string dirName = Path.GetFileName(dirs[i]);
                        // Shared VXIplug&play and VISA directories are never drivers. They are
                        // skipped and not reported as ignored.
                        switch (dirName.ToLower()) 
                        {
                            case ".":
                            case "..":
                            case "bin":
                            case "include":
                            case "lib":
                            case "kbase":
                            case "agvisa":
                            case "hpvisa":
                            case "nivisa":
                            case "niivi":
                                continue;

                            default:
                                break;
                        }
                        // Each file is named after the directory. Directory "ab12" needs "ab12.fp"
                        // inside it, plus "ab12_32.dll" or "ab12.dll" there or in bin, plus
                        // "ab12.h" there or in the shared include directory.
                        string fpFilePath = Path.Combine(dirs[i], dirName + ".fp");
                        bool dllExists = DriverFinderUtils.VppIviCDllExists(dirs[i], VxipnpDriverBinDir, dirName);
                        string HDirPath = Path.Combine(VxipnpDriverBaseDir, "include");
                        bool hExists = DriverFinderUtils.VppIviCHExists(dirs[i], HDirPath, dirName);

                        // Driver directory must have a .FP file, a .DLL file and a .H file to be included.
                        if ((File.Exists(fpFilePath)) && (dllExists != false) && (hExists != false)) 
                        {
                            // count never exceeds dirs.Length, which is the size of foundNames.
                            foundNames[count++] = dirName;
                        }
                        else if (returnIgnoredDirs != null) 
                        {
                            // Receives full paths, unlike the result. It keeps what was appended
                            // even if the walk later fails.
                            returnIgnoredDirs.Add(dirs[i]);
                        }
                    }

                    // Trims the array to the directories that passed.
                    names = new string[count];
                    Array.Copy(foundNames, 0, names, 0, count);
                }
                catch 
                {
                }
            }
            // Replaces the cached list, with an empty one when the base dir is missing.
            m_vxiPnpDriverList = names;
            return names;
        }

        /// <summary>
        /// Obtain the VXIPNP path from the System Registry.
        /// </summary>
        /// <returns>Returns VXIPNP driver path from System Registry.</returns>
        /// <remarks>You should use the public property <see cref="VxipnpDriverFinder.VxipnpDriverBaseDir">VxipnpDriverBaseDir</see>
        /// to obtain the same info. That property caches the result.
        /// </remarks>
        private static string RegSearchForVxipnpPath()
        {
            string vxipnpPath = string.Empty;
            // The current key name is tried before the older one.
            RegistryKey vxiPnPKey = Registry.LocalMachine.OpenSubKey(s_vxiPnpRegPath);
            if (vxiPnPKey == null)
            {
                vxiPnPKey = Registry.LocalMachine.OpenSubKey(s_oldVxipnpRegPath);
            }
    
            if (vxiPnPKey != null) 
            {
                // The value is the VXIplug&play root, and the platform subdirectory is appended.
                // "<root>" becomes "<root>\winnt" on NT-family systems.
                vxipnpPath = (string)vxiPnPKey.GetValue(s_vxiPnpPathRegKeyName);
                vxiPnPKey.Close();
                // A missing value yields an empty string, which VxipnpDriverBaseDir treats as not
                // found.
                if (vxipnpPath == null) 
                {
                    vxipnpPath = string.Empty;
                }
                else 
                {
                    string platformDir = GetPlatformSpecificDirectory();
                    vxipnpPath = Path.Combine(vxipnpPath, platformDir);
                }
            }
            return vxipnpPath;
        }

        /// <summary>
        /// Gets the platform specific subdirectory.
        /// </summary>
        private static string GetPlatformSpecificDirectory()
        {
            OperatingSystem OSInfo = Environment.OSVersion;
            // "winnt" unless the platform is Win32s or Windows 9x. Any other platform id also gets
            // "winnt".
            string platformDir = s_winnt;

            switch (OSInfo.Platform) 
            {
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                    platformDir = s_win95;
                    break;

                case PlatformID.Win32NT:
                    break;
            }
            return platformDir;
        }

        private static string s_vxiPnpDriverBaseDir = string.Empty;
        private static string s_vxiPnpRegPath = @"SOFTWARE\VXIPNP_Alliance\VXIPNP\CurrentVersion";
        private static string s_oldVxipnpRegPath = @"Software\VXI-PNP-Alliance\VXIPNP\CurrentVersion";
        private static string s_vxiPnpPathRegKeyName = "VXIPNPPATH";
        private static string s_winnt = "winnt";
        private static string s_win95 = "win95";
        private static string s_binDir = "bin";

		private string[] m_vxiPnpDriverList = new string[0];
		private string[] m_driverDlls = new string[0];

	}

	/// <summary>
	/// Helper methods for locating driver files and matching driver prefixes with instrument models.
	/// </summary>
    internal sealed class DriverFinderUtils
    {
        private DriverFinderUtils()
        {
        }

        /// <summary>
        /// Returns true if the VPP, IviC, driver C interface DLL file exists.
        /// </summary>
        /// <param name="driverDir">The driver file system directory.</param>
        /// <param name="binDir">The VXIplugplay bin directory.</param>
        /// <param name="prefix">The driver prefix string.</param>
        /// <returns>true if the VPP, IviC, driver C interface DLL file exists; false otherwise.</returns>
        /// <remarks><para>Handles both 16-bit and 32-bit driver.</para></remarks>
        public static bool VppIviCDllExists(string driverDir, string binDir, string prefix)
        {
            return (GetVppIviCDllPath(driverDir, binDir, prefix).Length > 0);
        }

        /// <summary>
        /// Gets the full path to the drv.DLL of the VPP, IviC, driver prefixed with <i>prefix</i>.
        /// </summary>
        /// <param name="driverDir">The driver file system directory.</param>
        /// <param name="binDir">The VXIplugplay bin directory.</param>
        /// <param name="prefix">The driver prefix string.</param>
        /// <returns>the full path to the drv.DLL of the VPP, IviC, driver prefixed with <i>prefix</i>; empty string otherwise.</returns>
        /// <remarks><para>Handles both 16-bit and 32-bit driver.</para></remarks>
        public static string GetVppIviCDllPath(string driverDir, string binDir, string prefix)
        {
            // Search order, first hit wins: "ab12_32.dll" then "ab12.dll" in the driver directory,
            // then the same two names in bin.
            string filename32Bit = prefix + "_32.dll";
            string filename16Bit = prefix + ".dll";
            string filePath = Path.Combine(driverDir, filename32Bit);
            if (File.Exists(filePath))
            {
                return filePath;
            }
            filePath = Path.Combine(driverDir, filename16Bit);
            if (File.Exists(filePath))
            {
                return filePath;
            }
            filePath = Path.Combine(binDir, filename32Bit);
            if (File.Exists(filePath))
            {
                return filePath;
            }
            filePath = Path.Combine(binDir, filename16Bit);
            if (File.Exists(filePath))
            {
                return filePath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns true if the VPP, IviC, driver .h file exists.
        /// </summary>
        /// <param name="driverDir">The driver file system directory.</param>
        /// <param name="includeDir">The VXIplug&play include directory.</param>
        /// <param name="prefix">The driver prefix string.</param>
        /// <returns>true if the VPP, IviC, driver .h file exists; false otherwise.</returns>
        public static bool VppIviCHExists(string driverDir, string includeDir, string prefix)
        {
            return (GetVppIviCHPath(driverDir, includeDir, prefix).Length > 0);
        }

        /// <summary>
        /// Gets the full path to the .h driver file of the VPP, IviC, driver prefixed with <i>prefix</i>.
        /// </summary>
        /// <param name="driverDir">The driver file system directory.</param>
        /// <param name="includeDir">The VXIplug&play include directory.</param>
        /// <param name="prefix">The driver prefix string.</param>
        /// <returns>>the full path to the .h driver file of the VPP, IviC, driver prefixed with <i>prefix</i>.; empty string otherwise.</returns>
        public static string GetVppIviCHPath(string driverDir, string includeDir, string prefix)
        {
            // A copy in the driver directory wins over one in the include directory.
            string filename = prefix + ".h";
            string filePath = Path.Combine(driverDir, filename);
            if (File.Exists(filePath))
            {
                return filePath;
            }
            filePath = Path.Combine(includeDir, filename);
            if (File.Exists(filePath))
            {
                return filePath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns true if the fp file that identifies the VPP, IviC driver for the
        /// IviConfigServer Software Module same prefix exists.
        /// </summary>
        /// <param name="iviCDriversDir">The IviC driver top level directory.</param>
        /// <param name="swModuleName">The IviConfigServer Software Module name.</param>
        /// <param name="swModulePrefix">The IviConfigServer Software Module prefix.</param>
        /// <returns>true if the fp file exists in the driver directory, false otherwise.</returns>
        public static bool VppIviCFPExists(string iviCDriversDir, string swModuleName, string swModulePrefix)
        {
            return (GetVppIviCFPPath(iviCDriversDir, swModuleName, swModulePrefix).Length > 0);
        }

        /// <summary>
        /// Gets the full path to the fp file that identifies the VPP, IviC driver for the IviConfigServer Software Module same prefix . 
        /// </summary>
        /// <param name="iviCDriversDir">The IviC driver top level directory.</param>
        /// <param name="swModuleName">The IviConfigServer Software Module name.</param>
        /// <param name="swModulePrefix">The IviConfigServer Software Module prefix.</param>
        /// <returns>the full path to the fp file that identifies the VPP, IviC driver for the IviConfigServer Software Module same prefix; empty string otherwise.</returns>
        public static string GetVppIviCFPPath(string iviCDriversDir, string swModuleName, string swModulePrefix)
        {
            // Only the prefix-named fp file counts, even when the directory was found under
            // swModuleName.
            string filePath = swModulePrefix + ".fp" ;
            string dirPath = GetVppIviCDriverDir(iviCDriversDir, swModuleName, swModulePrefix);
            if (dirPath.Length > 0) {
                dirPath = Path.Combine(dirPath, filePath);
                if (File.Exists(dirPath)) {
                    return dirPath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the full path to the driver directory that contains the VPP, IviC driver fp file 
        /// that identifies the VPP, IviC driver for the IviConfigServer Software Module same prefix. 
        /// </summary>
        /// <param name="iviCDriversDir">The IviC driver top level directory.</param>
        /// <param name="swModuleName">The IviConfigServer Software Module name.</param>
        /// <param name="swModulePrefix">The IviConfigServer Software Module prefix.</param>
        /// <returns>the full path to the driver directory that contains the VPP, IviC driver fp file 
        /// that identifies the VPP, IviC driver for the IviConfigServer Software Module same prefix; empty string otherwise.</returns>
        /// <remarks>The method does not verify whether the directory contains an fp file or not.</remarks>
        public static string GetVppIviCDriverDir(string iviCDriversDir, string swModuleName, string swModulePrefix)
        {
            // A directory named after the prefix is preferred to one named after the module.
            string dirPath = Path.Combine(iviCDriversDir, swModulePrefix);
            if (Directory.Exists(dirPath)) {
                return dirPath;
            }
            dirPath = Path.Combine(iviCDriversDir, swModuleName);
            if (Directory.Exists(dirPath)) {
                return dirPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the prefix for the specified model.
        /// </summary>
        /// <param name="prefixList">A list of prefixes.</param>
        /// <param name="instrName">The name of the instrument. For example, "E1441".</param>
        /// <param name="strict"><i>true</i> for the driver model names to be exact model names to be found. 
        /// <i>false</i> for non-exact matches required.</param>
        /// <returns>The closest prefix from the prefix list that matches the instrument model name.</returns>
        internal static string PrefixForModelInfo(string[] prefixList, string instrName, bool strict)
        {
            if (prefixList == null) {
                throw new ArgumentNullException("prefixList");
            }
            // An empty name is rejected like null, as it could never match in ArrayLookUp.
            if ((instrName == null) || (instrName == string.Empty)) {
                throw new ArgumentNullException("instrName");
            }
           
            string prefix = string.Empty;
            // For "E1441A", strict needs a name starting with "e1441a". Non-strict accepts
            // "e1441a" anywhere in a name, then retries with "e1441", then with "1441".
            string searchModel = instrName.ToLower();

            prefix = ArrayLookUp(prefixList, searchModel, strict);

            // Strict lookups never retry with a stripped model.
            if (prefix.Length == 0 && !strict) {
                string preStripped = StripTrailingAlpha(searchModel);
                // Each retry runs only if stripping changed the string. The leading strip works on
                // the already trail-stripped name.
                if (preStripped.Length != searchModel.Length) {
                    prefix = ArrayLookUp(prefixList, preStripped, strict);
                }

                if (prefix.Length == 0) {
                    string postStripped = StripLeadingAlpha(preStripped);
                    if (postStripped.Length != preStripped.Length) {
                        prefix = ArrayLookUp(prefixList, postStripped, strict);
                    }
                }
            }

            return prefix;
        }

        private static string StripTrailingAlpha(string name)
        {
            string returnString = name;

            char[] digits = new char[] {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
            // Drops everything after the last digit, letters or not, so "e1441a" and "e1441-x"
            // both become "e1441". A name without digits is unchanged.
            int lastDigitIndex = name.LastIndexOfAny(digits);
            if (lastDigitIndex >= 0) {
                returnString = name.Substring(0, (lastDigitIndex + 1));
            }

            return returnString;
        }

        private static string StripLeadingAlpha(string name)
        {
            string returnString = name;

            char[] digits = new char[]{'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
            int firstDigitIndex = name.IndexOfAny(digits);
            // Drops everything before the first digit, so "e1441" becomes "1441". A name starting
            // with a digit, or without digits, is unchanged.
            if (firstDigitIndex > 0) {
                returnString = name.Substring(firstDigitIndex);
            }

            return returnString;
        }

        private static string ArrayLookUp(string[] nameList, string name, bool strict)
        {
            string returnModel = string.Empty;

            // name must already be lowered. Items are lowered here, so the match is
            // case-insensitive, and the first matching item in list order wins.
            if (name.Length > 0) {
                foreach (string item in nameList) {
                    int indx = item.ToLower().IndexOf(name);
                    if (indx >= 0) {
                        // IndexOf gives the first occurrence, so indx is 0 exactly when the item
                        // starts with name. A strict miss is passed over and the search goes on.
                        if ((strict) && (indx == 0)) {
                            returnModel = item;
                            break;
                        }
                        else if (!strict) {
                            returnModel = item;
                            break;
                        }
                    }
                }
            }

            return returnModel;
        }
    }

    /// <summary>
    /// Contains utilities for finding wrapper assemblies.
    /// </summary>
    public sealed class VxipnpWrapperUtils
    {
        private VxipnpWrapperUtils()
        {
        }

        /// <summary>
        /// Gets a string that represents the suffix attached to the name of any new wrapper 
        /// assembly generated by this version of the Framework. 
        /// </summary>
        /// <value>
        /// A string that represents the suffix attached to the name of any new wrapper 
        /// assembly generated by this version of the Framework. 
        /// </value>
        public static string WrapperNameSuffix
        {
            get
            {
                // Only major and minor of this assembly count. Version 2.5.x gives
                // "VxipnpNETWrapper.2.5", so wrappers named for another minor version are not
                // found.
                Version fxVersion = Assembly.GetExecutingAssembly().GetName().Version;
                string suffix = "." + fxVersion.Major.ToString() + "." + fxVersion.Minor.ToString();
                return ("VxipnpNETWrapper" + suffix);
            }
        }

        /// <summary>
        /// Gets the name of wrapper for the specified driver.
        /// </summary>
        /// <param name="prefix">Driver prefix.</param>
        /// <returns>Driver wrapper name given version info.</returns>
        public static string WrapperFileName(string prefix)
        {
            // No separator is added: prefix "ab12" gives "ab12VxipnpNETWrapper.2.5.dll".
            string wrapperName = prefix + WrapperNameSuffix + ".dll";
            return wrapperName;
        }

        /// <summary>
        /// Gets the full path to the wrapper that exists (either user-created or pre-created), or empty string.
        /// </summary>
        /// <param name="prefix">driver prefix.</param>
        /// <returns>The full path to the wrapper that exists (either user-created or pre-created), or empty string.</returns>
        public static string PathToExistingWrapper(string prefix)
        {
            string wrapperName = WrapperFileName(prefix);
            // A user-created wrapper in bin takes precedence over a pre-wrapped one.
            string wrapperFullFileName = UserCreatedWrapperFullFileName(prefix);
            if (File.Exists(wrapperFullFileName)) 
            {
                // GetAssemblyName throws if the file is not a managed assembly. Such a file raises
                // an exception instead of falling through to the pre-wrapped copy.
                AssemblyName asmName = AssemblyName.GetAssemblyName(wrapperFullFileName);
                return wrapperFullFileName;
            }

            // User-created wrapper is not found. Find pre-wrapped driver wrapper.
            string dirName = PreWrappedDriverInstallDir;

            string preWrappedDriverFullFileName = Path.Combine(dirName, wrapperName);
            if (File.Exists(preWrappedDriverFullFileName)) {
                return preWrappedDriverFullFileName;
            }

            // Not there.
            return string.Empty;
        }

        /// <summary>
        /// Gets full path to the directory where generated driver wrappers get installed in the system.
        /// </summary>
        /// <value>Full path to the directory where generated driver wrappers get installed in the system.</value>
        public static string UserCreatedWrapperInstallDir
        {
            get
            {
                return VxipnpDriverFinder.VxipnpDriverBinDir;
            }
        }

        /// <summary>
        /// Gets the full path to the wrapper that was created in the VC folder after wrapping.
        /// </summary>
        /// <param name="prefix">driver prefix.</param>
        /// <returns>The full path to the wrapper that was created in the VC folder after wrapping.</returns>
        public static string UserCreatedWrapperFullFileName(string prefix)
        {
            string wrapperDir = UserCreatedWrapperInstallDir;
            string wrapperName = WrapperFileName(prefix);
            // When the base dir is unknown, the install dir is empty. Path.Combine then yields the
            // bare file name, resolved against the current directory.
            string fullName = Path.Combine(wrapperDir, wrapperName);
            return fullName;
        }

        /// <summary>
        /// Gets full path to the directory where pre-build driver wrappers get installed in the system.
        /// </summary>
        /// <value>Full path to the directory where pre-build driver wrappers get installed in the system.</value>
        public static string PreWrappedDriverInstallDir
        {
            get 
            {
                return InstallPaths.GetTMFrameworkDriverWrappersDir();
            }
        }

        /// <summary>
        /// Gets the full path to the given pre-built driver wrapper.
        /// </summary>
        /// <param name="prefix">driver prefix.</param>
        /// <returns>The full path to the pre-wrapped driver given it's name. The file may not exist.</returns>
        public static string PreWrappedDriverFullFileName(string prefix)
        {
            string wrapperDir = PreWrappedDriverInstallDir;
            string wrapperName = WrapperFileName(prefix);
            string fullName = Path.Combine(wrapperDir, wrapperName);
            return fullName;
        }

        /// <summary>
        /// Gets a string containing the full path to the f1-help xml file associated 
        /// with the pre-wrapped driver wrapper assembled for the driver with the specified prefix.
        /// </summary>
        /// <param name="prefix">prefix.</param>
        /// <returns>A string containing the full path to the f1-help xml file.</returns>
        /// <remarks>This method does not check whether the xml file exists or not.</remarks>
        /// <seealso cref="PreWrappedDriverFullFileName">
        ///     PreWrappedDriverFullFileName
        /// </seealso>
        /// <seealso cref="PreWrappedDriverInstallDir">
        ///     PreWrappedDriverInstallDir
        /// </seealso>
        /// <seealso cref="VxipnpDriverFinder.VxipnpDriverBaseDir">
        ///     VxipnpDriverBaseDir
        /// </seealso>
        /// <seealso cref="VxipnpDriverFinder.VxipnpDriverBinDir">
        ///     VxipnpDriverBinDir
        /// </seealso>
        /// <seealso cref="WrapperNameSuffix">
        ///     WrapperNameSuffix
        /// </seealso>
        public static string F1HelpPreWrappedFullFileName(string prefix)
        {
            // Prefix "ab12" gives "ab12VxipnpNETWrapper.2.5F1.xml", in the same directory as the
            // pre-built wrapper.
            string xmlFileName = prefix + WrapperNameSuffix + "F1.xml";
            string xmlDir = PreWrappedDriverInstallDir;
            string xmlFullFileName = Path.Combine(xmlDir, xmlFileName);
            return xmlFullFileName;
        }
    }
}
