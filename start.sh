#!/usr/bin/env bash
# Starts the MineVik API stand-in (http://127.0.0.1:5100) and the GaldaNo portal (http://127.0.0.1:5000) together.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build MineVik.sln
dotnet run --no-build --project stubs/MineVik.Api.Stub &
trap 'kill $! 2>/dev/null' EXIT
dotnet run --no-build --project src/MineVik.Web.GaldaNo
