// 论坛服务替身（stand-in）的状态：用户、吧、贴子、楼层与楼中楼，全在内存中，由 seed.json 载入。
using System.Security.Cryptography;
using System.Text.Json;

namespace ForumServer;

public class User
{
    public string Id { get; set; }
    public string Name { get; set; }
    /// <summary>客户端发来的形式（UTF-8 的 Base64），按原样比较</summary>
    public string Password { get; set; }
    public string Phone { get; set; }
    public string Sex { get; set; }
    public string Intro { get; set; }
    /// <summary>每个用户唯一的头像标记</summary>
    public string Portrait { get; set; }
    public string Tbs { get; set; }
    public List<string> Likes { get; set; } = new List<string>();
    public List<string> Follows { get; set; } = new List<string>();
    /// <summary>从"我的吧"删掉的、发过贴但没喜欢的吧</summary>
    public List<string> Removed { get; set; } = new List<string>();
}

public class GoodClass
{
    public string Id { get; set; }
    public string Name { get; set; }
}

public class Bar
{
    public string Id { get; set; }
    public string Name { get; set; }
    /// <summary>在此吧发贴、回贴需要验证码</summary>
    public bool NeedVcode { get; set; }
    /// <summary>服务不支持此吧（回答 "30"）</summary>
    public bool Unsupported { get; set; }
    public List<GoodClass> Classes { get; set; } = new List<GoodClass>();
}

public class Post
{
    public string Id { get; set; }
    public string Tid { get; set; }
    /// <summary>楼层号；楼中楼为所在楼层的号</summary>
    public int Floor { get; set; }
    /// <summary>楼中楼所属楼层贴子的 id；楼层本身为 null</summary>
    public string ParentId { get; set; }
    public string AuthorId { get; set; }
    public long Time { get; set; }
    public string Text { get; set; }
}

public class Thread
{
    public string Id { get; set; }
    public string Fid { get; set; }
    public string Title { get; set; }
    public string AuthorId { get; set; }
    public long LastTime { get; set; }
    public bool IsTop { get; set; }
    public bool IsGood { get; set; }
    public string Cid { get; set; } = "0";
    public HashSet<string> Dings { get; } = new HashSet<string>();
}

public class Picture
{
    public byte[] Bytes { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
}

public class State
{
    private int nextId = 10000;

    public List<User> Users { get; } = new List<User>();
    public List<Bar> Bars { get; } = new List<Bar>();
    public List<Thread> Threads { get; } = new List<Thread>();
    public List<Post> Posts { get; } = new List<Post>();
    /// <summary>BDUSS → 用户 id</summary>
    public Dictionary<string, string> Sessions { get; } = new Dictionary<string, string>();
    /// <summary>设备（_phone_imei）→ client_id</summary>
    public Dictionary<string, string> Clients { get; } = new Dictionary<string, string>();
    /// <summary>上传的图片：pic_id → 图片</summary>
    public Dictionary<string, Picture> Pictures { get; } = new Dictionary<string, Picture>();
    /// <summary>验证码 vcode_md5 → 文字</summary>
    public Dictionary<string, string> Captchas { get; } = new Dictionary<string, string>();
    /// <summary>手机号 → 短信验证码</summary>
    public Dictionary<string, string> SmsCodes { get; } = new Dictionary<string, string>();
    /// <summary>登录失败过、下次登录要验证码的设备</summary>
    public HashSet<string> LoginFailed { get; } = new HashSet<string>();
    /// <summary>注册失败过、下次注册要验证码的设备</summary>
    public HashSet<string> RegisterFailed { get; } = new HashSet<string>();

    public string NewId()
    {
        return (++nextId).ToString();
    }

    public static long Now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static string Token(int bytes)
    {
        return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
    }

    public User UserByBduss(string bduss)
    {
        string id;
        return bduss != null && Sessions.TryGetValue(bduss, out id) ? UserById(id) : null;
    }

    public User UserById(string id)
    {
        return Users.FirstOrDefault(u => u.Id == id);
    }

    public User UserByName(string name)
    {
        return Users.FirstOrDefault(u => u.Name == name);
    }

    public Thread ThreadById(string id)
    {
        return Threads.FirstOrDefault(t => t.Id == id);
    }

    public Bar BarById(string id)
    {
        return Bars.FirstOrDefault(b => b.Id == id);
    }

    public Bar BarByName(string name)
    {
        return Bars.FirstOrDefault(b => b.Name == name);
    }

