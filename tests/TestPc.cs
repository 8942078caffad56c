using System;
using System.IO;
using Agilent.TMFramework.InternalUtils;
using Ivi.ConfigServer.Interop;
using Microsoft.Win32;
using Xunit;

// The install-path tests change registry keys and SWOOSH_ROOT while they run.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A registry and a driver tree of the tests' own, in a temporary folder, set up once per run
/// because the finders keep the first base folder they read.
/// </summary>
public static class TestPc
{
	public static readonly string Root = Path.Combine(Path.GetTempPath(), "internalutils-tests-" + Guid.NewGuid().ToString("N"));
	public static readonly string Vxipnp = Path.Combine(Root, "vxipnp", "winnt");
	public static readonly string Ivi = Path.Combine(Root, "ivi");
	public static readonly string Framework = Path.Combine(Root, "framework");
	public static readonly string MasterStore = Path.Combine(Ivi, "Data", "IviConfigurationStore.xml");
	public static readonly Version Version = typeof(InstallPaths).Assembly.GetName().Version;
	public static readonly string FrameworkKey = string.Format(@"Software\Agilent\TMFramework\v{0}.{1}.{2}", Version.Major, Version.Minor, Version.Build);
	/// <summary>A real managed assembly, which the wrapper lookups read the name of.</summary>
	public static readonly string Assembly = typeof(Ivi.ConfigServer.Interop.IviSession).Assembly.Location;

	static TestPc()
	{
		Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
		SetValue(@"SOFTWARE\VXIPNP_Alliance\VXIPNP\CurrentVersion", "VXIPNPPATH", Path.Combine(Root, "vxipnp"));
		SetValue(@"SOFTWARE\IVI", "IVIStandardRootDir", Ivi);
		SetValue(FrameworkKey, "InstallDir", Framework);

		// VXIplug&play: a driver with its DLL (_32) in its folder, one with DLL, header and a
		// user-created wrapper in bin and include, a folder without a DLL, and folders that are
		// never drivers.
		Touch(Vxipnp, "ag34401", "ag34401.fp", "ag34401.h", "ag34401_32.dll");
		Touch(Vxipnp, "hpe1441", "hpe1441.fp");
		Touch(Vxipnp, "bin", "hpe1441.dll", VxipnpWrapperUtils.WrapperFileName("hpe1441"), "bin.fp", "bin.h", "bin.dll");
		Touch(Vxipnp, "include", "hpe1441.h");
		Touch(Vxipnp, "nodll", "nodll.fp", "nodll.h");
		Touch(Vxipnp, "kbase", "kbase.fp", "kbase.h", "kbase.dll");

		// IVI-C, laid out as installed: DLLs in Bin, headers in Include, panels in a folder named
		// by prefix or by module. ag34410 also has its own DLL (_32) and header in its folder, and
		// agcom's ModulePath is a file that exists.
		string drivers = Path.Combine(Ivi, "Drivers");
		Touch(drivers, "ag34410", "ag34410.fp", "ag34410.h", "ag34410_32.dll");
		Touch(drivers, "AgDmm", "agdmm.fp");
		Touch(drivers, "agcom", "agcom.fp");
		Touch(Ivi, "Bin", "ag34410.dll", "agdmm.dll", "agdmm_32.dll", "agcom.dll", "agonly_32.dll");
		Touch(Ivi, "Include", "ag34410.h", "agdmm.h", "agcom.h");
		Touch(Ivi, "Data");
		File.WriteAllText(MasterStore,
			"<IviConfigStore>\n" +
			"  <SoftwareModule Name=\"AgDmm\" Prefix=\"agdmm\" SupportedInstrumentModels=\"34401A, 34410A,\" />\n" +
			"  <SoftwareModule Name=\"Ag34410\" Prefix=\"ag34410\" SupportedInstrumentModels=\"\" ModulePath=\"\" />\n" +
			"  <SoftwareModule Name=\"AgCom\" Prefix=\"agcom\" SupportedInstrumentModels=\"34420A\" ModulePath=\"" + Path.Combine(Ivi, "Bin", "agcom.dll") + "\" />\n" +
			"  <SoftwareModule Name=\"NoFiles\" Prefix=\"nofiles\" SupportedInstrumentModels=\"34450A\" />\n" +
			"</IviConfigStore>\n");
	}

	/// <summary>Runs the static constructor above before a test reads the registry.</summary>
	public static void SetUp()
	{
	}

	/// <summary>The tests' master store, read afresh.</summary>
	public static IviConfigStore Store()
	{
		IviConfigStore store = new IviConfigStore();
		store.Deserialize(MasterStore);
		return store;
	}

	public static void SetValue(string key, string name, string value)
	{
		using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(key))
		{
			regKey.SetValue(name, value);
		}
	}

	public static void Touch(string parent, string folder, params string[] files)
	{
		string dir = Path.Combine(parent, folder);
		Directory.CreateDirectory(dir);
		foreach (string file in files)
		{
			File.WriteAllText(Path.Combine(dir, file), string.Empty);
		}
	}
}
