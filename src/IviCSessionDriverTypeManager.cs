/*
 * Lets IVI-C sessions read and write their Reset, Id Query and TypeName settings by forwarding
 * every call unchanged to VxipnpSessionDriverTypeManager. Null checks, defaults and any creation
 * of missing components are whatever those Vxipnp methods do.
 */
using System;
using Ivi.ConfigServer.Interop;

namespace Agilent.TMFramework.InternalUtils
{
	/// <summary>
	/// A class to manage retrieving and setting Session Data Components.
	/// </summary>
	public sealed class IviCSessionDriverTypeManager
	{
		/// <summary>
		/// Private; the class only forwards through static methods.
		/// </summary>
		private IviCSessionDriverTypeManager()
		{
		}

		#region Reset
		
		[System.CLSCompliant(false)]
		public static bool GetResetDataComponentValue(
			IviSession session)
		{
			return VxipnpSessionDriverTypeManager.GetResetDataComponentValue(
				session);
		}
		
		[System.CLSCompliant(false)]
		public static void SetResetDataComponentValue(
			IviSession session, bool val)
		{
			VxipnpSessionDriverTypeManager.SetResetDataComponentValue(
				session, val);
		}
		#endregion

		#region ID Query
		
		[System.CLSCompliant(false)]
		public static bool GetIdQueryDataComponentValue(
			IviSession session)
		{
			return VxipnpSessionDriverTypeManager.GetIdQueryDataComponentValue(
				session);
		}
		
		[System.CLSCompliant(false)]
		public static void SetIdQueryDataComponentValue(
			IviSession session, bool val)
		{
			VxipnpSessionDriverTypeManager.SetIdQueryDataComponentValue(
				session, val);
		}
		#endregion

		#region TypeName
		
		/// <summary>
		/// TypeName is forwarded here but has no counterpart in IviComSessionDriverTypeManager.
		/// </summary>
		[System.CLSCompliant(false)]
		public static string GetTypeNameDataComponentValue(
			IviSession session)
		{
			return VxipnpSessionDriverTypeManager.GetTypeNameDataComponentValue(
				session);
		}
		
		[System.CLSCompliant(false)]
		public static void SetTypeNameDataComponentValue(
			IviSession session, string val)
		{
			VxipnpSessionDriverTypeManager.SetTypeNameDataComponentValue(
				session, val);
		}
		#endregion

	}
}
