-- Schema of the database motoredge_v1: loaded by setup.sh (it drops and creates the database anew).
DROP DATABASE IF EXISTS motoredge_v1;
CREATE DATABASE motoredge_v1 DEFAULT CHARACTER SET utf8mb4;
USE motoredge_v1;

