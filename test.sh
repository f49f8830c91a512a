#!/usr/bin/env bash
# Installs what is missing, restores, builds and runs the tests under Mono inside Xvfb.
set -eu
cd "$(dirname "$0")"
missing=""
command -v mono >/dev/null 2>&1 || missing="$missing mono-complete"
[ -e /usr/lib/libgdiplus.so ] || [ -e /usr/lib/libgdiplus.so.0 ] || ls /usr/lib/*/libgdiplus.so* >/dev/null 2>&1 || missing="$missing libgdiplus"
command -v xvfb-run >/dev/null 2>&1 || missing="$missing xvfb"
if [ -n "$missing" ]; then
  SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
  $SUDO apt-get update
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y $missing
fi
dotnet build tests/Agilent.MassSpectrometry.Tests.csproj -c Release -nologo -v q
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
xvfb-run -a mono "$runner" tests/bin/Release/net48/Agilent.MassSpectrometry.Tests.dll -noshadow -parallel none "$@"
