/*
 * Reads and writes three data components of a DirectIO session in the configuration store: a
 * Locked flag and two integer timeouts, Open Timeout and Timeout. Each getter and setter first
 * looks the component up by name. If that lookup raises a COMException, it calls the matching
 * private Create method, which adds the component with its default (false for Locked, 2000 for
 * both timeouts) before the value is returned or overwritten. Reading a missing value therefore
 * adds it to the session. The Create methods refuse to run when the name already resolves, so
 * these methods never add a component twice.
 */
using System;
using Ivi.ConfigServer.Interop;

namespace Agilent.TMFramework.InternalUtils
{
	/// <summary>
	/// A class to manage retrieving and setting Session Data Components.
	/// </summary>
	public sealed class DirectIoSessionDriverTypeManager
	{

		/// <summary>
		/// Private; the class only has static members.
		/// </summary>
		private DirectIoSessionDriverTypeManager()
		{
		}

		#region Locked

		/// <summary>
		/// Adds the Locked flag with default false. If the probe lookup succeeds, the component
		/// exists and the InvalidOperationException is thrown; since it is not a COMException, it
		/// escapes the catch and reaches the caller. Only a failing lookup lets creation go on.
		/// </summary>
		private static IviBoolean CreateLockedDataComponent(
			IviSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			string dataComponentName = 
				ConfigStoreUtils.DirectIoLockedDataComponentName;
			try
			{
				object dataComponent = session.DataComponents[dataComponentName];
				throw new InvalidOperationException(
					"Existing Data Component " + dataComponentName);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				// Data Component might not exist; that's good
			}

			IviBoolean iviBool = new IviBoolean();
			iviBool.Name = dataComponentName;
			iviBool.ReadOnly = false;
			iviBool.UsedInSession = ("None");
			iviBool.Value = false;

			session.DataComponents.Add(iviBool);

			return iviBool;
		}
		
		/// <summary>
		/// Returns the stored flag, creating it as false when absent. Only a COMException counts as
		/// absent, so a component of another type under this name makes the cast throw to the
		/// caller instead.
		/// </summary>
		[System.CLSCompliant(false)]
		public static bool GetLockedDataComponentValue(
			IviSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			IviBoolean iviBool = null;
			string dataComponentName = 
				ConfigStoreUtils.DirectIoLockedDataComponentName;
			try
			{
				iviBool = (IviBoolean)session.DataComponents[
                    dataComponentName];
                IviBoolean boolean = iviBool;
				bool dataComponentValue = boolean.Value;
				// Existing Locked components have UsedInSession reset to None on every read,
				// unlike in the timeout getters.
				iviBool.UsedInSession = ("None");
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				// Data Component doesn't exist; that's bad
			}

			if (iviBool == null)
				iviBool = CreateLockedDataComponent(session);

			return iviBool.Value;
		}
		
		/// <summary>
		/// Overwrites the flag. A missing component is first created with false and then set to
		/// val, so the default does not survive a set.
		/// </summary>
		[System.CLSCompliant(false)]
		public static void SetLockedDataComponentValue(
			IviSession session, bool val)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			IviBoolean iviBool = null;
			string dataComponentName = 
				ConfigStoreUtils.DirectIoLockedDataComponentName;
			try
			{
				iviBool = (IviBoolean)session.DataComponents[
                    dataComponentName];
                IviBoolean boolean = iviBool;
				bool dataComponentValue = boolean.Value;
                iviBool.UsedInSession = ("None");
			}
			catch (System.Runtime.InteropServices.COMException)
			{
                // Data Component doesn't exist; that's bad
			}

			if (iviBool == null)
				iviBool = CreateLockedDataComponent(session);

			iviBool.Value = val;
		}
		#endregion

		#region Timeout

