#!/bin/sh
# Makes the mail server stand-in's certificate for localhost (if missing) and makes this machine trust it. Run as root.
set -e
DIR=/tmp/mailserver
CERT="${MAIL_CERT:-$DIR/localhost.crt}"
KEY="${MAIL_KEY:-$DIR/localhost.key}"

if ! command -v openssl >/dev/null || ! command -v update-ca-certificates >/dev/null; then
    apt-get update -q && apt-get install -y -q openssl ca-certificates
fi

if [ ! -f "$CERT" ] || [ ! -f "$KEY" ]; then
    mkdir -p "$(dirname "$CERT")" "$(dirname "$KEY")"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" \
        -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
        -keyout "$KEY" -out "$CERT" 2>/dev/null
fi

if ! cmp -s "$CERT" /usr/local/share/ca-certificates/mailserver-localhost.crt; then
    cp "$CERT" /usr/local/share/ca-certificates/mailserver-localhost.crt
    update-ca-certificates >/dev/null
fi
echo "Trusted $CERT"
