/*
 * Declares COM interop definitions for hosting the web browser. The interfaces are marked
 * ComImport with fixed IIDs and an IUnknown layout, and the sequential structures mirror the
 * native POINT, RECT, MSG and DOCHOSTUIINFO layouts. Each interface's method order must match the
 * native vtable, so reordering, removing or inserting members breaks every call after the change.
 */
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.BasicOperatingMode
{
	// The COM interfaces and structures of the Windows web browser host that StartPageView
	// implements. The service provider here is the COM IServiceProvider (QueryService), which
	// stands before System.IServiceProvider inside this namespace.

	[ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOleClientSite
	{
		void SaveObject();

		void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk);

		void GetContainer(object ppContainer);

		void ShowObject();

		void OnShowWindow(bool fShow);

		void RequestNewObjectLayout();
	}

	[ComImport, Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IServiceProvider
	{
		/// <summary>
		/// PreserveSig hands back the HRESULT as the int result instead of turning a failure code
		/// into an exception, so the caller has to check the value itself.
		/// </summary>
		[PreserveSig]
		int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);
	}

	[ComImport, Guid("79eac9d0-baf9-11ce-8c82-00aa004ba90b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAuthenticate
	{
		[PreserveSig]
		int Authenticate(ref IntPtr phwnd, ref IntPtr pszUsername, ref IntPtr pszPassword);
	}

	[ComImport, Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDocHostUIHandler
	{
		[PreserveSig]
		uint ShowContextMenu(uint dwID, ref tagPOINT ppt, [MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved, [MarshalAs(UnmanagedType.IDispatch)] object pdispReserved);

		/// <summary>
		/// The structure is passed by ref, so the values the host writes into it reach the native
		/// caller.
		/// </summary>
		void GetHostInfo(ref DOCHOSTUIINFO pInfo);

		void ShowUI(uint dwID, ref object pActiveObject, ref object pCommandTarget, ref object pFrame, ref object pDoc);

		void HideUI();

		void UpdateUI();

		void EnableModeless(int fEnable);

		void OnDocWindowActivate(int fActivate);

		void OnFrameWindowActivate(int fActivate);

		void ResizeBorder(ref tagRECT prcBorder, int pUIWindow, int fFrameWindow);

		[PreserveSig]
		uint TranslateAccelerator(ref tagMSG lpMsg, ref Guid pguidCmdGroup, uint nCmdID);

		void GetOptionKeyPath([MarshalAs(UnmanagedType.BStr)] ref string pchKey, uint dw);

		[PreserveSig]
		uint GetDropTarget(int pDropTarget, ref int ppDropTarget);

		void GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch);

		[PreserveSig]
		uint TranslateUrl(uint dwTranslate, [MarshalAs(UnmanagedType.BStr)] string pchURLIn, [MarshalAs(UnmanagedType.BStr)] ref string ppchURLOut);

		System.Windows.Forms.IDataObject FilterDataObject(System.Windows.Forms.IDataObject pDO);
	}

	/// <summary>
	/// Field order and types must stay as they are: sequential layout places the fields exactly
	/// where the native structure expects them, and the two strings are marshaled as BSTRs.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DOCHOSTUIINFO
	{
		public uint cbSize;
		public uint dwFlags;
		public uint dwDoubleClick;
		[MarshalAs(UnmanagedType.BStr)]
		public string pchHostCss;
		[MarshalAs(UnmanagedType.BStr)]
		public string pchHostNS;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct tagPOINT
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct tagRECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct tagMSG
	{
		/// <summary>
		/// IntPtr fields keep handles and message parameters at pointer width, so the layout fits
		/// both 32-bit and 64-bit processes.
		/// </summary>
		public IntPtr hwnd;
		public uint message;
		public IntPtr wParam;
		public IntPtr lParam;
		public uint time;
		public tagPOINT pt;
	}
}
