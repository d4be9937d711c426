// The clan chat. Each guild keeps its lines numbered by a version of its own; a poll
// (QueryChatRequest) and a post (PostCommentRequest, which adds the comment first) answer the lines
// newer than the request's chatVer. System lines (ChatType SYSTEM) are fixed width: the event code
// and up to three fields, ten characters each, as GuildChatUnit reads them; a member's id stands at
// 20 for 007 (joined) and 008 (left), at 30 for 009 (kicked) and 010 (role changed), where
// ClanDataManager looks for it.
class ChatLine
{
    public string m_comment, m_date, m_name;
    public int m_ver, m_chatType; // ChatType: 0 SYSTEM, 1 CHAT
}

static partial class Game
{
    static partial void Chat()
    {
        OnGuild("QueryChatRequest", (c, g) => g == null || g.id != c.I("guildID") ? Error(20, "not in this guild") : ChatReply(g, c.I("chatVer")));
        OnGuild("PostCommentRequest", (c, g) =>
        {
            if (g == null || g.id != c.I("guildID")) return Error(20, "not in this guild");
            AddChat(g, c.S("guildComment") ?? "", c.P.Nickname, 1);
            return Ok("PostCommentResponse", new { m_comment = g.chat.Where(l => l.m_ver > c.I("chatVer")) });
        });
    }

    static void AddChat(Guild g, string text, string name, int type)
    {
        g.chat.Add(new ChatLine { m_comment = text, m_name = name, m_chatType = type, m_ver = ++g.chatVer, m_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") });
    }

    // A system line: the code and the fields, each in ten characters.
    static void AddLine(Guild g, params string[] fields)
    {
        AddChat(g, string.Concat(fields.Select(f => (f.Length > 10 ? f[..10] : f).PadRight(10))).TrimEnd(), fields.Length > 1 ? fields[1] : "", 0);
    }

    static Reply ChatReply(Guild g, int ver) { return Ok("QueryChatResponse", new { m_comment = g.chat.Where(l => l.m_ver > ver) }); }
}
