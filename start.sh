#!/usr/bin/env bash
# Builds the screen into web/bin, sets up the database, and serves web/ through
# fastcgi-mono-server4 behind nginx on 127.0.0.1 (port $PORT, default 8080).
set -euo pipefail
cd "$(dirname "$0")"
port=${PORT:-8080}
run=/tmp/uid02152a
if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 nginx-light >/dev/null
fi
dotnet build src/UID02152A.csproj -nologo -v q
bash setup.sh ixlelin
mkdir -p $run
[ -f $run/nginx.pid ] && nginx -c $run/nginx.conf -s stop 2>/dev/null || true
pkill -f "fastcgi-mono-server4.exe .*/socket=tcp:127.0.0.1:9000" || true
sleep 1
nohup fastcgi-mono-server4 /applications=/:$PWD/web /socket=tcp:127.0.0.1:9000 >$run/fastcgi.log 2>&1 &
cat >$run/nginx.conf <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log $run/nginx-access.log;
  server {
    listen 127.0.0.1:$port;
    root $PWD/web;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
nginx -c $run/nginx.conf
url="http://127.0.0.1:$port/UID02152A.aspx?ZZLiveBlock=LOCAL"
for _ in $(seq 60); do curl -sf -o /dev/null "$url" && break; sleep 1; done
echo "UID02152A: $url"
