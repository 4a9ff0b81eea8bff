/*
 * Stand-in shim for running the program on a virtual serial cable (a socat pty pair).
 * Mono 6.8's SerialPort.Open sets the DTR/RTS modem lines with ioctl, and a pty has no modem
 * lines, so the call fails with ENOTTY ("Inappropriate ioctl for device") and the port does not
 * open. Loaded with LD_PRELOAD, this ioctl passes every call through and makes only the failing
 * modem-line calls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) succeed, TIOCMGET reporting no lines.
 * Not needed with a real serial port.
 *   gcc -shared -fPIC -o stubs/ptyfix.so stubs/ptyfix.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return result;
}
