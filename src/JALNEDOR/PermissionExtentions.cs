/*
 * ToStringArray puts the platform prefix in front of each enum member name. ToPermission keeps
 * only the text after the last dot and parses it as a member name.
 */
using System;
using System.Collections.Generic;

namespace JALNEDOR
{
	/// <summary>
	/// Converts between Permission and the platform's names, such as "android.permission.CAMERA".
	/// </summary>
	public static class PermissionExtentions
	{
		private const string Prefix = "android.permission.";

		public static string[] ToStringArray(List<Permission> permissions)
		{
			string[] names = new string[permissions.Count];
			for (int i = 0; i < permissions.Count; i++)
			{
				names[i] = Prefix + permissions[i];
			}
			return names;
		}

		public static Permission ToPermission(this string permission)
		{
			// For example, "android.permission.CAMERA" becomes "CAMERA". A string with no dot
			// gives LastIndexOf -1, so the whole string is parsed, and Enum.Parse throws on a name
			// that is not a member.
			return (Permission)Enum.Parse(typeof(Permission), permission.Substring(permission.LastIndexOf('.') + 1));
		}
	}
}
