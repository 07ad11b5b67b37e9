#!/usr/bin/env bash
# Starts the site on 127.0.0.1: fastcgi-mono-server4 serves the web root, nginx passes HTTP to it.
# Usage: ./start.sh [port]  (8080 by default; FastCGI listens on port + 1000). Ctrl-C stops both.
# WEBROOT picks another copy of the web root: the tests use one with a fresh database.
set -e
cd "$(dirname "$0")"
port=${1:-8080}
root=$(realpath "${WEBROOT:-src/EvreTix/WebSite}")
dll=src/EvreTix/WebSite/bin/EvreTix.dll
if [ ! -f $dll ] || [ -n "$(find src -name '*.cs' -newer $dll)" ]; then
  dotnet build src/EvreTix.csproj -nologo -v q
fi
[ -f "$root/App_Data/EvreTix.db" ] || sqlite3 "$root/App_Data/EvreTix.db" < "$root/App_Data/schema.sql"
run=$(mktemp -d)
sed "s|@PORT@|$port|; s|@FCGI@|$((port + 1000))|; s|@ROOT@|$root|; s|@RUN@|$run|g" nginx.conf > "$run/nginx.conf"
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap exit INT TERM
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$((port + 1000)) &
nginx -c "$run/nginx.conf" &
echo "Site: http://127.0.0.1:$port/User/Login.aspx (sign in as admin), then"
echo "  http://127.0.0.1:$port/User/Cloud/wordpage.aspx"
echo "  http://127.0.0.1:$port/Manage/Content/ShowContent.aspx?modeid=1&GID=1"
wait
