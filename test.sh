#!/usr/bin/env bash
# Installs what a fresh machine lacks, builds the SQL Server stand-in and runs the tests (they start the site on http://localhost/).
set -e
here=$(cd "$(dirname "$0")" && pwd)
need=""
for p in mono-complete mono-fastcgi-server4 nginx-light libgdiplus fonts-dejavu-core libsqlite3-0; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need
fi
bash "$here/stubs/sqlserver/build.sh"
dotnet test "$here/tests" "$@"
