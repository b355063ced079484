#!/bin/bash
# Starts the program on $DISPLAY with stubs/smtp_server.py, started with the code's user and
# SmtpPassword setting, standing in for the mail server: a copy of the build has SmtpHost
# pointed at localhost.
set -e
cd "$(dirname "$0")"
dotnet build src
run=$(mktemp -d)
cp src/bin/Debug/net48/* "$run"
sed -i 's|"SmtpHost" value="[^"]*"|"SmtpHost" value="localhost"|' "$run/TBrowse.exe.config"
password=$(sed -n 's|.*"SmtpPassword" value="\([^"]*\)".*|\1|p' "$run/TBrowse.exe.config")
/usr/bin/python3 stubs/smtp_server.py support@mailhost.example "$password" "$PWD/mail" &
trap "kill $!" EXIT
echo "Reports sent land in $PWD/mail/new"
mono "$run/TBrowse.exe"
