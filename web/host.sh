#!/usr/bin/env bash
# Serves the management server's web applications, web/CaltavexConsole (the console's remoting
# endpoint ManagementServer.rem and download pages) and web/CaltavexClient (the agents' web
# services), with Mono's fastcgi-mono-server4 behind nginx on this machine's addresses (the host
# name's among them, where the agents reach the addresses the server publishes). They work with
# the local service, bin/SPLocalService.exe -debug, which must be running.
#   web/host.sh start [port]   http://127.0.0.1:<port>/ (default 8080, bin/iis.xml's port); FastCGI on 127.0.0.1:<port>+1
#   web/host.sh stop           stops nginx and fastcgi-mono-server4
# Needs Debian's nginx-light and mono-fastcgi-server4; logs and pid files go to bin/webhost/.
set -eo pipefail
cd "$(dirname "$0")/.."
root=$PWD
run=$root/bin/webhost

stop() {
    [ -f "$run/nginx.pid" ] && nginx -p "$run" -c "$run/nginx.conf" -s stop 2>/dev/null || true
    [ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
    rm -f "$run/fastcgi.pid"
}

case "${1:-}" in
    start)
        port=${2:-8080}
        stop
        mkdir -p "$run"
        cat > "$run/nginx.conf" <<EOF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    uwsgi_temp_path $run/uwsgi;
    scgi_temp_path $run/scgi;
    client_max_body_size 100m;
    server {
        listen $port;
        root $root/web;
        location / {
            fastcgi_pass 127.0.0.1:$((port + 1));
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
EOF
        export MONO_IOMAP=all
        setsid fastcgi-mono-server4 /applications=/CaltavexConsole:$root/web/CaltavexConsole,/CaltavexClient:$root/web/CaltavexClient \
            /socket=tcp:127.0.0.1:$((port + 1)) > "$run/fastcgi.log" 2>&1 < /dev/null &
        echo $! > "$run/fastcgi.pid"
        nginx -p "$run" -c "$run/nginx.conf"
        echo "Serving http://127.0.0.1:$port/CaltavexConsole/ and http://127.0.0.1:$port/CaltavexClient/"
        ;;
    stop)
        stop
        ;;
    *)
        echo "usage: web/host.sh start [port] | stop" >&2
        exit 2
        ;;
esac
