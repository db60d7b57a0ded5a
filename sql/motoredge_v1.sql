-- Schema of the database motoredge_v1: loaded by setup.sh (it drops and creates the database anew).
DROP DATABASE IF EXISTS motoredge_v1;
CREATE DATABASE motoredge_v1 DEFAULT CHARACTER SET utf8mb4;
USE motoredge_v1;


-- CMS (001_CMS/src/CMSOPC.cs). Modules: Intialization reads asset [1] 产线名称, [2] 设备名称, [3] 模块IP and the
-- channel names at [6], [8], [10], [12]; ReadMechnicalType reads 产线名称, 设备名称, 模块IP, 机械类型 by name.
CREATE TABLE asset (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  产线名称 VARCHAR(64), 设备名称 VARCHAR(64), 模块IP VARCHAR(64), 电机型号 VARCHAR(64), 电机序列号 VARCHAR(64),
  通道1名称 VARCHAR(64), 通道1类型 VARCHAR(32), 通道2名称 VARCHAR(64), 通道2类型 VARCHAR(32),
  通道3名称 VARCHAR(64), 通道3类型 VARCHAR(32), 通道4名称 VARCHAR(64), 通道4类型 VARCHAR(32), 机械类型 VARCHAR(32)
);
-- Monthly templates (MySQL.CreatNewTable copies them into <name><yyyy_MM>); rows are written from column 1 on, in the
-- order the threads build them. realdata (RealThread): DKW, aRMS, vRMS, aPeak of channel slots 1-4.
CREATE TABLE realdata (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  产线名称 VARCHAR(64), 设备名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32),
  轴承指标Channel1 VARCHAR(32), 振动加速度Channel1 VARCHAR(32), 振动速度Channel1 VARCHAR(32), 加速度峰值Channel1 VARCHAR(32),
  轴承指标Channel2 VARCHAR(32), 振动加速度Channel2 VARCHAR(32), 振动速度Channel2 VARCHAR(32), 加速度峰值Channel2 VARCHAR(32),
  轴承指标Channel3 VARCHAR(32), 振动加速度Channel3 VARCHAR(32), 振动速度Channel3 VARCHAR(32), 加速度峰值Channel3 VARCHAR(32),
  轴承指标Channel4 VARCHAR(32), 振动加速度Channel4 VARCHAR(32), 振动速度Channel4 VARCHAR(32), 加速度峰值Channel4 VARCHAR(32),
  机械类型 VARCHAR(32)
);
-- processdata (ProcessThread): speed, alarms, Monitoring Status/Alarm Level/Warning Level/Quality of DKW, aRMS, vRMS
-- for slots 1-4, then the Monitoring Status of the three spectra for slots 1-4.
CREATE TABLE processdata (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  产线名称 VARCHAR(64), 设备名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32), 转速 VARCHAR(32), 报警信息 TEXT,
  DKW状态Channel1 VARCHAR(16), DKW报警等级Channel1 VARCHAR(16), DKW警告等级Channel1 VARCHAR(16), DKW质量Channel1 VARCHAR(16), aRMS状态Channel1 VARCHAR(16), aRMS报警等级Channel1 VARCHAR(16),
  aRMS警告等级Channel1 VARCHAR(16), aRMS质量Channel1 VARCHAR(16), vRMS状态Channel1 VARCHAR(16), vRMS报警等级Channel1 VARCHAR(16), vRMS警告等级Channel1 VARCHAR(16), vRMS质量Channel1 VARCHAR(16),
  DKW状态Channel2 VARCHAR(16), DKW报警等级Channel2 VARCHAR(16), DKW警告等级Channel2 VARCHAR(16), DKW质量Channel2 VARCHAR(16), aRMS状态Channel2 VARCHAR(16), aRMS报警等级Channel2 VARCHAR(16),
  aRMS警告等级Channel2 VARCHAR(16), aRMS质量Channel2 VARCHAR(16), vRMS状态Channel2 VARCHAR(16), vRMS报警等级Channel2 VARCHAR(16), vRMS警告等级Channel2 VARCHAR(16), vRMS质量Channel2 VARCHAR(16),
  DKW状态Channel3 VARCHAR(16), DKW报警等级Channel3 VARCHAR(16), DKW警告等级Channel3 VARCHAR(16), DKW质量Channel3 VARCHAR(16), aRMS状态Channel3 VARCHAR(16), aRMS报警等级Channel3 VARCHAR(16),
  aRMS警告等级Channel3 VARCHAR(16), aRMS质量Channel3 VARCHAR(16), vRMS状态Channel3 VARCHAR(16), vRMS报警等级Channel3 VARCHAR(16), vRMS警告等级Channel3 VARCHAR(16), vRMS质量Channel3 VARCHAR(16),
  DKW状态Channel4 VARCHAR(16), DKW报警等级Channel4 VARCHAR(16), DKW警告等级Channel4 VARCHAR(16), DKW质量Channel4 VARCHAR(16), aRMS状态Channel4 VARCHAR(16), aRMS报警等级Channel4 VARCHAR(16),
  aRMS警告等级Channel4 VARCHAR(16), aRMS质量Channel4 VARCHAR(16), vRMS状态Channel4 VARCHAR(16), vRMS报警等级Channel4 VARCHAR(16), vRMS警告等级Channel4 VARCHAR(16), vRMS质量Channel4 VARCHAR(16),
  加速度频谱状态Channel1 VARCHAR(16), 包络频谱状态Channel1 VARCHAR(16), 速度频谱状态Channel1 VARCHAR(16), 加速度频谱状态Channel2 VARCHAR(16), 包络频谱状态Channel2 VARCHAR(16), 速度频谱状态Channel2 VARCHAR(16),
  加速度频谱状态Channel3 VARCHAR(16), 包络频谱状态Channel3 VARCHAR(16), 速度频谱状态Channel3 VARCHAR(16), 加速度频谱状态Channel4 VARCHAR(16), 包络频谱状态Channel4 VARCHAR(16), 速度频谱状态Channel4 VARCHAR(16),
  机械类型 VARCHAR(32)
);
-- Rolling copies of the last rows that EventPublish keeps (<monthly name minus yyyy_MM>temp111).
CREATE TABLE realdatatemp111 LIKE realdata;
CREATE TABLE processdatatemp111 LIKE processdata;
-- message (RealThread): one row per module alarm, its tab-separated words (date, time, code, text) after the prefix;
-- MySQL.GetFieldNameOnly1 reads 信息日期/信息时间 of the last row.
CREATE TABLE message (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  产线名称 VARCHAR(64), 设备名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32),
  信息日期 VARCHAR(16), 信息时间 VARCHAR(32), 信息代码 VARCHAR(64), 信息内容 TEXT, 机械类型 VARCHAR(32)
);
-- Spectra (Paint): one row per line; every family (acceleration/envelope/velocity_channel<N><yyyy_MM>) is copied from
-- acceleration_channel. 功能号: 0 routine, 1 warning, 2 fault trigger; 故障次数: the day's trigger count.
CREATE TABLE acceleration_channel (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  产线名称 VARCHAR(64), 设备名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32),
  频率 VARCHAR(32), 幅值 VARCHAR(32), 功能号 VARCHAR(8), 故障次数 VARCHAR(8), 机械类型 VARCHAR(32)
);
-- Spectrum requests (RealThread reads [0] Id, [1] 产线名称, [2] 设备名称, [5] 触发类型, [6] 通道号, deletes the row by Id).
CREATE TABLE spetrigger (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  产线名称 VARCHAR(64), 设备名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32), 触发类型 VARCHAR(32), 通道号 VARCHAR(8)
);
-- CMS licence (CheckLicenceFromCPU reads [1] the key, [4] the controller's address; writes lifedays, isvalidate of id 1).
CREATE TABLE licensekey (
  id INT AUTO_INCREMENT PRIMARY KEY,
  keystring TEXT, isvalidate VARCHAR(8), lifedays VARCHAR(8), cuaddress VARCHAR(64)
);
