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

echo "== sign-in"
jar=$tmp/anonymous.jar
get "$C"
check "content page sends a visitor to sign in" has "Location: /User/Login.aspx?ReturnUrl="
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

echo "== content page: show"
get "$C"
check "shows the item" eval "has '>作者</td><td align=\"left\">编辑部</td>' && has '<p>欢迎使用文档中心</p>' && has '>第一篇文章</span>' && has \"<a href='ContentManage.aspx?Nodeid=2'>公司新闻</a>\" && has '>admin</span>' && has '/2026 09:30:00'"
get "$B/Manage/Content/ShowContent.aspx?modeid=1"
check "refuses a missing GID" has "参数出错,GID或ModelID为空"

echo "== content page: edit and save"
get "$C"
submit "$C" EditDoc=修改
check "edit shows the form" eval "has 'name=\"txt_author\" value=\"编辑部\"' && has '<input type=\"checkbox\" name=\"txt_mb\" value=\"1\" />合同模板' && has 'name=\"SaveDoc\"'"
sql "UPDATE CommonModel SET Hits=42, InfoID='I7', TagKey='合同', TitleStyle='color:red', Subtitle='副题'"
save txt_mb=1 txt_author=张三 "txt_content=<p>新的内容</p>"
check "save stores the fields and the common row, keeping the rest" eval "[ \"\$(article)\" = '张三|<p>新的内容</p>' ] && is 'SELECT Status, FirstNodeID, ParentTree, Hits, InfoID, TagKey, TitleStyle, Subtitle FROM CommonModel' '99|1|,1,2,|42|I7|合同|color:red|副题' && is 'SELECT ContentModel FROM Node WHERE NodeID=2' 1 && is \"SELECT COUNT(*) FROM Log WHERE Title='admin 修改文章'\" 1"
get "$C"
check "the next view shows the chosen groups and their templates" eval "has 'disabled=\"disabled\" value=\"1\" checked=\"checked\" />合同模板' && has '<li>采购合同</li>' && has 'id=\"docTitle\" name=\"docTitle\" value=\"第一篇文章\"' && has 'value=\"采购合同,销售合同;作者:张三;内容:&lt;p>新的内容&lt;/p>;\"'"
sql "INSERT INTO DocModel (ID, DocName, Status) VALUES (20, '空模板组', 1)"
save txt_mb=1,20 txt_author=李四 "txt_content=<p>两组</p>"
check "save with two groups, one without templates, joins their templates" eval "has 'value=\"采购合同,销售合同;作者:李四;'"
save txt_mb=1 txt_author=赌博者 "txt_content=<p>不许赌博</p>"
check "save turns sensitive words into *" eval "[ \"\$(article)\" = '**者|<p>不许**</p>' ]"
save txt_mb=1 txt_author= "txt_content=<p>没有作者</p>"
check "save refuses an empty required field" eval "has 作者不能为空! && [ \"\$(article)\" = '**者|<p>不许**</p>' ]"
save txt_author=王五 "txt_content=<p>没有模板</p>"
check "save refuses no group chosen" eval "has 没有选择模板 && [ \"\$(article)\" = '**者|<p>不许**</p>' ]"
save txt_mb=20 txt_author=王五 "txt_content=<p>空模板组</p>"
check "save refuses a group without templates" eval "has \"<a href='Doc.aspx' style='color:blue;'>[添加模板]</a>\" && [ \"\$(article)\" = '**者|<p>不许**</p>' ]"

echo "== content page: back to list, rebuild"
get "$C"
submit "$C" BakList=返回列表
check "back to list goes to the node's list" has "Location: /Manage/Content/ContentManage.aspx?nodeID=2"
get "$C"
submit "$C" ReBuildDoc=生成文档
check "rebuild alerts and reloads" has "location=location;alert('文档生成完成');"

echo "== content page: permissions and delete"
login guest
get "$C"
submit "$C" EditDoc=修改
check "edit needs the update permission" eval "has '你没有修改权限,请联系管理员!' && hasnt 'name=\"txt_author\"'"
get "$C"
submit "$C" DeleDoc=删除
check "delete needs the delete permission" eval "has '你没有删除权限!' && is 'SELECT Status FROM CommonModel' 99"
login admin
get "$C"
submit "$C" DeleDoc=删除
check "delete moves the item to the recycle bin" eval "has \"alert('删除成功!')\" && is 'SELECT Status FROM CommonModel' -2 && is \"SELECT PostString FROM Log WHERE Title='admin 删除信息'\" ID:1"

echo "== content page: remote images"
stop
sed -i 's|"IsSaveRemoteImage" value="false"|"IsSaveRemoteImage" value="true"|' "$tmp/site/web.config"
mkdir -p "$tmp/img"
base64 -d > "$tmp/img/pic.png" <<< iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAD0lEQVR4nGP4jwQYiOMAANuQL9FuRbCyAAAAAElFTkSuQmCC
printf 'daemon off; pid %s/img.pid; error_log stderr; events {} http { access_log off; server { listen 127.0.0.1:%s; root %s; } }' "$tmp" $img "$tmp/img" > "$tmp/img.conf"
nginx -c "$tmp/img.conf" &
imgpid=$!
start
login admin
save txt_mb=1 txt_author=赵六 "txt_content=<p>不许赌博<img src=\"a.png\" /><img src=\"http://127.0.0.1:$img/pic.png\" /></p>"
saved=$(sql "SELECT content FROM C_Article" | grep -o '不许\*\*<img src="a.png" /><img src="/UploadFiles/2/[0-9]*/[0-9a-f]*\.png' | sed 's/.*"//')
check "save downloads a remote image, stores its local URL, keeps a local one and masks sensitive words" eval "[ -n '$saved' ] && cmp -s '$tmp/site$saved' '$tmp/img/pic.png'"
mkdir -p "$tmp/site/Images"
base64 -d > "$tmp/site/Images/WaterLogo.png" <<< iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC
save txt_mb=1 txt_author=赵六 "txt_content=<p><img src=\"http://127.0.0.1:$img/pic.png\" /></p>"
marked=$(sql "SELECT content FROM C_Article" | grep -o '/UploadFiles/2/[0-9]*/[0-9a-f]*\.png')
check "save draws the logo on a downloaded image" eval "[ -n '$marked' ] && [ -s '$tmp/site$marked' ] && ! cmp -s '$tmp/site$marked' '$tmp/img/pic.png'"

echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
