#!/usr/bin/env bash
# Starts the game's server stand-in on this machine and the game beside it, pointing the game's
# server address at the stand-in through the https_proxy setting, and trusting the certificate the
# stand-in makes for it through SSL_CERT_FILE. Type commands; 'quit' ends both.
# Saved settings, the server's state and certificate and the log stay in the folder it is started from.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
port=${GAME_SERVER_PORT:-5080}
dotnet build "$here/stubs/GameServer/GameServer.csproj" -v q -nologo >/dev/null
dotnet build "$here/host/Host.csproj" -v q -nologo >/dev/null
dotnet "$here/stubs/GameServer/bin/Debug/net10.0/GameServer.dll" --urls "http://127.0.0.1:$port;https://127.0.0.1:0" \
    --state "$PWD/game-server.json" --cert "$PWD/game-server.crt" >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
https_proxy="http://127.0.0.1:$port" SSL_CERT_FILE="$PWD/game-server.crt" dotnet "$here/host/bin/Debug/net10.0/Host.dll"
