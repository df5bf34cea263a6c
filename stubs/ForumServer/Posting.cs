// 论坛服务替身（stand-in）：发贴、回贴（含楼中楼）、上传图片、新验证码。
using System.Text;

namespace ForumServer;

public static class Posting
{
    public static void Map(Api api)
    {
        var state = api.State;

        // 发新贴：同一用户同样的标题与内容回答 "11"；要验证码的吧先回答 "5"
        api.Post("/c/c/thread/add", call =>
        {
            var bar = state.BarById(call["fid"]);
            if (bar == null)
                return Api.Error("3", "该吧不存在");
            var user = call.User;
            if (state.Threads.Any(t => t.AuthorId == user.Id && t.Title == call["title"]
                    && state.Posts.Any(p => p.Tid == t.Id && p.Floor == 1 && p.ParentId == null && p.Text == call["content"])))
                return Api.Error("11", "重复发帖");
            object captcha = state.CheckCaptcha(call, bar.NeedVcode, "info");
            if (captcha != null)
                return captcha;
            var thread = new Thread { Id = state.NewId(), Fid = bar.Id, Title = call["title"], AuthorId = user.Id };
            state.Threads.Add(thread);
            var post = state.AddPost(thread, null, 1, user.Id, call["content"], State.Now());
            return new { error_code = "0", error_msg = "", tid = thread.Id, pid = post.Id };
        });

        // 回贴：floor_num 为空时是新的一楼，否则是 quote_id 那一楼里的楼中楼
        api.Post("/c/c/post/add", call =>
        {
            var thread = state.ThreadById(call["tid"]);
            if (thread == null)
                return Api.Error("4", "该贴已被删除");
            Post floor = null;
            if (call["floor_num"] != "")
            {
                floor = state.Posts.FirstOrDefault(p => p.Id == call["quote_id"] && p.Tid == thread.Id && p.ParentId == null);
                if (floor == null)
                    return Api.Error("4", "该楼层已被删除");
            }
            object captcha = state.CheckCaptcha(call, state.BarById(thread.Fid).NeedVcode, "info");
            if (captcha != null)
                return captcha;
            var post = floor == null
                ? state.AddPost(thread, null, state.Posts.Where(p => p.Tid == thread.Id).Max(p => p.Floor) + 1, call.User.Id, call["content"], State.Now())
                : state.AddPost(thread, floor.Id, floor.Floor, call.User.Id, call["content"], State.Now());
            return new { error_code = "0", error_msg = "", pid = post.Id };
        });

        // 新验证码
        api.Post("/c/f/anti/vcode", call =>
        {
            return new { error_code = "0", anti = state.NewCaptcha(call.Host) };
        });

        // 上传图片：multipart 表单（客户端发来的结尾没有 "--"），宽高从图片自己的头读出
        api.App.MapPost("/c/c/img/upload", async (HttpContext context) =>
        {
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            string boundary = context.Request.ContentType.Split("boundary=")[1].Trim();
            var parts = ParseMultipart(body.ToArray(), boundary);
            lock (state)
            {
                byte[] bduss;
                byte[] pic;
                if (!parts.TryGetValue("BDUSS", out bduss) || state.UserByBduss(Encoding.UTF8.GetString(bduss)) == null)
                    return Api.Json(Api.Error("1", "用户未登录或登录已过期"));
                int width, height;
                if (!parts.TryGetValue("pic", out pic) || !ImageSize(pic, out width, out height))
                    return Api.Json(Api.Error("7", "图片格式不支持"));
                string id = State.Token(10);
                state.Pictures[id] = new Picture { Bytes = pic, Width = width, Height = height };
                return Api.Json(new
                {
                    error_code = "0",
                    info = new { pic_id = id, width = width, height = height, pic_url = "http://" + context.Request.Host.Value + "/c/p/img?src=" + id },
                });
            }
        });
    }

    /// <summary>
    /// 各部分夹在 "--boundary" 之间，部分的头与内容以空行分开；有没有结尾的 "--" 都行
    /// </summary>
    public static Dictionary<string, byte[]> ParseMultipart(byte[] body, string boundary)
    {
        var parts = new Dictionary<string, byte[]>();
        byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
        var positions = new List<int>();
        for (int i = body.AsSpan().IndexOf(delimiter); i >= 0; )
        {
            positions.Add(i);
            int next = body.AsSpan(i + delimiter.Length).IndexOf(delimiter);
            i = next < 0 ? -1 : i + delimiter.Length + next;
        }
        for (int k = 0; k + 1 < positions.Count; k++)
        {
            int start = positions[k] + delimiter.Length + 2;
            int end = positions[k + 1] - 2;
            var part = body.AsSpan(start, end - start);
            int split = part.IndexOf("\r\n\r\n"u8);
            string headers = Encoding.UTF8.GetString(part.Slice(0, split));
            string name = headers.Split("name=\"")[1].Split('"')[0];
            parts[name] = part.Slice(split + 4).ToArray();
        }
        return parts;
    }

    /// <summary>PNG 的 IHDR，或 JPEG 的 SOF 段里的宽与高</summary>
    public static bool ImageSize(byte[] image, out int width, out int height)
    {
        width = height = 0;
        if (image.Length >= 24 && image[0] == 0x89 && image[1] == 'P' && image[2] == 'N' && image[3] == 'G')
        {
            width = image[16] << 24 | image[17] << 16 | image[18] << 8 | image[19];
            height = image[20] << 24 | image[21] << 16 | image[22] << 8 | image[23];
            return true;
        }
        if (image.Length < 4 || image[0] != 0xFF || image[1] != 0xD8)
            return false;
        for (int i = 2; i + 9 < image.Length; )
        {
            if (image[i] != 0xFF)
                return false;
            byte marker = image[i + 1];
            int length = image[i + 2] << 8 | image[i + 3];
            if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
            {
                height = image[i + 5] << 8 | image[i + 6];
                width = image[i + 7] << 8 | image[i + 8];
                return true;
            }
            i += 2 + length;
        }
        return false;
    }
}
