// Stand-in for the product's own server (service.example, pdfservice.example and
// api.pdfconverter.example, all under /ProductAPI/), which can't be had. It does the real work
// the app relies on - users, machine codes, memberships, conversion history, feedback - and keeps
// it in a JSON file (setting "StateFile", relative to the content root). Version and prices come
// from its own settings. The SMS and WeChat parts are plain stand-ins (see below).
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var config = app.Configuration;
var store = new Store(Path.Combine(app.Environment.ContentRootPath, config["StateFile"] ?? "state.json"));

var lifetime = DateTime.MaxValue.Date;
var api = app.MapGroup("/ProductAPI");

api.MapGet("/GetProductVersion", () => new { code = config["ProductVersion"] ?? "1.0.0" });

api.MapGet("/GetProductInfo", () => new
{
    code = new
    {
        pricelevel1 = config.GetValue<decimal>("Prices:pricelevel1"),
        pricelevel2 = config.GetValue<decimal>("Prices:pricelevel2"),
        pricelevel3 = config.GetValue<decimal>("Prices:pricelevel3")
    }
});

api.MapGet("/GetUserDataByUserId", (string? userid) => store.Run(s => UserReply(s.Find(userid))));
api.MapGet("/UpdateUserInfo", (string? userid) => store.Run(s => UserReply(s.Find(userid))));

// SMS stand-in: the service makes the code; no message is sent, the code is printed here for the
// tester to read. A phone login needs the last code sent to that phone, once.
var smsCodes = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
api.MapGet("/GetPhoneCodeByTencent", (string? phone) =>
{
    if (string.IsNullOrEmpty(phone))
    {
        return Fail();
    }
    var verifycode = System.Security.Cryptography.RandomNumberGenerator.GetInt32(10000).ToString("D4");
    smsCodes[phone] = verifycode;
    Console.WriteLine($"SMS to {phone}: verification code {verifycode}");
    return new { code = "1" };
});

api.MapGet("/LoginRegistWithPhone", (string? phone, string? verifycode) => string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(verifycode) || !smsCodes.TryRemove(new KeyValuePair<string, string>(phone, verifycode))
    ? Fail()
    : store.Save(s => UserReply(s.Users.FirstOrDefault(u => u.Phone == phone) ?? s.Add(new User { Phone = phone }))));

// A user may use the product on three machines; a fourth different one is refused with "2".
api.MapGet("/InsertMachineCode", (string? machinecode, string? userid) => store.Save(s =>
{
    var user = s.Find(userid);
    if (user == null || string.IsNullOrEmpty(machinecode))
    {
        return Fail();
    }
    if (!user.Machines.Contains(machinecode))
    {
        if (user.Machines.Count >= 3)
        {
            return new { code = "2" };
        }
        user.Machines.Add(machinecode);
    }
    return new { code = user.IsMember ? "1" : "0" };
}));

// Only a paid order reaches this; the product name sets the membership.
api.MapGet("/AddPayLog", (string? userid, string? amount, string? orderid, string? paytype, string? productname, string? trancationid) => store.Save(s =>
{
    var user = s.Find(userid);
    var name = productname ?? "";
    var (viptype, months) = name.Contains("半年会员") ? ("半年VIP", 6)
        : name.Contains("一年会员") ? ("1年VIP", 12)
        : name.Contains("永久会员") ? ("永久VIP", 0)
        : ("", -1);
    if (user == null || months < 0)
    {
        return Fail();
    }
    s.Payments.Add(new Payment(user.Id, amount, orderid, paytype, productname, trancationid, Now()));
    // A purchase extends a running membership; a lifetime one stays lifetime.
    if (user.EndTime != lifetime)
    {
        user.VipType = viptype;
        user.EndTime = months == 0 ? lifetime : (user.IsMember ? user.EndTime!.Value : DateTime.Now).AddMonths(months);
    }
    user.VipNum = $"{DateTime.Now.Year}{user.Id:D6}";
    return (object)new { code = "1", data = new { viptype = user.VipType, endtime = user.EndTimeText, vipnum = user.VipNum } };
}));

