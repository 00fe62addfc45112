#!/usr/bin/env bash
# Builds and runs the tests, starting first what they need.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/services.sh
export STORAGE_EMULATOR_HOST=http://127.0.0.1:4443
dotnet test TallaNo.sln "$@"
