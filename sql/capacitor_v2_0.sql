-- Schema of the database capacitor_v2_0: loaded by setup.sh (it drops and creates the database anew).
DROP DATABASE IF EXISTS capacitor_v2_0;
CREATE DATABASE capacitor_v2_0 DEFAULT CHARACTER SET utf8mb4;
USE capacitor_v2_0;

