#!/usr/bin/env bash
# Runs a command against a local MariaDB server, which stands in for the MySQL server: installs
# MariaDB from Debian when it is missing, starts it when it isn't running, makes the database user
# and exports the LSSSDatabaseService setting. Usage: bash tools/with-mariadb.sh COMMAND [ARGS...]
set -euo pipefail

LSSS_DB_USER=${LSSS_DB_USER:-lsss}
LSSS_DB_PASSWORD=${LSSS_DB_PASSWORD:-lsss_password}
LSSS_DB_NAME=${LSSS_DB_NAME:-lsss_main}

if ! command -v mariadbd >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server mariadb-client
fi

if ! mysqladmin ping --silent >/dev/null 2>&1; then
  mkdir -p /run/mysqld
  chown mysql:mysql /run/mysqld
  setsid nohup mysqld_safe --user=mysql >/dev/null 2>&1 < /dev/null &
  for _ in $(seq 60); do
    mysqladmin ping --silent >/dev/null 2>&1 && break
    sleep 1
  done
  mysqladmin ping --silent >/dev/null
fi

mysql --user=root <<SQL
CREATE USER IF NOT EXISTS '$LSSS_DB_USER'@'%' IDENTIFIED BY '$LSSS_DB_PASSWORD';
GRANT ALL PRIVILEGES ON *.* TO '$LSSS_DB_USER'@'%';
SQL

export LSSSDatabaseService="server=localhost;port=3306;user id=$LSSS_DB_USER;password=$LSSS_DB_PASSWORD;database=$LSSS_DB_NAME"
exec "$@"
