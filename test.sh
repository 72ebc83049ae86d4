#!/usr/bin/env bash
# Builds every project and runs the tests under Mono and Xvfb; ends with "N passed, N failed".
set -o pipefail
cd "$(dirname "$0")"
dotnet build ESeal.slnx -nologo -v q || exit 1
export MONO_IOMAP=all
out=$(mktemp)
runner=$(ls ${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none "$@" | tee "$out"
rc=$?
num() { grep -oE "$1: [0-9]+" <<<"$line" | grep -oE '[0-9]+' || echo 0; }
line=$(grep -E 'Total: [0-9]+' "$out" | tail -1)
total=$(num Total); failed=$(num Failed); skipped=$(num Skipped); errors=$(num Errors)
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
