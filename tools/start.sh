#!/usr/bin/env bash
# Builds the site and starts it on 127.0.0.1: PostgreSQL (creating the database with the sample data when it is
# missing), the FastCGI server and nginx. PORT and FCGI_PORT choose the ports.
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT=$PWD RUN=$PWD/run PORT=${PORT:-8088} FCGI_PORT=${FCGI_PORT:-9088}
mkdir -p "$RUN"
dotnet build lib/FTWebControl/FTWebControl.csproj -v q -nologo > "$RUN/build.log"
dotnet build lib/FT/FT.csproj -v q -nologo >> "$RUN/build.log"
cp node_modules/jquery/dist/node-jquery.js JS/jquery-1.5.1.js
cp stubs/jquery.simplemodal.js JS/jquery.simplemodal.js

service postgresql start > /dev/null
if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'ipoweb'\"" | grep -q 1; then
  su postgres -c "psql -qc \"SET client_min_messages TO warning; DROP ROLE IF EXISTS ipoweb; CREATE ROLE ipoweb LOGIN PASSWORD 'ipoweb'\""
  su postgres -c "createdb -O ipoweb ipoweb"
  PGPASSWORD=ipoweb psql -h 127.0.0.1 -U ipoweb -d ipoweb -v ON_ERROR_STOP=1 -q -f db/schema.sql -f db/sample.sql
fi

[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2> /dev/null || true
pkill -f "fastcgi-mono-server4.*tcp:127.0.0.1:$FCGI_PORT" || true
sleep 1
nohup fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:"$FCGI_PORT" > "$RUN/fastcgi.log" 2>&1 &
cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  include /etc/nginx/mime.types;
  client_body_temp_path $RUN/nb; fastcgi_temp_path $RUN/nf; proxy_temp_path $RUN/np;
  uwsgi_temp_path $RUN/nu; scgi_temp_path $RUN/ns;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT;
    location ~ \.(js|css|gif)\$ { }
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 120); do
  curl -sf -o /dev/null "http://127.0.0.1:$PORT/stubs/frmLogin.aspx" && break
  sleep 1
done
echo "Sign in at http://127.0.0.1:$PORT/stubs/frmLogin.aspx (sample users: admin, C1001)"
