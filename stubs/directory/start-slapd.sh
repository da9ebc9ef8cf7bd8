#!/bin/bash
# Starts the stand-in for Active Directory: OpenLDAP's slapd on a free localhost port, with the
# schema ad.schema and the data data.ldif of this folder, in a fresh folder (the first argument,
# or a new temporary one).
# Prints two lines on stdout: the LDAP URL (ldap://127.0.0.1:<port>) and slapd's process id;
# stop it with: kill <pid>. Reading needs no bind; to write, bind with the DN
# CN=Administrator,CN=Users,DC=lordetro,DC=local and P@ssw0rd (see data.ldif).
# Mono's DirectoryEntry needs the server in its path (LDAP://127.0.0.1:<port>/<DN>); it reads
# binary attributes (objectGUID, objectSid) as text and does not know "RootDSE".
# Needs Debian's slapd and ldap-utils.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
dir="${1:-$(mktemp -d /tmp/slapd.XXXXXX)}"
mkdir -p "$dir/db"
suffix="DC=lordetro,DC=local"
admin="CN=Administrator,CN=Users,$suffix"

cat > "$dir/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $here/ad.schema
pidfile $dir/slapd.pid
argsfile $dir/slapd.args
modulepath /usr/lib/ldap
moduleload back_mdb
rootDSE $here/rootdse.ldif
sizelimit unlimited
database mdb
suffix "$suffix"
rootdn "$admin"
directory $dir/db
access to attrs=userPassword by self write by anonymous auth by * none
access to * by dn.exact="$admin" write by * read
CONF

slapadd -q -f "$dir/slapd.conf" -l "$here/data.ldif" >"$dir/slapadd.log" 2>&1 || { cat "$dir/slapadd.log" >&2; exit 1; }

# Try ports until slapd can listen on one.
for attempt in $(seq 1 20); do
    port=$(( 20000 + (RANDOM % 20000) ))
    (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null && continue
    url="ldap://127.0.0.1:$port"
    rm -f "$dir/slapd.pid"
    if slapd -f "$dir/slapd.conf" -h "$url/" >"$dir/slapd.log" 2>&1; then
        for wait in $(seq 1 50); do
            if ldapsearch -x -H "$url" -b "" -s base -LLL >/dev/null 2>&1; then
                echo "$url"
                cat "$dir/slapd.pid"
                exit 0
            fi
            sleep 0.1
        done
        [ -f "$dir/slapd.pid" ] && kill "$(cat "$dir/slapd.pid")" 2>/dev/null || true
    fi
done
echo "slapd did not start; see $dir/slapd.log" >&2
exit 1
