namespace Agilent.TMFramework.InternalUtils
{
	using System;
	using System.Runtime.InteropServices;
	using System.Diagnostics.CodeAnalysis;
	using Ivi.ConfigServer.Interop;

	/// <summary>
	/// VxipnpSessonDriverTypeManager manages the creation of Data Components in the Ivi Session.
	/// </summary>
	public sealed class VxipnpSessionDriverTypeManager 
	{
		private VxipnpSessionDriverTypeManager()
		{
		}

		/// <summary>
		/// Creates the "Reset" component with a default of true; callers only reach this after
		/// their own lookup found nothing, so the guard above it should not fire.
		/// </summary>
		private static IviBoolean CreateResetDataComponent(IviSession session) 
		{
			if (session == null) {
				throw new ArgumentNullException("session");}
			string resetDataComponentName = "Reset"; 
			try 
			{
				IviBoolean temp1 =  (IviBoolean) session.DataComponents[resetDataComponentName]; 
				// The lookup throws COMException when the name is absent, so reaching this line
				// means a component of that name already exists; the throw is outside the catch
				// and reaches the caller.
				throw new InvalidOperationException("Existing Data Component " + resetDataComponentName);
			}
			catch (COMException) 
			{
				; //Do Nothing
			}

			IviBoolean resetDataComponent = new IviBoolean();
			resetDataComponent.Name = resetDataComponentName;
			resetDataComponent.ReadOnly = false;
			// "None" is written on every create and every lookup, so a fetched component always
			// leaves with this setting whatever it held before.
			resetDataComponent.UsedInSession = "None"; 
			resetDataComponent.Value = true;
			session.DataComponents.Add(resetDataComponent); 
			return resetDataComponent;
		}
		
		/// <summary>
		/// Given an Ivi Session this method will return a boolean value stored in the Driver Specific Type,
		/// Serves as a switch to say whether or not we should Reset during Initialization
		/// </summary>
		[CLSCompliant(false)] 
		public static bool  GetResetDataComponentValue(IviSession session)
		{
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			IviBoolean resetDC = null; 
			string resetDataComponentName = "Reset";
			try 
			{
				// A missing name surfaces as COMException and leaves resetDC null, which routes to
				// creation below; a component of another type under this name fails the cast with
				// InvalidCastException, which is not caught.
				resetDC = (IviBoolean)session.DataComponents[resetDataComponentName]; 
				resetDC.UsedInSession = "None";
			}
			catch (COMException) 
			{
				//Do Nothing, we will create the DataComponent below	
			}
			if (resetDC == null) 
			{	
				resetDC = CreateResetDataComponent(session);
			}			
			return resetDC.Value;
		}

		/// <summary>
		/// Given an Ivi Session this method will change a boolean value stored in the Driver Specific Type
		/// Serves as a switch for setting whether or not we should Reset during Initialization 
		/// </summary>
		[CLSCompliant(false)] 
		public static void  SetResetDataComponentValue(IviSession session, bool val)
		{
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			IviBoolean resetDC = null; 
			string resetDataComponentName = "Reset";
			try 
			{
				resetDC = (IviBoolean)session.DataComponents[resetDataComponentName]; 
				resetDC.UsedInSession = "None";
			}
			catch (COMException) 
			{
				//Do Nothing, we will create the DataComponent below	
			}
			if (resetDC == null) 
			{	
				resetDC = CreateResetDataComponent(session);
			}			
			resetDC.Value = val;
		}
		
		//Methods for the IdQuery data component 
		private static IviBoolean CreateIdQueryDataComponent(IviSession session) 
		{
			if (session == null) {
				throw new ArgumentNullException("session");}
			string idQueryDataComponentName = "Id Query"; 
			try 
			{
				IviBoolean temp1 = (IviBoolean) session.DataComponents[idQueryDataComponentName]; 
				throw new InvalidOperationException("Existing Data Component " + idQueryDataComponentName);
			}
			catch (COMException) 
			{
				; //Do Nothing
			}

			IviBoolean idQueryDataComponent = new IviBoolean();
			idQueryDataComponent.Name = idQueryDataComponentName;
			idQueryDataComponent.ReadOnly = false;
			idQueryDataComponent.UsedInSession = "None"; 
			idQueryDataComponent.Value = true;
			session.DataComponents.Add(idQueryDataComponent); 
			return idQueryDataComponent;
		}

		/// <summary>
		/// Given an Ivi Session this method will return whether Id Query is Enabled. 
		/// Serves as a switch to say whether or not we should perform an ID Query 
		/// during Initialization
		/// </summary>
		[CLSCompliant(false)] 
		public static bool GetIdQueryDataComponentValue(IviSession session)
		{
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			IviBoolean idQueryDC = null; 
			string idQueryDataComponentName = "Id Query";
			try 
			{
				idQueryDC = (IviBoolean)session.DataComponents[idQueryDataComponentName]; 
				idQueryDC.UsedInSession = "None";
			}
			catch (COMException) 
			{
				//Do Nothing, we will create the DataComponent below	
			}
			if (idQueryDC == null) 
			{	
				idQueryDC = CreateIdQueryDataComponent(session);
			}			
			return idQueryDC.Value;
		}
		
		/// <summary>
		/// Given an Ivi Session this method will enable or disable Id Query. 
		/// Serves as a switch to say whether or not we should perform an ID Query 
		/// during Initialization
		/// </summary>
		[CLSCompliant(false)] 
		public static void SetIdQueryDataComponentValue(IviSession session, bool val)
		{
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			IviBoolean idQueryDC = null; 
			string idQueryDataComponentName = "Id Query";
			try 
			{
				idQueryDC = (IviBoolean)session.DataComponents[idQueryDataComponentName]; 
				idQueryDC.UsedInSession = "None";
			}
			catch (COMException) 
			{
				//Do Nothing, we will create the DataComponent below	
			}
			if (idQueryDC == null) 
			{	
				idQueryDC = CreateIdQueryDataComponent(session);
			}			
			idQueryDC.Value = val;
		}
		//End of Id Query methods 

