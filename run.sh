#!/bin/bash
# Builds the program, starts the stand-in server (stubs/StubServer) and then the program on the
# current DISPLAY. The server's one line per call goes to this terminal; it stops with the program.
set -e
cd "$(dirname "$0")"
dotnet build src/GPSTracer.csproj -nologo -v q
dotnet build stubs/StubServer/StubServer.csproj -nologo -v q
mono stubs/StubServer/bin/Debug/net48/StubServer.exe &
trap 'kill $!' EXIT
sleep 1
FONTCONFIG_FILE="$PWD/fonts.conf" MONO_IOMAP=all mono src/bin/Debug/net48/GPSTracer.exe
