-- Schema of the database inverteredge_v4_1_0: loaded by setup.sh (it drops and creates the database anew).
DROP DATABASE IF EXISTS inverteredge_v4_1_0;
CREATE DATABASE inverteredge_v4_1_0 DEFAULT CHARACTER SET utf8mb4;
USE inverteredge_v4_1_0;


-- Web log-in (LoginController: SELECT * reads [2] password, [3] userrights, [4] realname, [5] phone).
CREATE TABLE usermanagement (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  username VARCHAR(64), password VARCHAR(64), userrights VARCHAR(32), realname VARCHAR(64), phone VARCHAR(32)
);
-- The first administrator (README: log in with it, then change its password).
INSERT INTO usermanagement (Id, username, password, userrights, realname, phone) VALUES (1, 'admin', 'admin', '管理员', 'admin', '-');
-- Settings rows (configname, configvalue, configtext), e.g. languageoption, loginfree.
CREATE TABLE systemconfig (
  id INT AUTO_INCREMENT PRIMARY KEY,
  configname VARCHAR(64), configvalue VARCHAR(255), configtext VARCHAR(255)
);
-- Row 1, the system language (中文 or English): the web updates it and hides row 1 from its settings table.
INSERT INTO systemconfig (id, configname, configvalue) VALUES (1, 'languageoption', '中文');
-- Licence: SELECT * readers take [1] the key (decrypted by the core), [2] isvalidate, [3] lifedays,
-- [5] the CMS flag (CMSOPC); the core writes the others by name, the web inserts (keystring, isvalidate).
CREATE TABLE licensekey (
  id INT AUTO_INCREMENT PRIMARY KEY,
  keystring TEXT, isvalidate VARCHAR(8), lifedays VARCHAR(8), licensetime VARCHAR(32), cmslicense VARCHAR(8),
  licensetype VARCHAR(16), versiontype VARCHAR(16), keytype VARCHAR(8), CUnumber VARCHAR(8), customertype VARCHAR(16)
);
-- System state: SELECT * (ConfiguratorController.loadSystemStatus1) reads [1] isvalidate, [2] licensemode,
-- [3] licensetype, [5] lifedays, [11] version, [12] versiontype.
CREATE TABLE systemstate (
  id INT AUTO_INCREMENT PRIMARY KEY,
  isvalidate VARCHAR(8), licensemode VARCHAR(16), licensetype VARCHAR(16), softwarestate VARCHAR(32), lifedays VARCHAR(8),
  reserved6 VARCHAR(32), reserved7 VARCHAR(32), reserved8 VARCHAR(32), reserved9 VARCHAR(32), reserved10 VARCHAR(32),
  version VARCHAR(16), versiontype VARCHAR(16)
);
INSERT INTO systemstate (id, isvalidate, softwarestate) VALUES (1, '0', '');
-- Device configuration, in the order ConfiguratorController.updateConfig inserts it (ID last); the core
-- reads [1] type, [2] address, [5..10] inverters, [12..14] trace, [15] UpdateFlag, [16] traceon, [17] dataon.
CREATE TABLE inverterconfig (
  设备名称 VARCHAR(64), 设备类型 VARCHAR(32), IP地址 VARCHAR(64), 控制单元名称 VARCHAR(64), 整流单元名称 VARCHAR(64),
  逆变器1名称 VARCHAR(64), 逆变器2名称 VARCHAR(64), 逆变器3名称 VARCHAR(64), 逆变器4名称 VARCHAR(64), 逆变器5名称 VARCHAR(64), 逆变器6名称 VARCHAR(64),
  是否回馈 VARCHAR(8), Trace1AxisName VARCHAR(64), Trace2AxisName VARCHAR(64), Trace2Speed VARCHAR(16), UpdateFlag VARCHAR(8),
  traceon VARCHAR(8), dataon VARCHAR(8), ID INT AUTO_INCREMENT PRIMARY KEY
);
-- Parameter read/write queue: the web (ParameterSettingController) inserts and marks rows; the core's USS
-- threads read [0] Id, [3] 设备名称, [4] 变频器名称, [5] 参数号, [6] 下标, [7] 参数值, [8] 读取, [9] 写入 by position.
CREATE TABLE parametersetting (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  日期 VARCHAR(16), 时间 VARCHAR(16), 设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 参数号 VARCHAR(32), 下标 VARCHAR(16),
  参数值 VARCHAR(64), 读取 VARCHAR(8) DEFAULT '', 写入 VARCHAR(8) DEFAULT '', 写入成功 VARCHAR(8) DEFAULT '', 操作人 VARCHAR(64)
);
-- Row 1, the default parameter: the web never deletes it.
INSERT INTO parametersetting (Id, 日期, 时间, 设备名称, 变频器名称, 参数号, 下标, 参数值) VALUES (1, '', '', '', '', '', '', '');
-- Core start-up (CheckLisence): licence day counter; SELECT * reads [2] days used, [3] day; rows are
-- written from column 1 on (name, days, day).
CREATE TABLE licensekeyculifeday (
  id INT AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(32), cudays VARCHAR(16), day VARCHAR(32)
);
-- The devices the licence admits: a copy of inverterconfig (CheckLisence writes it, the core reads it).
CREATE TABLE inverterconfigfilter LIKE inverterconfig;
-- Upload settings, row 0 form POST, row 1 MQTT; SELECT * reads [2] isactive, [3] cycle, [4..7] parameter1..4.
CREATE TABLE protocoloptions (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  protocol VARCHAR(32), isactive VARCHAR(8), cycle VARCHAR(16),
  parameter1 VARCHAR(255), parameter2 VARCHAR(255), parameter3 VARCHAR(255), parameter4 VARCHAR(255), parameter5 VARCHAR(255),
  parameter6 VARCHAR(255), parameter7 VARCHAR(255), parameter8 VARCHAR(255), parameter9 VARCHAR(255), parameter10 VARCHAR(255)
);
-- Row 1 POST (parameter1 the URL, parameter2 the device ID), row 2 MQTT (broker, port, user, password); both off.
INSERT INTO protocoloptions (Id, protocol, isactive, cycle, parameter1, parameter2) VALUES (1, 'POST', '0', '10s', '', ''), (2, 'MQTT', '0', '10s', '127.0.0.1', '1883');
-- Upload variables; SELECT * reads [3] variablename, [4] devicetype (KPI, MOMO, ALM, SLM), [5] isactive.
CREATE TABLE protocolpost (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  recordname VARCHAR(128), recordname_en VARCHAR(128), variablename VARCHAR(128), devicetype VARCHAR(16), isactive VARCHAR(8)
);
-- One row per value column of realdata (MOMO), realdata_alm (ALM), realdata_blm (BLM) and realdata_slm (SLM), in
-- column order, named as DataInterface names them; all uploaded. The upload counts rows by group in this order.
INSERT INTO protocolpost (recordname, recordname_en, variablename, devicetype, isactive) VALUES
  ('状态', 'Status', 'Status', 'MOMO', '1'),
  ('故障代码', 'FaultCode', 'FaultCode', 'MOMO', '1'),
  ('报警代码', 'AlarmCode', 'AlarmCode', 'MOMO', '1'),
  ('控制字', 'ControlWord', 'ControlWord', 'MOMO', '1'),
  ('状态字', 'StatusWord', 'StatusWord', 'MOMO', '1'),
  ('直流母线电压', 'DCVoltage', 'DCVoltage', 'MOMO', '1'),
  ('速度给定值', 'SpeedSetpoint', 'SpeedSetpoint', 'MOMO', '1'),
  ('速度实际值', 'SpeedActual', 'SpeedActual', 'MOMO', '1'),
  ('实际电流', 'CurrentActual', 'CurrentActual', 'MOMO', '1'),
  ('转矩给定', 'TorqueSetpoint', 'TorqueSetpoint', 'MOMO', '1'),
  ('转矩实际值', 'TorqueActual', 'TorqueActual', 'MOMO', '1'),
  ('变频器进风口温度', 'AirIntakeTemp', 'AirIntakeTemp', 'MOMO', '1'),
  ('电机温度', 'MotorTemp', 'MotorTemp', 'MOMO', '1'),
  ('变频器温度', 'InverterTemp', 'InverterTemp', 'MOMO', '1'),
  ('实际功率', 'ActualPower', 'ActualPower', 'MOMO', '1'),
  ('实际励磁电流', 'FieldCurrent', 'FieldCurrent', 'MOMO', '1'),
  ('实际转矩电流', 'TorqueCurrent', 'TorqueCurrent', 'MOMO', '1'),
  ('实际运行时间', 'SystemRunTime', 'SystemRunTime', 'MOMO', '1'),
  ('变频器散热器温度', 'InverterRadiatorTemp', 'InverterRadiatorTemp', 'MOMO', '1'),
  ('变频器负荷率', 'InverterLoadRate', 'InverterLoadRate', 'MOMO', '1'),
  ('电机负荷率', 'MotorLoadRate', 'MotorLoadRate', 'MOMO', '1'),
  ('脉冲频率', 'PulseFrequency', 'PulseFrequency', 'MOMO', '1'),
  ('电动能量消耗', 'MotorPower', 'MotorPower', 'MOMO', '1'),
  ('回馈能量消耗', 'FeedbackPower', 'FeedbackPower', 'MOMO', '1'),
  ('状态', 'Status', 'Status', 'ALM', '1'),
  ('故障代码', 'FaultCode', 'FaultCode', 'ALM', '1'),
  ('报警代码', 'AlarmCode', 'AlarmCode', 'ALM', '1'),
  ('控制字', 'ControlWord', 'ControlWord', 'ALM', '1'),
  ('状态字', 'StatusWord', 'StatusWord', 'ALM', '1'),
  ('直流母线电压', 'DCVoltage', 'DCVoltage', 'ALM', '1'),
  ('网侧频率', 'SideFrequency', 'SideFrequency', 'ALM', '1'),
  ('实际电流', 'CurrentActual', 'CurrentActual', 'ALM', '1'),
  ('实际功率', 'ActualPower', 'ActualPower', 'ALM', '1'),
  ('整流状态字', 'IneedStatus', 'IneedStatus', 'ALM', '1'),
  ('线电压UV', 'LineVotageUV', 'LineVotageUV', 'ALM', '1'),
  ('线电压VW', 'LineVotageUW', 'LineVotageUW', 'ALM', '1'),
  ('调制深度', 'ModulationDepth', 'ModulationDepth', 'ALM', '1'),
  ('电压给定', 'VoltageSetpoint', 'VoltageSetpoint', 'ALM', '1'),
  ('状态', 'Status', 'Status', 'BLM', '1'),
  ('故障代码', 'FaultCode', 'FaultCode', 'BLM', '1'),
  ('报警代码', 'AlarmCode', 'AlarmCode', 'BLM', '1'),
  ('控制字', 'ControlWord', 'ControlWord', 'BLM', '1'),
  ('状态字', 'StatusWord', 'StatusWord', 'BLM', '1'),
  ('直流母线电压', 'DCVoltage', 'DCVoltage', 'BLM', '1'),
  ('状态', 'Status', 'Status', 'SLM', '1'),
  ('故障代码', 'FaultCode', 'FaultCode', 'SLM', '1'),
  ('报警代码', 'AlarmCode', 'AlarmCode', 'SLM', '1'),
  ('控制字', 'ControlWord', 'ControlWord', 'SLM', '1'),
  ('状态字', 'StatusWord', 'StatusWord', 'SLM', '1'),
  ('直流母线电压', 'DCVoltage', 'DCVoltage', 'SLM', '1'),
  ('网侧频率', 'SideFrequency', 'SideFrequency', 'SLM', '1'),
  ('实际电流', 'CurrentActual', 'CurrentActual', 'SLM', '1'),
  ('实际功率', 'ActualPower', 'ActualPower', 'SLM', '1'),
  ('整流状态字', 'IneedStatus', 'IneedStatus', 'SLM', '1'),
  ('线电压UV', 'LineVotageUV', 'LineVotageUV', 'SLM', '1'),
  ('线电压VW', 'LineVotageUW', 'LineVotageUW', 'SLM', '1');
