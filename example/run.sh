#!/usr/bin/env bash
# Builds the example and serves it at http://127.0.0.1:$PORT/ (default 8080) until it is ended.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
tmp=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$tmp"' EXIT
trap 'exit 0' INT TERM
dotnet build "$here/Example.csproj" -nologo -v q -clp:ErrorsOnly
cat > "$tmp/nginx.conf" <<CONF
daemon off;
pid $tmp/nginx.pid;
error_log $tmp/error.log;
events { }
http {
    access_log off;
    client_body_temp_path $tmp/body;
    fastcgi_temp_path $tmp/fastcgi;
    server {
        listen 127.0.0.1:$port;
        root $here;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$((port + 1));
        }
    }
}
CONF
TMPDIR="$tmp" fastcgi-mono-server4 /applications=/:"$here" /socket=tcp:127.0.0.1:$((port + 1)) &
nginx -c "$tmp/nginx.conf" -e "$tmp/error.log" &
echo "Serving http://127.0.0.1:$port/"
wait
