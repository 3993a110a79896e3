#!/usr/bin/env bash
# Installs what is missing (Debian packages), starts PostgreSQL and CUPS with its PDF printer,
# creates the role, the databases and the tables, and builds the program. Run as root.
set -e
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb xauth postgresql postgresql-contrib cups printer-driver-cups-pdf poppler-utils; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi

pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
sql() { su postgres -c "psql -qtAc \"$1\""; }
[ "$(sql "SELECT 1 FROM pg_roles WHERE rolname='couponkeeper'")" = 1 ] || sql "CREATE ROLE couponkeeper LOGIN PASSWORD 'couponkeeper'"
for db in couponkeeper couponkeeper_test; do
  [ "$(sql "SELECT 1 FROM pg_database WHERE datname='$db'")" = 1 ] || sql "CREATE DATABASE $db OWNER couponkeeper"
  PGPASSWORD=couponkeeper PGOPTIONS=--client-min-messages=warning psql -h localhost -U couponkeeper -d "$db" -q -f src/schema.sql
done

pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 40); do lpstat -r >/dev/null 2>&1 && break; sleep 0.5; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E
lpadmin -d PDF

dotnet build src -v q -nologo
