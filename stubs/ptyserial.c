/*
 * ptyserial.c - stand-in shim (LD_PRELOAD) that lets Mono's
 * System.IO.Ports.SerialPort open a pseudo-terminal, i.e. the serial line of
 * the BMS stand-in (stubs/bms_standin.py). Mono 6.8 calls the modem-line
 * ioctls TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC, which fail with ENOTTY on a pty,
 * so opening the port throws. This wrapper forwards every ioctl to the real
 * one and, only for those four requests failing with ENOTTY, reports success
 * (TIOCMGET returns 0: no modem lines set). Everything else passes through.
 *
 * Build:  gcc -shared -fPIC -O2 -o libptyserial.so stubs/ptyserial.c -ldl
 * Use:    LD_PRELOAD=/path/to/libptyserial.so mono Program.exe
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
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET ||
         request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return rc;
}
