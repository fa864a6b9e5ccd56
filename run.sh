#!/usr/bin/env bash
# Starts the site at http://localhost/ in the foreground: the SQL Server stand-in (stubs/sqlserver),
# fastcgi-mono-server4 and nginx. Ctrl-C stops all three.
# SITE_ROOT: the web root (default src/); SITE_DB: the SQLite file of the stand-in (default data/site.db).
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "${SITE_ROOT:-$here/src}" && pwd)
db=${SITE_DB:-$here/data/site.db}
run=$(mktemp -d /tmp/site-run.XXXXXX)
mkdir -p "$(dirname "$db")"
[ -f "$here/stubs/sqlserver/bin/sqlserver.exe" ] || bash "$here/stubs/sqlserver/build.sh"
sed -e "s|@ROOT@|$root|g" -e "s|@RUN@|$run|g" "$here/conf/nginx.conf" > "$run/nginx.conf"
pids=()
stop() { trap - INT TERM EXIT; kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null; rm -rf "$run"; }
trap stop INT TERM EXIT
mono "$here/stubs/sqlserver/bin/sqlserver.exe" --port 1433 --db "$db" --schema "$here/db" & pids+=($!)
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:9000 /loglevels=Standard & pids+=($!)
nginx -c "$run/nginx.conf" & pids+=($!)
echo "site: http://localhost/ (Ctrl-C stops it)"
wait -n "${pids[@]}"
