/*
 * Robot controller stand-in for the editor's Download, Run and Stop (Menu_Downloads.cs).
 * Opens a pseudo-terminal, links its slave to the serial-port name given on the command line
 * (a /dev/ttyUSB<n>, /dev/ttyS<n> or /dev/ttyACM<n> path, so SerialPort.GetPortNames() lists it),
 * and answers as the controller does: version check, start, size, 17-byte blocks with a checksum
 * (a bad checksum gets no ACK), end and the ACKs; Run, Stop and the servo moves of the servo
 * chip's dialog (Dlg_SetServo: 61, the servo's bit 01 02 04 08 or 10, the value) are recorded.
 * Usage: robot /dev/ttyUSB9 record.txt   (record "-" writes to standard output)
 * Record, one line each, flushed: "PROGRAM <hex bytes>" after the end command (the program bytes
 * without checksum bytes and without the zero padding of the last block), "RUN" and "STOP" for
 * each run and stop command received, "SERVO <bit> <value>" (hex) for each servo move.
 * The link is removed on exit, SIGTERM, SIGINT and SIGHUP.
 */
#define _XOPEN_SOURCE 700
#define _DEFAULT_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <termios.h>
#include <unistd.h>

/* Commands from the PC and the controller's replies. */
static const unsigned char CMD_VERSION[3] = { 0x8C, 0xA4, 0x73 };
static const unsigned char CMD_START[3]   = { 0x20, 0x8A, 0x4F };
static const unsigned char CMD_END[3]     = { 0x8F, 0x2A, 0x40 };
static const unsigned char CMD_ACK[3]     = { 0x3C, 0x76, 0xA5 };
static const unsigned char CMD_RUN[3]     = { 0xE1, 0x9A, 0xB5 };
static const unsigned char CMD_STOP[3]    = { 0xDA, 0xB8, 0x83 };
static const unsigned char CMD_SERVO      = 0x61;   /* then the servo's bit and its value */
static const unsigned char RE_VERSION[3]  = { 0xAA, 0x14, 0xAA };
static const unsigned char RE_ACK[3]      = { 0xC3, 0x67, 0x5A };
static const unsigned char RE_END[3]      = { 0x37, 0xB1, 0xD5 };

/* A transfer that stalls this long (PC closed the port mid-way) falls back to command mode. */
#define IDLE_RESET_MS 2000

enum { ST_CMD, ST_SIZE, ST_DATA };

static volatile sig_atomic_t g_stop;
static const char *g_link;
static int g_master = -1;
static FILE *g_rec;

static unsigned char g_prog[65536];   /* program bytes, checksums stripped */
static unsigned g_blocks, g_block;    /* blocks announced by size, blocks accepted so far */
static int g_have_prog;

static void on_signal(int sig) { (void)sig; g_stop = 1; }

static void reply(const unsigned char *r)
{
	if (write(g_master, r, 3) != 3)
		perror("robot: write");
}

static void record_program(void)
{
	unsigned len = g_blocks * 16;
	while (len > 0 && g_prog[len - 1] == 0)
		len--;
	fputs("PROGRAM", g_rec);
	for (unsigned i = 0; i < len; i++)
		fprintf(g_rec, " %02X", g_prog[i]);
	fputc('\n', g_rec);
	fflush(g_rec);
}

