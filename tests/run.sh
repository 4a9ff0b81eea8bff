#!/bin/bash
# Builds everything, compiles the pty shim and runs the xunit tests under mono (in xvfb-run, so
# forms can be made). The last line is "N passed, N failed"; the exit status is 0 only when none
# failed.
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root" || exit 1
dotnet build KL_second.sln -nologo -v q || exit 1
gcc -shared -fPIC -o stubs/ptyfix.so stubs/ptyfix.c -ldl || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
cd tests/bin/Debug/net48 || exit 1
output=$(LD_PRELOAD="$root/stubs/ptyfix.so" xvfb-run -a mono "$runner" KL_second.Tests.dll -noshadow 2>&1)
echo "$output"
summary=$(echo "$output" | grep -E 'Total: [0-9]+' | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
if [ -z "$summary" ]; then
    echo "0 passed, 1 failed"
    exit 1
fi
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$failed" = 0 ] && [ "$errors" = 0 ]
