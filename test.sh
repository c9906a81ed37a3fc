#!/usr/bin/env bash
# Builds the program and runs every test under Mono and Xvfb; the last line is "N passed, N failed".
set -e
cd "$(dirname "$0")"
dotnet build Program.sln -v q -nologo
RUN_DIR="$(mktemp -d)"
export RUN_DIR
source ./env.sh
RUNNER="$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe"
set +e
xvfb-run -a mono "$RUNNER" tests/bin/Tests.dll -noshadow -parallel none | tee "$RUN_DIR/tests.log"
status=${PIPESTATUS[0]}
set -e
summary=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" "$RUN_DIR/tests.log" | tail -n 1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
if [ -z "$summary" ]; then total=0; errors=1; failed=0; skipped=0; fi
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $status
