#!/usr/bin/env bash
# Builds the solution and runs the tests under Xvfb with Mono (the README's test command).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DraviBex.slnx -v q -nologo
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)
status=0
xvfb-run -a mono "$runner" tests/DraviBex.Tests/bin/Debug/net48/DraviBex.Tests.dll -parallel none -xml tests/results.xml || status=$?
grep -o '<assembly [^>]*' tests/results.xml | sed -E 's/.* passed="([0-9]+)" failed="([0-9]+)".*/\1 passed, \2 failed/'
exit $status
