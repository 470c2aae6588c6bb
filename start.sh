#!/usr/bin/env bash
# Starts the BelriLio server stand-in on 127.0.0.1 (user demo, password belrilio; data in server-data/) and the
# ArcMap stand-in with the BelriLio add-in pointed at it and the data files given, building them first.
# Usage: bash start.sh [data files…]   (.shp, .geojson/.json, or a raster such as .tif)
set -euo pipefail
here=$(dirname "$0")
if ! command -v mono >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth
fi
for project in src stubs/ArcMap stubs/BelriLioServer; do dotnet build "$here/$project" >/dev/null; done
port=${BELRILIO_PORT:-8765}
mono "$here/stubs/BelriLioServer/bin/Debug/net48/BelriLioServer.exe" "$port" "$here/server-data" demo:belrilio &
server=$!
trap 'kill $server' EXIT
export BELRILIO_API_URL=http://127.0.0.1:$port/belrilio BELRILIO_UPLOAD_URL=http://127.0.0.1:$port/upload-o-matic
run=(mono "$here/stubs/ArcMap/bin/Debug/net48/ArcMap.exe" "$here/src/bin/Debug/net48/Config.esriaddinx" "$@")
if [ -z "${DISPLAY:-}" ]; then run=(xvfb-run -a "${run[@]}"); fi
"${run[@]}"
