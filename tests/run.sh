#!/bin/bash
# Builds the solution and runs the xunit tests with mono; WinForms needs a display (DISPLAY or xvfb-run).
set -e
cd "$(dirname "$0")/.."
dotnet build DataGenerator.sln -nologo -v q
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe | head -1)
cd bin
MONO_IOMAP=all mono "$runner" Tests.dll -parallel none "$@"
