#!/usr/bin/env bash
# Starts the application: installs the Debian packages a new machine lacks, starts PostgreSQL,
# creates and loads the database when it is absent, builds, and serves
# http://127.0.0.1:8080/index.aspx through mono-fastcgi-server4 behind nginx (in the background).
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)

need=""
for p in mono-devel mono-fastcgi-server4 nginx-light curl; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends $need >/dev/null
fi

read -r pgver pgcluster < <(pg_lsclusters -h | head -n 1 | awk '{print $1, $2}')
pg_ctlcluster "$pgver" "$pgcluster" start 2>/dev/null || true
pg() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qAt "$@"; }
until pg -c 'SELECT 1' >/dev/null 2>&1; do sleep 1; done
if [ -z "$(pg -c "SELECT 1 FROM pg_roles WHERE rolname = 'ta'")" ]; then
    pg -c "CREATE ROLE ta LOGIN PASSWORD 'ta'"
fi
if [ -z "$(pg -c "SELECT 1 FROM pg_database WHERE datname = 'timeattendance'")" ]; then
    pg -c "CREATE DATABASE timeattendance OWNER ta"
    PGPASSWORD=ta psql -h 127.0.0.1 -U ta -d timeattendance -v ON_ERROR_STOP=1 -q -f Database/schema.sql -f Database/seed.sql >/dev/null
fi

dotnet build TimeAttendance.csproj -nologo -v q

mkdir -p run
for pidfile in run/fastcgi.pid run/nginx.pid; do
    [ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null || true
done
sleep 1
cat > run/nginx.conf <<CONF
daemon on;
pid $root/run/nginx.pid;
error_log $root/run/nginx-error.log;
events {}
http {
    access_log $root/run/nginx-access.log;
    client_body_temp_path $root/run/body;
    fastcgi_temp_path $root/run/fastcgi;
    server {
        listen 127.0.0.1:8080;
        root $root/web;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF
setsid fastcgi-mono-server4 /applications=/:"$root/web/" /socket=tcp:127.0.0.1:9000 >run/fastcgi.log 2>&1 < /dev/null &
echo $! > run/fastcgi.pid
nginx -c "$root/run/nginx.conf"

for i in $(seq 1 120); do
    if curl -sf -o /dev/null http://127.0.0.1:8080/index.aspx; then
        echo "Serving http://127.0.0.1:8080/index.aspx"
        exit 0
    fi
    sleep 1
done
echo "The login page did not answer; see run/fastcgi.log" >&2
exit 1
