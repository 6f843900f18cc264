#!/usr/bin/env bash
# Stand-in for the SMS relay agent, a host program that sends the queued messages to the carriers
# and is not rebuilt here; this one sends nothing. Each pass creates this month's and last month's
# log tables where missing, and files the rows of VELLARIA_SMS and VELLARIA_MMS whose request_date
# has come in this month's log with deliver, sent and report dates and a result: "6" for a mobile
# number (10 or 11 digits starting with 01), else "8". Rows reserved for later stay in the queue.
# Usage: bash stubs/sms-agent.sh [--loop]   (--loop: a pass every 5 seconds)
set -euo pipefail

pass() {
    local this last ok
    this=$(date +%Y%m)
    last=$(date -d "$(date +%Y-%m-01) -1 month" +%Y%m)
    ok="REPLACE(receiver, '-', '') REGEXP '^01[0-9]{8,9}\$'"
    MYSQL_PWD=renvolor mysql -h localhost -u renvolor sms_vellaria <<SQL
CREATE TABLE IF NOT EXISTS VELLARIA_SMS_LOG_$last LIKE VELLARIA_SMS_LOG;
CREATE TABLE IF NOT EXISTS VELLARIA_MMS_LOG_$last LIKE VELLARIA_MMS_LOG;
CREATE TABLE IF NOT EXISTS VELLARIA_SMS_LOG_$this LIKE VELLARIA_SMS_LOG;
CREATE TABLE IF NOT EXISTS VELLARIA_MMS_LOG_$this LIKE VELLARIA_MMS_LOG;
SET @now = NOW();
START TRANSACTION;
INSERT INTO VELLARIA_SMS_LOG_$this
SELECT msg_id, type, status, priority, request_date, timeout_date, receiver, sender, contents,
       @now, @now, @now, IF($ok, '6', '8'), IF($ok, '전송 성공', '수신번호 오류'),
       carrier, user_id, user_name, SMS_Chk
FROM VELLARIA_SMS WHERE request_date <= @now;
DELETE FROM VELLARIA_SMS WHERE request_date <= @now;
INSERT INTO VELLARIA_MMS_LOG_$this
SELECT msg_id, type, status, priority, request_date, timeout_date, receiver, sender, subject, contents,
       file_cnt, file_name1, file_name2, file_name3,
       @now, @now, @now, IF($ok, '6', '8'), IF($ok, '전송 성공', '수신번호 오류'),
       carrier, user_id, user_name, SMS_Chk
FROM VELLARIA_MMS WHERE request_date <= @now;
DELETE FROM VELLARIA_MMS WHERE request_date <= @now;
COMMIT;
SQL
}

pass
while [ "${1:-}" = "--loop" ]; do
    sleep 5
    pass
done
