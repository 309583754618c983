using System;
using IXRANEX.Managed.Symmetric;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Names: a full name is the path of local names from the document, each after the
	/// separator; a symmetric name is "name:side" with the side L (left) or R (right).
	/// </summary>
	public static class INamedImpl
	{
		public const char NameSeperator = '.';

		private const char SideSeperator = ':';

		private const string Left = "L";

		private const string Right = "R";

		public static string GetFullName(INamed named)
		{
			string strFullName = NameSeperator + named.Name;
			ObjectBase ob = named as ObjectBase;
			for (LinkContainer c = null == ob ? null : ob.Owner; null != c && !(c is Document); c = c.Owner)
			{
				INamed owner = c as INamed;
				if (null != owner)
					strFullName = NameSeperator + owner.Name + strFullName;
			}
			return strFullName;
		}

		/// <summary>
		/// True when ob is named strName.
		/// </summary>
		internal static bool HasName(object ob, string strName)
		{
			INamed named = ob as INamed;
			return null != named && named.Name == strName;
		}

		public static string GetNonSymmetricName(string strName)
		{
			if (null == strName)
				return null;
			int i = strName.IndexOf(SideSeperator);
			return i < 0 ? strName : strName.Substring(0, i);
		}

		public static SymmetricType GetSymmetricTypeFromName(string strName)
		{
			int i = null == strName ? -1 : strName.LastIndexOf(SideSeperator);
			if (i >= 0)
			{
				string strSide = strName.Substring(i + 1);
				if (Left == strSide)
					return SymmetricType.LEFT;
				if (Right == strSide)
					return SymmetricType.RIGHT;
			}
			return SymmetricType.UNKNOWN;
		}

		/// <summary>
		/// The same name on the other side.
		/// </summary>
		public static string MakeOppositeSymmetricName(string strFullName)
		{
			SymmetricType type = GetSymmetricTypeFromName(strFullName);
			if (SymmetricType.UNKNOWN == type)
				return strFullName;
			return strFullName.Substring(0, strFullName.LastIndexOf(SideSeperator) + 1) + (SymmetricType.LEFT == type ? Right : Left);
		}

		/// <summary>
		/// Throws when the name is a full name (holds the separator).
		/// </summary>
		public static void EnsureLocalName(string strName)
		{
			if (null != strName && strName.IndexOf(NameSeperator) >= 0)
				throw new ArgumentException("Not a local name: " + strName);
		}
	}
}
