using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Intel.GALDETRO.Wrappers.Cli
{
	public class CliWrapper
	{
		public const string DLL_PATH = "BiosCliAdaptor.dll";

		[DllImport(DLL_PATH, EntryPoint = "Init")]
		private static extern int OpenInterface();

		[DllImport(DLL_PATH, EntryPoint = "Close")]
		private static extern int CloseInterface();

		/// <summary>
		/// Only this import declares Cdecl; the others use the platform default calling convention,
		/// so changing one must match the native export.
		/// </summary>
		[DllImport(DLL_PATH, EntryPoint = "GeneratePlatformConfig", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GeneratePlatformConfig(bool generateSuppressedKnobs, [In, Out] ref ulong address, [In, Out] ref Int32 size, [In] Int32 timeOutMilliSec);

		[DllImport(DLL_PATH, EntryPoint = "BiosVersion")]
		private static extern int BiosVersion(StringBuilder pBuf, Int32 size, Int32 timeOutMilliSec);

		[DllImport(DLL_PATH, EntryPoint = "PlatformConfigInfo")]
		private static extern int PlatformConfigInfo([In, Out] ref ulong address, [In, Out] ref Int32 size, Int32 timeOutMilliSec);

		[DllImport(DLL_PATH, EntryPoint = "IsAlive")]
		private static extern int CheckAlive(Int32 timeOutMilliSec);

		[DllImport(DLL_PATH, EntryPoint = "MemRead")]
		private static extern int MemRead(ulong address, uint count, uint size, byte[] buffer, uint timeOut);

		[DllImport(DLL_PATH, EntryPoint = "MemWrite")]
		private static extern int MemWrite(ulong address, uint count, uint size, byte[] buffer, uint timeOut);

		public Int32 GetCheckAlive(Int32 timeOutMilliSec)
		{
			try
			{
				return CheckAlive(timeOutMilliSec);
			}
			catch (Exception e) { throw e; }
		}

		public Int32 GetBiosVersion(StringBuilder pBuf, Int32 size, Int32 timeOutMilliSec)
		{
			try
			{
				return BiosVersion(pBuf, size, timeOutMilliSec);
			}
			catch (Exception e) { throw e; }
		}

		public Int32 Close()
		{
			try
			{
				return CloseInterface();
			}
			catch (Exception e) { throw e; }
		}

		public Int32 Init()
		{
			try
			{
				return OpenInterface();
			}
			catch (Exception e) { throw e; }
		}

		public void GetPlatformConfigInfo(ref ulong address, ref int size, Int32 timeOutMilliSec)
		{
			try
			{
				// The native return value is ignored; address and size are updated only as the
				// library writes them.
				PlatformConfigInfo(ref address, ref size, timeOutMilliSec);
			}
			catch (Exception e) { throw e; }
		}

		public void GetGeneratePlatformConfig(bool generateSuppressedKnobs, ref ulong address, ref Int32 size, Int32 timeOutMilliSec)
		{
			try
			{
				GeneratePlatformConfig(generateSuppressedKnobs, ref address, ref size ,timeOutMilliSec);
			}
			catch (Exception e) { throw e; }
		}

		public byte[] MemoryRead(ulong address, uint count, uint size)
		{
			// Buffer length is count * size bytes, e.g. 4 items of 8 bytes gives 32.
			byte[] buffer = new byte[(ulong)count * size];
			// The native status result is discarded, so a failed read returns the zero-filled
			// buffer indistinguishable from real zeros.
			MemRead(address, count, size, buffer, 100);
			return buffer;
		}

		public void MemoryWrite(ulong address, byte[] buffer, uint count, uint size)
		{
			// Status is discarded here too; callers cannot detect a failed write, and the timeout
			// is fixed at 100.
			MemWrite(address, count, size, buffer, 100);
		}
	}
}
