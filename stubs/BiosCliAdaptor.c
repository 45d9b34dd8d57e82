/* Plain stand-in for the target device's adaptor library BiosCliAdaptor.dll: one session
   and 64 KiB of simulated target memory. Returns 0 on success; timeouts are not used. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MEMORY_SIZE 0x10000
#define CONFIG_ADDRESS 0x1000

static unsigned char memory[MEMORY_SIZE];
static int sessionOpen;
static uint64_t configAddress;
static int32_t configSize;

static const struct { const char *name, *value; int suppressed; } knobs[] = {
	{ "BootTimeout", "5", 0 }, { "HyperThreading", "On", 0 }, { "DebugConsole", "Off", 1 } };

int GeneratePlatformConfig(int generateSuppressedKnobs, uint64_t *address, int32_t *size, int32_t timeOut)
{
	if (!sessionOpen)
		return 1;
	int length = 0;
	for (int i = 0; i < 3; i++)
		if (!knobs[i].suppressed || generateSuppressedKnobs)
			length += sprintf((char *)memory + CONFIG_ADDRESS + length, "%s=%s\n", knobs[i].name, knobs[i].value);
	*address = configAddress = CONFIG_ADDRESS;
	*size = configSize = length;
	return 0;
}

int Init(void)
{
	sessionOpen = 1;
	return GeneratePlatformConfig(0, &configAddress, &configSize, 0);
}

int Close(void)
{
	sessionOpen = 0;
	return 0;
}

int IsAlive(int32_t timeOut)
{
	return !sessionOpen;
}

int BiosVersion(char *pBuf, int32_t size, int32_t timeOut)
{
	if (!sessionOpen || size <= 0)
		return 1;
	snprintf(pBuf, size, "STANDIN.0001");
	return 0;
}

int PlatformConfigInfo(uint64_t *address, int32_t *size, int32_t timeOut)
{
	if (!sessionOpen)
		return 1;
	*address = configAddress;
	*size = configSize;
	return 0;
}

static unsigned char *range(uint64_t address, uint64_t length)
{
	return sessionOpen && address <= MEMORY_SIZE && length <= MEMORY_SIZE - address ? memory + address : NULL;
}

int MemRead(uint64_t address, uint32_t count, uint32_t size, unsigned char *buffer, uint32_t timeOut)
{
	unsigned char *target = range(address, (uint64_t)count * size);
	return target ? (memcpy(buffer, target, (uint64_t)count * size), 0) : 1;
}

int MemWrite(uint64_t address, uint32_t count, uint32_t size, unsigned char *buffer, uint32_t timeOut)
{
	unsigned char *target = range(address, (uint64_t)count * size);
	return target ? (memcpy(target, buffer, (uint64_t)count * size), 0) : 1;
}
