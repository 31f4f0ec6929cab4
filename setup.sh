#!/usr/bin/env bash
# Installs PostgreSQL from Debian if missing, starts it, creates the role ixlelin and the database
# named by $1 (default ixlelin), and loads the framework stand-in's tables and ZUSTATEM into it.
set -euo pipefail
cd "$(dirname "$0")"
db=${1:-ixlelin}
if ! command -v pg_ctlcluster >/dev/null; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
pg_isready -q || service postgresql start >/dev/null
until pg_isready -q; do sleep 1; done
sql() { runuser -u postgres -- psql -qtA -v ON_ERROR_STOP=1 "$@"; }
[ "$(sql -c "select 1 from pg_roles where rolname = 'ixlelin'")" = 1 ] || sql -c "create role ixlelin login password 'ixlelin'"
[ "$(sql -c "select 1 from pg_database where datname = '$db'")" = 1 ] || sql -c "create database $db owner ixlelin"
PGPASSWORD=ixlelin PGOPTIONS="-c client_min_messages=warning" psql -qtA -v ON_ERROR_STOP=1 -h localhost -U ixlelin -d "$db" -f stubs/framework.sql -f db/zustatem.sql
