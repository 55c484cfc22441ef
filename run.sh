#!/usr/bin/env bash
# Builds the project, starts a private MariaDB (loaded from Database/*.sql) and the site on 127.0.0.1.
#   ./run.sh start   build, start, print the address, stay until interrupted
#   ./run.sh test    build, start, run every test project under tests/, stop; non-zero on any failure
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/.run
# Settings: the site's port, the FastCGI port behind it, and the database port (read from Web/web.config).
WEB_PORT=${WEB_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
DB_PORT=$(sed -n 's/.*Server=127\.0\.0\.1;Port=\([0-9]*\);.*/\1/p' Web/web.config)
export MONO_IOMAP=all
export SITE_URL="http://127.0.0.1:$WEB_PORT/"
export DB_CONNECTION="Server=127.0.0.1;Port=$DB_PORT;Database=timeattendance;User ID=ta;Password=ta"

build() {
    dotnet build Web/Web.csproj -nologo -clp:ErrorsOnly
}

stop_all() {
    [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
    [ -f "$RUN/fcgi.pid" ] && kill "$(cat "$RUN/fcgi.pid")" 2>/dev/null || true
    [ -f "$RUN/mysqld.pid" ] && kill "$(cat "$RUN/mysqld.pid")" 2>/dev/null || true
    sleep 1
}

start_db() {
    rm -rf "$RUN/db"
    mkdir -p "$RUN"
    mariadb-install-db --no-defaults --datadir="$RUN/db" --user="$(id -un)" \
        --auth-root-authentication-method=normal >"$RUN/db-install.log" 2>&1
    mariadbd --no-defaults --datadir="$RUN/db" --user="$(id -un)" --bind-address=127.0.0.1 \
        --port="$DB_PORT" --socket="$RUN/mysqld.sock" --pid-file="$RUN/mysqld.pid" \
        --log-error="$RUN/mysqld.err" >/dev/null 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin --no-defaults -S "$RUN/mysqld.sock" -uroot ping >/dev/null 2>&1 && break
        sleep 1
    done
    mariadb --no-defaults -S "$RUN/mysqld.sock" -uroot -e "CREATE DATABASE timeattendance CHARACTER SET utf8mb4;
        CREATE USER 'ta'@'127.0.0.1' IDENTIFIED BY 'ta'; GRANT ALL ON timeattendance.* TO 'ta'@'127.0.0.1';"
    for f in Database/*.sql; do
        mariadb --no-defaults -S "$RUN/mysqld.sock" -uroot timeattendance <"$f"
    done
}

start_web() {
    cat >"$RUN/nginx.conf" <<EOF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/nginx-tmp;
    fastcgi_temp_path $RUN/nginx-tmp;
    server {
        listen 127.0.0.1:$WEB_PORT;
        root $ROOT/Web;
        location / {
            index Index.aspx;
            fastcgi_index Index.aspx;
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
EOF
    mkdir -p "$RUN/nginx-tmp"
    fastcgi-mono-server4 /applications=/:"$ROOT/Web" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
        >"$RUN/fcgi.log" 2>&1 &
    echo $! >"$RUN/fcgi.pid"
    nginx -c "$RUN/nginx.conf" -p "$RUN"
    for _ in $(seq 120); do
        curl -s -o /dev/null "${SITE_URL}Index.aspx" && return 0
        sleep 1
    done
    echo "the site did not start; see $RUN/fcgi.log" >&2
    return 1
}

case "${1:-}" in
    start|test) ;;
    *)
        echo "usage: $0 start|test" >&2
        exit 2
        ;;
esac

build
stop_all
trap stop_all EXIT
start_db
start_web
if [ "$1" = start ]; then
    echo "The site is at ${SITE_URL}Index.aspx (sign in as admin / admin123). Ctrl-C stops it."
    while true; do sleep 3600; done
fi
status=0
for project in tests/*/*.csproj; do
    dotnet test "$project" -nologo || status=1
done
exit $status
