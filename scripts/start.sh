#!/usr/bin/env bash
# Starts the site: the backend stand-in, then fastcgi-mono-server4 behind nginx on 127.0.0.1.
#   bash scripts/start.sh        build and start, then print the site's URL
#   bash scripts/start.sh stop   stop what the last start started, by its process ids
set -euo pipefail
cd "$(dirname "$0")/.."
root=$(pwd)
run="$root/.run"
site="$root/VALREVEX/src/VALREVEX"
web_port=${WEB_PORT:-8080}
fcgi_port=${FCGI_PORT:-9000}

stop() {
  for name in nginx fastcgi backend; do
    if [ -f "$run/$name.pid" ]; then
      kill "$(cat "$run/$name.pid")" 2>/dev/null || true
      rm -f "$run/$name.pid"
    fi
  done
}

if [ "${1:-}" = "stop" ]; then stop; exit 0; fi
stop
bash scripts/install.sh
dotnet build JalveTix.sln -nologo -v q
mkdir -p "$run/nginx"
export MONO_IOMAP=all

# The backend stand-in listens on the port that Web.config's MAINURL names.
backend_port=$(grep -o 'key="MAINURL" value="http://127.0.0.1:[0-9]*' "$site/Web.config" | grep -o '[0-9]*$')
nohup mono stubs/JalveTixServer/bin/Debug/net48/JalveTixServer.exe "$backend_port" > "$run/backend.log" 2>&1 &
echo $! > "$run/backend.pid"
for _ in $(seq 50); do curl -s -o /dev/null "http://127.0.0.1:$backend_port/" && break; sleep 0.2; done

# The site draws barcodes with the Code 39 font that scripts/install.sh set up.
FONTCONFIG_FILE="$root/.fonts/fonts.conf" nohup fastcgi-mono-server4 /applications=/:"$site"/ /socket=tcp:127.0.0.1:$fcgi_port > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

cat > "$run/nginx/nginx.conf" <<CONF
daemon off;
pid $run/nginx/nginx.pid;
error_log $run/nginx/error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx/access.log;
  client_body_temp_path $run/nginx/body;
  proxy_temp_path $run/nginx/proxy;
  fastcgi_temp_path $run/nginx/fastcgi;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  large_client_header_buffers 4 32k;
  server {
    listen 127.0.0.1:$web_port;
    root $site;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi_port;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nohup nginx -c "$run/nginx/nginx.conf" > "$run/nginx.log" 2>&1 &
echo $! > "$run/nginx.pid"

# The first request compiles the views, so wait for the home page once.
for _ in $(seq 150); do
  code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$web_port/" || true)
  [ "$code" = "200" ] && break
  sleep 1
done
echo "Site: http://127.0.0.1:$web_port/  (stop: bash scripts/start.sh stop)"
