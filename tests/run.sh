#!/usr/bin/env bash
# Builds the program and the tests, and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -c Release tests/TRMSimulator.Tests.csproj
# the ECR stand-ins (stubs/) build against the same program
dotnet build stubs/ecr/EcrStandIn.csproj
dotnet build stubs/galtedex-ecr/GalteDexEcr.csproj
out=tests/bin/Release/net48
# the modem lines a pty lacks, for the serial tests over a socat pty pair (stubs/serial/ptylines.c)
gcc -shared -fPIC -o "$out/ptylines.so" stubs/serial/ptylines.c -ldl
# the runner sits beside the tests so that Application.StartupPath is the folder holding Cards.xml
cp -u ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/* "$out/"
cd "$out"
MONO_IOMAP=all LD_PRELOAD="$PWD/ptylines.so" xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe TRMSimulator.Tests.dll -noappdomain -parallel none | tee test-output.txt
# the summary again as one plain line
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' test-output.txt |
    awk '{ print "Tests: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed, " $4 " skipped" }'
