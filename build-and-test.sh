#!/usr/bin/env bash
# Builds the program and the tests, runs every test under mono and ends with "N passed, N failed".
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
unset DISPLAY
# stubs/kernel32.c stands in for the Windows profile functions; the build copies it beside the assemblies.
gcc -shared -fPIC -O2 -o stubs/libkernel32.so stubs/kernel32.c || { echo "0 passed, 1 failed"; exit 1; }
dotnet build tests/WallDesign.Tests.csproj -c Release -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe
out=tests/bin/Release/net48
mono "$runner" "$out/WallDesign.Tests.dll" -noshadow -xml "$out/results.xml" "$@"
rc=$?
total=$(grep -o 'total="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
errors=$(grep -o 'errors="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
skipped=$(grep -o 'skipped="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
failed=$(( ${failed:-0} + ${errors:-0} ))
echo "$(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "${total:-0}" -gt 0 ]
