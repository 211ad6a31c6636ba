#!/usr/bin/env bash
# Serves the WebService folder: fastcgi-mono-server4 on 127.0.0.1:PORT+1 behind nginx on 127.0.0.1:PORT (8080 when unset).
# Runs in the foreground; both servers end when it ends.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
web=$here/src/Samples/SimpleDemo/SimpleWeb/WebService
port=${PORT:-8080}
fastcgi_port=$((port + 1))
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 143' INT TERM
sed -e "s|@RUN@|$run|" -e "s|@PORT@|$port|" -e "s|@ROOT@|$web|" -e "s|@FASTCGI_PORT@|$fastcgi_port|" \
    "$here/nginx.conf" > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:$fastcgi_port &
nginx -c "$run/nginx.conf" &
wait -n
