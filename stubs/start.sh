#!/bin/bash
# Starts the program on a virtual serial cable with the line-controller stand-in (stubs/KlDevice)
# on its other end: socat links the program's end as /dev/ttyUSB9 (so it shows in the Порт list)
# and the device's end as /tmp/kl-device. The stand-in prints every write it gets.
#   stubs/start.sh [register file]        (default: stubs/registers.txt)
root=$(cd "$(dirname "$0")/.." && pwd)
registers=$(realpath "${1:-$root/stubs/registers.txt}")
dotnet build "$root/KL_second.sln" -nologo -v q || exit 1
gcc -shared -fPIC -o "$root/stubs/ptyfix.so" "$root/stubs/ptyfix.c" -ldl || exit 1
export LD_PRELOAD="$root/stubs/ptyfix.so"

rm -f /tmp/kl-device
socat pty,raw,echo=0,link=/dev/ttyUSB9 pty,raw,echo=0,link=/tmp/kl-device &
socat_pid=$!
for i in $(seq 50); do [ -e /tmp/kl-device ] && break; sleep 0.1; done
mono "$root/stubs/KlDevice/bin/Debug/net48/KlDevice.exe" "$registers" /tmp/kl-device &
device_pid=$!
trap 'kill $device_pid $socat_pid 2>/dev/null' EXIT

# LOG.txt, Config.json and Resources/Messages.txt are relative to the working folder.
cd "$root/src/bin/Debug/net48" || exit 1
if [ -n "$DISPLAY" ]; then
    mono KL_second.exe
else
    xvfb-run -a mono KL_second.exe
fi
