#!/bin/bash
# 新しいマシンの準備: 不足するパッケージ(mono-devel, xvfb, postgresql, 日本語フォント)を入れ、PostgreSQLとXvfb(:99)を起動し、
# src/Db の schema.sql と data.sql からデータベース basv を作り直します。
set -e
cd "$(dirname "$0")"
missing=""
for package in mono-devel xvfb postgresql fonts-ipafont-gothic; do
    dpkg -s $package > /dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing > /dev/null
fi
# 止めたばかりのサーバーがまだ残っている間は、その古いロックで起動に失敗するので、消えるまで待ちます。
while ps -eo stat=,comm= | grep -qE '^Z.* (postgres|Xvfb)$'; do sleep 1; done
service postgresql start > /dev/null
until pg_isready -q -h localhost; do sleep 1; done
pgrep -x Xvfb > /dev/null || (rm -f /tmp/.X99-lock /tmp/.X11-unix/X99; Xvfb :99 -screen 0 1280x1024x24 -noreset > /dev/null 2>&1 &)
until [ -e /tmp/.X11-unix/X99 ]; do sleep 1; done
PGOPTIONS="-c client_min_messages=warning" su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
drop database if exists basv with (force);
drop role if exists basv;
create role basv login password 'basv';
create database basv owner basv;
SQL
PGPASSWORD=basv psql -q -v ON_ERROR_STOP=1 -h localhost -U basv -d basv -f src/Db/schema.sql -f src/Db/data.sql
