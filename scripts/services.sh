#!/usr/bin/env bash
# Starts what the program needs on this machine: PostgreSQL 15 (the stand-in for SQL Server) with the
# program's role. Idempotent: what already runs is left as it is.
set -euo pipefail
if ! command -v pg_ctlcluster >/dev/null; then
  apt-get update -qq && apt-get install -y -qq postgresql-15 >/dev/null
fi
# DejaVu Sans: the font the iText stand-in (stubs/iText) draws "Helvetica" with.
if [ ! -f /usr/share/fonts/truetype/dejavu/DejaVuSans.ttf ]; then
  apt-get update -qq && apt-get install -y -qq fonts-dejavu-core >/dev/null
fi
pg_ctlcluster 15 main start 2>/dev/null || true
for i in $(seq 1 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname='tallano'\"" | grep -q 1 \
  || su postgres -c "psql -qc \"CREATE ROLE tallano LOGIN PASSWORD 'tallano' CREATEDB\""
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='tallano'\"" | grep -q 1 \
  || su postgres -c "createdb -O tallano tallano"

# The SMTP stand-in (stubs/SmtpStandIn): implicit TLS on 127.0.0.1:2465, mail written to .run/mail as .eml files.
# Its certificate is made here and trusted by the machine, so the program's own certificate check passes.
root="$(cd "$(dirname "$0")/.." && pwd)"
run="$root/.run"
mkdir -p "$run"
if ! (exec 3<>/dev/tcp/127.0.0.1/2465) 2>/dev/null; then
  if [ ! -f "$run/smtp-cert.pem" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=localhost" \
      -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
      -keyout "$run/smtp-key.pem" -out "$run/smtp-cert.pem" 2>/dev/null
  fi
  cp "$run/smtp-cert.pem" /usr/local/share/ca-certificates/tallano-smtp-standin.crt
  update-ca-certificates >/dev/null 2>&1
  dotnet build -v q "$root/stubs/SmtpStandIn/SmtpStandIn.csproj" >/dev/null
  setsid nohup dotnet "$root/stubs/SmtpStandIn/bin/Debug/net10.0/SmtpStandIn.dll" 2465 \
    "$run/smtp-cert.pem" "$run/smtp-key.pem" "$run/mail" tallano tallano > "$run/smtp.log" 2>&1 < /dev/null &
  for i in $(seq 1 30); do (exec 3<>/dev/tcp/127.0.0.1/2465) 2>/dev/null && break; sleep 1; done
fi

# The Cloud Storage stand-in (stubs/GcsStandIn) on 127.0.0.1:4443: objects in .run/gcs/<bucket>/, and a throwaway
# service-account key written to .run/gcs-key.json at its start. STORAGE_EMULATOR_HOST points the program at it.
if ! (exec 3<>/dev/tcp/127.0.0.1/4443) 2>/dev/null; then
  dotnet build -v q "$root/stubs/GcsStandIn/GcsStandIn.csproj" >/dev/null
  rm -f "$run/gcs-key.json"
  setsid nohup dotnet "$root/stubs/GcsStandIn/bin/Debug/net10.0/GcsStandIn.dll" 4443 "$run/gcs" "$run/gcs-key.json" \
    > "$run/gcs.log" 2>&1 < /dev/null &
  for i in $(seq 1 30); do [ -f "$run/gcs-key.json" ] && (exec 3<>/dev/tcp/127.0.0.1/4443) 2>/dev/null && break; sleep 1; done
fi
