#!/bin/sh
# Stand-in for the outside programs in the deploy tool's bundle (laid out by tests/DeployToolTests.cs under
# their names): the installers 04_MySQL/redist.exe, 08_Other/IIS.bat, 08_Other/dotnet.exe,
# 04_MySQL/install.bat and the programs 02_InverterEdge/InverterEdge_V*.exe, 01_AnalyzingMyDrive/*.exe,
# 05_CMS/*.exe. It records that it ran, by its path, in ran.log in DEPLOY_HOST_DIR (default: the current folder).
echo "$0" >> "${DEPLOY_HOST_DIR:-.}/ran.log"
