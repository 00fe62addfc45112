#!/usr/bin/env bash
# Builds and runs the tests, starting first what they need.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/services.sh
dotnet test TallaNo.sln "$@"
