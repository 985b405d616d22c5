#!/usr/bin/env bash
# Builds the program, the stand-ins and the tests, then runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Obsalin.slnx -nologo -v q
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Obsalin.Tests.dll
