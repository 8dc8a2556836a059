#!/bin/bash
# IxneNia: ./run.sh start  builds and starts the site on http://127.0.0.1:8080 and keeps it serving (Ctrl-C stops it)
#          ./run.sh test   builds, starts the same way, runs every test under tests/, then stops what it started
set -e
cd "$(dirname "$0")"
ROOT=$PWD RUN=$PWD/.run SITE=$PWD/src/IxneNia
PORT=8080 FCGI=9000 DBPORT=3307 SMTP=8025 STUB=8095

install() {
  local missing=""
  for p in curl mono-complete mono-fastcgi-server4 nginx-light mariadb-server python3-aiosmtpd; do
    dpkg -s $p >/dev/null 2>&1 || missing="$missing $p"
  done
  if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
  fi
}

stop() {
  for f in "$RUN"/*.pid; do [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null || true; done
  sleep 1
}

start() {
  stop
  rm -rf "$RUN" && mkdir -p "$RUN"
  # database, with the schema
  mariadb-install-db --no-defaults --datadir="$RUN/db" --user=root >"$RUN/db-install.log" 2>&1
  mariadbd --no-defaults --datadir="$RUN/db" --socket="$RUN/db.sock" --port=$DBPORT --bind-address=127.0.0.1 \
    --user=root --pid-file="$RUN/db.pid" --log-error="$RUN/db.log" &
  for i in $(seq 60); do [ -S "$RUN/db.sock" ] && break; sleep 1; done
  mariadb -S "$RUN/db.sock" -u root -e "CREATE DATABASE ixnenia; CREATE USER ixnenia@'127.0.0.1' IDENTIFIED BY 'ixnenia';
    GRANT ALL ON ixnenia.* TO ixnenia@'127.0.0.1';"
  mariadb -S "$RUN/db.sock" -u root ixnenia < "$SITE/App_Data/schema.sql"
  # mail sink, stand-in for the outside services
  /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:$SMTP -c aiosmtpd.handlers.Mailbox "$RUN/Maildir" & echo $! > "$RUN/smtp.pid"
  /usr/bin/python3 stubs/standin.py stubs/standin.json "${PARTNER_DATA:-$ROOT/tests/data/partner.json}" "$RUN/standin" $STUB &
  echo $! > "$RUN/standin.pid"
  # site: Mono's FastCGI server behind nginx
  fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:$FCGI --logfile="$RUN/fastcgi.log" \
    >"$RUN/fastcgi.out" 2>&1 & echo $! > "$RUN/fastcgi.pid"
  sed -e "s#@SITE@#$SITE#; s#@RUN@#$RUN#g; s#@PORT@#$PORT#; s#@FCGI@#$FCGI#" nginx.conf > "$RUN/nginx.conf"
  nginx -c "$RUN/nginx.conf" -p "$RUN"
  for i in $(seq 120); do
    curl -s -o /dev/null -m 60 "http://127.0.0.1:$PORT/Default.aspx" && return 0; sleep 1
  done
  echo "the site did not start"; return 1
}

case "$1" in
  start)
    install; dotnet build src/IxneNia/IxneNia.csproj -nologo -v q; start
    echo "IxneNia is serving on http://127.0.0.1:$PORT/"
    trap stop EXIT; trap 'exit 0' INT TERM; while true; do sleep 3600; done ;;
  test)
    install; dotnet build src/IxneNia/IxneNia.csproj -nologo -v q; start
    trap stop EXIT
    dotnet test tests/IxneNia.Tests -nologo ;;
  *) echo "usage: ./run.sh start|test"; exit 2 ;;
esac
