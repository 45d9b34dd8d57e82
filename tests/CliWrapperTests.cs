/*
 * xUnit tests of the wrapper's session, BIOS version, platform config and memory calls; xUnit
 * builds a fresh instance for each test, and Dispose closes that test's session. The address and
 * size fields are filled through ref by the config calls and then read by Text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Intel.GALDETRO.Wrappers.Cli;
using Xunit;

public class CliWrapperTests : IDisposable
{
	CliWrapper cli = new CliWrapper();
	ulong address;
	int size;

	/// <summary>
	/// Decodes the config text at the address and size left by the most recent config call.
	/// </summary>
	string Text() => Encoding.ASCII.GetString(cli.MemoryRead(address, (uint)size, 1));

	public void Dispose() => cli.Close();

	[Fact]
	public void Session()
	{
		Assert.Equal(0, cli.Init());
		Assert.Equal(0, cli.GetCheckAlive(100));
		cli.Close();
		// Once Close has run, the liveness check must report a nonzero failure code.
		Assert.NotEqual(0, cli.GetCheckAlive(100));
	}

	[Fact]
	public void BiosVersion()
	{
		var version = new StringBuilder(64);
		Assert.NotEqual(0, cli.GetBiosVersion(version, 64, 100));
		Assert.Equal("", version.ToString());
		cli.Init();
		Assert.Equal(0, cli.GetBiosVersion(version, 64, 100));
		Assert.NotEmpty(version.ToString());
	}

	[Fact]
	public void GeneratePlatformConfig()
	{
		cli.Init();
		cli.GetGeneratePlatformConfig(false, ref address, ref size, 100);
		int lines = Text().Split('\n').Length;
		cli.GetGeneratePlatformConfig(true, ref address, ref size, 100);
		// Passing true is expected to add exactly one line to the generated text.
		Assert.Equal(lines + 1, Text().Split('\n').Length);
	}

	[Fact]
	public void PlatformConfigInfo()
	{
		Assert.Throws<ExternalException>(() => cli.GetPlatformConfigInfo(ref address, ref size, 100));
		cli.Init();
		cli.GetPlatformConfigInfo(ref address, ref size, 100);
		Assert.Contains("=", Text());
		cli.GetGeneratePlatformConfig(true, ref address, ref size, 100);
		var generated = (address, size);
		(address, size) = (0, 0);
		cli.GetPlatformConfigInfo(ref address, ref size, 100);
		// After generating, the info call must report the generated config's address and size.
		Assert.Equal(generated, (address, size));
	}

	[Fact]
	public void Memory()
	{
		byte[] items = { 1, 2, 3, 4, 5, 6, 7, 8 };
		cli.Init();
		cli.MemoryWrite(0x200, items, 2, 4);
		Assert.Equal(items, cli.MemoryRead(0x200, 2, 4));
		Assert.Throws<ExternalException>(() => cli.MemoryRead(0xFFFC, 2, 4));
		Assert.Throws<ExternalException>(() => cli.MemoryWrite(0xFFFC, items, 2, 4));
		// 0x80000001 items of 2 bytes make 0x100000002 bytes, more than 32 bits can hold.
		Assert.Throws<OverflowException>(() => cli.MemoryRead(0, 0x80000001, 2));
	}
}
