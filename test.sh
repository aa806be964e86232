#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono; ends with the line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build VPDWX.sln -nologo -v q -clp:ErrorsOnly || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results=tests/VPDWX.Tests/bin/TestResults.xml
rm -f "$results"
# The tests run with a home and a temp folder of their own, so the settings and registry values they write
# start afresh, and the files the program keeps under fixed names in the temp folder (the manual correction's
# milling data, which it deletes by pattern) are not another run's on the same machine.
home=$(mktemp -d)
HOME="$home" TMPDIR="$home" XDG_DATA_HOME= XDG_CONFIG_HOME= mono "$runner" tests/VPDWX.Tests/bin/Debug/net48/VPDWX.Tests.dll -noappdomain -parallel none -xml "$results"
rm -rf "$home"
[ -f "$results" ] || { echo "0 passed, 1 failed"; exit 1; }
total=$(grep -o '<assembly [^>]*' "$results" | grep -o ' total="[0-9]*"' | grep -o '[0-9]*')
failed=$(grep -o '<assembly [^>]*' "$results" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*')
skipped=$(grep -o '<assembly [^>]*' "$results" | grep -o ' skipped="[0-9]*"' | grep -o '[0-9]*')
errors=$(grep -o '<assembly [^>]*' "$results" | grep -o ' errors="[0-9]*"' | grep -o '[0-9]*')
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