    /// <summary>登录或注册时发一个新的 BDUSS</summary>
    public string NewSession(User user)
    {
        string bduss = Token(32);
        Sessions[bduss] = user.Id;
        return bduss;
    }

    /// <summary>
    /// 新验证码：文字写到标准输出（没有图片文字），图片是空白占位
    /// </summary>
    public object NewCaptcha(string host)
    {
        string md5 = Token(16);
        string text = Token(2);
        Captchas[md5] = text;
        Console.WriteLine("[captcha] " + md5 + ": " + text);
        return new { vcode_md5 = md5, vcode_pic_url = "http://" + host + "/c/p/vcode?vcode_md5=" + md5 };
    }

    /// <summary>核对验证码，用过即失效</summary>
    public bool CaptchaIsRight(string md5, string text)
    {
        string expected;
        bool right = Captchas.TryGetValue(md5, out expected) && string.Equals(expected, text, StringComparison.OrdinalIgnoreCase);
        Captchas.Remove(md5);
        return right;
    }

    /// <summary>
    /// 需要验证码时：没填回答 "5"，填错回答 "6"，都在 field（帐号为 anti，发贴为 info）里带新验证码；
    /// 不需要或填对则放行（返回 null）
    /// </summary>
    public object CheckCaptcha(Call call, bool needed, string field)
    {
        if (!needed)
            return null;
        string code;
        if (call["vcode"] == "")
            code = "5";
        else if (!CaptchaIsRight(call["vcode_md5"], call["vcode"]))
            code = "6";
        else
            return null;
        return new Dictionary<string, object>
        {
            ["error_code"] = code,
            ["error_msg"] = code == "5" ? "请输入验证码" : "验证码错误",
            [field] = NewCaptcha(call.Host),
        };
    }

    /// <summary>发短信验证码：没有手机网络，写到标准输出</summary>
    public void SendSms(string phone)
    {
        SmsCodes[phone] = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
        Console.WriteLine("[sms] " + phone + ": " + SmsCodes[phone]);
    }

    private class Seed
    {
        public List<User> Users { get; set; }
        public List<Bar> Bars { get; set; }
        public List<SeedThread> Threads { get; set; }
    }

    private class SeedPost
    {
        public string Author { get; set; }
        public string Text { get; set; }
        public int MinutesAgo { get; set; }
        public List<SeedPost> Subs { get; set; } = new List<SeedPost>();
    }

    private class SeedThread
    {
        public string Bar { get; set; }
        public string Title { get; set; }
        public bool Top { get; set; }
        public bool Good { get; set; }
        public string Cid { get; set; } = "0";
        public List<SeedPost> Posts { get; set; }
    }

    /// <summary>
    /// 载入种子：时间以"几分钟前"给出，贴子的第一楼为楼主
    /// </summary>
    public static State Load(string path)
    {
        var options = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), options);
        var state = new State();
        state.Users.AddRange(seed.Users);
        foreach (var user in state.Users)
            user.Tbs = Token(16);
        state.Bars.AddRange(seed.Bars);
        long now = Now();
        foreach (var seedThread in seed.Threads)
        {
            var thread = new Thread
            {
                Id = state.NewId(),
                Fid = state.BarByName(seedThread.Bar).Id,
                Title = seedThread.Title,
                AuthorId = state.UserByName(seedThread.Posts[0].Author).Id,
                IsTop = seedThread.Top,
                IsGood = seedThread.Good,
                Cid = seedThread.Cid,
            };
            state.Threads.Add(thread);
            for (int i = 0; i < seedThread.Posts.Count; i++)
            {
                var seedPost = seedThread.Posts[i];
                var post = state.AddPost(thread, null, i + 1, state.UserByName(seedPost.Author).Id, seedPost.Text, now - seedPost.MinutesAgo * 60);
                foreach (var sub in seedPost.Subs)
                    state.AddPost(thread, post.Id, i + 1, state.UserByName(sub.Author).Id, sub.Text, now - sub.MinutesAgo * 60);
            }
        }
        return state;
    }

    public Post AddPost(Thread thread, string parentId, int floor, string authorId, string text, long time)
    {
        var post = new Post { Id = NewId(), Tid = thread.Id, Floor = floor, ParentId = parentId, AuthorId = authorId, Text = text, Time = time };
        Posts.Add(post);
        if (time > thread.LastTime)
            thread.LastTime = time;
        return post;
    }
}
