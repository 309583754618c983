#!/usr/bin/env bash
# Builds the library, the tests and the example, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/IXRANEX.Managed.Tests.csproj -nologo -v q
dotnet build example/Example.csproj -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Debug/net48/IXRANEX.Managed.Tests.dll "$@"
