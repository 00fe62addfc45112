#!/usr/bin/env bash
# Starts PostgreSQL, the stand-ins and the API on http://127.0.0.1:5000.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/services.sh
export STORAGE_EMULATOR_HOST=http://127.0.0.1:4443
exec dotnet run --project TallaNo/TallaNo.csproj --urls http://127.0.0.1:5000
