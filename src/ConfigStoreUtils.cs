/*
 * Holds the shared data component names and per-driver-type project defaults for
 * configuration-store sessions. It also converts between SessionDriverType values and the strings
 * kept in the store. SessionDriverTypeOf for a logical name reads the session's type component
 * through SessionDriverTypeManager and parses it, then turns a Vxipnp type with an empty prefix
 * into Unknown. For project setup, a caller first takes private copies of one driver type's
 * default namespace, reference and copy-local arrays with a CopyDefaultProjectInfo method. It then
 * passes the reference copies to SetupProjectReferencesDirectories, which rewrites assembly names
 * into full .dll paths in place. The two Needs methods tell whether a type's arrays end with an
 * <AssemblyName> or <NameSpace> placeholder that the caller must still fill.
 */
using System;
using Ivi.ConfigServer.Interop;


namespace Agilent.TMFramework.InternalUtils
{
	/// <summary>
	/// A class containing shared utilities used for the Configuration Store.
	/// </summary>
	public sealed class ConfigStoreUtils
	{
		#region Members
		/// <summary>
		/// Name of the string data component holding a session's driver type, read and written by
		/// SessionDriverTypeManager.
		/// </summary>
		public const string SessionTypeDataComponentName = "AgTMFx_SessionType";
		/// <summary>
		/// Data component names used by DirectIoSessionDriverTypeManager for the Locked flag and
		/// the two timeouts.
		/// </summary>
		public const string DirectIoLockedDataComponentName = "Locked";
		public const string DirectIoOpenTimeoutDataComponentName = "Open Timeout";
		public const string DirectIoTimeoutDataComponentName = "Timeout";
		/// <summary>
		/// Data component names for Vxipnp sessions. The IVI-C and IVI-COM managers call the Vxipnp
		/// manager for Reset and Id Query, and IVI-C also for TypeName.
		/// </summary>
		public const string VxipnpIdQueryDataComponentName = "Id Query";
		public const string VxipnpResetDataComponentName = "Reset";
		public const string VxipnpPrefixDataComponentName = "Prefix";
		public const string VxipnpTypeNameDataComponentName = "TypeName";
		public const string DirectIoNamespaceName = "Agilent.TMFramework.InstrumentIO";

		/// <summary>
		/// Each driver type has three default arrays: assembly references, one copy-local flag per
		/// reference at the same index, and namespaces to import. DirectIO has no placeholder
		/// entries, so SetupProjectReferencesDirectories turns every one of these references into a
		/// path.
		/// </summary>
		public static string[] DefaultProjectReferencesDirectIO = new string[] 
		{
			"Agilent.TMFramework.InstrumentIO",
			"Agilent.TMFramework.InstrumentIO.Configuration"
		};

		/// <summary>
		/// Index-aligned with DefaultProjectReferencesDirectIO; neither reference is copied
		/// locally.
		/// </summary>
		public static bool[] DefaultProjectReferencesCopyLocalDirectIO = new bool[]
		{
			false,
			false
		};

        public static string[] DefaultProjectImportNamespacesDirectIO = new string[]
		{
			"Agilent.TMFramework.InstrumentIO",
			"Agilent.TMFramework.InstrumentIO.Configuration"
		};

        /// <summary>
        /// The last entry is a placeholder for the driver's own assembly.
        /// ProjectReferencesNeedsAssemblyName is true for Vxipnp, so
        /// SetupProjectReferencesDirectories skips this final entry and leaves it for the caller to
        /// replace; it must therefore stay last.
        /// </summary>
        public static string[] DefaultProjectReferencesVxipnp = new string[] 
		{
			"Agilent.TMFramework.InstrumentDriverInterop",
			"Agilent.TMFramework.InstrumentIO",
			"Agilent.TMFramework.InstrumentIO.Configuration",
			"<AssemblyName>"
		};

		/// <summary>
		/// Matches DefaultProjectReferencesVxipnp by index: only the fourth entry, the driver
		/// assembly placeholder, is copied locally.
		/// </summary>
		public static bool[] DefaultProjectReferencesCopyLocalVxipnp = new bool[]
		{
			false,
			false,
			false,
			true
		};

        /// <summary>
        /// Ends with the driver namespace placeholder that ProjectImportNamespacesNeedsNameSpace
        /// reports for Vxipnp.
        /// </summary>
        public static string[] DefaultProjectImportNamespacesVxipnp = new string[] 
		{
			"Agilent.TMFramework.InstrumentDriverInterop",
			"Agilent.TMFramework.InstrumentIO",
			"Agilent.TMFramework.InstrumentIO.Configuration",
			"<NameSpace>"
		};
		
