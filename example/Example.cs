/*
 * Walks one session through the wrapper: Init and a liveness check, then the BIOS version, then
 * each platform config shown by reading its address and size back as ASCII text, then a memory
 * write with its read-back, and finally Close.
 */
#:project ../src/CliWrapper.csproj
using System.Text;
using Intel.GALDETRO.Wrappers.Cli;

var cli = new CliWrapper();
string Text(ulong address, int size) => Encoding.ASCII.GetString(cli.MemoryRead(address, (uint)size, 1));

Console.WriteLine($"Init: {cli.Init()}, alive: {cli.GetCheckAlive(100)}");
var version = new StringBuilder(64);
cli.GetBiosVersion(version, version.Capacity, 100);
Console.WriteLine($"BIOS version: {version}");
ulong address = 0;
int size = 0;
cli.GetPlatformConfigInfo(ref address, ref size, 100);
Console.Write($"Platform config at 0x{address:X}:\n{Text(address, size)}");
cli.GetGeneratePlatformConfig(true, ref address, ref size, 100);
Console.Write($"Generated with suppressed knobs at 0x{address:X}:\n{Text(address, size)}");
// Eight bytes go out as 4 items of 2 bytes, and the read-back uses the same count and item size.
cli.MemoryWrite(0x2000, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 4, 2);
Console.WriteLine($"4 items of 2 bytes at 0x2000: {BitConverter.ToString(cli.MemoryRead(0x2000, 4, 2))}");
Console.WriteLine($"Close: {cli.Close()}");
