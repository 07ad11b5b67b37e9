#!/usr/bin/env bash
# Builds, starts the site on its own ports against a fresh database made from schema.sql,
# and tests each job of both pages with curl and sqlite3.
set -u
cd "$(dirname "$0")/.."
dotnet build src/EvreTix.csproj -nologo -v q || exit 1
tmp=$(mktemp -d)
chmod 755 "$tmp"
port=18080
img=18090
B=http://127.0.0.1:$port
C="$B/Manage/Content/ShowContent.aspx?modeid=1&GID=1"
W=$B/User/Cloud/wordpage.aspx
cp -r src/EvreTix/WebSite "$tmp/site"
rm -rf "$tmp/site/App_Data/"*.db "$tmp/site/UploadFiles"
db=$tmp/site/App_Data/EvreTix.db
passed=0
failed=0
site=
imgpid=
trap 'kill $site $imgpid 2>/dev/null; wait; rm -rf "$tmp"' EXIT

start() {
  WEBROOT=$tmp/site ./start.sh $port > "$tmp/site.log" 2>&1 &
  site=$!
  for _ in $(seq 60); do curl -s -o /dev/null $B/User/Login.aspx && return; sleep 1; done
}
stop() { kill $site; wait $site; }
# check NAME COMMAND...: counts the command's success.
check() {
  local name=$1
  shift
  if "$@"; then passed=$((passed + 1)); echo "ok   $name"; else failed=$((failed + 1)); echo "FAIL $name"; fi
}
has() { grep -qF -- "$1" "$tmp/page"; }
hasnt() { ! has "$1"; }
sql() { sqlite3 "$db" "$1"; }
is() { [ "$(sql "$1")" = "$2" ] || { echo "  $1 -> $(sql "$1"), wanted $2"; false; }; }
# get URL: fetches a page into $tmp/page with the cookies of $jar.
get() { curl -s -i -b "$jar" -c "$jar" "$1" > "$tmp/page"; }
# submit URL FIELD=VALUE...: posts the form of the last page with these fields.
submit() {
  local url=$1 args=() f v
  shift
  for f in __VIEWSTATE __EVENTVALIDATION; do
    v=$(grep -o "id=\"$f\" value=\"[^\"]*\"" "$tmp/page" | sed 's/.*value="//; s/"$//')
    args+=(--data-urlencode "$f=$v")
  done
  for f in "$@"; do args+=(--data-urlencode "$f"); done
  curl -s -i -b "$jar" -c "$jar" "${args[@]}" "$url" > "$tmp/page"
}
login() { jar=$tmp/$1.jar; get $B/User/Login.aspx; submit $B/User/Login.aspx "UserName=$1" LoginBtn=登录; }
# save FIELD=VALUE...: opens the edit form of the seeded item and saves it with these fields.
save() { get "$C"; submit "$C" EditDoc=修改; submit "$C" SaveDoc=保存 "$@"; }
article() { sql "SELECT author || '|' || content FROM C_Article WHERE ID=1"; }

start
sql "INSERT INTO Users (UserID, UserName) VALUES (2, 'guest')"

login admin

echo "== template-group page"
get $W
check "lists the groups, each linking to its templates" has '<a href="?status=1&amp;parentID=1&amp;dirName=%e5%90%88%e5%90%8c%e6%a8%a1%e6%9d%bf">合同模板</a>'
sql "INSERT INTO DocModel (ParentID, DocName, Status) VALUES (9, '他组模板', 2)"
get "$W?status=1&parentID=1&dirName=%e5%90%88%e5%90%8c%e6%a8%a1%e6%9d%bf"
check "lists a group's templates and its name" eval 'has "<li>采购合同</li>" && has "<li>销售合同</li>" && has "</a> 合同模板</h3>" && hasnt 他组模板'
get $W
submit $W "groupName=  报价单  " GroupBtn=添加模板组
check "adds a group" eval "has \"alert('添加模板组成功');location=location;\" && is \"SELECT Status || AllowGroup || AddUser FROM DocModel WHERE DocName='报价单'\" 11admin"
get $W
check "the new group shows in the list" has ">报价单</a>"
submit $W "groupName=   " GroupBtn=添加模板组
check "refuses an empty group name" eval "has 请填写模板组名称 && is 'SELECT COUNT(*) FROM DocModel' 5"

echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
