#!/usr/bin/env bash
# Starts the program against the stand-in drive: builds, starts stubs/DriveStandIn on 127.0.0.1:PORT
# (default 5020; downloaded programs go to drive-program.txt), then the exe pointed at it.
set -euo pipefail
cd "$(dirname "$0")/.."
port="${PORT:-5020}"

dotnet build src/WelneZa.csproj -v q -nologo
dotnet build stubs/DriveStandIn/DriveStandIn.csproj -v q -nologo
mono stubs/DriveStandIn/bin/Debug/net48/DriveStandIn.exe "$port" "$PWD/drive-program.txt" &
drive=$!
trap 'kill $drive' EXIT
sleep 1
mono src/bin/Debug/net48/WelneZa.exe "127.0.0.1:$port"
