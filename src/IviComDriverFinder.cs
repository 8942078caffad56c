/*
 * Lists the in-process COM drivers in an IVI configuration store that carry one of two driver
 * component categories in the registry, and answers lookups about them. The constructor scans the
 * store's software modules once. Each module that IsSoftwareModuleIviCom accepts is cached as an
 * IviComDriverInfo in a list keyed by prefix, and most later queries read only that cache. Model
 * lookup first matches the end of the instrument name against each driver's comma-separated
 * supported models, then falls back to DriverFinderUtils.PrefixForModelInfo.
 * GetInteropAssemblyInfo reads interop details from the registry, or else derives them by creating
 * the driver and loading its type library.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

using Microsoft.Win32;

using ConfigServer = Ivi.ConfigServer.Interop;
using Driver = Ivi.Driver.Interop;

namespace Agilent.TMFramework.InternalUtils
{
    /// <summary>
    /// Represents a finder that finds IVI-compliant COM drivers registered with the system and provides
    /// information about those drivers.
    /// </summary>
    public sealed class IviComDriverFinder
    {
        /// <summary>
        /// Initializes a new instance of IviComDriverFinder.
        /// </summary>
        /// <param name="configStore">A valid open IVI configuration store.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The <i>configStore</i> argument was null.
        /// </exception>
        [CLSCompliant(false)]
        public IviComDriverFinder(ConfigServer.IviConfigStore configStore)
        {
            // Checked before anything else, because ScanConfigStore enumerates the store at once.
            if (configStore == null)
            {
                throw new ArgumentNullException("configStore");
            }

            m_configStore = configStore;
            // The SortedList keeps prefixes in sorted key order, so DriverPrefixes and the model
            // search both walk drivers in that order.
            m_iviComDrivers = new SortedList();
            // The scan runs only here, so drivers registered later stay unseen by this instance.
            ScanConfigStore();        }

        /// <summary>
        /// Gets the configuration store object that is contained in this driver finder.
        /// </summary>
        /// <value>The IVI configuration store passed to the constructor.</value>
        [CLSCompliant(false)]
        public ConfigServer.IviConfigStore ConfigStore
        {
            get
            {
                return m_configStore;
            }
        }

        /// <summary>
        /// Gets a string array containing the prefixes of the IviCom drivers found by this finder.
        /// </summary>
        public string[] DriverPrefixes
        {
            get
            {
                // The array is sized from the cached count, and the key list fills it in sorted
                // prefix order.
                string[] names = new string[m_iviComDrivers.Count];

                IList keyList = m_iviComDrivers.GetKeyList();
                if (keyList != null)
                {
                    keyList.CopyTo(names, 0);
                }

                return names;
            }
        }

        /// <summary>
        /// Gets the prefix for the specified model.
        /// </summary>
        /// <param name="instrumentName">The name of the instrument. For example, "E1441".</param>
        /// <returns>The prefix for the specified instrument</returns>
        public string IviComDriverPrefixForInstrument(string instrumentName)
        {
            string prefix = String.Empty;
            bool foundPrefix = false;

            // Both sides are lowercased, so "E1441A" and "e1441a" match alike.
            string searchModel = instrumentName.ToLower();

            foreach (IviComDriverInfo driverInfo in m_iviComDrivers.Values)
            {
                // Example: instrument "HP34401A" and SupportedModels "34401A, 34410A" give
                // "34401a", which the lowercased name ends with, so that driver's prefix is
                // returned. Empty entries, as from a trailing comma, are skipped by the length
                // test.
                string[] searchNames = driverInfo.SupportedModels.Split(',');
                foreach (string searchNameElem in searchNames)
                {
                    string searchName = searchNameElem.Trim().ToLower();
                    if (searchName.Length > 0 && searchModel.EndsWith(searchName))
                    {
                        foundPrefix = true;
                        break;
                    }
                }

                // The first driver in sorted prefix order that has any matching model wins.
                if (foundPrefix)
                {
                    prefix = driverInfo.Prefix;
                    break;
                }
            }

            if (!foundPrefix)
            {
                // The fallback searches the prefixes themselves, non-strictly. For "E1441A" it
                // looks for a prefix containing "e1441a", then "e1441" with trailing letters
                // stripped, then "1441" with leading letters stripped. It returns an empty string
                // if none is found.
                prefix = DriverFinderUtils.PrefixForModelInfo(DriverPrefixes, instrumentName, false);
            }

            return prefix;
        }

        /// <summary>
        /// Determines whether a given prefix is contained in this finder.
        /// </summary>
        /// <param name="prefix">The driver prefix to look for.</param>
        /// <returns>true if the prefix is found; false otherwise.</returns>
        public bool Contains(string prefix)
        {
            // This is an exact key lookup under the SortedList comparer, with no lowercasing.
            return m_iviComDrivers.ContainsKey(prefix);
        }

        /// <summary>
        /// Gets the path of the driver that corresponds to a given prefix.
        /// </summary>
        /// <param name="prefix">The prefix of the driver.</param>
        /// <returns>The driver path.</returns>
        /// <exception cref="System.ArgumentException">The driver with the specified prefix was not found.</exception>
        public string GetDriverPath(string prefix)
        {
            // The SortedList indexer yields null for an unknown key, which is turned into an
            // ArgumentException here and in the two lookups below.
            IviComDriverInfo driverInfo = (IviComDriverInfo)m_iviComDrivers[prefix];
            if (driverInfo == null)
            {
                throw new ArgumentException(string.Format("prefix {0} not found", prefix));
            }

            return driverInfo.Path;
        }

        /// <summary>
        /// Gets the list of instrument models the driver with the specified prefix claims it supports.
        /// </summary>
        /// <param name="prefix">The prefix of the driver.</param>
        /// <returns>The driver supported models.</returns>
        /// <exception cref="System.ArgumentException">The driver with the specified prefix was not found.</exception>
        public string GetDriverSupportedModels(string prefix)
        {
            IviComDriverInfo driverInfo = (IviComDriverInfo)m_iviComDrivers[prefix];
            if (driverInfo == null)
            {
                throw new ArgumentException(string.Format("prefix {0} not found", prefix));
            }

            return driverInfo.SupportedModels;
        }

        /// <summary>
        /// Gets the IVI-COM software module.
        /// </summary>
        /// <param name="prefix">The driver prefix.</param>
        /// <returns>The software module or null if driver is not found or if software module is found but is not an IVI-COM driver.</returns>
        [CLSCompliant(false)]
        public ConfigServer.IviSoftwareModule GetIviSoftwareModule(string prefix)
        {
            // Unlike the other lookups, this walks the live store and repeats the registry test
            // for each module. It returns the first IVI-COM module with that exact prefix.
            foreach (ConfigServer.IviSoftwareModule swModule in m_configStore.SoftwareModules)
            {
                if ((swModule.Prefix == prefix) && IsSoftwareModuleIviCom(swModule))
                {
                    return swModule;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets information about a COM driver interop assembly that is associated with the specified driver prefix.
        /// </summary>
        /// <param name="prefix">The prefix of the driver to find interop assembly info for.</param>
        /// <returns>An <see cref="IviComDriverInteropAssemblyInfo">IviComDriverInteropAssemblyInfo</see> that provides information about the intreop assembly.</returns>
        public IviComDriverInteropAssemblyInfo GetInteropAssemblyInfo(string prefix)
        {
            IviComDriverInfo driverInfo = (IviComDriverInfo)m_iviComDrivers[prefix];
            if (driverInfo == null)
            {
                throw new ArgumentException(string.Format("prefix {0} not found", prefix));
            }

            IviComDriverInteropAssemblyInfo interopAsmInfo = new IviComDriverInteropAssemblyInfo();

            // The ProgID is the one recorded at scan time. Passing false asks for null instead of
            // an exception when it is unregistered.
            Type driverType = Type.GetTypeFromProgID(driverInfo.ProgId, false);

            // Format "B" gives the braced GUID form used in registry CLSID key names.
            string regKeyName = "CLSID\\" + driverType.GUID.ToString("B") + "\\InprocServer32";
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(regKeyName);
            try
            {
                if (regKey != null)
                {
                    // Missing values come back as an empty string, which the check below relies
                    // on.
                    interopAsmInfo.AssemblyName = regKey.GetValue("Assembly", string.Empty) as string;
                    interopAsmInfo.CoclassName = regKey.GetValue("Class", string.Empty) as string;
                    interopAsmInfo.CodeBase = regKey.GetValue("CodeBase", string.Empty) as string;

                    const string idEnding = "Class";
                    // Example: Class "DrvLib.DrvClass" gives TypeName "DrvLib.Drv". A name without
                    // that ending is used as it is.
                    if (interopAsmInfo.CoclassName.EndsWith(idEnding))
                    {
                        interopAsmInfo.TypeName = interopAsmInfo.CoclassName.Substring(0, interopAsmInfo.CoclassName.Length - idEnding.Length);
                    }
                    else
                    {
                        interopAsmInfo.TypeName = interopAsmInfo.CoclassName;
                    }
                }
            }
            finally
            {
                if (regKey != null)
                {
                    ((IDisposable)regKey).Dispose();
                }
            }

            // An empty coclass name means the key or its Class value was absent, so the names are
            // derived from the driver identifier and the type library instead.
            if (interopAsmInfo.CoclassName == string.Empty)
            {
                string driverIdentifier = driverInfo.Prefix;

                // The identifier defaults to the prefix if the created object does not implement
                // IIviDriver. Creation failures are traced at warning level and rethrown.
                object comObj = null;
                try
                {
                    comObj = Activator.CreateInstance(driverType);
                    Driver.IIviDriver driver = comObj as Driver.IIviDriver;
                    if (driver != null)
                    {
                        driverIdentifier = driver.Identity.Identifier;
                    }
                }
                catch (Exception)
                {
                    if (s_traceSwitch.TraceWarning)
                    {
                        Thread th = Thread.CurrentThread;
                        Trace.WriteLine(string.Format("IviComDriverFinder.GetInteropAssemblyInfo hashcode:{0} - Failed to create instance {1} on thread hashcode:{2} thread name:{3}",
                            this.GetHashCode(),
                            driverInfo.Prefix,
                            th.GetHashCode(), th.Name));
                    }
                    throw;
                }
                finally
                {

                    // Releasing until the count reaches zero drops every runtime-callable-wrapper
                    // reference, so the driver instance is not left alive until finalization.
                    if (comObj != null)
                    {
                        while (Marshal.ReleaseComObject(comObj) > 0);
                    }
                }

                // This default library name stands if the type library fails to load or returns a
                // negative HRESULT.
                string libraryName = driverIdentifier + "Lib";
                // REGKIND_NONE loads the type library without registering it.
                int regKind = 2;   //REGKIND_NONE
                UCOMITypeLib typelib = null;
                try
                {
                    // The library is loaded from the InprocServer32 path recorded during the scan.
                    int hRslt = LoadTypeLibEx(driverInfo.Path, regKind, ref typelib);

                    if (hRslt >= 0)
                    {
                        string unusedString;
                        int unusedInt;
                        // Index -1 asks for the documentation of the library itself, whose name
                        // replaces the default.
                        typelib.GetDocumentation(-1, out libraryName, out unusedString, out unusedInt, out unusedString);
                    }
                }
                catch (Exception)
                {
                    if (s_traceSwitch.TraceWarning)
                    {
                        Thread th = Thread.CurrentThread;
                        Trace.WriteLine(string.Format("IviComDriverFinder.GetInteropAssemblyInfo hashcode:{0} - Failed to load type lib \"{1}\" on thread hashcode:{2} thread name:{3}",
                            this.GetHashCode(),
                            driverInfo.Path,
                            th.GetHashCode(), th.Name));
                    }
                    throw;
                }
                finally
                {
                    if (typelib != null)
                    {
                        while (Marshal.ReleaseComObject(typelib) > 0) ;
                    }
                }

                // Example: identifier "Drv" with no loadable type library gives CoclassName
                // "DrvLib.DrvClass" and TypeName "DrvLib.Drv".
                interopAsmInfo.CoclassName = libraryName + "." + driverIdentifier + "Class";
                interopAsmInfo.TypeName = libraryName + "." + driverIdentifier;
            }

            return interopAsmInfo;
        }

        /// <summary>
        /// Called only from the constructor, after m_iviComDrivers is created.
        /// </summary>
        private void ScanConfigStore()
        {
            foreach (ConfigServer.IviSoftwareModule swModule in m_configStore.SoftwareModules)
            {
                string comServerPath = string.Empty;
                if (IsSoftwareModuleIviCom(swModule, ref comServerPath))
                {
                    IviComDriverInfo driverInfo = new IviComDriverInfo(swModule.Prefix, swModule.ProgID, comServerPath, swModule.SupportedInstrumentModels);
                    // SortedList.Add throws on a duplicate prefix, so two IVI-COM modules sharing
                    // a prefix make the constructor fail.
                    m_iviComDrivers.Add(swModule.Prefix, driverInfo);
                }
            }
        }

        /// <summary>
        /// This overload is for callers that need only the yes-or-no answer, not the server path.
        /// </summary>
        [CLSCompliant(false)]
        public static bool IsSoftwareModuleIviCom(ConfigServer.IviSoftwareModule swModule)
        {
            string comServerPath = null;

            return IsSoftwareModuleIviCom(swModule, ref comServerPath);
        }

        [CLSCompliant(false)]
        public static bool IsSoftwareModuleIviCom(ConfigServer.IviSoftwareModule swModule, ref string comServerPath)
        {
            // Reset first, so that every false return leaves the path empty.
            comServerPath = string.Empty;

            if (swModule.ProgID == string.Empty)
            {
                return false;
            }

            String progId = swModule.ProgID;

            // Returns null rather than throwing when the ProgID is not registered.
            Type comClassType = Type.GetTypeFromProgID(swModule.ProgID, false);
            if (comClassType == null)
            {
                return false;
            }

            // The category test comes before the InprocServer32 test. A module passes only if both
            // hold, so out-of-process servers are never accepted.
            if (!IsComObjectAnIviDriver(comClassType.GUID.ToString("B")))
            {
                return false;
            }

            string regKeyName = "CLSID\\" + comClassType.GUID.ToString("B") + "\\InprocServer32";
            using (RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(regKeyName))
            {
                if (regKey == null)
                {
                    return false;
                }

                // The unnamed default value of InprocServer32 holds the server module path. It is
                // empty if that value is absent.
                comServerPath = (string)regKey.GetValue(null, string.Empty);
            }

            return true;
        }

        /// <summary>
        /// Returns true if HKCR\CLSID\{clsid}\Implemented Categories has a subkey named after
        /// either category id, checked in the order of the two fields below.
        /// </summary>
        private static bool IsComObjectAnIviDriver(string clsid)
        {
            using (RegistryKey classRegKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid))
            {
                if (classRegKey == null)
                {
                    return false;
                }

                RegistryKey catRegKey = null;
                try
                {
                    // Only the existence of the subkey matters. The finally block disposes it
                    // before the return takes effect.
                    catRegKey = classRegKey.OpenSubKey(@"Implemented Categories" + @"\" + s_iIviDrverCatId);
                    if (catRegKey != null)
                    {
                        return true;
                    }
                }
                finally
                {
                    if (catRegKey != null)
                    {
                        ((IDisposable)catRegKey).Dispose();
                    }
                }

                try
                {
                    catRegKey = classRegKey.OpenSubKey(@"Implemented Categories" + @"\" + s_iviComDriverCatId);
                    if (catRegKey != null)
                    {
                        return true;
                    }
                }
                finally
                {
                    if (catRegKey != null)
                    {
                        ((IDisposable)catRegKey).Dispose();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns an HRESULT, where a negative value means failure, and passes the loaded library
        /// back through the ref argument.
        /// </summary>
        [DllImport("oleaut32.dll", EntryPoint = "LoadTypeLibEx", CharSet = CharSet.Unicode)]
        private static extern int LoadTypeLibEx(string szFile, int regkind, ref UCOMITypeLib ptlib);
        

        /// <summary>
        /// These are the two component category ids that IsComObjectAnIviDriver checks, in this
        /// order.
        /// </summary>
        private static readonly string s_iIviDrverCatId = "{" + @"47ED5152-A398-11D4-BA58-000064657374}";
        private static readonly string s_iviComDriverCatId = "{" + @"204E71A8-A84B-4C03-A877-0F0CAD9CB424}";

        private ConfigServer.IviConfigStore m_configStore;

        /// <summary>
        /// Maps each prefix to its IviComDriverInfo, and is filled once by ScanConfigStore.
        /// </summary>
        private SortedList m_iviComDrivers;

        /// <summary>
        /// Controls whether creation and type-library failures in GetInteropAssemblyInfo are traced
        /// before being rethrown.
        /// </summary>
        private static TraceSwitch s_traceSwitch = new TraceSwitch("Agilent.TMFramework.InternalUtils.IviComDriverFinder", "Agilent T&M Framework Class Library Tracing");
    }

    /// <summary>
    /// IviComDriverInfo
    /// </summary>
    internal sealed class IviComDriverInfo
    {
        /// <summary>
        /// A read-only record of one module's prefix, ProgID, server path and supported-model list,
        /// taken at scan time.
        /// </summary>
        public IviComDriverInfo(string prefix, string progId, string path, string supportedModels)
        {
            m_prefix = prefix;
            m_progId = progId;
            m_path = path;
            m_supportedModels = supportedModels;
        }

        public string Prefix
        {
            get
            {
                return m_prefix;
            }
        }

        public string ProgId
        {
            get
            {
                return m_progId;
            }
        }

        public string Path
        {
            get
            {
                return m_path;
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
        private string m_progId;
        private string m_path;
        private string m_supportedModels;
    }
}
