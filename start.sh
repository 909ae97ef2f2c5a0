#!/usr/bin/env bash
# Starts the game's server stand-in on loopback and the game's host together; the server stops with the
# host. Arguments go to the host: a command file, and/or VideoAdsSample for the video ads sample screen.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.slnx -nologo -v q >&2
port=${GAME_PORT:-8411}
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --port "$port" ${GAME_DATE:+--date "$GAME_DATE"} > server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until grep -q listening server.log 2>/dev/null; do
    if ! kill -0 $server 2>/dev/null; then cat server.log >&2; exit 1; fi
    sleep 0.2
done
export GAME_SERVER=http://127.0.0.1:$port
dotnet host/bin/Debug/net10.0/Host.dll "$@"
