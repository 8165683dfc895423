#!/usr/bin/env bash
# Builds and starts the site (tools/start.sh), then runs the tests against it.
set -euo pipefail
cd "$(dirname "$0")/.."
bash tools/start.sh
dotnet test tests/ReportTests --logger "console;verbosity=normal"
