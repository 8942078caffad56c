/*
 * Checks IviCDriverFinder against the configuration store TestPc writes: which software modules
 * count as IVI-C drivers, how a model is matched to a prefix, and where each driver's DLL, header
 * and front-panel file are found. It also checks how IviCWrapperUtils names wrappers and locates
 * them and raw driver DLLs in the IVI Bin folder.
 */
using System;
using System.IO;
using Agilent.TMFramework.InternalUtils;
using Xunit;

public class IviCTests
{
	private static readonly string Drivers = Path.Combine(TestPc.Ivi, "Drivers");
	private static readonly string Bin = Path.Combine(TestPc.Ivi, "Bin");

	public IviCTests()
	{
		TestPc.SetUp();
	}

	[Fact]
	public void FindsDriversAndTheirFilesInAStoreHandedIn()
	{
		IviCDriverFinder finder = new IviCDriverFinder(TestPc.Store());

		// agcom and nofiles are dropped, leaving the two prefixes in this order.
		Assert.Equal(new[] { "ag34410", "agdmm" }, finder.DriverPrefixes);
		Assert.Equal("agdmm", finder.IviCDriverPrefixForInstrument("Agilent 34401A"));
		// ag34410's own folder holds a _32 DLL and a header, and the test expects those over the
		// copies in Bin and Include.
		Assert.Equal(Path.Combine(Drivers, "ag34410", "ag34410_32.dll"), finder.GetIviCDllPath("ag34410"));
		Assert.Equal(Path.Combine(Drivers, "ag34410", "ag34410.h"), finder.GetIviCHPath("ag34410"));
		// agdmm's folder holds only its panel, so its DLL comes from Bin, where the _32 file is
		// expected over agdmm.dll.
		Assert.Equal(Path.Combine(Bin, "agdmm_32.dll"), finder.GetIviCDllPath("agdmm"));
		Assert.Equal(Path.Combine(TestPc.Ivi, "Include", "agdmm.h"), finder.GetIviCHPath("agdmm"));
		// The panel is found in the folder named by the module's Name, AgDmm, not by its prefix.
		Assert.Equal(Path.Combine(Drivers, "AgDmm", "agdmm.fp"), finder.GetIviCFPPath("agdmm"));
	}

	[Fact]
	public void DefaultFinderReadsTheMasterStore()
	{
		Assert.Equal(new[] { "ag34410", "agdmm" }, new IviCDriverFinder().DriverPrefixes);
	}

	[Fact]
	public void ModuleWithAnExistingModulePathOrMissingFilesIsNotIviC()
	{
		IviCDriverFinder finder = new IviCDriverFinder(TestPc.Store());

		// agcom's ModulePath names a file that exists and nofiles has no driver files, so neither
		// counts as IVI-C and their lookups give null or empty text.
		Assert.Null(finder.GetIviSoftwareModule("agcom"));
		Assert.Null(finder.GetIviSoftwareModule("nofiles"));
		Assert.Equal(string.Empty, finder.GetIviCDllPath("agcom"));
		Assert.Equal(string.Empty, finder.GetIviCFPPath("nofiles"));
		Assert.Equal(string.Empty, finder.IviCDriverPrefixForInstrument("34420A"));
	}

	[Fact]
	public void SupportedModelSuffixComesBeforePartialPrefixMatch()
	{
		IviCDriverFinder finder = new IviCDriverFinder(TestPc.Store());

		// ag34410 holds "34410" in its prefix but lists no models; agdmm lists 34410A.
		Assert.Equal("agdmm", finder.IviCDriverPrefixForInstrument("34410A"));
		// With no model-list match, the bare number falls to the prefix that contains it.
		Assert.Equal("ag34410", finder.IviCDriverPrefixForInstrument("34410"));
	}

	[Fact]
	public void WrapperAndRawDriverLookups()
	{
		Version version = TestPc.Version;
		string wrapperName = "agdmmIviCNETWrapper." + version.Major + "." + version.Minor + ".dll";
		Assert.Equal(wrapperName, IviCWrapperUtils.WrapperFileName("agdmm"));
		Assert.Equal(Path.Combine(Bin, wrapperName), IviCWrapperUtils.UserCreatedWrapperFullFileName("agdmm"));

		// Empty text until a file with the wrapper name exists in Bin; a real assembly is copied
		// there for the second lookup.
		Assert.Equal(string.Empty, IviCWrapperUtils.PathToExistingWrapper("agdmm"));
		File.Copy(TestPc.Assembly, Path.Combine(Bin, wrapperName), true);
		Assert.Equal(Path.Combine(Bin, wrapperName), IviCWrapperUtils.PathToExistingWrapper("agdmm"));

		// agdmm.dll is expected over agdmm_32.dll, agonly has only the _32 file, and for a prefix
		// with no file at all the _32 path is still returned.
		Assert.Equal(Path.Combine(Bin, "agdmm.dll"), IviCWrapperUtils.PathToRawDriver("agdmm"));
		Assert.Equal(Path.Combine(Bin, "agonly_32.dll"), IviCWrapperUtils.PathToRawDriver("agonly"));
		Assert.Equal(Path.Combine(Bin, "none_32.dll"), IviCWrapperUtils.PathToRawDriver("none"));
	}
}
