#!/usr/bin/env bash
# Builds the program and starts the host (the ArcMap stand-in) with every part loaded.
# Usage: ./start.sh [document.mxd]
set -e
cd "$(dirname "$0")"
dotnet build Program.sln -v q -nologo
source ./env.sh
exec mono bin/ArcMap.exe "$@"
