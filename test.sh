#!/usr/bin/env bash
# Builds the whole solution and runs every test project; ends with one line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build TORMETO.sln -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
# The WinForms tests need a display: run the tests under Xvfb where it is installed.
xvfb=(); command -v xvfb-run >/dev/null && xvfb=(xvfb-run -a)
passed=0; failed=0
for p in tests/*/*.csproj; do
  # Mono on arm64 has once hung a test host in a busy loop: a run that does not end in 10 minutes is run once more.
  out=$("${xvfb[@]}" timeout -k 30 600 dotnet test "$p" --no-build -nologo 2>&1)
  [ $? -eq 124 ] && { pkill -f testhost; echo "$p: no end in 10 minutes, run again"; out=$("${xvfb[@]}" dotnet test "$p" --no-build -nologo 2>&1); }
  echo "$out" | tail -n 30
  line=$(echo "$out" | grep -E '(Passed|Failed)!' | tail -n 1)
  p1=$(echo "$line" | sed -nE 's/.*Passed: *([0-9]+).*/\1/p'); f1=$(echo "$line" | sed -nE 's/.*Failed: *([0-9]+),.*/\1/p')
  [ -z "$line" ] && f1=1
  passed=$((passed + ${p1:-0})); failed=$((failed + ${f1:-0}))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
