// The functions the site's generated HTML calls.
function $(id) { return document.getElementById(id); }
function setCookie(n, v) { document.cookie = n + "=" + encodeURIComponent(v) + ";path=/;expires=" + new Date(new Date().getTime() + 365 * 864e5).toUTCString(); }
function getCookie(n) { var m = document.cookie.match(new RegExp("(?:^|; )" + n + "=([^;]*)")); return m ? decodeURIComponent(m[1]) : ""; }
// Favourites: cookie "favorite" holds the info ids, comma-separated (read by /favorite/).
function favIds() { var s = getCookie("favorite"); return s ? s.split(",") : []; }
function fInfoFav(id) {
  var a = favIds();
  if (a.indexOf(String(id)) < 0) { a.unshift(String(id)); setCookie("favorite", a.slice(0, 100).join(",")); }
  alert("已加入收藏夹");
}
function fCleInfoFav(id) {
  setCookie("favorite", favIds().filter(function (x) { return x != String(id); }).join(","));
  location.reload();
}
// Highlights a phone number under the pointer (n: 1 over, 2 out).
function fTelInfo(el, n) { el.style.background = n == 1 ? "#ffc" : ""; }
// Listing display: 0 boxes, 1 list; cookie "displaytype" is read by the listing.
function changedisplaytype(n) { setCookie("displaytype", n); location.reload(); }
// Publish form: shows the typed title in an element id="preview" where the page has one.
function preview() { var p = $("preview"), t = document.getElementsByName("title")[0]; if (p && t) p.innerHTML = t.value.replace(/</g, "&lt;"); }
// Shows or hides a drop-down block (admin edit: msort, divAddress; upload control: startUp).
function dis(id) { var e = $(id); if (e) e.style.display = e.style.display == "block" ? "none" : "block"; }
function showDiv(id) { var e = $(id); if (e) e.style.display = "block"; }
function changesort(v) { $("tbSort").value = v; $("msort").style.display = "none"; }
function changeaddress(v) { $("tbAddress").value = v; $("divAddress").style.display = "none"; }
// Upload frame (/user/actionUpLoad1.aspx?n=NAME): the parent page holds an input id=NAME for the
// picture path and an element id=NAME+"Start" shown while the file uploads.
function showStartUp(n) { showDiv(n + "Start"); }
function valiUpPic(n, path) { var s = $(n + "Start"); if (s) s.style.display = "none"; if (path) $(n).value = path; }