-- Web (004) only. User-defined data: the web inserts (null, then 11 values in form order); the core reads
-- [1] 设备名称, [2] 变频器名称, [5] cu名称, [6] inverter no, [7] 参数号, [8] 下标, [9] 数据类型, [11] bit; threshold page reads 参数名称, aidi.
CREATE TABLE userdataconfig (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 参数名称 VARCHAR(64), aidi VARCHAR(8), cu名称 VARCHAR(64), 逆变器号 VARCHAR(8),
  参数号 VARCHAR(32), 下标 VARCHAR(16), 数据类型 VARCHAR(16), 单位 VARCHAR(16), 位 VARCHAR(8)
);
-- Limit thresholds (ConfiguratorController.updateThresholdConfig): 8 groups of (table, index INT, value FLOAT, function INT).
CREATE TABLE featurelfconfig (
  ID INT AUTO_INCREMENT PRIMARY KEY, 设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16),
  表1 VARCHAR(8), 序号1 INT, 阈值1 FLOAT, 功能1 INT, 表2 VARCHAR(8), 序号2 INT, 阈值2 FLOAT, 功能2 INT,
  表3 VARCHAR(8), 序号3 INT, 阈值3 FLOAT, 功能3 INT, 表4 VARCHAR(8), 序号4 INT, 阈值4 FLOAT, 功能4 INT,
  表5 VARCHAR(8), 序号5 INT, 阈值5 FLOAT, 功能5 INT, 表6 VARCHAR(8), 序号6 INT, 阈值6 FLOAT, 功能6 INT,
  表7 VARCHAR(8), 序号7 INT, 阈值7 FLOAT, 功能7 INT, 表8 VARCHAR(8), 序号8 INT, 阈值8 FLOAT, 功能8 INT
);
-- Monitoring thresholds (updateThreshold inserts null, device, drive, date, then the three form values).
CREATE TABLE monitoringthreshold (
  ID INT AUTO_INCREMENT PRIMARY KEY, 设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16),
  监控参数 VARCHAR(64), 阈值 VARCHAR(32), 功能 VARCHAR(16)
);
-- Analysis functions (the last row counts).
CREATE TABLE amdfunctionconfig (
  Id INT AUTO_INCREMENT PRIMARY KEY, 日期 VARCHAR(16), 时间 VARCHAR(32), 运行模式 VARCHAR(8), 运行性能 VARCHAR(8),
  mya使能 VARCHAR(8), lftt使能 VARCHAR(8), lff_peak使能 VARCHAR(8), ht使能 VARCHAR(8), cmr使能 VARCHAR(8), lftf使能 VARCHAR(8),
  drf_limit使能 VARCHAR(8), lff_limit使能 VARCHAR(8)
);
-- Inspection items and gauge-board items: the web updates variablename/isactive of rows 1..n by id.
CREATE TABLE inspectionconfig (
  id INT AUTO_INCREMENT PRIMARY KEY, recordname VARCHAR(128), recordname_en VARCHAR(128), variablename VARCHAR(128),
  devicetype VARCHAR(16), isactive VARCHAR(8)
);
CREATE TABLE gaugeboardconfig (
  id INT AUTO_INCREMENT PRIMARY KEY, recordname VARCHAR(128), recordname_en VARCHAR(128), displayname VARCHAR(128), displayname_en VARCHAR(128),
  variablename VARCHAR(128), minvalue VARCHAR(32), `maxvalue` VARCHAR(32), unit VARCHAR(16), recordcolumnname VARCHAR(64),
  devicetype VARCHAR(16), isactive VARCHAR(8)
);
-- One gauge per realdata column that the detail page names for each drive type (DetailInforController nameArr),
-- off until switched on; limits named dataN are taken from the drive's fixed parameters (inverterparameter).
INSERT INTO gaugeboardconfig (recordname, recordname_en, displayname, displayname_en, variablename, minvalue, `maxvalue`, unit, recordcolumnname, devicetype, isactive) VALUES
  ('速度实际值', 'Actual Speed Value', '速度实际值', 'Actual Speed Value', '', 'data14', 'data13', 'rpm', '速度实际值', 'MOMO', '0'),
  ('实际电流', 'Actual Current Value', '实际电流', 'Actual Current Value', '', '0', 'data10', 'A', '实际电流', 'MOMO', '0'),
  ('电机负荷率', 'Motor Load Rate', '电机负荷率', 'Motor Load Rate', '', '0', '100', '%', '电机负荷率', 'MOMO', '0'),
  ('直流母线电压', 'DC Link Voltage', '直流母线电压', 'DC Link Voltage', '', '0', '1000', 'V', '直流母线电压', 'MOMO', '0'),
  ('变频器进风口温度', 'Ambient Temperature', '变频器进风口温度', 'Ambient Temperature', '', '0', '150', '℃', '变频器进风口温度', 'MOMO', '0'),
  ('电机温度', 'Motor Temperature', '电机温度', 'Motor Temperature', '', '0', '150', '℃', '电机温度', 'MOMO', '0'),
  ('变频器温度', 'Converter Temperature', '变频器温度', 'Converter Temperature', '', '0', '150', '℃', '变频器温度', 'MOMO', '0'),
  ('变频器散热器温度', 'Heat Sink Temperature', '变频器散热器温度', 'Heat Sink Temperature', '', '0', '150', '℃', '变频器散热器温度', 'MOMO', '0'),
  ('实际功率', 'Actual Power', '实际功率', 'Actual Power', '', 'data16', 'data15', 'kW', '实际功率', 'MOMO', '0'),
  ('转矩实际值', 'Actual Torque Value', '转矩实际值', 'Actual Torque Value', '', 'data18', 'data17', 'Nm', '转矩实际值', 'MOMO', '0'),
  ('实际励磁电流', 'Actual Excitation Current', '实际励磁电流', 'Actual Excitation Current', '', '0', 'data1', 'A', '实际励磁电流', 'MOMO', '0'),
  ('实际转矩电流', 'Actual Torque Current', '实际转矩电流', 'Actual Torque Current', '', '0', 'data10', 'A', '实际转矩电流', 'MOMO', '0'),
  ('电动能量消耗', 'Electric energy consumption', '电动能量消耗', 'Electric energy consumption', '', '0', '10000', 'kWh', '电动能量消耗', 'MOMO', '0'),
  ('回馈能量消耗', 'Regenerative energy consumption', '回馈能量消耗', 'Regenerative energy consumption', '', '0', '10000', 'kWh', '回馈能量消耗', 'MOMO', '0'),
  ('直流母线电压', 'DC Link Voltage', '直流母线电压', 'DC Link Voltage', '', '0', '1000', 'V', '直流母线电压', 'ALM', '0'),
  ('实际电流', 'Actual Current Value', '实际电流', 'Actual Current Value', '', '0', 'data10', 'A', '实际电流', 'ALM', '0'),
  ('实际功率', 'Actual Power', '实际功率', 'Actual Power', '', 'data16', 'data15', 'kW', '实际功率', 'ALM', '0'),
  ('网侧频率', 'Line frequency', '网侧频率', 'Line frequency', '', '0', '100', 'Hz', '网侧频率', 'ALM', '0'),
  ('调制深度', 'Modulation Depth', '调制深度', 'Modulation Depth', '', '0', '100', '%', '调制深度', 'ALM', '0'),
  ('电压给定', 'DC Link Voltage setpoint', '电压给定', 'DC Link Voltage setpoint', '', '0', '1000', 'V', '电压给定', 'ALM', '0'),
  ('直流母线电压', 'DC Link Voltage', '直流母线电压', 'DC Link Voltage', '', '0', '1000', 'V', '直流母线电压', 'SLM', '0'),
  ('实际电流', 'Actual Current Value', '实际电流', 'Actual Current Value', '', '0', 'data10', 'A', '实际电流', 'SLM', '0'),
  ('实际功率', 'Actual Power', '实际功率', 'Actual Power', '', 'data16', 'data15', 'kW', '实际功率', 'SLM', '0'),
  ('网侧频率', 'Line frequency', '网侧频率', 'Line frequency', '', '0', '100', 'Hz', '网侧频率', 'SLM', '0'),
  ('直流母线电压', 'DC link voltage', '直流母线电压', 'DC link voltage', '', '0', '1000', 'V', '直流母线电压', 'BLM', '0');
