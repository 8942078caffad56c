/*
 * Looks up a VXIplug&play driver and an IVI-C driver for the model given on the command line, and
 * prints where each driver's files are. For each driver found, it builds an in-memory session
 * tagged with that driver type and prints the type read back through a logical name. NewSession
 * writes the type text into a fresh session. PrintSessionType wraps the session in a logical name
 * so ConfigStoreUtils.SessionDriverTypeOf can decode it. The exit code is 2 for bad usage, 1 when
 * neither lookup finds a driver, and 0 otherwise.
 */
using System;
using Agilent.TMFramework.InternalUtils;
using Ivi.ConfigServer.Interop;

/// <summary>
/// Prints the VXIplug&amp;play and IVI-C drivers installed for an instrument model, and the
/// driver type that a session set up for each of them reads back.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// An empty model is refused along with a wrong argument count, so neither finder is ever
		// asked about empty text.
		if (args.Length != 1 || args[0].Length == 0)
		{
			Console.WriteLine("usage: Example.exe <instrument model>   (for example 34401A)");
			return 2;
		}
		string model = args[0];
		// Stays false only if both lookups come back empty, which selects exit code 1.
		bool found = false;

		VxipnpDriverFinder vxipnpFinder = new VxipnpDriverFinder();
		string driverName = vxipnpFinder.VxipnpDriverForInstrument(model);
		if (driverName.Length > 0)
		{
			found = true;
			Console.WriteLine("VXIplug&play driver: " + driverName);
			Console.WriteLine("  folder:  " + vxipnpFinder.VxipnpDriverPath(model, false));
			Console.WriteLine("  DLL:     " + vxipnpFinder.VxipnpDriverDllPath(model, false));
			Console.WriteLine("  wrapper: " + VxipnpWrapperUtils.WrapperFileName(driverName));

			IviSession session = NewSession(SessionDriverType.Vxipnp);
			// The prefix must be set before the type is read back, because a session typed
			// VXIplug&play with no prefix component reads back as Unknown.
			VxipnpSessionDriverTypeManager.SetPrefixDataComponentValue(session, driverName);
			PrintSessionType(session);
		}
		else
		{
			Console.WriteLine("No VXIplug&play driver found for " + model);
		}

		IviCDriverFinder iviCFinder = new IviCDriverFinder();
		string prefix = iviCFinder.IviCDriverPrefixForInstrument(model);
		if (prefix.Length > 0)
		{
			found = true;
			Console.WriteLine("IVI-C driver: " + prefix);
			Console.WriteLine("  DLL:    " + iviCFinder.GetIviCDllPath(prefix));
			Console.WriteLine("  header: " + iviCFinder.GetIviCHPath(prefix));
			Console.WriteLine("  panel:  " + iviCFinder.GetIviCFPPath(prefix));
			// An IVI-C session needs no prefix component, so it reads back as its own type
			// straight away.
			PrintSessionType(NewSession(SessionDriverType.IviC));
		}
		else
		{
			Console.WriteLine("No IVI-C driver found for " + model);
		}

		if (!found)
		{
			Console.WriteLine("No driver matches " + model);
			return 1;
		}
		return 0;
	}

	private static IviSession NewSession(SessionDriverType type)
	{
		IviSession session = new IviSession();
		SessionDriverTypeManager.SetSessionTypeDataComponentValue(session, ConfigStoreUtils.SessionDriverTypeString(type));
		return session;
	}

	private static void PrintSessionType(IviSession session)
	{
		IviLogicalName logicalName = new IviLogicalName();
		logicalName.Session = session;
		// Enum to stored text, through the logical name back to the enum, then to text again for
		// printing.
		Console.WriteLine("  session driver type: " + ConfigStoreUtils.SessionDriverTypeString(ConfigStoreUtils.SessionDriverTypeOf(logicalName)));
	}
}
