#!/usr/bin/env bash
# The UID02149A site: fastcgi-mono-server4 behind nginx on 127.0.0.1:$PORT (8080 by default).
#   ./site.sh start   builds, lays out src/MMS55/bin, creates the database when missing, starts the site
#   ./site.sh stop    stops it
#   ./site.sh test    starts the site on a fresh database, runs all the tests, stops it
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9001}
ROOT=$PWD/src/MMS55
RUN=$PWD/.run
URL="http://127.0.0.1:$PORT/UserPanel/Pages/A_Sales/UID02149/UID02149A.aspx?ZZLiveBlock=DEMO"

start() {
  dotnet build UID02149A.csproj -nologo -v q -o "$ROOT/bin"
  [ -f "$ROOT/App_Data/UID02149A.db" ] || sqlite3 "$ROOT/App_Data/UID02149A.db" < "$ROOT/App_Data/UID02149A.sql"
  mkdir -p "$RUN"
  cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  setsid fastcgi-mono-server4 /applications=/:"$ROOT"/ /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 < /dev/null &
  echo $! > "$RUN/fastcgi.pid"
  nginx -p "$RUN" -c "$RUN/nginx.conf"
  for i in $(seq 120); do
    curl -sf -o /dev/null "$URL" && { echo "open $URL"; return 0; }
    sleep 1
  done
  echo "the site did not answer; see $RUN/fastcgi.log" >&2
  return 1
}

stop() {
  [ -f "$RUN/nginx.pid" ] && nginx -p "$RUN" -c "$RUN/nginx.conf" -s stop || true
  [ -f "$RUN/fastcgi.pid" ] && kill -- -"$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true
  rm -f "$RUN/fastcgi.pid" "$RUN/nginx.pid"
}

case "${1:-start}" in
  start) start ;;
  stop) stop ;;
  test)
    stop
    rm -f "$ROOT/App_Data/UID02149A.db"
    trap stop EXIT
    start
    SITE_URL=$URL SITE_DB=$ROOT/App_Data/UID02149A.db dotnet test tests/UID02149A.Tests.csproj
    ;;
  *) echo "usage: $0 [start|stop|test]" >&2; exit 2 ;;
esac