        /// <summary>
        /// Same creation rule as for the Locked flag, with a default open timeout of 2000, the same
        /// default as Timeout.
        /// </summary>
        private static IviInteger CreateOpenTimeoutDataComponent(
            IviSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			string dataComponentName = 
                ConfigStoreUtils.DirectIoOpenTimeoutDataComponentName;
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
			
			IviInteger iviInt = new IviInteger();
			iviInt.Name = dataComponentName;
			iviInt.ReadOnly = false;
			iviInt.UsedInSession = ("None");
			iviInt.Value = 2000;

			session.DataComponents.Add(iviInt);

			return iviInt;
		}
		
		/// <summary>
		/// Returns the stored open timeout, or 2000 after creating the component. Unlike the Locked
		/// getter, it leaves UsedInSession of an existing component as it is.
		/// </summary>
		[System.CLSCompliant(false)]
        public static int GetOpenTimeoutDataComponentValue(
            IviSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			IviInteger iviInt = null;
			string dataComponentName = 
                ConfigStoreUtils.DirectIoOpenTimeoutDataComponentName;
			try
			{
				iviInt = (IviInteger)session.DataComponents[
                    dataComponentName];
			}
			catch (System.Runtime.InteropServices.COMException)
			{
                // Data Component doesn't exist; that's bad
			}

			if (iviInt == null)
				iviInt = CreateOpenTimeoutDataComponent(session);

			return iviInt.Value;
		}
		
		/// <summary>
		/// Writes any int without a range check, creating the component first when it is absent.
		/// </summary>
		[System.CLSCompliant(false)]
        public static void SetOpenTimeoutDataComponentValue(
			IviSession session, int val)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			IviInteger iviInt = null;
			string dataComponentName = 
                ConfigStoreUtils.DirectIoOpenTimeoutDataComponentName;
			try
			{
				iviInt = (IviInteger)session.DataComponents[
                    dataComponentName];
			}
			catch (System.Runtime.InteropServices.COMException)
			{
                // Data Component doesn't exist; that's bad
			}

			if (iviInt == null)
                iviInt = CreateOpenTimeoutDataComponent(session);

			iviInt.Value = val;
		}


        /// <summary>
        /// Twin of CreateOpenTimeoutDataComponent for the Timeout name, also defaulting to 2000.
        /// </summary>
        private static IviInteger CreateTimeoutDataComponent(
            IviSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            string dataComponentName =
                ConfigStoreUtils.DirectIoTimeoutDataComponentName;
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

            IviInteger iviInt = new IviInteger();
            iviInt.Name = dataComponentName;
            iviInt.ReadOnly = false;
            iviInt.UsedInSession = ("None");
            iviInt.Value = 2000;

            session.DataComponents.Add(iviInt);

            return iviInt;
        }

        /// <summary>
        /// Returns the stored Timeout, or 2000 after creating it when the lookup fails.
        /// </summary>
        [System.CLSCompliant(false)]
        public static int GetTimeoutDataComponentValue(
            IviSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            IviInteger iviInt = null;
            string dataComponentName =
                ConfigStoreUtils.DirectIoTimeoutDataComponentName;
            try
            {
                iviInt = (IviInteger)session.DataComponents[
                    dataComponentName];
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Data Component doesn't exist; that's bad
            }

            if (iviInt == null)
                iviInt = CreateTimeoutDataComponent(session);

            return iviInt.Value;
        }

        /// <summary>
        /// Writes val after creating the component if needed; no range check.
        /// </summary>
        [System.CLSCompliant(false)]
        public static void SetTimeoutDataComponentValue(
            IviSession session, int val)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            IviInteger iviInt = null;
            string dataComponentName =
                ConfigStoreUtils.DirectIoTimeoutDataComponentName;
            try
            {
                iviInt = (IviInteger)session.DataComponents[
                    dataComponentName];
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Data Component doesn't exist; that's bad
            }

            if (iviInt == null)
                iviInt = CreateTimeoutDataComponent(session);

            iviInt.Value = val;
        }
        #endregion
	}
}
