-- Schema of the database inverteredge_v4_1_0: loaded by setup.sh (it drops and creates the database anew).
DROP DATABASE IF EXISTS inverteredge_v4_1_0;
CREATE DATABASE inverteredge_v4_1_0 DEFAULT CHARACTER SET utf8mb4;
USE inverteredge_v4_1_0;

