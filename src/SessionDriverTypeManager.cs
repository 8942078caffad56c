/*
 * Stores a session's driver type as a string data component named by
 * ConfigStoreUtils.SessionTypeDataComponentName. HasSessionTypeDataComponent only probes for it.
 * The getter and setter create it on demand holding the text for SessionDriverType.Unknown, then
 * return or overwrite its value. ConfigStoreUtils.SessionDriverTypeOf calls the probe before the
 * getter so that reading a session's type does not add the component.
 */
using System;
using Ivi.ConfigServer.Interop;

namespace Agilent.TMFramework.InternalUtils
{
	/// <summary>
	/// A static class for managing the session type information of the sessions
	/// </summary>
	public sealed class SessionDriverTypeManager
	{
		private SessionDriverTypeManager()
		{
		}

		
		/// <summary>
		/// Throws InvalidOperationException when the name already resolves, because that exception
		/// passes by the COMException catch. The initial value comes from SessionDriverTypeString,
		/// so it parses back to SessionDriverType.Unknown.
		/// </summary>
		private static IviString CreateSessionTypeDataComponent(IviSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			string dataComponentName = 
				ConfigStoreUtils.SessionTypeDataComponentName;
			try
			{
				object dataComponent = session.DataComponents[dataComponentName];
				throw new InvalidOperationException(
					"Existing Data Component " + dataComponentName);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				// Data Component doesn't exist; that's good
			}

			IviString iviString = new IviString();
			iviString.Name = dataComponentName;
			iviString.ReadOnly = false;
			iviString.UsedInSession = ("None");
			iviString.Value = 
				ConfigStoreUtils.SessionDriverTypeString(
				SessionDriverType.Unknown);

			session.DataComponents.Add(iviString);

			return iviString;
		}
		
		/// <summary>
		/// Does not modify the session: a failing lookup simply means false. A component of another
		/// type under this name still throws from the cast instead of giving false.
		/// </summary>
		[System.CLSCompliant(false)]
		public static bool HasSessionTypeDataComponent(IviSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			IviString iviString = null;
			string dataComponentName = 
				ConfigStoreUtils.SessionTypeDataComponentName;
			try
			{
				iviString = (IviString)session.DataComponents[
					dataComponentName];
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				// Data Component doesn't exist
			}

			if (iviString == null)
				return false;

			return true;
		}

		/// <summary>
		/// Returns the Unknown text after creating the component when it is absent; existing
		/// components get UsedInSession reset to None.
		/// </summary>
		[System.CLSCompliant(false)]
		public static string GetSessionTypeDataComponentValue(IviSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			IviString iviString = null;
			string dataComponentName = 
				ConfigStoreUtils.SessionTypeDataComponentName;
			try
			{
				iviString = (IviString)session.DataComponents[
					dataComponentName];
				string dataComponentValue = iviString.Value;
                iviString.UsedInSession = ("None");
            }
			catch (System.Runtime.InteropServices.COMException)
			{
				// Data Component doesn't exist; that's bad
			}

			if (iviString == null)
				iviString = CreateSessionTypeDataComponent(session);

			return iviString.Value;
		}
		
		/// <summary>
		/// Stores val as given. Nothing checks that it is a SessionDriverTypeString output, and
		/// SessionDriverTypeOf later throws on any text it does not know.
		/// </summary>
		[System.CLSCompliant(false)]
		public static void SetSessionTypeDataComponentValue(IviSession session, string val)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			IviString iviString = null;
			string dataComponentName = 
				ConfigStoreUtils.SessionTypeDataComponentName;
			try
			{
				iviString = (IviString)session.DataComponents[
					dataComponentName];
                string dataComponentValue = iviString.Value;
				iviString.UsedInSession = ("None");
			}
			catch (System.Runtime.InteropServices.COMException)
			{
                // Data Component doesn't exist; that's bad
			}

			if (iviString == null)
				iviString = CreateSessionTypeDataComponent(session);

			iviString.Value = val;
        }
	}
}
