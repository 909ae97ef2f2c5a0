// Stand-in for the game's servers, for local runs and tests: the server date (GetServerTimeToDate),
// the coupon service (excuteGenerateUser / excuteChkCoupon / excuteUseCoupon / excuteUseCouponConf .ctv)
// and the episode download files (Strings.FILELIST). Listens on loopback only (127.0.0.1).
// The game redirects every URL here keeping path and query, so requests are routed by the last path segment.
//
//   dotnet run --project stubs/Server -- [--port 8411] [--date yyyy-MM-dd] [--coupons path/to/coupons.txt]
//
// GET /setdate?date=yyyy-MM-dd changes the server date while running.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

static class Program
{
    // Text the game compares with (jCouponQuizManager.PurchaseCallback): this desc is not shown as a toast.
    const string DescCertified = "쿠폰이 인증되었습니다. 인증된 쿠폰은 재사용 불가 합니다...";
    const string DescUnknown = "존재하지 않는 쿠폰번호입니다.";
    const string DescSameCoupon = "이미 등록된 쿠폰번호입니다.";
    const string DescOtherCoupon = "이미 쿠폰보상을 지급 받으셨습니다!";

    // Strings.FILELIST (episode 1 and 2 downloads).
    static readonly string[] EpisodeFiles = {
        "photo_0", "background_0", "share_sns_0", "illust_0",
        "photo_1", "background_1", "share_sns_1", "illust_1" };

    static string fixedDate;                       // null = today's clock
    static HashSet<string> coupons;                // valid codes, dashes removed
    static readonly Dictionary<string, string> usedByUser = new Dictionary<string, string>(); // userId -> coupon (dashes removed)

    static int Main(string[] args)
    {
        int port = 8411;
        string couponsPath = Path.Combine(AppContext.BaseDirectory, "coupons.txt");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                case "--date": fixedDate = ParseDate(args[i + 1]) ?? throw new ArgumentException("--date expects yyyy-MM-dd"); break;
                case "--coupons": couponsPath = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }

        coupons = new HashSet<string>(File.ReadAllLines(couponsPath)
            .Select(l => Normalize(l.Trim())).Where(l => l.Length > 0), StringComparer.Ordinal);

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Server listening on http://127.0.0.1:" + port + "/ (date " + Today() + ", " + coupons.Count + " coupons from " + couponsPath + ")");
        Console.Out.Flush();

        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> error " + e.Message);
                Console.Out.Flush();
                try { ctx.Response.Abort(); } catch { }
            }
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        string path = req.Url.AbsolutePath;
        string name = path.TrimEnd('/');
        name = name.Substring(name.LastIndexOf('/') + 1);

        // Form fields (WWWForm posts application/x-www-form-urlencoded); the query string counts too.
        var form = ParseForm(req.Url.Query.TrimStart('?'));
        if (req.HasEntityBody)
        {
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
            {
                foreach (var kv in ParseForm(reader.ReadToEnd()))
                    form[kv.Key] = kv.Value;
            }
        }
        string userId = Field(form, "userId");
        string coupon = Normalize(Field(form, "couponNum"));

        int status = 200;
        string info;
        byte[] body;
        string type = "application/json; charset=utf-8";

        switch (name)
        {
            case "GetServerTimeToDate":
                info = Today();
                body = Json("{\"Item\":[{\"servertime\":\"" + Today() + "\"}]}");
                break;

            case "setdate":
                string date = ParseDate(Field(form, "date"));
                if (date == null)
                {
                    status = 400; info = "bad date"; type = "text/plain";
                    body = Encoding.UTF8.GetBytes("date=yyyy-MM-dd expected\n");
                    break;
                }
                fixedDate = date;
                info = date;
                body = Json("{\"Item\":[{\"servertime\":\"" + Today() + "\"}]}");
                break;

            case "excuteGenerateUser.ctv":
                string newId = Guid.NewGuid().ToString("N").Substring(0, 16);
                info = "Y " + newId;
                body = Reply("Y", newId);
                break;

            case "excuteChkCoupon.ctv":      // check: NUC = valid and not used yet -> the game goes on with UseCoupon
            case "excuteUseCoupon.ctv":      // use (certFlag=Y): Y -> the game goes on with UseCouponConf
            case "excuteUseCouponConf.ctv":  // confirm: Y -> the game gives the reward; the coupon is now used
                string code, desc;
                if (!coupons.Contains(coupon)) { code = "NEC"; desc = DescUnknown; }
                else if (usedByUser.TryGetValue(userId, out string used))
                {
                    if (used == coupon) { code = "UC"; desc = DescSameCoupon; }
                    else { code = "UAU"; desc = DescOtherCoupon; }
                }
                else if (name == "excuteChkCoupon.ctv") { code = "NUC"; desc = DescCertified; }
                else if (name == "excuteUseCoupon.ctv") { code = "Y"; desc = "쿠폰이 사용 처리되었습니다."; }
                else
                {
                    usedByUser[userId] = coupon;
                    code = "Y"; desc = "쿠폰 보상이 지급되었습니다.";
                }
                info = code + " userId=" + userId + " couponNum=" + Field(form, "couponNum");
                body = Reply(code, desc);
                break;

            default:
                string stem = name.Contains('.') ? name.Substring(0, name.IndexOf('.')) : name;
                if (Array.IndexOf(EpisodeFiles, stem) >= 0)
                {
                    type = "application/octet-stream";
                    body = new byte[1024];
                    for (int i = 0; i < body.Length; i++) body[i] = (byte)i;
                    info = body.Length + " bytes";
                }
                else
                {
                    status = 404; info = "not found"; type = "text/plain";
                    body = Encoding.UTF8.GetBytes("not found\n");
                }
                break;
        }

        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
        Console.WriteLine(req.HttpMethod + " " + path + " -> " + status + " " + info);
        Console.Out.Flush();
    }

    static string Today()
    {
        return fixedDate ?? DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    static string ParseDate(string s)
    {
        DateTime d;
        if (DateTime.TryParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        return null;
    }

    // The game sends the code as XXXX-XXXX-rest, so codes are compared without dashes.
    static string Normalize(string code)
    {
        return code.Replace("-", string.Empty);
    }

    static Dictionary<string, string> ParseForm(string text)
    {
        var fields = new Dictionary<string, string>();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            fields[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return fields;
    }

    static string Field(Dictionary<string, string> form, string key)
    {
        return form.TryGetValue(key, out string value) ? value : string.Empty;
    }

    // The game reads "code" and "desc" (after Regex.Unescape); neither may contain quotes or backslashes.
    static byte[] Reply(string code, string desc)
    {
        return Json("{\"code\":\"" + code + "\",\"desc\":\"" + desc + "\"}");
    }

    static byte[] Json(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }
}
