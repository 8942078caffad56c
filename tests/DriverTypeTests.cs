/*
 * Checks how a session's driver type is stored as text in a string data component and read back as
 * a SessionDriverType through ConfigStoreUtils and SessionDriverTypeManager. The tests cover the
 * text round trip and ampersand doubling for WinForms labels. They also cover text and enum values
 * with no mapping, sessions with a missing or empty type component, the prefix a VXIplug&play
 * session also needs, null inputs, and a component of the wrong class under the type name. Each
 * test builds its own IviSession, so no state is shared between them.
 */
using System;
using Agilent.TMFramework.InternalUtils;
using Ivi.ConfigServer.Interop;
using Xunit;

public class DriverTypeTests
{
	[Fact]
	public void TypeTextRoundTripsAndWinFormsDoublesTheAmpersand()
	{
		foreach (SessionDriverType type in Enum.GetValues(typeof(SessionDriverType)))
		{
			// Every enum member, Unknown included, must map to text that parses back to the same
			// member.
			Assert.Equal(type, ConfigStoreUtils.SessionDriverTypeOf(ConfigStoreUtils.SessionDriverTypeString(type)));
		}
		Assert.Equal("VXIplug&play", ConfigStoreUtils.SessionDriverTypeString(SessionDriverType.Vxipnp));
		// WinForms reads a single & as a mnemonic marker, so the WinForms text doubles it; text
		// without an ampersand comes out unchanged.
		Assert.Equal("VXIplug&&play", ConfigStoreUtils.SessionDriverTypeStringWinForms(SessionDriverType.Vxipnp));
		Assert.Equal("IVI-COM", ConfigStoreUtils.SessionDriverTypeStringWinForms(SessionDriverType.IviCom));
	}

	[Fact]
	public void TypeTextThatIsNotKnownThrows()
	{
		// Only the plain texts parse: the WinForms form and a lowercase spelling both throw, so
		// the match is exact and case sensitive.
		Assert.Throws<ArgumentException>(() => ConfigStoreUtils.SessionDriverTypeOf("VXIplug&&play"));
		Assert.Throws<ArgumentException>(() => ConfigStoreUtils.SessionDriverTypeOf("ivi-c"));
		// An enum value with no text mapped to it throws rather than giving back empty text.
		Assert.Throws<ArgumentException>(() => ConfigStoreUtils.SessionDriverTypeString((SessionDriverType)99));
		Assert.Throws<ArgumentException>(() => ConfigStoreUtils.SessionDriverTypeStringWinForms((SessionDriverType)99));
	}

	[Fact]
	public void LogicalNameReadsTheStoredDriverType()
	{
		IviLogicalName logicalName = new IviLogicalName();
		logicalName.Session = new IviSession();
		SessionDriverTypeManager.SetSessionTypeDataComponentValue(logicalName.Session, "IVI-C");

		Assert.True(SessionDriverTypeManager.HasSessionTypeDataComponent(logicalName.Session));
		Assert.Equal(SessionDriverType.IviC, ConfigStoreUtils.SessionDriverTypeOf(logicalName));
	}

	[Fact]
	public void SessionWithoutTypeComponentIsUnknownAndGetterCreatesIt()
	{
		IviLogicalName logicalName = new IviLogicalName();
		logicalName.Session = new IviSession();

		// A session with no type component reads as Unknown, and reading it through the logical
		// name does not add the component.
		Assert.Equal(SessionDriverType.Unknown, ConfigStoreUtils.SessionDriverTypeOf(logicalName));
		Assert.False(SessionDriverTypeManager.HasSessionTypeDataComponent(logicalName.Session));

		// The getter behaves differently: it creates the missing component, writable and with
		// UsedInSession set to "None", and returns "Unknown".
		Assert.Equal("Unknown", SessionDriverTypeManager.GetSessionTypeDataComponentValue(logicalName.Session));
		IviString created = (IviString)logicalName.Session.DataComponents[ConfigStoreUtils.SessionTypeDataComponentName];
		Assert.Equal("None", created.UsedInSession);
		Assert.False(created.ReadOnly);
	}

	[Fact]
	public void VxipnpSessionNeedsAPrefix()
	{
		IviLogicalName logicalName = new IviLogicalName();
		logicalName.Session = new IviSession();
		SessionDriverTypeManager.SetSessionTypeDataComponentValue(logicalName.Session, "VXIplug&play");

		// Typed VXIplug&play but still lacking a prefix component, the session reads as Unknown.
		Assert.Equal(SessionDriverType.Unknown, ConfigStoreUtils.SessionDriverTypeOf(logicalName));

		VxipnpSessionDriverTypeManager.SetPrefixDataComponentValue(logicalName.Session, "ag34401");
		Assert.Equal(SessionDriverType.Vxipnp, ConfigStoreUtils.SessionDriverTypeOf(logicalName));
	}

	[Fact]
	public void EmptyStoredTypeIsUnknownAndUnknownTextThrows()
	{
		IviLogicalName logicalName = new IviLogicalName();
		logicalName.Session = new IviSession();

		// Empty stored text counts as Unknown, while unrecognised text such as "GPIB" throws, so
		// empty text is not treated like other unknown text.
		SessionDriverTypeManager.SetSessionTypeDataComponentValue(logicalName.Session, string.Empty);
		Assert.Equal(SessionDriverType.Unknown, ConfigStoreUtils.SessionDriverTypeOf(logicalName));

		SessionDriverTypeManager.SetSessionTypeDataComponentValue(logicalName.Session, "GPIB");
		Assert.Throws<ArgumentException>(() => ConfigStoreUtils.SessionDriverTypeOf(logicalName));
	}

	[Fact]
	public void LogicalNameWithoutSessionOrMissingThrows()
	{
		// A logical name without a session gives ArgumentException; a null logical name or a null
		// session gives ArgumentNullException.
		Assert.Throws<ArgumentException>(() => ConfigStoreUtils.SessionDriverTypeOf(new IviLogicalName()));
		Assert.Throws<ArgumentNullException>(() => ConfigStoreUtils.SessionDriverTypeOf((IviLogicalName)null));
		Assert.Throws<ArgumentNullException>(() => SessionDriverTypeManager.HasSessionTypeDataComponent(null));
		Assert.Throws<ArgumentNullException>(() => SessionDriverTypeManager.SetSessionTypeDataComponentValue(null, "IVI-C"));
	}

	[Fact]
	public void TypeComponentOfAnotherTypeFailsTheCast()
	{
		IviSession session = new IviSession();
		IviBoolean wrong = new IviBoolean();
		wrong.Name = ConfigStoreUtils.SessionTypeDataComponentName;
		session.DataComponents.Add(wrong);

		// The component is found by name and then cast to IviString, so an IviBoolean under that
		// name throws InvalidCastException instead of counting as missing.
		Assert.Throws<InvalidCastException>(() => SessionDriverTypeManager.HasSessionTypeDataComponent(session));
		Assert.Throws<InvalidCastException>(() => SessionDriverTypeManager.GetSessionTypeDataComponentValue(session));
	}
}
