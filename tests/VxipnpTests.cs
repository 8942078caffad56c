/*
 * Checks VxipnpDriverFinder against TestPc's folder tree. The base folder comes from the registry,
 * and a folder without a DLL is reported as ignored. Folders such as bin, include and kbase are
 * never drivers. Model text is matched to driver names in strict or loose form. The tests also
 * check VxipnpWrapperUtils file naming, and that a user-created wrapper in bin is chosen over a
 * pre-built one in the framework's Driver Wrappers folder.
 */
using System;
using System.Collections;
using System.IO;
using Agilent.TMFramework.InternalUtils;
using Xunit;

public class VxipnpTests
{
	public VxipnpTests()
	{
		TestPc.SetUp();
	}

	[Fact]
	public void FindsDriversTheirFoldersAndDlls()
	{
		VxipnpDriverFinder finder = new VxipnpDriverFinder();

		Assert.Equal(TestPc.Vxipnp, VxipnpDriverFinder.VxipnpDriverBaseDir);
		Assert.True(VxipnpDriverFinder.VxipnpPathExist);
		string[] names = finder.VxipnpDriverNames;
		// Sorted so the check does not depend on the order in which the finder lists names.
		Array.Sort(names);
		Assert.Equal(new[] { "ag34401", "hpe1441" }, names);
		// The name lookup ignores case.
		Assert.Equal("ag34401", finder.VxipnpDriverName("AG34401"));
		// With strict matching off, 34401A maps to the ag34401 folder; the default call only joins
		// the model onto the base folder.
		Assert.Equal(Path.Combine(TestPc.Vxipnp, "ag34401"), finder.VxipnpDriverPath("34401A", false));
		Assert.Equal(Path.Combine(TestPc.Vxipnp, "34401A"), finder.VxipnpDriverPath("34401A"));
		// The DLL path is taken only from bin, so ag34401's _32 DLL in its own folder gives no
		// result.
		Assert.Equal(Path.Combine(TestPc.Vxipnp, "bin", "hpe1441.dll"), finder.VxipnpDriverDllPath("hpe1441"));
		Assert.Equal(string.Empty, finder.VxipnpDriverDllPath("ag34401"));

		// Without a bin folder there is no DLL path to give.
		string bin = Path.Combine(TestPc.Vxipnp, "bin");
		// A fresh finder is built after the move, and bin is restored in finally so the other
		// tests see the tree unchanged.
		Directory.Move(bin, bin + ".away");
		try
		{
			Assert.Equal(string.Empty, new VxipnpDriverFinder().VxipnpDriverDllPath("hpe1441"));
		}
		finally
		{
			Directory.Move(bin + ".away", bin);
		}
	}

	[Fact]
	public void StrictMatchStartsTheNameAndLooseMatchStripsLetters()
	{
		VxipnpDriverFinder finder = new VxipnpDriverFinder();

		// Strict matching needs the text to start the driver name; loose matching finds ag34401
		// from the bare number.
		Assert.Equal(string.Empty, finder.VxipnpDriverName("34401"));
		Assert.Equal("ag34401", finder.VxipnpDriverName("34401", false));
		Assert.False(finder.DriverExists("34401A"));
		Assert.True(finder.DriverExists("34401A", false));
		Assert.True(new VxipnpDriverFinder(false).DriverExists("34401A", false));
		// Loose lookups by instrument text: "HP1441" finds hpe1441, while "HP1442B" finds nothing.
		Assert.Equal("ag34401", finder.VxipnpDriverForInstrument("Model 34401A"));
		Assert.Equal("hpe1441", finder.VxipnpDriverForInstrument("HP1441"));
		Assert.Equal(string.Empty, finder.VxipnpDriverForInstrument("HP1442B"));
		// Empty text throws ArgumentNullException rather than giving an empty result.
		Assert.Throws<ArgumentNullException>(() => finder.VxipnpDriverName(string.Empty));
	}

	[Fact]
	public void FoldersWithoutDriverFilesAreIgnoredAndReservedOnesSkipped()
	{
		ArrayList ignored = new ArrayList();
		new VxipnpDriverFinder(false).GetVxipnpDriverDirectories(ignored);

		// Only nodll is reported, since it has a panel and a header but no DLL; kbase, bin and
		// include are not listed.
		Assert.Equal(new object[] { Path.Combine(TestPc.Vxipnp, "nodll") }, ignored.ToArray());
	}

	[Fact]
	public void UserCreatedWrapperComesBeforePreBuiltOne()
	{
		Version version = TestPc.Version;
		string suffix = "VxipnpNETWrapper." + version.Major + "." + version.Minor;
		// The wrapper name is the driver name plus VxipnpNETWrapper, the library's major.minor
		// version and .dll.
		Assert.Equal("agwrap" + suffix + ".dll", VxipnpWrapperUtils.WrapperFileName("agwrap"));

		string userCreated = VxipnpWrapperUtils.UserCreatedWrapperFullFileName("agwrap");
		string preBuilt = VxipnpWrapperUtils.PreWrappedDriverFullFileName("agwrap");
		Assert.Equal(Path.Combine(TestPc.Vxipnp, "bin", "agwrap" + suffix + ".dll"), userCreated);
		Assert.Equal(Path.Combine(TestPc.Framework, "Driver Wrappers", "agwrap" + suffix + ".dll"), preBuilt);
		Assert.Equal(Path.Combine(TestPc.Framework, "Driver Wrappers", "agwrap" + suffix + "F1.xml"), VxipnpWrapperUtils.F1HelpPreWrappedFullFileName("agwrap"));

		Directory.CreateDirectory(Path.GetDirectoryName(preBuilt));
		// A real assembly is copied because the lookup reads the file's assembly name; the
		// pre-built wrapper is returned while it is the only file, and the user-created one once
		// it exists.
		File.Copy(TestPc.Assembly, preBuilt, true);
		Assert.Equal(preBuilt, VxipnpWrapperUtils.PathToExistingWrapper("agwrap"));
		File.Copy(TestPc.Assembly, userCreated, true);
		Assert.Equal(userCreated, VxipnpWrapperUtils.PathToExistingWrapper("agwrap"));
		// No file exists for agnone, so the result is empty text.
		Assert.Equal(string.Empty, VxipnpWrapperUtils.PathToExistingWrapper("agnone"));
	}
}
