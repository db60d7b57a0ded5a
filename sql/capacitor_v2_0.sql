-- Schema of the database capacitor_v2_0: loaded by setup.sh (it drops and creates the database anew).
DROP DATABASE IF EXISTS capacitor_v2_0;
CREATE DATABASE capacitor_v2_0 DEFAULT CHARACTER SET utf8mb4;
USE capacitor_v2_0;


-- Web (004): capacitor monitor. One asset row per control unit (number 1..n); the web's device configuration
-- updates its names, addresses and bus numbers by number and reads bus_number, device_12.
CREATE TABLE asset (
  number INT PRIMARY KEY, device_name VARCHAR(64), cu_name VARCHAR(64), ip_address VARCHAR(64), bus_number VARCHAR(16), device_12 VARCHAR(8),
  axis0_name VARCHAR(64), axis1_name VARCHAR(64), axis2_name VARCHAR(64), axis3_name VARCHAR(64), axis4_name VARCHAR(64), axis5_name VARCHAR(64),
  rect_name VARCHAR(64)
);
-- The web never inserts here, it updates rows 1..n: one row for each of the 10 control units a licence admits.
INSERT INTO asset (number) VALUES (1), (2), (3), (4), (5), (6), (7), (8), (9), (10);
-- Addresses of the control units (one row, ip_addresscol '1').
CREATE TABLE ip_address (
  ip_addresscol VARCHAR(8) PRIMARY KEY, ip_control VARCHAR(8), cu_number VARCHAR(8), isvalid VARCHAR(8),
  ip_cu0 VARCHAR(64), ip_cu1 VARCHAR(64), ip_cu2 VARCHAR(64), ip_cu3 VARCHAR(64), ip_cu4 VARCHAR(64),
  ip_cu5 VARCHAR(64), ip_cu6 VARCHAR(64), ip_cu7 VARCHAR(64), ip_cu8 VARCHAR(64), ip_cu9 VARCHAR(64)
);
INSERT INTO ip_address (ip_addresscol) VALUES ('1');
-- Scores per CU (0-based) and axis (0-5) or rectifier: score_info_cu<n>_axis<m>, score_info_cu<n>_rect.
CREATE TABLE score_info_cu0_rect (
  record_num INT AUTO_INCREMENT PRIMARY KEY, date_info VARCHAR(16),
  sum_score DOUBLE, rc_score DOUBLE, temp_score DOUBLE, ripple_score DOUBLE
);
CREATE TABLE score_info_cu0_axis0 LIKE score_info_cu0_rect; CREATE TABLE score_info_cu0_axis1 LIKE score_info_cu0_rect;
CREATE TABLE score_info_cu0_axis2 LIKE score_info_cu0_rect; CREATE TABLE score_info_cu0_axis3 LIKE score_info_cu0_rect;
CREATE TABLE score_info_cu0_axis4 LIKE score_info_cu0_rect; CREATE TABLE score_info_cu0_axis5 LIKE score_info_cu0_rect;
CREATE TABLE score_info_cu1_rect LIKE score_info_cu0_rect; CREATE TABLE score_info_cu1_axis0 LIKE score_info_cu0_rect;
CREATE TABLE score_info_cu1_axis1 LIKE score_info_cu0_rect; CREATE TABLE score_info_cu1_axis2 LIKE score_info_cu0_rect;
CREATE TABLE score_info_cu1_axis3 LIKE score_info_cu0_rect; CREATE TABLE score_info_cu1_axis4 LIKE score_info_cu0_rect;
CREATE TABLE score_info_cu1_axis5 LIKE score_info_cu0_rect;
-- KPI suggestions (indicator_num K1..K4, indicator_result the KPI's grade).
CREATE TABLE indicator (
  id INT AUTO_INCREMENT PRIMARY KEY, indicator_num VARCHAR(8), indicator_result VARCHAR(16), suggestion TEXT
);
CREATE TABLE indicator_en LIKE indicator;
