/*
 * Checks that IviComDriverFinder takes only modules with a ProgID as IVI-COM drivers, so TestPc's
 * store, whose modules have none, yields no drivers. It also checks that asking about a prefix the
 * finder does not hold throws.
 */
using System;
using Agilent.TMFramework.InternalUtils;
using Ivi.ConfigServer.Interop;
using Xunit;

public class IviComTests
{
	[Fact]
	public void ModulesWithoutProgIdAreNoIviComDrivers()
	{
		IviConfigStore store = TestPc.Store();
		IviComDriverFinder finder = new IviComDriverFinder(store);

		Assert.Empty(finder.DriverPrefixes);
		Assert.False(finder.Contains("agdmm"));
		Assert.Null(finder.GetIviSoftwareModule("agdmm"));
		Assert.Equal(string.Empty, finder.IviComDriverPrefixForInstrument("34401A"));
		foreach (IviSoftwareModule module in store.SoftwareModules)
		{
			Assert.False(IviComDriverFinder.IsSoftwareModuleIviCom(module));
		}
	}

	[Fact]
	public void PrefixNotHeldThrows()
	{
		IviComDriverFinder finder = new IviComDriverFinder(new IviConfigStore());

		// An empty store holds no prefix, so each per-driver lookup throws instead of returning
		// empty text.
		Assert.Throws<ArgumentException>(() => finder.GetDriverPath("agdmm"));
		Assert.Throws<ArgumentException>(() => finder.GetDriverSupportedModels("agdmm"));
		Assert.Throws<ArgumentException>(() => finder.GetInteropAssemblyInfo("agdmm"));
		// A null store is refused when the finder is built.
		Assert.Throws<ArgumentNullException>(() => new IviComDriverFinder(null));
	}
}
