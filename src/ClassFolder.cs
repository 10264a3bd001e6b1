/*
 * Returns the path of the device's My Documents folder through native Windows CE shell calls, with
 * two lookups writing in turn into one 256-character buffer.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace JalveNix
{
	class ClassFolder
	{
		[DllImport("coredll", EntryPoint = "SHGetSpecialFolderPath")]
		private static extern int SHGetSpecialFolderPath(
			IntPtr hWnd,
			System.Text.StringBuilder buffer,
			int Folder,
			bool Create);

		[DllImport("ceshell", EntryPoint = "SHGetSpecialFolderLocation")]
		private static extern int SHGetSpecialFolderLocation(
			IntPtr hWnd,
			int Folder,
			out IntPtr pidl);


		[DllImport("ceshell", EntryPoint = "SHGetPathFromIDList")]
		private static extern int SHGetPathFromIDList(IntPtr pidl,
						System.Text.StringBuilder pszPath);

		public static string GetMyDocuments()
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder(256);

			const int CSIDL_PERSONAL = 0x0005; // "My Documents" folder is a special value in CE.

			SHGetSpecialFolderPath(IntPtr.Zero, s, CSIDL_PERSONAL, false);

			IntPtr pidl;
			// The folder is resolved again as an item ID list and its path overwrites the same
			// buffer, so this second result is the one returned; the list is freed before
			// returning.
			SHGetSpecialFolderLocation(IntPtr.Zero, CSIDL_PERSONAL, out pidl);
			SHGetPathFromIDList(pidl, s);
			Marshal.FreeCoTaskMem(pidl);
			return s.ToString();
		}
	}
}
