#!/usr/bin/env bash
# Runs the built program in tmux, as its users do, against a scratch MariaDB database.
set -u
cd "$(dirname "$0")/.."
dotnet build src -nologo -v q || exit 1
project=$PWD/src work=$(mktemp -d) passed=0 failed=0
t() { tmux -L backup-test "$@"; }
check() { if "${@:2}"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi; }
wait_for() { for _ in $(seq 150); do t capture-pane -p -t app | grep -q "$1" && return; sleep 0.2; done; }
# Answers the prompt with $1, presses a key once the program waits for one, and prints its screen.
run() {
  t new-session -d -s app -x 200 -y 50 -c "$work" "dotnet run --no-build --project '$project'"
  wait_for 'Connection String'
  t send-keys -t app "$1" Enter
  wait_for 'Press any key'
  t capture-pane -pJ -t app
  t send-keys -t app x
  t kill-server
}
mysql <<'SQL'
DROP DATABASE IF EXISTS backup_test; DROP DATABASE IF EXISTS backup_test_restored;
CREATE DATABASE backup_test; CREATE DATABASE backup_test_restored;
CREATE TABLE backup_test.t (id INT PRIMARY KEY, name VARCHAR(20));
INSERT INTO backup_test.t VALUES (1, 'first'), (2, 'second');
CREATE OR REPLACE USER backup_test@localhost IDENTIFIED BY 'secret';
GRANT ALL ON backup_test.* TO backup_test@localhost;
SQL
rows() { mysql -N -e "SELECT * FROM t ORDER BY id" "$1"; }

screen=$(run 'Server=localhost;User=backup_test;Password=wrong;Database=backup_test')
check "wrong password prints the error" grep -q "^Error: " <<<"$screen"
check "wrong password writes no backup" test ! -e "$work/backup.sql"

echo 'a stale file that is no SQL' > "$work/backup.sql"
screen=$(run 'Server=localhost;User=backup_test;Password=secret;Database=backup_test')
check "backup prints where it is saved" grep -qF "MySQL backup file saved at: $work/backup.sql" <<<"$screen"
mysql backup_test_restored < "$work/backup.sql"
check "backup restores the same rows" test "$(rows backup_test_restored)" = "$(rows backup_test)"

mysql -e "DROP DATABASE backup_test; DROP DATABASE backup_test_restored; DROP USER backup_test@localhost"
rm -rf "$work"
echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
