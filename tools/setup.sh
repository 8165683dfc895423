#!/usr/bin/env bash
# Installs what a new machine lacks: the web host, the C# compiler that ASP.NET uses at run time, nginx, PostgreSQL,
# Chromium with its driver for the browser tests, and the npm packages of the page's scripts.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
apt-get update -qq
apt-get install -y -qq mono-fastcgi-server4 mono-mcs nginx-light postgresql curl chromium chromium-driver > /dev/null
cd "$(dirname "$0")/.."
npm install --no-audit --no-fund --silent
