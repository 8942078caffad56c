/*
 * Checks how InstallPaths builds the framework and toolkit folders from values in the test
 * registry that TestPc sets up. It also checks how those folders fall back to a development folder
 * under SWOOSH_ROOT when the keys are absent. A further test checks that
 * ConfigStoreUtils.SetupProjectReferencesDirectories rewrites default reference names into full
 * paths under the framework's Assemblies folder.
 */
using System;
using System.IO;
using Agilent.TMFramework.InternalUtils;
using Microsoft.Win32;
using Xunit;

public class InstallPathsTests
{
	public InstallPathsTests()
	{
		// Forces TestPc's static constructor to run, so the registry values exist before any path
		// is read.
		TestPc.SetUp();
	}

	[Fact]
	public void FrameworkFoldersComeFromTheRegistry()
	{
		Assert.Equal(Path.Combine(TestPc.Framework, "Assemblies"), InstallPaths.GetTMFrameworkAssembliesDir());
		Assert.Equal(Path.Combine(TestPc.Framework, "Driver Wrappers"), InstallPaths.GetTMFrameworkDriverWrappersDir());
		Assert.Equal(Path.Combine(TestPc.Framework, "Primary Interop Assemblies"), InstallPaths.GetTMFrameworkPiaDir());
	}

	[Fact]
	public void BinFoldersFallBackFromRedistToToolkitToSwooshRoot()
	{
		// The toolkit keys are named by the library's major.minor version, while the framework key
		// also carries the build number.
		string version = TestPc.Version.Major + "." + TestPc.Version.Minor;
		string toolkitKey = @"Software\Agilent\TMToolkit\" + version;
		string redistKey = @"Software\Agilent\TMToolkitRedist\" + version;
		try
		{
			// With no toolkit keys and no SWOOSH_ROOT, the redist folder comes back as empty text.
			Assert.Equal(string.Empty, InstallPaths.GetTMToolkitRedistBinDir());

			Environment.SetEnvironmentVariable("SWOOSH_ROOT", "/swoosh");
			// The development folder is appended with backslashes to the variable's value as
			// written, not joined by Path.Combine.
			string devDir = @"/swoosh\swoosh\Src\BuiltComponents\Debug\";
			Assert.Equal(devDir, InstallPaths.GetTMToolkitBinDir());
			Assert.Equal(devDir, InstallPaths.GetTMToolkitRedistBinDir());

			TestPc.SetValue(toolkitKey, "InstallDir", "/toolkit");
			// Once the toolkit key exists it is used in place of the SWOOSH_ROOT folder.
			Assert.Equal(Path.Combine("/toolkit", "Bin"), InstallPaths.GetTMToolkitRedistBinDir());

			TestPc.SetValue(redistKey, "InstallDir", "/redist");
			// The redist key takes precedence over the toolkit key, but the toolkit bin folder
			// still reads only its own key.
			Assert.Equal(Path.Combine("/redist", "Bin"), InstallPaths.GetTMToolkitRedistBinDir());
			Assert.Equal(Path.Combine("/toolkit", "Bin"), InstallPaths.GetTMToolkitBinDir());

			// Without the framework key, the framework folders also fall back to the development
			// folder.
			Registry.LocalMachine.DeleteSubKeyTree(TestPc.FrameworkKey);
			Assert.Equal(devDir, InstallPaths.GetTMFrameworkAssembliesDir());
			Assert.Equal(devDir, InstallPaths.GetTMFrameworkDriverWrappersDir());
		}
		finally
		{
			// Restores the variable and keys that the other tests expect; passing false lets a
			// delete pass when the key was never created.
			Environment.SetEnvironmentVariable("SWOOSH_ROOT", null);
			Registry.LocalMachine.DeleteSubKeyTree(toolkitKey, false);
			Registry.LocalMachine.DeleteSubKeyTree(redistKey, false);
			TestPc.SetValue(TestPc.FrameworkKey, "InstallDir", TestPc.Framework);
		}
	}

	[Fact]
	public void ReferencesBecomeAssemblyPathsAndThePlaceholderStays()
	{
		string[] namespaces = null, directIo = null, vxipnp = null, iviCom = null;
		bool[] copyLocal = null;
		ConfigStoreUtils.CopyDefaultProjectInfoDirectIO(ref namespaces, ref directIo, ref copyLocal);
		ConfigStoreUtils.CopyDefaultProjectInfoVpp(ref namespaces, ref vxipnp, ref copyLocal);
		ConfigStoreUtils.CopyDefaultProjectInfoIviCom(ref namespaces, ref iviCom, ref copyLocal);

		// The IVI-C list may be null; the other arrays are rewritten in place.
		ConfigStoreUtils.SetupProjectReferencesDirectories(directIo, vxipnp, null, iviCom);

		string assemblies = Path.Combine(TestPc.Framework, "Assemblies");
		Assert.Equal(new[]
		{
			Path.Combine(assemblies, "Agilent.TMFramework.InstrumentIO.dll"),
			Path.Combine(assemblies, "Agilent.TMFramework.InstrumentIO.Configuration.dll")
		}, directIo);
		Assert.Equal(Path.Combine(assemblies, "Agilent.TMFramework.InstrumentDriverInterop.dll"), vxipnp[0]);
		// The <AssemblyName> placeholder is left as text rather than turned into a path.
		Assert.Equal("<AssemblyName>", vxipnp[3]);
		Assert.Equal(new[] { Path.Combine(assemblies, "Agilent.TMFramework.InstrumentIO.Configuration.dll"), "<AssemblyName>" }, iviCom);
	}
}
