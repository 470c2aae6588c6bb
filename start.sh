#!/usr/bin/env bash
# Starts the ArcMap stand-in with the BelriLio add-in and the data files given, building both first.
# Usage: bash start.sh [data files…]   (.shp, .geojson/.json, or a raster such as .tif)
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth
fi
dotnet build stubs/ArcMap >/dev/null && dotnet build src >/dev/null
run=(mono stubs/ArcMap/bin/Debug/net48/ArcMap.exe src/bin/Debug/net48/Config.esriaddinx "$@")
if [ -z "${DISPLAY:-}" ]; then run=(xvfb-run -a "${run[@]}"); fi
"${run[@]}"
