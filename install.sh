#!/usr/bin/env bash
# Installs with apt what the build and the tests need and the machine lacks: Mono, libgdiplus, Xvfb.
set -eu
missing=""
command -v mono >/dev/null 2>&1 || missing="$missing mono-complete"
[ -e /usr/lib/libgdiplus.so ] || [ -e /usr/lib/libgdiplus.so.0 ] || ls /usr/lib/*/libgdiplus.so* >/dev/null 2>&1 || missing="$missing libgdiplus"
command -v xvfb-run >/dev/null 2>&1 || missing="$missing xvfb"
if [ -n "$missing" ]; then
  SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
  $SUDO apt-get update
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y $missing
fi
