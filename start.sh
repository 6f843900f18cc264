#!/usr/bin/env bash
# Sets up, runs the agent stand-in in a loop beside the program and starts the program on
# http://127.0.0.1:5000. Ctrl+C stops both.
set -euo pipefail
cd "$(dirname "$0")"
bash setup.sh
bash stubs/sms-agent.sh --loop &
trap 'kill $!' EXIT
dotnet run --project src --urls http://127.0.0.1:5000