int main(int argc, char **argv)
{
	if (argc != 3) {
		fprintf(stderr, "usage: %s /dev/ttyUSB<n> record-file|-\n", argv[0]);
		return 2;
	}
	g_link = argv[1];
	g_rec = strcmp(argv[2], "-") == 0 ? stdout : fopen(argv[2], "w");
	if (!g_rec) { perror(argv[2]); return 1; }

	g_master = posix_openpt(O_RDWR | O_NOCTTY);
	if (g_master < 0 || grantpt(g_master) < 0 || unlockpt(g_master) < 0) { perror("robot: pty"); return 1; }
	const char *slave_name = ptsname(g_master);
	/* Our own slave fd keeps the pty alive while the PC side closes and reopens the port. */
	int slave = open(slave_name, O_RDWR | O_NOCTTY);
	if (slave < 0) { perror(slave_name); return 1; }
	struct termios tio;
	tcgetattr(slave, &tio);
	cfmakeraw(&tio);
	cfsetispeed(&tio, B9600);
	cfsetospeed(&tio, B9600);
	tcsetattr(slave, TCSANOW, &tio);

	struct stat st;
	if (lstat(g_link, &st) == 0) {
		if (!S_ISLNK(st.st_mode)) { fprintf(stderr, "robot: %s exists and is no link\n", g_link); return 1; }
		unlink(g_link);
	}
	if (symlink(slave_name, g_link) < 0) { perror(g_link); return 1; }

	struct sigaction sa;
	memset(&sa, 0, sizeof sa);
	sa.sa_handler = on_signal;
	sigaction(SIGTERM, &sa, NULL);
	sigaction(SIGINT, &sa, NULL);
	sigaction(SIGHUP, &sa, NULL);
	fprintf(stderr, "robot: %s -> %s\n", g_link, slave_name);

	int state = ST_CMD;
	unsigned char win[3];      /* last command bytes (ST_CMD) */
	unsigned nwin = 0;
	unsigned char buf[17];     /* size bytes or the current block */
	unsigned nbuf = 0;

	while (!g_stop) {
		struct pollfd pfd = { g_master, POLLIN, 0 };
		int n = poll(&pfd, 1, IDLE_RESET_MS);
		if (n < 0) {
			if (errno == EINTR) continue;
			perror("robot: poll");
			break;
		}
		if (n == 0) {
			/* Nothing for a while: drop a half-read command or an unfinished transfer. */
			state = ST_CMD;
			nwin = nbuf = 0;
			continue;
		}
		unsigned char in[512];
		ssize_t got = read(g_master, in, sizeof in);
		if (got < 0) {
			if (errno == EINTR || errno == EAGAIN || errno == EIO) { usleep(10000); continue; }
			perror("robot: read");
			break;
		}
		for (ssize_t i = 0; i < got; i++) {
			unsigned char b = in[i];
			if (state == ST_SIZE) {
				buf[nbuf++] = b;
				if (nbuf == 2) {
					g_blocks = ((unsigned)buf[0] << 8 | buf[1]) / 16;
					g_block = 0;
					nbuf = 0;
					g_have_prog = 0;
					reply(RE_ACK);
					state = g_blocks ? ST_DATA : ST_CMD;
				}
				continue;
			}
			if (state == ST_DATA) {
				buf[nbuf++] = b;
				if (nbuf == 17) {
					unsigned sum = 0;
					for (int k = 0; k < 16; k++)
						sum += buf[k];
					nbuf = 0;
					if ((sum & 0xFF) == buf[16]) {
						memcpy(g_prog + g_block * 16, buf, 16);
						reply(RE_ACK);
						if (++g_block == g_blocks) {
							g_have_prog = 1;
							state = ST_CMD;
						}
					} else {
						fprintf(stderr, "robot: block %u checksum %02X, expected %02X: no ACK\n",
							g_block, buf[16], sum & 0xFF);
					}
				}
				continue;
			}
			/* Command mode: look at the last three bytes. */
			if (nwin == 3) { win[0] = win[1]; win[1] = win[2]; nwin = 2; }
			win[nwin++] = b;
			if (nwin < 3)
				continue;
			if (memcmp(win, CMD_VERSION, 3) == 0) {
				reply(RE_VERSION);
			} else if (memcmp(win, CMD_START, 3) == 0) {
				reply(RE_ACK);
				state = ST_SIZE;
				nbuf = 0;
			} else if (memcmp(win, CMD_END, 3) == 0) {
				reply(RE_END);
				if (g_have_prog)
					record_program();
				g_have_prog = 0;
			} else if (memcmp(win, CMD_ACK, 3) == 0) {
				reply(RE_ACK);
			} else if (memcmp(win, CMD_RUN, 3) == 0) {
				fputs("RUN\n", g_rec);
				fflush(g_rec);
			} else if (memcmp(win, CMD_STOP, 3) == 0) {
				fputs("STOP\n", g_rec);
				fflush(g_rec);
			} else if (win[0] == CMD_SERVO && (win[1] == 0x01 || win[1] == 0x02 || win[1] == 0x04 || win[1] == 0x08 || win[1] == 0x10)) {
				fprintf(g_rec, "SERVO %02X %02X\n", win[1], win[2]);
				fflush(g_rec);
			} else {
				continue;
			}
			nwin = 0;
		}
	}

	unlink(g_link);
	close(slave);
	close(g_master);
	if (g_rec != stdout)
		fclose(g_rec);
	return 0;
}
