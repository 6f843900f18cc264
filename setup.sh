#!/usr/bin/env bash
# Installs what the program needs and is missing (MariaDB, wkhtmltopdf, Korean fonts), starts
# MariaDB, creates the database sms_vellaria with its user and tables, runs one pass of the agent
# stand-in and adds the demo account demo / demo1234. Run as root; it can be run again.
set -euo pipefail
cd "$(dirname "$0")"

missing=""
for pkg in mariadb-server wkhtmltopdf fonts-nanum; do
    dpkg -s "$pkg" >/dev/null 2>&1 || missing="$missing $pkg"
done
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends $missing
fi

mysqladmin ping >/dev/null 2>&1 || service mariadb start
mysql <<'SQL'
CREATE DATABASE IF NOT EXISTS sms_vellaria CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'renvolor'@'localhost' IDENTIFIED BY 'renvolor';
GRANT ALL ON sms_vellaria.* TO 'renvolor'@'localhost';
SQL
mysql sms_vellaria < src/DataContext/schema.sql
bash stubs/sms-agent.sh
mysql sms_vellaria <<'SQL'
INSERT INTO RenvoLorSMS (CS_ID, CS_Pass, CS_Name, CS_STel, CS_Tel1, CS_AmtQty, CS_Unit1, CS_Unit2)
SELECT 'demo', 'demo1234', '데모', '0212345678', '01012345678', 10000, 20, 30
WHERE NOT EXISTS (SELECT 1 FROM RenvoLorSMS WHERE CS_ID = 'demo');
SQL
