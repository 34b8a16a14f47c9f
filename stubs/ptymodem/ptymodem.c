/*
 * Stand-in for the modem-control lines (DTR/RTS) of a real serial port, for the Remote under Mono
 * on a socat pseudo-terminal. Mono's SerialPort.Open sets DTR/RTS with TIOCMGET/TIOCMSET, which a
 * pseudo-terminal refuses (ENOTTY), so the port would not open. Preloaded into the Remote's run
 * only (LD_PRELOAD); on a pseudo-terminal those calls then succeed and do nothing.
 * Build: gcc -shared -fPIC -o libptymodem.so ptymodem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real_ioctl(fd, request, arg);
    if (r == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
