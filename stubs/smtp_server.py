# Stand-in for the support mail server that the SmtpHost setting names, which this machine
# can't reach: aiosmtpd on 127.0.0.1:587 with STARTTLS and login, storing mail in a maildir.
# Usage: /usr/bin/python3 stubs/smtp_server.py USER PASSWORD MAILDIR
import os, signal, ssl, subprocess, sys
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

user, password, maildir = sys.argv[1:4]
cert, key = (os.path.join(os.path.dirname(os.path.abspath(__file__)), "localhost." + ext) for ext in ("pem", "key"))
# Made at the first start only, with a subject of its own: cert-sync keeps one file a subject,
# and drops a new certificate whose subject it already holds.
if not os.path.exists(key):
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "3650",
                    "-subj", "/CN=localhost/O=" + os.urandom(8).hex(), "-addext", "subjectAltName=DNS:localhost",
                    "-keyout", key, "-out", cert], check=True, capture_output=True)
# Mono's SmtpClient checks the certificate against the user's store.
subprocess.run(["cert-sync", "--user", cert], check=True, capture_output=True)
# Mono's SmtpClient offers TLS 1.0 only.
context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers("DEFAULT:@SECLEVEL=0")
context.load_cert_chain(cert, key)


def authenticator(server, session, envelope, mechanism, auth_data):
    # handled=False makes aiosmtpd answer a refused login with 535.
    return AuthResult(success=(auth_data.login, auth_data.password) == (user.encode(), password.encode()), handled=False)


controller = Controller(Mailbox(maildir), hostname="127.0.0.1", port=587, tls_context=context,
                        require_starttls=True, authenticator=authenticator, auth_required=True)
controller.start()
print("ready", flush=True)
signal.pause()
