// g_tk of QQ space requests: hash of the p_skey cookie (QQSpaceExSite.QueryAlbumsBySilent).
function getCSRFToken(str) {
    var hash = 5381;
    for (var i = 0; i < str.length; i++) {
        hash += (hash << 5) + str.charCodeAt(i);
    }
    return hash & 0x7fffffff;
}
