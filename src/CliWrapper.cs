/*
 * Exposes functions of a native library to .NET through P/Invoke, with one public method per
 * native entry point. Init, Close, GetCheckAlive and GetBiosVersion return the native status code
 * unchanged, so callers must check it themselves. The platform-config and memory methods instead
 * turn any nonzero status into an ExternalException that carries the code. Memory reads and writes
 * use a fixed timeout of 100, while the other calls take a caller-supplied timeout.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Intel.GALDETRO.Wrappers.Cli
{
	public class CliWrapper
	{
		/// <summary>
		/// Every extern below binds to this library name, and the runtime resolves it on first
		/// call, so a missing library surfaces then as DllNotFoundException.
		/// </summary>
		public const string DLL_PATH = "BiosCliAdaptor.dll";

		[DllImport(DLL_PATH, EntryPoint = "Init")]
		private static extern int OpenInterface();

		[DllImport(DLL_PATH, EntryPoint = "Close")]
		private static extern int CloseInterface();

		/// <summary>
		/// Only this import states Cdecl; the others use the default calling convention.
		/// </summary>
		[DllImport(DLL_PATH, EntryPoint = "GeneratePlatformConfig", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GeneratePlatformConfig(bool generateSuppressedKnobs, [In, Out] ref ulong address, [In, Out] ref Int32 size, [In] Int32 timeOutMilliSec);

		/// <summary>
		/// The StringBuilder is marshalled as a writable buffer for the native side to fill, and
		/// size is passed separately from the builder's capacity.
		/// </summary>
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

		/// <summary>
		/// No status check here: the caller interprets the returned code.
		/// </summary>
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
				// Address and size are updated only as the
				// library writes them.
				int status = PlatformConfigInfo(ref address, ref size, timeOutMilliSec);
				// The native status is kept in the exception's ErrorCode.
				if (status != 0)
					throw new ExternalException("PlatformConfigInfo failed", status);
			}
			catch (Exception e) { throw e; }
		}

		public void GetGeneratePlatformConfig(bool generateSuppressedKnobs, ref ulong address, ref Int32 size, Int32 timeOutMilliSec)
		{
			try
			{
				int status = GeneratePlatformConfig(generateSuppressedKnobs, ref address, ref size ,timeOutMilliSec);
				if (status != 0)
					throw new ExternalException("GeneratePlatformConfig failed", status);
			}
			catch (Exception e) { throw e; }
		}

		/// <summary>
		/// Returns a newly allocated array on each call.
		/// </summary>
		public byte[] MemoryRead(ulong address, uint count, uint size)
		{
			// Buffer length is count * size bytes, e.g. 4 items of 8 bytes gives 32; uint
			// multiplication could wrap, hence the ulong.
			byte[] buffer = new byte[(ulong)count * size];
			// Throws on failure rather than return a zero-filled
			// buffer indistinguishable from real zeros.
			int status = MemRead(address, count, size, buffer, 100);
			if (status != 0)
				throw new ExternalException("MemRead failed", status);
			return buffer;
		}

		/// <summary>
		/// The buffer's length is not compared with count * size before it is handed to the native
		/// side.
		/// </summary>
		public void MemoryWrite(ulong address, byte[] buffer, uint count, uint size)
		{
			// Throws on failure; the timeout
			// is fixed at 100.
			int status = MemWrite(address, count, size, buffer, 100);
			if (status != 0)
				throw new ExternalException("MemWrite failed", status);
		}
	}
}