api.MapGet("/InserFileConverData", (string? oldname, string? oldpath, string? newname, string? newpath, string? type, string? userid) => store.Save(s =>
{
    var user = s.Find(userid);
    if (user == null || string.IsNullOrEmpty(type))
    {
        return Fail();
    }
    s.Conversions.Add(new Conversion(user.Id, oldname ?? "", oldpath ?? "", newname ?? "", newpath ?? "", type, Now()));
    return new { code = "1" };
}));

api.MapGet("/GetFileConverData", (string? userid, string? type) => store.Run(s =>
{
    var user = s.Find(userid);
    if (user == null)
    {
        return Fail();
    }
    var data = s.Conversions.Where(c => c.UserId == user.Id && c.Type == type).Reverse()
        .Select(c => new { oldname = c.OldName, oldpath = c.OldPath, newname = c.NewName, newpath = c.NewPath, type = c.Type, createtime = c.CreateTime }).ToList();
    return (object)new { code = "1", data };
}));

api.MapGet("/InsertFeedback", (string? content, string? contact, string? userid) => string.IsNullOrWhiteSpace(content)
    ? Fail()
    : store.Save(s =>
    {
        s.Feedback.Add(new Feedback(content, contact ?? "", userid ?? "", Now()));
        return new { code = "1" };
    }));

// WeChat sign-in stand-in: the code is taken as the WeChat account, without asking WeChat.
// The page holds the user id that LoginWindow's timer reads.
app.MapGet("/WechatAuth/Index", (string? code) => string.IsNullOrEmpty(code)
    ? Results.BadRequest()
    : Results.Content(store.Save(s =>
    {
        var user = s.Users.FirstOrDefault(u => u.WechatCode == code) ?? s.Add(new User { WechatCode = code, NickName = "微信用户" });
        return $"<html><body><input id=\"userid\" value=\"{user.Id}\"></body></html>";
    }), "text/html; charset=utf-8"));

app.Run();

static object Fail() => new { code = "0" };

static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

static object UserReply(User? u) => u == null ? Fail() : new
{
    code = "1",
    data = new { id = u.Id, nickname = u.NickName, avarturl = u.AvatarUrl, phone = u.Phone, isvip = u.IsMember, viptype = u.VipType, endtime = u.EndTimeText, vipnum = u.VipNum }
};

class User
{
    public int Id { get; set; }
    public string Phone { get; set; } = "";
    public string WechatCode { get; set; } = "";
    public string NickName { get; set; } = "";
    public string AvatarUrl { get; set; } = "";
    public string VipType { get; set; } = "";
    public DateTime? EndTime { get; set; }
    public string VipNum { get; set; } = "";
    public List<string> Machines { get; set; } = new();

    [JsonIgnore]
    public bool IsMember => EndTime > DateTime.Now;
    [JsonIgnore]
    public string EndTimeText => EndTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "";
}

record Payment(int UserId, string? Amount, string? OrderId, string? PayType, string? ProductName, string? TrancationId, string CreateTime);
record Conversion(int UserId, string OldName, string OldPath, string NewName, string NewPath, string Type, string CreateTime);
record Feedback(string Content, string Contact, string UserId, string CreateTime);

class State
{
    public List<User> Users { get; set; } = new();
    public List<Payment> Payments { get; set; } = new();
    public List<Conversion> Conversions { get; set; } = new();
    public List<Feedback> Feedback { get; set; } = new();

    public User? Find(string? id) => Users.FirstOrDefault(u => u.Id.ToString() == id);

    public User Add(User user)
    {
        user.Id = Users.Count == 0 ? 1 : Users.Max(u => u.Id) + 1;
        Users.Add(user);
        return user;
    }
}

// The state, one request at a time, written back to its file after each change.
class Store(string path)
{
    static readonly JsonSerializerOptions Options = new() { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly State state = File.Exists(path) ? JsonSerializer.Deserialize<State>(File.ReadAllText(path), Options)! : new State();

    public T Run<T>(Func<State, T> read)
    {
        lock (state)
        {
            return read(state);
        }
    }

    public T Save<T>(Func<State, T> change)
    {
        lock (state)
        {
            var result = change(state);
            File.WriteAllText(path, JsonSerializer.Serialize(state, Options));
            return result;
        }
    }
}
