#!/usr/bin/env bash
# Starts what the program needs on this machine: PostgreSQL 15 (the stand-in for SQL Server) with the
# program's role. Idempotent: what already runs is left as it is.
set -euo pipefail
if ! command -v pg_ctlcluster >/dev/null; then
  apt-get update -qq && apt-get install -y -qq postgresql-15 >/dev/null
fi
pg_ctlcluster 15 main start 2>/dev/null || true
for i in $(seq 1 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname='tallano'\"" | grep -q 1 \
  || su postgres -c "psql -qc \"CREATE ROLE tallano LOGIN PASSWORD 'tallano' CREATEDB\""
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='tallano'\"" | grep -q 1 \
  || su postgres -c "createdb -O tallano tallano"
