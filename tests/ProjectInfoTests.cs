/*
 * Checks the default project settings that ConfigStoreUtils keeps per driver type: import
 * namespaces, references and copy-local flags. The Copy methods must return new arrays equal to
 * the defaults. The lists for the three driver types must end in placeholders that line up with
 * their flags. The version text check must compare numbers, or compare strings when the text is
 * not a number.
 */
using System;
using Agilent.TMFramework.InternalUtils;
using Xunit;

public class ProjectInfoTests
{
	[Fact]
	public void CopiesEqualTheDefaultsButAreNewArrays()
	{
		string[] namespaces = null, references = null;
		bool[] copyLocal = null;

		// The ref arrays start null, and each Copy call replaces all three.
		ConfigStoreUtils.CopyDefaultProjectInfoVpp(ref namespaces, ref references, ref copyLocal);
		Assert.Equal(ConfigStoreUtils.DefaultProjectImportNamespacesVxipnp, namespaces);
		Assert.Equal(ConfigStoreUtils.DefaultProjectReferencesVxipnp, references);
		Assert.Equal(ConfigStoreUtils.DefaultProjectReferencesCopyLocalVxipnp, copyLocal);
		// Writing to the copy leaves the default untouched, so the copy is a separate array.
		references[0] = "changed";
		Assert.Equal("Agilent.TMFramework.InstrumentDriverInterop", ConfigStoreUtils.DefaultProjectReferencesVxipnp[0]);

		ConfigStoreUtils.CopyDefaultProjectInfoDirectIO(ref namespaces, ref references, ref copyLocal);
		Assert.Equal(ConfigStoreUtils.DefaultProjectReferencesDirectIO, references);
		// Equal contents but a different array object.
		Assert.NotSame(ConfigStoreUtils.DefaultProjectReferencesDirectIO, references);

		ConfigStoreUtils.CopyDefaultProjectInfoIviC(ref namespaces, ref references, ref copyLocal);
		Assert.Equal(ConfigStoreUtils.DefaultProjectImportNamespacesIviC, namespaces);
		Assert.Equal(ConfigStoreUtils.DefaultProjectReferencesCopyLocalIviC, copyLocal);

		ConfigStoreUtils.CopyDefaultProjectInfoIviCom(ref namespaces, ref references, ref copyLocal);
		// The IVI-COM references are the configuration assembly plus the placeholder, and only the
		// placeholder is copied locally.
		Assert.Equal(new[] { "Agilent.TMFramework.InstrumentIO.Configuration", "<AssemblyName>" }, references);
		Assert.Equal(new[] { false, true }, copyLocal);
	}

	[Fact]
	public void PlaceholdersStandLastWhereTheRulesAskForThem()
	{
		// DirectIO and Unknown need no assembly name or namespace filled in.
		Assert.False(ConfigStoreUtils.ProjectReferencesNeedsAssemblyName(SessionDriverType.DirectIO));
		Assert.False(ConfigStoreUtils.ProjectImportNamespacesNeedsNameSpace(SessionDriverType.DirectIO));
		Assert.False(ConfigStoreUtils.ProjectReferencesNeedsAssemblyName(SessionDriverType.Unknown));
		Assert.False(ConfigStoreUtils.ProjectImportNamespacesNeedsNameSpace(SessionDriverType.Unknown));

		var types = new[] { SessionDriverType.Vxipnp, SessionDriverType.IviC, SessionDriverType.IviCom };
		var references = new[] { ConfigStoreUtils.DefaultProjectReferencesVxipnp, ConfigStoreUtils.DefaultProjectReferencesIviC, ConfigStoreUtils.DefaultProjectReferencesIviCom };
		var copyLocal = new[] { ConfigStoreUtils.DefaultProjectReferencesCopyLocalVxipnp, ConfigStoreUtils.DefaultProjectReferencesCopyLocalIviC, ConfigStoreUtils.DefaultProjectReferencesCopyLocalIviCom };
		var namespaces = new[] { ConfigStoreUtils.DefaultProjectImportNamespacesVxipnp, ConfigStoreUtils.DefaultProjectImportNamespacesIviC, ConfigStoreUtils.DefaultProjectImportNamespacesIviCom };
		for (int i = 0; i < types.Length; i++)
		{
			Assert.True(ConfigStoreUtils.ProjectReferencesNeedsAssemblyName(types[i]));
			Assert.True(ConfigStoreUtils.ProjectImportNamespacesNeedsNameSpace(types[i]));
			// For each driver type that needs them, the placeholder comes last, the flags pair one
			// to one with the references, and the placeholder's reference is copied locally.
			Assert.Equal("<AssemblyName>", references[i][references[i].Length - 1]);
			Assert.Equal("<NameSpace>", namespaces[i][namespaces[i].Length - 1]);
			Assert.Equal(references[i].Length, copyLocal[i].Length);
			Assert.True(copyLocal[i][copyLocal[i].Length - 1]);
		}
		// DirectIO has no placeholder, but its flags still pair one to one with its references.
		Assert.Equal(ConfigStoreUtils.DefaultProjectReferencesDirectIO.Length, ConfigStoreUtils.DefaultProjectReferencesCopyLocalDirectIO.Length);
	}

	[Fact]
	public void VisualStudioVersionCheck()
	{
		Assert.True(DteUtils.IsVisualStudioVersion71OrGreater("7.1"));
		Assert.True(DteUtils.IsVisualStudioVersion71OrGreater("8.0"));
		Assert.False(DteUtils.IsVisualStudioVersion71OrGreater("7.0"));
		// Text that is no number is compared as a string.
		Assert.True(DteUtils.IsVisualStudioVersion71OrGreater("9.0 beta"));
		// As strings, "7.0 beta" sorts before "7.1" while "9.0 beta" sorts after it.
		Assert.False(DteUtils.IsVisualStudioVersion71OrGreater("7.0 beta"));
	}
}
