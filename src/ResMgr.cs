/*
 * Gives lazy, shared access to the string and object resources stored under "<namespace>.Res" in
 * the assembly that holds ResMgr. Each getter creates the single ResourceManager on first use and
 * then delegates to it.
 */
using System;
using System.Globalization;
using System.Resources;

namespace Agilent.TMFramework.InternalUtils
{
	internal sealed class ResMgr
	{
		private ResMgr()
		{
		}

		private static ResourceManager InitResourceManager()
		{
			if (s_rm == null) 
			{
				Type type = typeof(ResMgr);
				lock(type) 
				{
					// Tested again inside the lock, so a thread that waited does not replace a
					// manager another thread just created.
					if  (s_rm == null) 
					{
						String resDir = type.Namespace + ".Res";
						s_rm = new ResourceManager(resDir, type.Module.Assembly);
					}   
				} // lock(type)
			}
			return s_rm;
		}   

		internal static string GetString(String name) 
		{
			if (s_rm == null) 
			{
				InitResourceManager();
			}  
			return s_rm.GetString(name);
		}

		internal static string GetString(String name, CultureInfo culture) 
		{
			if (s_rm == null) 
			{
				InitResourceManager();
			}  
			return s_rm.GetString(name,culture);
		}

		internal static object GetObject(String name) 
		{
			if (s_rm == null) 
			{
				InitResourceManager();
			}
			return s_rm.GetObject(name);
        }

		internal static object GetObject(String name, CultureInfo culture) 
		{
			if (s_rm == null) 
			{
				InitResourceManager();
			}
			return s_rm.GetObject(name,culture);
        }

		private static ResourceManager s_rm;

	}
}
