#!/usr/bin/env bash
# Installs what is missing, restores, builds and runs the tests under Mono inside Xvfb.
set -eu
cd "$(dirname "$0")"
bash install.sh
dotnet build tests/Agilent.MassSpectrometry.Tests.csproj -c Release -nologo -v q
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
xvfb-run -a mono "$runner" tests/bin/Release/net48/Agilent.MassSpectrometry.Tests.dll -noshadow -parallel none "$@"