		//Methods for the Prefix data component 

		///<summary>
		///Create Prefix Driver Specific Data Component
		///</summary>
		private static IviString CreatePrefixDataComponent(IviSession session) 
		{
			if (session == null) {
				throw new ArgumentNullException("session");}
			string prefixDataComponentName = "Prefix"; 
			try 
			{
				IviString temp1 = (IviString) session.DataComponents[prefixDataComponentName]; 
				throw new InvalidOperationException("Existing Data Component " + prefixDataComponentName);
			}
			catch (COMException) 
			{
				; //Do Nothing
			}

			IviString prefixDataComponent = new IviString();
			prefixDataComponent.Name = prefixDataComponentName;
			prefixDataComponent.ReadOnly = false;
			prefixDataComponent.UsedInSession = "None"; 
			prefixDataComponent.Value = string.Empty;
			session.DataComponents.Add(prefixDataComponent); 
			return prefixDataComponent;
		}
		
		/// <summary>
		/// Given an Ivi Session this method will return the value stored in the Driver Specific Type,
		/// Prefix of the C instrument driver which is used to talk to the instrument 
		/// </summary>
		[CLSCompliant(false)] 
		public static string  GetPrefixDataComponentValue(IviSession session)
		{
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			IviString prefixDC = null; 
			string prefixDataComponentName = "Prefix";
			try 
			{
				prefixDC = (IviString)session.DataComponents[prefixDataComponentName]; 
				// Reading Value inside the try means a COM failure on the read also counts as
				// missing and leads to a create attempt, which then throws
				// InvalidOperationException because the name exists.
				string tempName = prefixDC.Value;
				prefixDC.UsedInSession = "None";
			}
			catch (COMException) 
			{
				//Do Nothing, we will create the DataComponent below	
			}
			if (prefixDC == null) 
			{	
				prefixDC = CreatePrefixDataComponent(session);
			}			
			return prefixDC.Value;
		}

		/// <summary>
		/// Given an Ivi Session this method will set the value stored in the Driver Specific Type,
		/// Prefix of the C instrument driver which is used to talk to the instrument 
		/// </summary>
		[CLSCompliant(false)] 
		public static void  SetPrefixDataComponentValue(IviSession session, string val)
		{
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			IviString prefixDC = null; 
			string prefixDataComponentName = "Prefix";
			try 
			{
				prefixDC = (IviString)session.DataComponents[prefixDataComponentName]; 
				string tempName = prefixDC.Value;
				prefixDC.UsedInSession = "None";
			}
			catch (COMException) 
			{
				//Do Nothing, we will create the DataComponent below	
			}
			if (prefixDC == null) 
			{	
				prefixDC = CreatePrefixDataComponent(session);
			}			
			prefixDC.Value = val;
		}
		//End of Prefix methods 

		//Methods for the TypeName data component 

		private static IviString CreateTypeNameDataComponent(IviSession session) 
		{
			if (session == null) {
				throw new ArgumentNullException("session");}
			string typeNameDataComponentName = "TypeName"; 
			try 
			{
				IviString temp1 =  (IviString) session.DataComponents[typeNameDataComponentName]; 
				throw new InvalidOperationException("Existing Data Component " + typeNameDataComponentName);
			}
			catch (COMException) 
			{
				; //Do Nothing
			}

			IviString typeNameDataComponent = new IviString();
			typeNameDataComponent.Name = typeNameDataComponentName;
			typeNameDataComponent.ReadOnly = false;
			typeNameDataComponent.UsedInSession = "None"; 
			typeNameDataComponent.Value = string.Empty;
			session.DataComponents.Add(typeNameDataComponent); 
			return typeNameDataComponent;
		}
		
		///<summary>
		///Gets the data component value from the Ivi Session, which contains the Full type name of the VXIpnp C instrument driver 
		///</summary> 
		[CLSCompliant(false)] 
		public static string  GetTypeNameDataComponentValue(IviSession session)
		{
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			IviString typeNameDC = null; 
			string typeNameDataComponentName = "TypeName";
			try 
			{
				typeNameDC = (IviString)session.DataComponents[typeNameDataComponentName]; 
				string tempName = typeNameDC.Value;
				typeNameDC.UsedInSession = "None";
			}
			catch (COMException) 
			{
				//Do Nothing, we will create the DataComponent below	
			}
			if (typeNameDC == null) 
			{	
				typeNameDC = CreateTypeNameDataComponent(session);
			}			
			return typeNameDC.Value;
		}

		/// <summary>
		/// Sets the Driver Specific Type Name DataComponents to contain the Type Name of the VXIpnp C instrument driver 
		/// This is complete type name not the class name
		/// Assumes that this driver is based on SICL 
		/// </summary>
		[CLSCompliant(false)] 
		public static void  SetTypeNameDataComponentValue(IviSession session, string val)
		{
			if (session == null) {
				throw new ArgumentNullException("session");
			}
			IviString typeNameDC = null; 
			string typeNameDataComponentName = "TypeName";
			try 
			{
				typeNameDC = (IviString)session.DataComponents[typeNameDataComponentName]; 
				string tempName = typeNameDC.Value;
				typeNameDC.UsedInSession = "None";
			}
			catch (COMException) 
			{
				//Do Nothing, we will create the DataComponent below	
			}
			if (typeNameDC == null) 
			{	
				typeNameDC = CreateTypeNameDataComponent(session);
			}			
			typeNameDC.Value = val;
		}
		//End of TypeName methods 
	}
}