		/// <summary>
		/// Same entries as the Vxipnp defaults in a different order, still with the placeholder
		/// last as the path setup requires.
		/// </summary>
		public static string[] DefaultProjectReferencesIviC = new string[]
		{
			"Agilent.TMFramework.InstrumentIO",
			"Agilent.TMFramework.InstrumentIO.Configuration",
			"Agilent.TMFramework.InstrumentDriverInterop",
			"<AssemblyName>"
		};


		public static bool[] DefaultProjectReferencesCopyLocalIviC = new bool[]
		{
			false,
			false,
			false,
			true
		};

        public static string[] DefaultProjectImportNamespacesIviC = new string[]
		{
			"Agilent.TMFramework.InstrumentIO",
			"Agilent.TMFramework.InstrumentIO.Configuration",
			"Agilent.TMFramework.InstrumentDriverInterop",
			"<NameSpace>"
		};

        
		/// <summary>
		/// IVI-COM references only the configuration assembly and the driver assembly placeholder;
		/// the flag array below has two entries to match.
		/// </summary>
		public static string[] DefaultProjectReferencesIviCom = new string[]
		{
			"Agilent.TMFramework.InstrumentIO.Configuration",
			"<AssemblyName>"
		};


		public static bool[] DefaultProjectReferencesCopyLocalIviCom = new bool[]
		{
			false,
			true,
		};

        public static string[] DefaultProjectImportNamespacesIviCom = new string[]
		{
			"Agilent.TMFramework.InstrumentIO.Configuration",
			"<NameSpace>"
		};
		#endregion Members

		#region Methods
		/// <summary>
		/// Private so the class, which has only static members, cannot be instantiated.
		/// </summary>
		private ConfigStoreUtils()
		{
		}

		/// <summary>
		/// Convert the session driver type to a string
		/// </summary>
		static public string SessionDriverTypeString(SessionDriverType type)
		{
			// Produces the strings stored in the session type data component, and
			// SessionDriverTypeOf(string) maps them back, so the two switches must change
			// together. Any value outside the listed cases throws.
			switch (type)
			{
				case SessionDriverType.DirectIO:
					return "DirectIO";
				case SessionDriverType.IviC:
					return "IVI-C";
				case SessionDriverType.IviCom:
					return "IVI-COM";
				case SessionDriverType.Vxipnp:
					return "VXIplug&play";
				case SessionDriverType.Unknown:
					return "Unknown";

				default:
					throw new ArgumentException("Unknown SessionDriverType", "type");
			}
		}

        /// <summary>
        /// Convert the session driver type to a string for use in a winforms datagridview, which uses & for mnemonics 
        /// </summary>
        static public string SessionDriverTypeStringWinForms(SessionDriverType type)
        {
            // Differs from SessionDriverTypeString only for Vxipnp: the doubled ampersand is shown
            // as a single '&' instead of being taken as a mnemonic, so the grid displays
            // VXIplug&play. The doubled text is not a case in SessionDriverTypeOf(string).
            switch (type)
            {
                case SessionDriverType.DirectIO:
                    return "DirectIO";
                case SessionDriverType.IviC:
                    return "IVI-C";
                case SessionDriverType.IviCom:
                    return "IVI-COM";
                case SessionDriverType.Vxipnp:
                    return "VXIplug&&play";
                case SessionDriverType.Unknown:
                    return "Unknown";

                default:
                    throw new ArgumentException("Unknown SessionDriverType", "type");
            }
        }


        /// <summary>
        /// Convert a string to a session driver type
        /// </summary>
        [System.CLSCompliant(false)]
        static public SessionDriverType SessionDriverTypeOf(string typeString)
        {
            // Exact, case-sensitive match against the SessionDriverTypeString outputs. Any other
            // text, including an empty string or null (which falls to default), throws
            // ArgumentException naming the text.
            switch (typeString)
            {
                case "DirectIO":
                    return SessionDriverType.DirectIO;
                case "IVI-C":
                    return SessionDriverType.IviC;
                case "IVI-COM":
                    return SessionDriverType.IviCom;
                case "VXIplug&play":
                    return SessionDriverType.Vxipnp;
                case "Unknown":
                    return SessionDriverType.Unknown;
                default:
                    throw new ArgumentException("Unknown SessionDriverType " + typeString, "typeString");
            }
        }

