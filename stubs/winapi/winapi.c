/*
 * Stand-in for the Windows host calls that the ISP downloader (003_ISPDownload/src/ISPDownloader.cs)
 * imports from kernel32.dll and user32.dll, which Mono on Linux does not have. The editor's config
 * (005_NewRogic/Mono.config, its NewRogic.exe.config when the build is not on Windows) maps them
 * here with Mono's dllmap; build.sh builds it into out/libwinapi.so and the build puts it beside
 * the editor.
 *   GetTickCount      milliseconds of a monotonic clock, which the downloader's waits measure
 *   PeekMessage       no message is ever waiting, so the waits only watch the clock and the reply
 *   TranslateMessage  does nothing
 *   DispatchMessage   does nothing
 * The arguments are not used: the caller passes and removes them.
 */
#include <stdint.h>
#include <time.h>

uint32_t GetTickCount(void)
{
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	return (uint32_t)((uint64_t)now.tv_sec * 1000 + now.tv_nsec / 1000000);
}

int PeekMessage(void) { return 0; }

int TranslateMessage(void) { return 0; }

long DispatchMessage(void) { return 0; }
