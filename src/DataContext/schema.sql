-- Tables of sms_vellaria, with the columns of the models in Models/. Loaded by setup.sh.

-- 계정
CREATE TABLE IF NOT EXISTS RenvoLorSMS (
    CS_ID varchar(100),
    CS_Name varchar(100),
    CS_sNo varchar(100),
    CS_STel varchar(25),
    CS_OTel varchar(25),
    CS_Amt double NOT NULL DEFAULT 0,
    CS_InAmt double NOT NULL DEFAULT 0,
    CS_InQty double NOT NULL DEFAULT 0,
    CS_Qty double NOT NULL DEFAULT 0,
    CS_Memo varchar(255),
    CS_No int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CS_Pass varchar(100),
    CS_Gubun varchar(100),
    CS_EndDate varchar(100),
    CS_Tel1 varchar(25),
    CS_Tel2 varchar(25),
    CS_Tel3 varchar(25),
    CS_Tel4 varchar(25),
    CS_Tel5 varchar(25),
    CS_Tel6 varchar(25),
    CS_Tel7 varchar(25),
    CS_Tel8 varchar(25),
    CS_Tel9 varchar(25),
    CS_Tel10 varchar(25),
    CS_AmtQty double NOT NULL DEFAULT 0,
    CS_Unit1 double NOT NULL DEFAULT 0,
    CS_Unit2 double NOT NULL DEFAULT 0
) DEFAULT CHARSET = utf8mb4;

-- 단문 발송 대기열 (SMS 중계 에이전트가 읽는다)
CREATE TABLE IF NOT EXISTS VELLARIA_SMS (
    msg_id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    type char(1) NOT NULL,
    status char(1) NOT NULL,
    priority char(1) NOT NULL,
    request_date datetime NOT NULL,
    timeout_date datetime NOT NULL,
    receiver varchar(25) NOT NULL,
    sender varchar(25) NOT NULL,
    contents varchar(255) NOT NULL,
    deliver_date datetime NOT NULL,
    sent_date datetime NOT NULL,
    report_date datetime NOT NULL,
    result varchar(4),
    result_message varchar(64),
    carrier varchar(10),
    user_id varchar(100),
    user_name varchar(100),
    SMS_Chk varchar(1)
) DEFAULT CHARSET = utf8mb4;

-- 장문 발송 대기열
CREATE TABLE IF NOT EXISTS VELLARIA_MMS (
    msg_id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
    type char(1) NOT NULL,
    status char(1) NOT NULL,
    priority char(1) NOT NULL,
    request_date datetime NOT NULL,
    timeout_date datetime NOT NULL,
    receiver varchar(25) NOT NULL,
    sender varchar(25) NOT NULL,
    subject varchar(45) NOT NULL,
    contents varchar(255) NOT NULL,
    file_cnt integer NOT NULL,
    file_name1 varchar(128),
    file_name2 varchar(128),
    file_name3 varchar(128),
    deliver_date datetime NOT NULL,
    sent_date datetime NOT NULL,
    report_date datetime NOT NULL,
    result varchar(4),
    result_message varchar(64),
    carrier varchar(10),
    user_id varchar(100),
    user_name varchar(100),
    SMS_Chk varchar(1)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS VELLARIA_TEST LIKE VELLARIA_SMS;

-- Layout of the agent's monthly logs VELLARIA_SMS_LOG_yyyyMM and VELLARIA_MMS_LOG_yyyyMM, which
-- the agent creates LIKE these two. The columns stand in the order of the queues, which the code
-- reads by index; MSG_ID is unsigned.
CREATE TABLE IF NOT EXISTS VELLARIA_SMS_LOG LIKE VELLARIA_SMS;
ALTER TABLE VELLARIA_SMS_LOG MODIFY msg_id int unsigned NOT NULL;

CREATE TABLE IF NOT EXISTS VELLARIA_MMS_LOG LIKE VELLARIA_MMS;
ALTER TABLE VELLARIA_MMS_LOG MODIFY msg_id int unsigned NOT NULL;
