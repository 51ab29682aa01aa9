#!/usr/bin/env bash
# Starts the local PostgreSQL 15, creates the giftcard role and database when they are absent,
# loads db/schema.sql (which drops and recreates every table and function), then each SQL file
# given as an argument (e.g. example/seed.sql).
set -euo pipefail

pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'giftcard'\"" | grep -q 1; then
    su postgres -c "psql -qc \"CREATE ROLE giftcard LOGIN PASSWORD 'giftcard'\""
fi
if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'giftcard'\"" | grep -q 1; then
    su postgres -c "psql -qc 'CREATE DATABASE giftcard OWNER giftcard'"
fi
for file in "$(dirname "$0")/schema.sql" "$@"; do
    PGPASSWORD=giftcard psql -h localhost -U giftcard -d giftcard -v ON_ERROR_STOP=1 -q -f "$file"
done
