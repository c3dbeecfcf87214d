#!/bin/bash
# Starts the game headless: the local time server in the background (the game's network time
# request reaches it through http_proxy), then the start, which reads commands from standard input
# (wait, tap, drag, type, screen, quit). Saves go to save/ under the working directory.
# Port of the time server: TIME_SERVER_PORT, default 18080.
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
PORT="${TIME_SERVER_PORT:-18080}"
dotnet build "$ROOT/start/Start.csproj" -nologo -v q -clp:NoSummary >&2
dotnet build "$ROOT/stubs/TimeServer/TimeServer.csproj" -nologo -v q -clp:NoSummary >&2
dotnet "$ROOT/stubs/TimeServer/bin/Debug/net10.0/TimeServer.dll" "$PORT" >/dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
for i in $(seq 50); do
    (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break
    sleep 0.1
done
export http_proxy="http://127.0.0.1:$PORT"
dotnet "$ROOT/start/bin/Debug/net10.0/Start.dll"