		/// <summary>
		/// Get the driver type for this logical name
		/// </summary>
		[System.CLSCompliant(false)]
		public static SessionDriverType SessionDriverTypeOf(IviLogicalName logicalName)
		{
			// Both the logical name and its session are checked before the store is touched.
			if (logicalName == null)
				throw new ArgumentNullException("logicalName");

			IviSession session = logicalName.Session;

			if (session == null)
				throw new ArgumentException("logicalName.Session is null", "logicalName");

			// Existence is checked first because GetSessionTypeDataComponentValue creates the
			// component when it is missing. Going straight to the getter would add a type
			// component to sessions that never had one.
			bool driverTypeDataExists = SessionDriverTypeManager.HasSessionTypeDataComponent(session);
		
			if (!driverTypeDataExists)
				return SessionDriverType.Unknown;

			string type = SessionDriverTypeManager.GetSessionTypeDataComponentValue(session);
			// An empty stored value becomes Unknown instead of reaching the parser, which would
			// throw on it. A non-empty value that is not recognized still throws from
			// SessionDriverTypeOf(string).
			if (type == string.Empty)
				return SessionDriverType.Unknown;

			SessionDriverType tmType = SessionDriverTypeOf(type);

			// A Vxipnp session only keeps its type when it has a prefix. For example, a stored
			// "VXIplug&play" with an empty prefix returns Unknown.
			if (tmType == SessionDriverType.Vxipnp)
			{
				// Vxipnp sessions have an additional check for us

				string prefix = 
					VxipnpSessionDriverTypeManager.GetPrefixDataComponentValue(session);

				if (prefix == string.Empty)
                {
					// There is no prefix!
					tmType = SessionDriverType.Unknown;
                }
			}

			return tmType;
		}

		/// <summary>
		/// Gives the caller fresh arrays holding the DirectIO defaults, so later edits, such as the
		/// in-place rewrite in SetupProjectReferencesDirectories, leave the shared static defaults
		/// unchanged. Whatever the ref arguments held before is replaced, not read.
		/// </summary>
		public static void CopyDefaultProjectInfoDirectIO(
			ref string[] projectImportNamespacesDirectIO,
			ref string[] projectReferencesDirectIO,
			ref bool[] projectReferencesCopyLocalDirectIO
			)
		{
			string[] array = DefaultProjectImportNamespacesDirectIO;
			projectImportNamespacesDirectIO =  new string[array.Length];
			array.CopyTo(projectImportNamespacesDirectIO, 0);

			array = DefaultProjectReferencesDirectIO;
			projectReferencesDirectIO = new string[array.Length];
			array.CopyTo(projectReferencesDirectIO, 0);

			bool[] boolArray = DefaultProjectReferencesCopyLocalDirectIO;
			projectReferencesCopyLocalDirectIO = new bool[boolArray.Length];
			boolArray.CopyTo(projectReferencesCopyLocalDirectIO, 0);
		}

		/// <summary>
		/// Same copy as for DirectIO, from the Vxipnp defaults; the copies keep their placeholders
		/// at the end.
		/// </summary>
		public static void CopyDefaultProjectInfoVpp(
			ref string[] projectImportNamespacesVxipnp,
			ref string[] projectReferencesVxipnp,
			ref bool[] projectReferencesCopyLocalVxipnp
			)
		{
			string[] array = DefaultProjectImportNamespacesVxipnp;
			projectImportNamespacesVxipnp =  new string[array.Length];
			array.CopyTo(projectImportNamespacesVxipnp, 0);

			array = DefaultProjectReferencesVxipnp;
			projectReferencesVxipnp = new string[array.Length];
			array.CopyTo(projectReferencesVxipnp, 0);

			bool[] boolArray = DefaultProjectReferencesCopyLocalVxipnp;
			projectReferencesCopyLocalVxipnp = new bool[boolArray.Length];
			boolArray.CopyTo(projectReferencesCopyLocalVxipnp, 0);
		}

		/// <summary>
		/// Same copy, from the IVI-C defaults.
		/// </summary>
		public static void CopyDefaultProjectInfoIviC(
			ref string[] projectImportNamespacesIviC,
			ref string[] projectReferencesIviC,
			ref bool[] projectReferencesCopyLocalIviC
			)
		{
			string[] array = DefaultProjectImportNamespacesIviC;
			projectImportNamespacesIviC =  new string[array.Length];
			array.CopyTo(projectImportNamespacesIviC, 0);

			array = DefaultProjectReferencesIviC;
			projectReferencesIviC = new string[array.Length];
			array.CopyTo(projectReferencesIviC, 0);

			bool[] boolArray = DefaultProjectReferencesCopyLocalIviC;
			projectReferencesCopyLocalIviC = new bool[boolArray.Length];
			boolArray.CopyTo(projectReferencesCopyLocalIviC, 0);
		}

