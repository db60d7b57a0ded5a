#!/usr/bin/env bash
# Sets up this machine's servers for the programs and the tests: MariaDB (the MySQL server) and
# mosquitto (the MQTT broker), both from Debian's packages, on this machine's loopback.
set -euo pipefail
cd "$(dirname "$0")"

ROOT_PASSWORD=YOUR_SQL_ROOT_PASSWORD   # the placeholder that the programs' code names

export DEBIAN_FRONTEND=noninteractive
if ! command -v mariadbd >/dev/null || ! command -v mosquitto >/dev/null; then
  apt-get update -qq
  apt-get install -y -qq mariadb-server mariadb-client mosquitto >/dev/null
fi

# The programs reach the database by the host name datamysql on Linux.
grep -qE '^127\.0\.0\.1[[:space:]]+datamysql$' /etc/hosts || echo '127.0.0.1 datamysql' >> /etc/hosts

# MariaDB on 127.0.0.1:3306
if ! mysqladmin ping --silent -uroot -p"$ROOT_PASSWORD" 2>/dev/null && ! mysqladmin ping --silent -uroot 2>/dev/null; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  for _ in $(seq 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
if mysql -uroot -e 'SELECT 1' >/dev/null 2>&1; then
  mysql -uroot -e "ALTER USER 'root'@'localhost' IDENTIFIED VIA mysql_native_password USING PASSWORD('$ROOT_PASSWORD'); FLUSH PRIVILEGES;"
fi
for f in sql/*.sql; do mysql -uroot -p"$ROOT_PASSWORD" < "$f"; done

# mosquitto on 127.0.0.1:1883
if ! pgrep -x mosquitto >/dev/null; then
  printf 'listener 1883 127.0.0.1\nallow_anonymous true\n' > /tmp/mosquitto-program.conf
  mosquitto -d -c /tmp/mosquitto-program.conf
fi
echo "setup done"
