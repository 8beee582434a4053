/*
 * ptylines: stands in for the modem lines of a serial cable, which a pty lacks.
 *
 * Loaded with LD_PRELOAD when a socat pty pair plays the serial cable (connection mode 0).
 * Mono's SerialPort (libMonoPosixHelper: get_signals, set_signal) reads and sets DTR/RTS
 * with ioctl TIOCMGET and TIOCMSET; on a pty these fail with ENOTTY and Open() throws.
 * Here these two requests, when they fail with ENOTTY on a terminal, succeed instead:
 * TIOCMSET keeps the DTR and RTS it is given, TIOCMGET reports them together with the
 * lines of the other end (CTS, DSR, CD) as set. Every other call goes to the real ioctl.
 *
 *   gcc -shared -fPIC -o ptylines.so ptylines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

#define MAX_FDS 1024
#define OWN_LINES (TIOCM_DTR | TIOCM_RTS)
#define PEER_LINES (TIOCM_CTS | TIOCM_DSR | TIOCM_CAR)

/* DTR and RTS as last set on each fd (a port opens with both on) */
static int lines[MAX_FDS];
static char set[MAX_FDS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r, e;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    r = real_ioctl(fd, request, arg);
    if (r == 0 || (request != TIOCMGET && request != TIOCMSET) || arg == NULL)
        return r;
    e = errno;
    if (e != ENOTTY || fd < 0 || fd >= MAX_FDS || !isatty(fd)) {
        errno = e;
        return r;
    }
    if (request == TIOCMSET) {
        lines[fd] = *(int *)arg & OWN_LINES;
        set[fd] = 1;
    } else
        *(int *)arg = (set[fd] ? lines[fd] : OWN_LINES) | PEER_LINES;
    return 0;
}
