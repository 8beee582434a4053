#!/usr/bin/env bash
# Builds the program and the tests, and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -c Release tests/TRMSimulator.Tests.csproj
out=tests/bin/Release/net48
# the runner sits beside the tests so that Application.StartupPath is the folder holding Cards.xml
cp -u ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/* "$out/"
cd "$out"
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe TRMSimulator.Tests.dll -noappdomain -parallel none | tee test-output.txt
# the summary again as one plain line
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' test-output.txt |
    awk '{ print "Tests: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed, " $4 " skipped" }'
