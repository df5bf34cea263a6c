// 论坛服务的替身（stand-in）：代替客户端所连的论坛服务，只实现客户端调用的地址。
// 状态在内存中，启动时从 seed.json 载入；每个回复都由状态算出。
// 客户端经 http_proxy 到达这里，不论 Host 头写的是哪个主机都回答。
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ForumServer;

public class Program
{
    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    /// <summary>
    /// 建立服务；测试在进程内以 --urls http://127.0.0.1:0 启动它
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        // 状态也登记为服务，测试由此读取（例如发出的短信验证码）
        builder.Services.AddSingleton(State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        var app = builder.Build();
        var api = new Api(app, app.Services.GetRequiredService<State>());
        Account.Map(api);
        Forums.Map(api);
        Threads.Map(api);
        Posting.Map(api);
        People.Map(api);
        Feeds.Map(api);
        return app;
    }
}

/// <summary>
/// 一次请求：解码后的表单、由 BDUSS 找到的用户、请求的主机
/// </summary>
public class Call
{
    public List<KeyValuePair<string, string>> Form { get; init; }
    public User User { get; init; }
    public string Host { get; init; }

    public string this[string key]
    {
        get { return Form.FirstOrDefault(p => p.Key == key).Value ?? ""; }
    }
}

public class Api
{
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        NumberHandling = JsonNumberHandling.WriteAsString,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    private readonly WebApplication app;
    private readonly string signKey;

    public Api(WebApplication app, State state)
    {
        this.app = app;
        State = state;
        signKey = app.Configuration["SignKey"];
        Settings = app.Configuration;
    }

    public State State { get; }
    public IConfiguration Settings { get; }
    public WebApplication App { get { return app; } }

    public static object Error(string code, string message)
    {
        return new { error_code = code, error_msg = message };
    }

    public static IResult Json(object reply)
    {
        return Results.Bytes(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, JsonOptions)), "application/json; charset=utf-8");
    }

    /// <summary>
    /// 一个签名的表单 POST 地址；needsUser 时 BDUSS 缺失或未知回答 "1"
    /// </summary>
    public void Post(string path, Func<Call, object> handler, bool needsUser = true)
    {
        app.MapPost(path, async (HttpContext context) =>
        {
            string body = await new StreamReader(context.Request.Body, Encoding.UTF8).ReadToEndAsync();
            var form = ParseForm(body);
            object reply;
            lock (State)
            {
                var call = new Call { Form = form, User = State.UserByBduss(form.FirstOrDefault(p => p.Key == "BDUSS").Value), Host = context.Request.Host.Value };
                if (!SignatureIsRight(form))
                    reply = Error("102", "签名错误");
                else if (needsUser && call.User == null)
                    reply = Error("1", "用户未登录或登录已过期");
                else
                    reply = handler(call);
            }
            return Json(reply);
        });
    }

    public static List<KeyValuePair<string, string>> ParseForm(string body)
    {
        return body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(pair =>
        {
            int index = pair.IndexOf('=');
            return index < 0
                ? new KeyValuePair<string, string>(WebUtility.UrlDecode(pair), "")
                : new KeyValuePair<string, string>(WebUtility.UrlDecode(pair.Substring(0, index)), WebUtility.UrlDecode(pair.Substring(index + 1)));
        }).ToList();
    }

    /// <summary>
    /// 签名：除 sign 外的各对按键排序（序数，同键保持原序），原样连接，接上密钥，取 UTF-8 的 MD5，大写十六进制
    /// </summary>
    private bool SignatureIsRight(List<KeyValuePair<string, string>> form)
    {
        string sign = form.FirstOrDefault(p => p.Key == "sign").Value;
        string joined = string.Concat(form.Where(p => p.Key != "sign").OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value)) + signKey;
        return sign == Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(joined)));
    }
}
