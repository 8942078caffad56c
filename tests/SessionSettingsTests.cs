/*
 * Checks the typed getters and setters that the session driver type managers offer over an
 * IviSession's data components. Getters on a fresh session return defaults: unlocked and both
 * timeouts 2000 for direct I/O; reset and ID query on, with empty prefix and type name, for
 * VXIplug&play. Setters add missing components and overwrite existing ones. The IVI-C and IVI-COM
 * managers read and write the same named components as the VXIplug&play manager. A component of
 * the wrong class under a known name throws. Each test uses a fresh session.
 */
using System;
using Agilent.TMFramework.InternalUtils;
using Ivi.ConfigServer.Interop;
using Xunit;

public class SessionSettingsTests
{
	[Fact]
	public void DirectIoSettingsStartAtDefaultsAndKeepWhatIsSet()
	{
		IviSession session = new IviSession();

		// Nothing has been set yet, so these values are the defaults.
		Assert.False(DirectIoSessionDriverTypeManager.GetLockedDataComponentValue(session));
		Assert.Equal(2000, DirectIoSessionDriverTypeManager.GetOpenTimeoutDataComponentValue(session));
		Assert.Equal(2000, DirectIoSessionDriverTypeManager.GetTimeoutDataComponentValue(session));

		DirectIoSessionDriverTypeManager.SetLockedDataComponentValue(session, true);
		DirectIoSessionDriverTypeManager.SetOpenTimeoutDataComponentValue(session, 500);
		DirectIoSessionDriverTypeManager.SetTimeoutDataComponentValue(session, 7000);

		Assert.True(DirectIoSessionDriverTypeManager.GetLockedDataComponentValue(session));
		Assert.Equal(500, DirectIoSessionDriverTypeManager.GetOpenTimeoutDataComponentValue(session));
		Assert.Equal(7000, DirectIoSessionDriverTypeManager.GetTimeoutDataComponentValue(session));
		// The value lives under the name "Open Timeout", so reading the collection directly sees
		// what the setter wrote.
		Assert.Equal(500, ((IviInteger)session.DataComponents["Open Timeout"]).Value);
	}

	[Fact]
	public void DirectIoSettersCreateMissingComponents()
	{
		IviSession session = new IviSession();
		// Setting a value on a session that lacks the component adds the component.
		DirectIoSessionDriverTypeManager.SetTimeoutDataComponentValue(session, 10);
		DirectIoSessionDriverTypeManager.SetLockedDataComponentValue(session, true);

		Assert.Equal(10, ((IviInteger)session.DataComponents["Timeout"]).Value);
		Assert.True(((IviBoolean)session.DataComponents["Locked"]).Value);
		// The open timeout was never written, so it still reads its default of 2000.
		Assert.Equal(2000, DirectIoSessionDriverTypeManager.GetOpenTimeoutDataComponentValue(session));
	}

	[Fact]
	public void VxipnpSettingsStartAtDefaultsAndKeepWhatIsSet()
	{
		IviSession session = new IviSession();

		Assert.True(VxipnpSessionDriverTypeManager.GetResetDataComponentValue(session));
		Assert.True(VxipnpSessionDriverTypeManager.GetIdQueryDataComponentValue(session));
		Assert.Equal(string.Empty, VxipnpSessionDriverTypeManager.GetPrefixDataComponentValue(session));
		Assert.Equal(string.Empty, VxipnpSessionDriverTypeManager.GetTypeNameDataComponentValue(session));

		// Each setter overrides the default its getter gave above.
		VxipnpSessionDriverTypeManager.SetResetDataComponentValue(session, false);
		VxipnpSessionDriverTypeManager.SetIdQueryDataComponentValue(session, false);
		VxipnpSessionDriverTypeManager.SetPrefixDataComponentValue(session, "ag34401");
		VxipnpSessionDriverTypeManager.SetTypeNameDataComponentValue(session, "Ag34401.Ag34401");

		Assert.False(VxipnpSessionDriverTypeManager.GetResetDataComponentValue(session));
		Assert.False(VxipnpSessionDriverTypeManager.GetIdQueryDataComponentValue(session));
		Assert.Equal("ag34401", VxipnpSessionDriverTypeManager.GetPrefixDataComponentValue(session));
		// The type name is stored under "TypeName".
		Assert.Equal("Ag34401.Ag34401", ((IviString)session.DataComponents["TypeName"]).Value);
	}

	[Fact]
	public void IviCAndIviComShareTheVxipnpComponents()
	{
		IviSession session = new IviSession();

		// Writes go through the IVI-C and IVI-COM managers and reads through the others, which
		// works only because all three use the same component names.
		IviCSessionDriverTypeManager.SetResetDataComponentValue(session, false);
		IviComSessionDriverTypeManager.SetIdQueryDataComponentValue(session, false);
		IviCSessionDriverTypeManager.SetTypeNameDataComponentValue(session, "ag34410");

		Assert.False(IviComSessionDriverTypeManager.GetResetDataComponentValue(session));
		Assert.False(VxipnpSessionDriverTypeManager.GetResetDataComponentValue(session));
		Assert.False(IviCSessionDriverTypeManager.GetIdQueryDataComponentValue(session));
		Assert.Equal("ag34410", VxipnpSessionDriverTypeManager.GetTypeNameDataComponentValue(session));
	}

	[Fact]
	public void ComponentOfAnotherTypeUnderTheNameFailsTheCast()
	{
		IviSession session = new IviSession();
		IviString reset = new IviString();
		reset.Name = "Reset";
		session.DataComponents.Add(reset);
		IviBoolean timeout = new IviBoolean();
		timeout.Name = "Timeout";
		session.DataComponents.Add(timeout);

		// Getters and setters alike cast the component found by name, so a wrong class throws
		// instead of being replaced.
		Assert.Throws<InvalidCastException>(() => VxipnpSessionDriverTypeManager.GetResetDataComponentValue(session));
		Assert.Throws<InvalidCastException>(() => DirectIoSessionDriverTypeManager.SetTimeoutDataComponentValue(session, 1));
	}

	[Fact]
	public void MissingSessionThrows()
	{
		// Each manager refuses a null session with ArgumentNullException.
		Assert.Throws<ArgumentNullException>(() => DirectIoSessionDriverTypeManager.GetLockedDataComponentValue(null));
		Assert.Throws<ArgumentNullException>(() => DirectIoSessionDriverTypeManager.GetTimeoutDataComponentValue(null));
		Assert.Throws<ArgumentNullException>(() => VxipnpSessionDriverTypeManager.SetPrefixDataComponentValue(null, "x"));
		Assert.Throws<ArgumentNullException>(() => IviCSessionDriverTypeManager.GetTypeNameDataComponentValue(null));
	}
}
