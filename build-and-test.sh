#!/usr/bin/env bash
# Baut die ganze Lösung und führt die Tests unter Mono aus (Linux).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Oblato.sln -c Release -nologo -v q
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
mono "$runner" tests/bin/Release/net48/Tests.dll -noshadow
