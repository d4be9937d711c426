#!/usr/bin/env bash
# Builds, starts the game server stand-in on a free loopback port, runs the Player pointed at it
# with standard input passed through (commands: call, type, wait, show, quit), then stops the server.
# Usage: ./run.sh [data folder]   (default $TMPDIR/player-data; the server's log goes to server.log there)
# With PLAYER_SERVER=<url> set, the Player uses that running server instead (e.g. for a second start).
set -euo pipefail
cd "$(dirname "$0")"
data=$(mkdir -p "${1:-${TMPDIR:-/tmp}/player-data}" && cd "${1:-${TMPDIR:-/tmp}/player-data}" && pwd)
for p in stubs/GameServer/GameServer.csproj Player/Player.csproj; do
  out=$(dotnet build $p -nologo -v q) || { echo "$out" >&2; exit 1; }
done
if [ -z "${PLAYER_SERVER:-}" ]; then
  up() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
  port=$((20000 + RANDOM % 40000))
  while up $port; do port=$((20000 + RANDOM % 40000)); done
  dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port $port >"$data/server.log" 2>&1 &
  server=$!
  trap 'kill $server 2>/dev/null' EXIT
  for i in $(seq 100); do up $port && break; sleep 0.1; done
  PLAYER_SERVER="http://127.0.0.1:$port/"
fi
dotnet Player/bin/Debug/net10.0/Player.dll --server "$PLAYER_SERVER" --data "$data"
