#!/usr/bin/env bash
# Builds the native stand-ins in stubs/ into stubs/out: the pty ioctl preload library, the robot
# controller stand-in and the Windows calls of the ISP downloader.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p out
gcc -shared -fPIC -O2 -o out/libptyioctl.so ptyioctl/ptyioctl.c -ldl
gcc -O2 -o out/robot robot/robot.c
gcc -shared -fPIC -O2 -o out/libwinapi.so winapi/winapi.c
