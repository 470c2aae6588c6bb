#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb, installing both first where Mono is missing.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth
fi
xvfb-run -a dotnet test tests