		/// <summary>
		/// Same copy, from the IVI-COM defaults, which have two entries per array.
		/// </summary>
		public static void CopyDefaultProjectInfoIviCom(
			ref string[] projectImportNamespacesIviCom,
			ref string[] projectReferencesIviCom,
			ref bool[] projectReferencesCopyLocalIviCom
			)
		{
			string[] array = DefaultProjectImportNamespacesIviCom;
			projectImportNamespacesIviCom =  new string[array.Length];
			array.CopyTo(projectImportNamespacesIviCom, 0);

			array = DefaultProjectReferencesIviCom;
			projectReferencesIviCom = new string[array.Length];
			array.CopyTo(projectReferencesIviCom, 0);

			bool[] boolArray = DefaultProjectReferencesCopyLocalIviCom;
			projectReferencesCopyLocalIviCom = new bool[boolArray.Length];
			boolArray.CopyTo(projectReferencesCopyLocalIviCom, 0);
		}

		/// <summary>
		/// True for exactly the driver types whose default import list ends with the
		/// &lt;NameSpace&gt; placeholder. DirectIO, Unknown and any other value give false.
		/// </summary>
		public static bool ProjectImportNamespacesNeedsNameSpace(SessionDriverType type)
		{
			switch (type)
			{
				case SessionDriverType.DirectIO:
					return false;
				case SessionDriverType.Vxipnp:
					return true;
				case SessionDriverType.IviC:
					return true;
				case SessionDriverType.IviCom:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// True for exactly the driver types whose default reference list ends with the
		/// &lt;AssemblyName&gt; placeholder, and SetupProjectReferencesDirectories relies on this
		/// to skip that entry.
		/// </summary>
		public static bool ProjectReferencesNeedsAssemblyName(SessionDriverType type)
		{
			switch (type)
			{
				case SessionDriverType.DirectIO:
					return false;
				case SessionDriverType.Vxipnp:
					return true;
				case SessionDriverType.IviC:
					return true;
				case SessionDriverType.IviCom:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Replaces each reference name in place with Path.Combine(assemblies dir, name + ".dll"),
		/// skipping the final entry when the type needs an assembly name. Example: the IVI-COM copy
		/// {Agilent.TMFramework.InstrumentIO.Configuration, &lt;AssemblyName&gt;} gives count 2 - 1
		/// = 1, so only index 0 becomes a .dll path and the placeholder stays. Pass the copies from
		/// the CopyDefaultProjectInfo methods, because passing a Default array would rewrite the
		/// shared defaults. A null array is skipped.
		/// </summary>
		public static void SetupProjectReferencesDirectories(
			string[] projectReferencesDirectIO,
			string[] projectReferencesVxipnp,
			string[] projectReferencesIviC,
			string[] projectReferencesIviCom)
		{
			// Looked up once and used for all four arrays.
			string tmInstallDir = InstallPaths.GetTMFrameworkAssembliesDir();

			if (projectReferencesDirectIO != null)
			{
				int count = projectReferencesDirectIO.Length;
                // False for DirectIO, so every DirectIO entry gets a path.
                if (ProjectReferencesNeedsAssemblyName(SessionDriverType.DirectIO))
                {
					count -= 1;
				}
				for (int ix = 0; ix < count; ix++)
				{
					string filename = projectReferencesDirectIO[ix] + ".dll";
					string path = System.IO.Path.Combine(tmInstallDir, filename);
					projectReferencesDirectIO[ix] = path;
				}
			}
			if (projectReferencesVxipnp != null)
			{
				// An empty array gives count -1 here, and the loop simply does not run.
				int count = projectReferencesVxipnp.Length;
				if (ProjectReferencesNeedsAssemblyName(SessionDriverType.Vxipnp))
				{
					count -= 1;
				}
				for (int ix = 0; ix < count; ix++)
				{
					string filename = projectReferencesVxipnp[ix] + ".dll";
					string path = System.IO.Path.Combine(tmInstallDir, filename);
					projectReferencesVxipnp[ix] = path; 
				}
			}
			if (projectReferencesIviC != null)
			{
				int count = projectReferencesIviC.Length;
				if (ProjectReferencesNeedsAssemblyName(SessionDriverType.IviC))
				{
					count -= 1;
				}
				for (int ix = 0; ix < count; ix++)
				{
					string filename = projectReferencesIviC[ix] + ".dll";
					string path = System.IO.Path.Combine(tmInstallDir, filename);
					projectReferencesIviC[ix] = path; 
				}
			}
			if (projectReferencesIviCom != null)
			{
				int count = projectReferencesIviCom.Length;
				if (ProjectReferencesNeedsAssemblyName(SessionDriverType.IviCom))
				{
					count -= 1;
				}
				for (int ix = 0; ix < count; ix++)
				{
					string filename = projectReferencesIviCom[ix] + ".dll";
					string path = System.IO.Path.Combine(tmInstallDir, filename);
					projectReferencesIviCom[ix] = path;
				}
			}
			return;
		}
		#endregion Methods
	}
}
