/*
 * LD_PRELOAD library for running the editor's serial code against a pseudo-terminal.
 * Mono's SerialPort.Open sets the modem lines (RTS, DTR) with TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC,
 * which a pty refuses with ENOTTY. On a pty slave this library lets those calls succeed and keeps
 * the line state itself; every other call, and these calls on any other device, go to the real
 * ioctl (dlsym RTLD_NEXT). A pty passes written bytes on at once; a serial line takes ten bit times
 * a byte, and a program's Write returns when they have gone out (the ISP downloader counts on
 * that between the frames it sends). So a write to a pty slave first waits the time its bytes
 * take at the port's baud rate, then goes to the real write.
 * Build: gcc -shared -fPIC -o libptyioctl.so ptyioctl.c -ldl
 * Use:   LD_PRELOAD=/path/libptyioctl.so mono program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>
#include <unistd.h>

/* Lines a connected device would show: carrier, DSR and CTS up; RTS and DTR as last set. */
static int g_lines = TIOCM_CAR | TIOCM_DSR | TIOCM_CTS;

/* Unix98 pty slaves (/dev/pts/N) have majors 136-143. */
static int is_pty(int fd)
{
	struct stat st;
	if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
		return 0;
	return major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	va_start(ap, request);
	void *arg = va_arg(ap, void *);
	va_end(ap);

	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

	int saved = errno;
	int rc = real_ioctl(fd, request, arg);
	if (rc == 0 || (errno != ENOTTY && errno != EINVAL) || !is_pty(fd))
		return rc;

	int *v = (int *)arg;
	switch (request) {
	case TIOCMGET: *v = g_lines; break;
	case TIOCMSET: g_lines = (g_lines & ~(TIOCM_RTS | TIOCM_DTR)) | (*v & (TIOCM_RTS | TIOCM_DTR)); break;
	case TIOCMBIS: g_lines |= *v & (TIOCM_RTS | TIOCM_DTR); break;
	case TIOCMBIC: g_lines &= ~(*v & (TIOCM_RTS | TIOCM_DTR)); break;
	default: return rc;
	}
	errno = saved;
	return 0;
}

/* Bits per second of a termios speed code; 0 for none. */
static long baud_of(speed_t speed)
{
	switch (speed) {
	case B1200: return 1200;
	case B2400: return 2400;
	case B4800: return 4800;
	case B9600: return 9600;
	case B19200: return 19200;
	case B38400: return 38400;
	case B57600: return 57600;
	case B115200: return 115200;
	case B230400: return 230400;
	default: return 0;
	}
}

ssize_t write(int fd, const void *buf, size_t count)
{
	static ssize_t (*real_write)(int, const void *, size_t);
	struct termios tio;

	if (!real_write)
		real_write = (ssize_t (*)(int, const void *, size_t))dlsym(RTLD_NEXT, "write");

	if (count > 0 && is_pty(fd) && tcgetattr(fd, &tio) == 0) {
		long baud = baud_of(cfgetospeed(&tio));
		if (baud > 0)
			usleep((useconds_t)(count * 10 * 1000000LL / baud));
	}
	return real_write(fd, buf, count);
}
