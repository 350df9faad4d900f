#!/bin/bash
# Builds the program, the stand-in server and the tests, then runs the tests under Mono on a
# virtual display. The tests start the stand-in server themselves, on port 8741.
# The console runner is copied beside the tests and given their config: under Mono the web
# service client reads the settings only from the entry program's config.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/GPSTracer.Tests/GPSTracer.Tests.csproj -nologo -v q -clp:NoSummary
out=tests/GPSTracer.Tests/bin/Debug/net48
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
cp "$packages"/xunit.runner.console/2.9.3/tools/net48/* "$out/"
cp "$out/GPSTracer.Tests.dll.config" "$out/xunit.console.exe.config"
MONO_IOMAP=all xvfb-run -a mono "$out/xunit.console.exe" "$out/GPSTracer.Tests.dll" -noshadow -appdomains denied "$@"
