#!/bin/sh
# Starts the server stand-in and the game together; the game takes commands from standard input.
cd "$(dirname "$0")" || exit 1
dotnet build Game.sln -nologo -v quiet -clp:ErrorsOnly || exit 1
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll &
server=$!
trap 'kill $server' EXIT
dotnet example/bin/Debug/net10.0/Example.dll "$@"