-- Fault solutions (the core reads [1] code, [2] description, [4] measures; the web reads them by name).
CREATE TABLE faultsolution (
  Id INT AUTO_INCREMENT PRIMARY KEY, 故障报警代码 VARCHAR(32), 故障报警描述 TEXT, 故障报警原因 TEXT, 故障报警解决措施 TEXT,
  找答案链接 VARCHAR(255), 备件建议 TEXT, 设备类型 VARCHAR(32)
);
CREATE TABLE faultsolution_en LIKE faultsolution;
-- Maintenance records (DetailInforController.readUserRecords: SELECT * by code).
CREATE TABLE maintenancerecord (
  Id INT AUTO_INCREMENT PRIMARY KEY, 日期 VARCHAR(16), 时间 VARCHAR(32), 设备名称 VARCHAR(64), 变频器名称 VARCHAR(64),
  故障报警代码 VARCHAR(32), 维护内容 TEXT, 操作人 VARCHAR(64)
);
-- Health report rows per drive and month (报告类型 '1': the yearly row), and the KPI suggestions.
CREATE TABLE healthreport (
  Id INT AUTO_INCREMENT PRIMARY KEY, 设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期_y VARCHAR(8), 日期_m VARCHAR(8), 报告类型 VARCHAR(8),
  综合健康度指标 VARCHAR(16), 可用率 VARCHAR(16), 运行质量 VARCHAR(16), 运行性能 VARCHAR(16),
  综合健康度指标环比 VARCHAR(16), 可用率环比 VARCHAR(16), 运行质量环比 VARCHAR(16), 运行性能环比 VARCHAR(16),
  故障总数 VARCHAR(16), 故障停机时间 VARCHAR(16), 能源消耗 VARCHAR(16), CO2排放 VARCHAR(16), 节能潜力 VARCHAR(16),
  电机剩余维护时间 VARCHAR(16), 风机剩余维护时间 VARCHAR(16), 故障代码1 VARCHAR(32), 故障代码1停机时间 VARCHAR(16),
  故障代码2 VARCHAR(32), 故障代码2停机时间 VARCHAR(16)
);
CREATE TABLE ohisolution (
  Id INT AUTO_INCREMENT PRIMARY KEY, 指标序号 VARCHAR(16), 指标结果 VARCHAR(16), 解决措施 TEXT
);
CREATE TABLE ohisolution_en LIKE ohisolution;
-- System information texts (Dashboard.readSystemInfo joins them to sysinforecord<yyyy_MM> by 信息ID).
CREATE TABLE sysidinfo (
  Id INT AUTO_INCREMENT PRIMARY KEY, 信息ID VARCHAR(32), 信息描述 VARCHAR(255), 信息描述_en VARCHAR(255)
);
-- Days the analysis has run (Login.CheckAnalyzRunning reads the last 日期).
CREATE TABLE datelist (
  Id INT AUTO_INCREMENT PRIMARY KEY, 日期 VARCHAR(16)
);
-- Templates of the core's monthly tables (MySQL.CreatNewTableOneYear makes <name>yyyy_MM LIKE <name>);
-- the core writes each row from column 1 on, in the order below (DataInterface's key lists name them).
-- MM drives: 4 head columns + 15 + 3 values + quality + 2 current ratios + 3 (Program.ReadRealData.cs).
CREATE TABLE realdata (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32), 状态 VARCHAR(32), 故障代码 VARCHAR(255),
  报警代码 VARCHAR(255), 控制字 VARCHAR(32), 状态字 VARCHAR(32), 直流母线电压 VARCHAR(32), 速度给定值 VARCHAR(32),
  速度实际值 VARCHAR(32), 实际电流 VARCHAR(32), 转矩给定 VARCHAR(32), 转矩实际值 VARCHAR(32), 变频器进风口温度 VARCHAR(32),
  电机温度 VARCHAR(32), 变频器温度 VARCHAR(32), 实际功率 VARCHAR(32), 实际励磁电流 VARCHAR(32), 实际转矩电流 VARCHAR(32),
  实际运行时间 VARCHAR(32), 变频器散热器温度 VARCHAR(32), 变频器负荷率 VARCHAR(32), 电机负荷率 VARCHAR(32), 脉冲频率 VARCHAR(32),
  电动能量消耗 VARCHAR(32), 回馈能量消耗 VARCHAR(32)
);
CREATE TABLE realdata_alm (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32), 状态 VARCHAR(32), 故障代码 VARCHAR(255),
  报警代码 VARCHAR(255), 控制字 VARCHAR(32), 状态字 VARCHAR(32), 直流母线电压 VARCHAR(32), 网侧频率 VARCHAR(32), 实际电流 VARCHAR(32),
  实际功率 VARCHAR(32), 整流状态字 VARCHAR(32), 线电压UV VARCHAR(32), 线电压VW VARCHAR(32), 调制深度 VARCHAR(32), 电压给定 VARCHAR(32)
);
CREATE TABLE realdata_slm (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32), 状态 VARCHAR(32), 故障代码 VARCHAR(255),
  报警代码 VARCHAR(255), 控制字 VARCHAR(32), 状态字 VARCHAR(32), 直流母线电压 VARCHAR(32), 网侧频率 VARCHAR(32), 实际电流 VARCHAR(32),
  实际功率 VARCHAR(32), 整流状态字 VARCHAR(32), 线电压UV VARCHAR(32), 线电压VW VARCHAR(32)
);
CREATE TABLE realdata_blm (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32), 状态 VARCHAR(32), 故障代码 VARCHAR(255),
  报警代码 VARCHAR(255), 控制字 VARCHAR(32), 状态字 VARCHAR(32), 直流母线电压 VARCHAR(32)
);
-- Control units: 4 head columns + CUParamters' 4 values (the last scaled /100).
CREATE TABLE realdata_cu (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32), 状态 VARCHAR(32), 故障代码 VARCHAR(255),
  报警代码 VARCHAR(255), 负荷率 VARCHAR(32)
);
-- User-defined signals: 4 head columns + 16 values (8 numbers, 8 bits; the web's AIDI bit k is data(k+1)).
CREATE TABLE userdefined (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32),
  data1 VARCHAR(32), data2 VARCHAR(32), data3 VARCHAR(32), data4 VARCHAR(32), data5 VARCHAR(32), data6 VARCHAR(32), data7 VARCHAR(32), data8 VARCHAR(32),
  data9 VARCHAR(32), data10 VARCHAR(32), data11 VARCHAR(32), data12 VARCHAR(32), data13 VARCHAR(32), data14 VARCHAR(32), data15 VARCHAR(32), data16 VARCHAR(32)
);
-- Trace samples (InverterEdgeV32.MainThreadAndTrace1.cs): 4 head columns + 8 recorded signals.
CREATE TABLE inverterfaultrecord (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32),
  data1 VARCHAR(32), data2 VARCHAR(32), data3 VARCHAR(32), data4 VARCHAR(32), data5 VARCHAR(32), data6 VARCHAR(32), data7 VARCHAR(32), data8 VARCHAR(32)
);
CREATE TABLE infeedfaultrecord LIKE inverterfaultrecord;
-- Events (Program.EventToSQL.cs): 4 head columns + type, type (en), event id, value, level, "-", text, text (en);
-- the older layout writes type, type (en), fault code, alarm code, level, "-" in the same places.
CREATE TABLE eventrecord (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32), 事件类型 VARCHAR(64), 事件类型_en VARCHAR(64),
  事件ID VARCHAR(255), 事件值 VARCHAR(64), 事件等级 VARCHAR(8), 备注 VARCHAR(64), 事件描述 VARCHAR(512), 事件描述_en VARCHAR(512),
  故障代码 VARCHAR(255), 报警代码 VARCHAR(255)
);
-- Fault history (InverterEdgeV32.FaultAlarmRecord.cs, USS.cs): 4 head columns + code, value, 3 time strings and 2 values, "-".
CREATE TABLE faultrecord (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32),
  data1 VARCHAR(64), data2 VARCHAR(64), data3 VARCHAR(64), data4 VARCHAR(64), data5 VARCHAR(64), data6 VARCHAR(64), data7 VARCHAR(64), data8 VARCHAR(64),
  机械类型 VARCHAR(64)
);
-- System messages (the web reads 日期, 时间, 信息ID, 值).
CREATE TABLE sysinforecord (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  日期 VARCHAR(16), 时间 VARCHAR(32), 信息ID VARCHAR(32), 值 VARCHAR(255)
);
-- Assets, one row per drive (Program.AssetToMySQL.cs AessettoMySQL, USS.cs Asset): 7 head columns, the control unit's
-- type/firmware/serial/series (r0964), power unit type and order number, serial number, 4 motor fields,
-- feedback flag; rows are written from column 1 on; the web reads the named columns.
CREATE TABLE assetrecord (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), IP地址 VARCHAR(64), 控制单元名称 VARCHAR(64),
  整流单元名称 VARCHAR(64), 传动对象类型 VARCHAR(32), 设备类型 VARCHAR(64), firmware版本 VARCHAR(64), 序列信息 VARCHAR(64),
  系列信息 VARCHAR(64), 功率单元类型 VARCHAR(128), 装置订货号 VARCHAR(64), 装置序列号 VARCHAR(64), 电机类型 VARCHAR(64),
  电机订货号 VARCHAR(64), 电机额定数据 VARCHAR(128), 编码器类型 VARCHAR(64), 是否回馈 VARCHAR(8)
);
-- Fixed parameters per drive (Program.FixParameters.cs, USS.cs FixRecod): 3 head columns + up to 25
-- values; the web reads data1, data10, data13..data18.
CREATE TABLE inverterparameter (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16),
  data1 VARCHAR(64), data2 VARCHAR(64), data3 VARCHAR(64), data4 VARCHAR(64), data5 VARCHAR(64), data6 VARCHAR(64), data7 VARCHAR(64),
  data8 VARCHAR(64), data9 VARCHAR(64), data10 VARCHAR(64), data11 VARCHAR(64), data12 VARCHAR(64), data13 VARCHAR(64), data14 VARCHAR(64),
  data15 VARCHAR(64), data16 VARCHAR(64), data17 VARCHAR(64), data18 VARCHAR(64), data19 VARCHAR(64), data20 VARCHAR(64), data21 VARCHAR(64),
  data22 VARCHAR(64), data23 VARCHAR(64), data24 VARCHAR(64), data25 VARCHAR(64)
);
-- Last fault/alarm per drive (InverterEdgeV32.FaultAlarmRecord.cs, USS.cs FaultRecord): device, drive, time, then fault
-- code, ms, day, alarm code, ms, day, fault and alarm counters, two flags; SELECT * reads [4]..[9].
CREATE TABLE inforecord (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 时间 VARCHAR(32),
  data1 VARCHAR(64), data2 VARCHAR(64), data3 VARCHAR(64), data4 VARCHAR(64), data5 VARCHAR(64), data6 VARCHAR(64), data7 VARCHAR(64),
  data8 VARCHAR(64), data9 VARCHAR(64), data10 VARCHAR(64)
);
-- Rolling copies of the last 3000 rows (EventPublish.DelSQL: <monthly name minus yyyy_MM, or faultrecord>temp111).
CREATE TABLE realdatatemp111 LIKE realdata;
CREATE TABLE realdata_cutemp111 LIKE realdata_cu;
CREATE TABLE faultrecordtemp111 LIKE faultrecord;
CREATE TABLE eventrecordtemp111 LIKE eventrecord;
CREATE TABLE realdata_almtemp111 LIKE realdata_alm;
CREATE TABLE realdata_slmtemp111 LIKE realdata_slm;
CREATE TABLE realdata_blmtemp111 LIKE realdata_blm;
-- Daily KPI rows of the analysis (not in this repo): the core reads SELECT * [1] device, [2] drive, [3] the day,
-- [61] (data58) and posts the values from [3] on; the web reads data29..data57, data59, data60, data75..data81.
CREATE TABLE datarecord (
  Id INT AUTO_INCREMENT PRIMARY KEY, 设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16),
  data1 VARCHAR(20), data2 VARCHAR(20), data3 VARCHAR(20), data4 VARCHAR(20), data5 VARCHAR(20), data6 VARCHAR(20), data7 VARCHAR(20), data8 VARCHAR(20), data9 VARCHAR(20),
  data10 VARCHAR(20), data11 VARCHAR(20), data12 VARCHAR(20), data13 VARCHAR(20), data14 VARCHAR(20), data15 VARCHAR(20), data16 VARCHAR(20), data17 VARCHAR(20), data18 VARCHAR(20),
  data19 VARCHAR(20), data20 VARCHAR(20), data21 VARCHAR(20), data22 VARCHAR(20), data23 VARCHAR(20), data24 VARCHAR(20), data25 VARCHAR(20), data26 VARCHAR(20), data27 VARCHAR(20),
  data28 VARCHAR(20), data29 VARCHAR(20), data30 VARCHAR(20), data31 VARCHAR(20), data32 VARCHAR(20), data33 VARCHAR(20), data34 VARCHAR(20), data35 VARCHAR(20), data36 VARCHAR(20),
  data37 VARCHAR(20), data38 VARCHAR(20), data39 VARCHAR(20), data40 VARCHAR(20), data41 VARCHAR(20), data42 VARCHAR(20), data43 VARCHAR(20), data44 VARCHAR(20), data45 VARCHAR(20),
  data46 VARCHAR(20), data47 VARCHAR(20), data48 VARCHAR(20), data49 VARCHAR(20), data50 VARCHAR(20), data51 VARCHAR(20), data52 VARCHAR(20), data53 VARCHAR(20), data54 VARCHAR(20),
  data55 VARCHAR(20), data56 VARCHAR(20), data57 VARCHAR(20), data58 VARCHAR(20), data59 VARCHAR(20), data60 VARCHAR(20), data61 VARCHAR(20), data62 VARCHAR(20), data63 VARCHAR(20),
  data64 VARCHAR(20), data65 VARCHAR(20), data66 VARCHAR(20), data67 VARCHAR(20), data68 VARCHAR(20), data69 VARCHAR(20), data70 VARCHAR(20), data71 VARCHAR(20), data72 VARCHAR(20),
  data73 VARCHAR(20), data74 VARCHAR(20), data75 VARCHAR(20), data76 VARCHAR(20), data77 VARCHAR(20), data78 VARCHAR(20), data79 VARCHAR(20), data80 VARCHAR(20), data81 VARCHAR(20)
);
-- Event texts by event ID (Program.Trace2AndEventTexts.cs Eventr2, for the S7 and USS event rows): SELECT * reads [1] event ID,
-- [3] level, [5]/[6] type, [7]/[8] text, [9]/[10] further texts; its rows come with the maker's data, not here.
CREATE TABLE eventidinfo (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  事件ID VARCHAR(32), 事件名称 VARCHAR(128), 事件等级 VARCHAR(8), 事件分类 VARCHAR(64), 事件类型 VARCHAR(64), 事件类型_en VARCHAR(64),
  事件描述 VARCHAR(512), 事件描述_en VARCHAR(512), 处理措施 VARCHAR(512), 处理措施_en VARCHAR(512)
);
-- Current trace samples (Program.Trace2AndEventTexts.cs RecordCurrentTraceData, BatchSQL): 4 head columns + 4 recorded signals.
CREATE TABLE currentrecord (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  设备名称 VARCHAR(64), 变频器名称 VARCHAR(64), 日期 VARCHAR(16), 时间 VARCHAR(32),
  data1 VARCHAR(32), data2 VARCHAR(32), data3 VARCHAR(32), data4 VARCHAR(32)
);
