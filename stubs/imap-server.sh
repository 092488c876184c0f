#!/usr/bin/env bash
# Stand-in for the Gmail or IMAP account: Debian's dovecot on 127.0.0.1 with its own config and one empty
# account, plain login without TLS, maildir with LAYOUT=fs and '/' as the separator. Like Gmail with its
# message size limit, it refuses to append a message of over 1 MB.
# Usage: stubs/imap-server.sh [PORT [USER [PASSWORD]]]   (defaults: 1143 user@example.com secret)
set -e
port=${1:-1143} user=${2:-user@example.com} password=${3:-secret}
dir=/tmp/imap-stand-in
if [ -f $dir/run/master.pid ]; then
  pid=$(cat $dir/run/master.pid)
  kill "$pid" 2>/dev/null || true
  while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
fi
rm -rf $dir && mkdir -p $dir/run $dir/mail
chown dovecot:dovecot $dir/mail
echo "$user:{PLAIN}$password" > $dir/users
cat > $dir/dovecot.conf <<CONF
protocols = imap
listen = 127.0.0.1
base_dir = $dir/run
log_path = $dir/dovecot.log
ssl = no
disable_plaintext_auth = no
first_valid_uid = 1
mail_location = maildir:$dir/mail/%u:LAYOUT=fs
mail_plugins = quota
plugin {
  quota = maildir:User quota
  quota_max_mail_size = 1M
}
namespace inbox {
  inbox = yes
  separator = /
}
passdb {
  driver = passwd-file
  args = $dir/users
}
userdb {
  driver = static
  args = uid=dovecot gid=dovecot home=$dir/mail/%u
}
service imap-login {
  inet_listener imap {
    port = $port
  }
}
CONF
dovecot -c $dir/dovecot.conf
echo "IMAP stand-in on 127.0.0.1:$port, user $user, password $password"
