/*
 * Declares shell32 and user32 entry points that fetch a file's shell icon, free that icon handle
 * and bring a window to the front, along with the struct that the icon call fills in.
 */
using System;
using System.Runtime.InteropServices;

namespace ProcessKiller
{
	/// <summary>
	/// What SHGetFileInfo fills in for a file; ProcessForm reads only hIcon.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	public class Win32
	{
		/// <summary>
		/// OR these into uFlags: SHGFI_ICON makes the call fill hIcon, and adding SHGFI_SMALLICON
		/// asks for the small icon.
		/// </summary>
		public const uint SHGFI_ICON = 0x100;
		public const uint SHGFI_SMALLICON = 0x1;

		[DllImport("shell32.dll")]
		public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

		[DllImport("user32.dll")]
		public static extern bool DestroyIcon(IntPtr hIcon);
	}

	public class SetWindowFocus
	{
		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);
	}
}
