#!/usr/bin/env bash
# Installs what a new machine lacks: the web host, the C# compiler that ASP.NET uses at run time, nginx and PostgreSQL.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
apt-get update -qq
apt-get install -y -qq mono-fastcgi-server4 mono-mcs nginx-light postgresql curl > /dev/null
