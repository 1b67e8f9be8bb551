#!/bin/bash
# Builds everything and runs the tests under Mono (in a virtual display when there is none),
# with a fresh settings folder; ends with the line "N passed, N failed".
set -o pipefail
cd "$(dirname "$0")/.."
dotnet build Artnet2Twinkly.slnx -nologo -v q || exit 1
export XDG_DATA_HOME="$(mktemp -d)"
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
run=(timeout 2400 mono "$runner" tests/Artnet2Twinkly.Tests/bin/Debug/net48/Artnet2Twinkly.Tests.dll -noshadow -parallel none -appdomains denied)
[ -n "$DISPLAY" ] || run=(xvfb-run -a "${run[@]}")
"${run[@]}" 2>&1 | tee /tmp/a2t-tests.log
summary=$(grep -E "^=== TEST EXECUTION SUMMARY|Total: [0-9]+" /tmp/a2t-tests.log | grep -oE "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" | tail -1)
total=$(echo "$summary" | sed -E 's/Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(grep -oE "Skipped: [0-9]+" /tmp/a2t-tests.log | tail -1 | grep -oE "[0-9]+")
passed=$(( ${total:-0} - ${failed:-0} - ${skipped:-0} ))
echo "$passed passed, $(( ${failed:-0} + ${errors:-0} )) failed"
[ -n "$summary" ] && [ "${failed:-1}" -eq 0 ] && [ "${errors:-1}" -eq 0 ]
