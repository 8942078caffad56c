/*
 * Gives IVI-COM sessions their Reset and Id Query settings by passing each call straight to
 * VxipnpSessionDriverTypeManager. Unlike the IVI-C manager, it offers no TypeName access.
 */
using System;
using Ivi.ConfigServer.Interop;

namespace Agilent.TMFramework.InternalUtils
{
	/// <summary>
	/// A class to manage retrieving and setting Session Data Components.
	/// </summary>
	public sealed class IviComSessionDriverTypeManager
	{
		private IviComSessionDriverTypeManager()
		{
		}

		#region Reset
		
		/// <summary>
		/// The session is passed on unchecked, so any validation is left to the Vxipnp methods.
		/// </summary>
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
    }
}
