// Stand-in for the app's web service and file storage: accounts and tokens, houses with their history, customer info, CAD title blocks, favourites, logs and stored files, kept in a data folder; it answers any host name on its port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

namespace ZHouseServer
{
    public static class Program
    {
        static readonly string[] Keyed = { "users", "tokens", "codes", "houses", "customers", "cads", "versions", "configs" };
        static readonly string[] Listed = { "histories", "collects", "locations", "feedbacks", "activations", "guides" };
        static readonly string[] Public = { "user/check-phone", "user/send-verification-code", "user/register", "user/reset-password", "user/login", "user/get-token" };
        static readonly string[] Routes = Public.Concat(new[] { "user/logout", "user/save", "user-extend/save", "user/activate-code", "user-location-log/save",
            "feedback-info/save", "app-version/get-latest", "system-config/get-by-name", "user-guide/find-all", "house/get-list", "house/sync", "house/save",
            "house/get-detail", "house/delete", "house/save-orientation", "houseHistory/batchSave", "houseHistory/list", "customer-info/save",
            "customer-info/get-detail", "drawing-info/save", "drawing-info/get-by-user-id", "userComponentCollect/collect", "userComponentCollect/unCollect",
            "userComponentCollect/listByPassportId" }).ToArray();
        static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static string dbFile, storageRoot, message;
        static JsonObject db;
        static int code;

        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ZHOUSE_SERVER_PORT") ?? "5080";
            Start(port, args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("ZHOUSE_SERVER_DATA") ?? "ServerData");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Serves port from a background thread, keeping data in dataDir. Any host name is answered: the
        /// player's web proxy brings the storage addresses that the app downloads from here.
        /// </summary>
        public static void Start(string port, string dataDir)
        {
            dataDir = Path.GetFullPath(dataDir);
            storageRoot = Path.Combine(dataDir, "storage") + Path.DirectorySeparatorChar;
            dbFile = Path.Combine(dataDir, "db.json");
            Directory.CreateDirectory(storageRoot);
            db = File.Exists(dbFile) ? JsonNode.Parse(File.ReadAllText(dbFile)).AsObject() : new JsonObject();
            foreach (string t in Keyed.Where(t => db[t] == null)) db[t] = new JsonObject();
            foreach (string t in Listed.Where(t => db[t] == null)) db[t] = new JsonArray();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("ZHouse server stand-in on http://127.0.0.1:" + port + "/, data in " + dataDir);
            new System.Threading.Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    try
                    {
                        Handle(ctx);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("  error: " + e.Message);
                        Send(ctx, 500, Encoding.UTF8.GetBytes(e.Message));
                    }
                }
            }) { IsBackground = true }.Start();
        }

        static void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            byte[] body;
            using (var ms = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string route = Routes.FirstOrDefault(r => path.EndsWith("/" + r, StringComparison.Ordinal));
            if (route == null)
            {
                Storage(ctx, path, body);
                return;
            }
            var query = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
            JsonNode input = body.Length > 0 ? JsonNode.Parse(body) : null;
            string userId = (string)Obj("tokens")[query["access_token"] ?? ""];
            JsonObject user = userId == null ? null : Obj("users")[userId]?.AsObject();
            if (user == null && !Public.Contains(route))
            {
                Console.WriteLine(ctx.Request.HttpMethod + " " + path + " -> 401");
                Send(ctx, 401, Encoding.UTF8.GetBytes("invalid access_token"));
                return;
            }
            code = 200;
            message = "success";
            JsonNode data = Api(route, input, query, user);
            if (code == 404)
            {
                Console.WriteLine(ctx.Request.HttpMethod + " " + path + " -> 404");
                Send(ctx, 404, Encoding.UTF8.GetBytes(message));
                return;
            }
            if (ctx.Request.HttpMethod != "GET")
            {
                File.WriteAllText(dbFile, db.ToJsonString(Indented));
            }
            var reply = new JsonObject { ["code"] = code, ["message"] = message, ["data"] = data };
            Console.WriteLine(ctx.Request.HttpMethod + " " + path + " -> " + code + " " + message);
            Send(ctx, 200, Encoding.UTF8.GetBytes(reply.ToJsonString(Plain)));
        }

        static JsonNode Api(string route, JsonNode input, System.Collections.Specialized.NameValueCollection query, JsonObject user)
        {
            string S(string key) => (string)input?[key] ?? "";
            switch (route)
            {
                case "user/check-phone":
                    return FindUser(query["phone"]) != null;
                case "user/send-verification-code":
                    if (S("phone").Length == 0) return false;
                    // No SMS goes out: the stub stores the code that the client itself sends and
                    // prints it to the console, where a verification service would text it to the
                    // phone.
                    Obj("codes")[S("phone")] = input["verificationCode"].ToString();
                    Console.WriteLine("  SMS to " + S("phone") + ": verification code " + input["verificationCode"] + " (" + S("verificationCodeType") + ")");
                    return true;
                case "user/register":
                {
                    if (FindUser(S("phone")) != null) return Fail(400, "该手机号已注册", new JsonObject());
                    if (Obj("codes")[S("phone")] == null) return Fail(400, "请先获取验证码", new JsonObject());
                    if (S("password").Length == 0) return Fail(400, "密码不能为空", new JsonObject());
                    Obj("codes").Remove(S("phone"));
                    string id = NewId();
                    var u = new JsonObject
                    {
                        ["id"] = id, ["phone"] = S("phone"), ["password"] = Hash(S("phone"), S("password")), ["headPortrait"] = "", ["nickname"] = "",
                        ["passportId"] = NewId(), ["companyId"] = CompanyId(S("companyName")), ["companyName"] = S("companyName"), ["hasPermission"] = false,
                        ["label"] = "", ["deviceId"] = S("deviceId"), ["deviceInfo"] = S("deviceInfo"), ["operationDTOList"] = new JsonArray()
                    };
                    Obj("users")[id] = u;
                    return PublicUser(u);
                }
                case "user/reset-password":
                {
                    JsonObject u = FindUser(S("phone"));
                    if (u == null) return Fail(400, "该手机号未注册", false);
                    if (Obj("codes")[S("phone")] == null) return Fail(400, "请先获取验证码", false);
                    if (S("password").Length == 0) return Fail(400, "密码不能为空", false);
                    Obj("codes").Remove(S("phone"));
                    u["password"] = Hash(S("phone"), S("password"));
                    return true;
                }
                case "user/login":
                {
                    JsonObject u = FindUser(S("phone"));
                    if (u == null || (string)u["password"] != Hash(S("phone"), S("password"))) return Fail(400, "手机号或密码错误", new JsonObject());
                    u["deviceId"] = S("deviceId");
                    u["deviceInfo"] = S("deviceInfo");
                    return PublicUser(u);
                }
                case "user/get-token":
                {
                    JsonObject u = FindUser(S("phone"));
                    if (u == null) return NotFound("user");
                    string token = NewId();
                    Obj("tokens")[token] = (string)u["id"];
                    // expires_in, which OAuth defines as the token's lifetime in seconds, is only
                    // reported: tokens here last until user/logout removes them.
                    return new JsonObject { ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = "604800", ["scope"] = "all" };
                }
                case "user/logout":
                    foreach (var t in Obj("tokens").Where(t => (string)t.Value == (string)user["id"]).ToList()) Obj("tokens").Remove(t.Key);
                    return true;
                case "user/save":
                    user["companyName"] = S("companyName");
                    user["companyId"] = CompanyId(S("companyName"));
                    return PublicUser(user);
                case "user-extend/save":
                    user["headPortrait"] = S("headPortrait");
                    user["nickname"] = S("nickname");
                    return true;
                case "user/activate-code":
                    // Every code is logged as refused and answered with a failure, whatever its
                    // value, so no account can be activated through this stub.
                    Arr("activations").Add(new JsonObject { ["userId"] = user["id"]?.DeepClone(), ["code"] = S("code"), ["time"] = Now(), ["result"] = "refused" });
                    return Fail(400, "激活码无效", null);
                case "user-location-log/save":
                    Arr("locations").Add(new JsonObject { ["userId"] = user["id"]?.DeepClone(), ["lat"] = S("lat"), ["lng"] = S("lng"), ["time"] = Now() });
                    return true;
                case "feedback-info/save":
                    if (S("content").Length == 0) return false;
                    Arr("feedbacks").Add(new JsonObject { ["userId"] = user["id"]?.DeepClone(), ["content"] = S("content"), ["deviceInfo"] = S("deviceInfo"), ["time"] = Now() });
                    return true;
                case "app-version/get-latest":
                    return Obj("versions")[query["device-type"] ?? ""]?.DeepClone() ?? NotFound("version");
                case "system-config/get-by-name":
                    return Obj("configs")[query["name"] ?? ""]?.DeepClone() ?? NotFound("config");
                case "user-guide/find-all":
                    return new JsonArray(Arr("guides").OrderBy(g => (int?)g["displayOrder"] ?? 0).Select(g => g.DeepClone()).ToArray());
                case "house/get-list":
                {
                    var mine = Obj("houses").Select(h => h.Value).Where(h => (string)h["userId"] == (string)user["id"] && !((bool?)h["isDel"] ?? false))
                        .OrderByDescending(h => (string)h["createDate"], StringComparer.Ordinal).ToList();
                    int size = Math.Max(1, (int?)input?["pageSize"] ?? 20), index = Math.Max(0, (int?)input?["pageIndex"] ?? 0);
                    return new JsonObject
                    {
                        ["totalPages"] = ((mine.Count + size - 1) / size).ToString(),
                        ["list"] = new JsonArray(mine.Skip(index * size).Take(size).Select(h => h.DeepClone()).ToArray())
                    };
                }
                case "house/sync":
                case "house/save":
                {
                    var results = new JsonArray();
                    foreach (JsonObject h in input is JsonArray a ? a.Select(n => n.AsObject()).ToArray() : new[] { input.AsObject() })
                    {
                        string id = ((string)h["id"] ?? "").TrimEnd(' ');
                        JsonObject house = OwnHouse(id, user);
                        if (house == null)
                        {
                            id = NewId();
                            house = new JsonObject();
                            Obj("houses")[id] = house;
                        }
                        foreach (var field in h.Where(f => f.Key != "uid" && f.Key != "localthumbnailPath" && f.Key != "sync").ToList())
                        {
                            if (!(field.Value is JsonValue fv && fv.TryGetValue(out string s) && s.Length == 0 && house[field.Key] != null)) house[field.Key] = field.Value?.DeepClone();
                        }
                        house["id"] = id;
                        house["userId"] = user["id"].DeepClone();
                        house["isDel"] = false;
                        results.Add(new JsonObject { ["id"] = id, ["syncResult"] = true });
                    }
                    return results;
                }
                case "house/get-detail":
                    return OwnHouse(query["id"], user)?.DeepClone() ?? NotFound("house");
                case "house/delete":
                {
                    JsonObject house = OwnHouse(S("houseId"), user);
                    if (house == null) return false;
                    house["isDel"] = true;
                    return true;
                }
                case "house/save-orientation":
                {
                    JsonObject house = OwnHouse(S("houseId"), user);
                    if (house == null) return false;
                    house["orientation"] = S("orientation");
                    return true;
                }
                case "houseHistory/batchSave":
                {
                    if (OwnHouse(S("houseId"), user) == null) return NotFound("house");
                    var histories = Arr("histories");
                    string houseId = S("houseId").TrimEnd(' ');
                    foreach (var old in histories.Where(x => (string)x["houseId"] == houseId && (string)x["deviceId"] == S("deviceId")).ToList()) histories.Remove(old);
                    var ids = new JsonArray();
                    foreach (JsonNode item in input["houseHistoryDTOList"]?.AsArray() ?? new JsonArray())
                    {
                        string id = NewId();
                        histories.Add(new JsonObject
                        {
                            ["id"] = id, ["houseId"] = houseId, ["deviceId"] = S("deviceId"), ["threeDData"] = (string)item["threeDData"] ?? "",
                            ["createTimestamp"] = (string)item["createTimestamp"] ?? "", ["isValid"] = (int?)item["isValid"] ?? 1
                        });
                        ids.Add(id);
                    }
                    return ids;
                }
                case "houseHistory/list":
                    return new JsonArray(Arr("histories").Where(x => (string)x["houseId"] == query["houseId"]?.TrimEnd(' ') && OwnHouse(query["houseId"], user) != null && ((int?)x["isValid"] ?? 1) == 1)
                        .Select(x => x.DeepClone()).ToArray());
                case "customer-info/save":
                {
                    string id = S("id");
                    JsonObject customer = Obj("customers")[id]?.AsObject();
                    if (customer == null || (string)customer["ownerId"] != (string)user["id"])
                    {
                        id = NewId();
                        customer = new JsonObject();
                        Obj("customers")[id] = customer;
                    }
                    foreach (var field in input.AsObject().ToList()) customer[field.Key] = field.Value?.DeepClone();
                    customer["id"] = id;
                    customer["ownerId"] = user["id"].DeepClone();
                    JsonObject house = OwnHouse(S("houseId"), user);
                    if (house != null) house["customerInfoId"] = id;
                    return customer.DeepClone();
                }
                case "customer-info/get-detail":
                {
                    JsonObject customer = Obj("customers")[query["id"] ?? ""]?.AsObject();
                    return customer != null && (string)customer["ownerId"] == (string)user["id"] ? customer.DeepClone() : NotFound("customer info");
                }
                case "drawing-info/save":
                {
                    var cad = input.DeepClone().AsObject();
                    cad["userId"] = user["id"].DeepClone();
                    cad["id"] = (string)Obj("cads")[(string)user["id"]]?["id"] ?? NewId();
                    Obj("cads")[(string)user["id"]] = cad;
                    return cad.DeepClone();
                }
                case "drawing-info/get-by-user-id":
                    return query["user-id"] == (string)user["id"] ? Obj("cads")[(string)user["id"]]?.DeepClone() : null;
                case "userComponentCollect/collect":
                case "userComponentCollect/unCollect":
                {
                    var collects = Arr("collects");
                    JsonNode found = collects.FirstOrDefault(x => (string)x["passportId"] == (string)user["passportId"] && (string)x["houseComponentCode"] == S("houseComponentCode"));
                    var record = new JsonObject
                    {
                        ["houseComponentCode"] = S("houseComponentCode"), ["isCollected"] = route.EndsWith("/collect") ? 1 : 0, ["passportId"] = user["passportId"]?.DeepClone(),
                        ["userId"] = user["id"].DeepClone(), ["companyId"] = user["companyId"]?.DeepClone(), ["operateBy"] = user["id"].DeepClone()
                    };
                    if (found != null) collects.Remove(found);
                    if (route.EndsWith("/collect")) collects.Add(record.DeepClone());
                    return record;
                }
                case "userComponentCollect/listByPassportId":
                    return new JsonArray(Arr("collects").Where(x => (string)x["passportId"] == query["passportId"] && query["passportId"] == (string)user["passportId"]).Select(x => x.DeepClone()).ToArray());
            }
            return null;
        }

        static JsonNode Fail(int failCode, string failMessage, JsonNode data)
        {
            code = failCode;
            message = failMessage;
            return data;
        }

        static JsonNode NotFound(string what) => Fail(404, what + " not found", null);

        static void Storage(HttpListenerContext ctx, string path, byte[] body)
        {
            string file = Path.GetFullPath(Path.Combine(storageRoot, Uri.UnescapeDataString(path).TrimStart('/')));
            int status = 200;
            byte[] reply = new byte[0];
            if (!file.StartsWith(storageRoot, StringComparison.Ordinal) || file.Length == storageRoot.Length)
            {
                status = 400;
            }
            else if (ctx.Request.HttpMethod == "PUT" || ctx.Request.HttpMethod == "POST")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, body);
            }
            else if (File.Exists(file))
            {
                reply = File.ReadAllBytes(file);
            }
            else
            {
                status = 404;
            }
            Console.WriteLine(ctx.Request.HttpMethod + " " + path + " -> " + status + " (" + (body.Length + reply.Length) + " bytes)");
            Send(ctx, status, reply);
        }

        static void Send(HttpListenerContext ctx, int status, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        static JsonObject Obj(string table) => db[table].AsObject();

        static JsonArray Arr(string table) => db[table].AsArray();

        static JsonObject FindUser(string phone) => Obj("users").Select(u => u.Value.AsObject()).FirstOrDefault(u => !string.IsNullOrEmpty(phone) && (string)u["phone"] == phone);

        // House ids are compared as the service's database compares them: trailing spaces don't count.
        static JsonObject OwnHouse(string id, JsonObject user)
        {
            JsonObject house = Obj("houses")[id?.TrimEnd(' ') ?? ""]?.AsObject();
            return house != null && (string)house["userId"] == (string)user["id"] && !((bool?)house["isDel"] ?? false) ? house : null;
        }

        static JsonObject PublicUser(JsonObject user)
        {
            var copy = user.DeepClone().AsObject();
            copy.Remove("password");
            return copy;
        }

        static string CompanyId(string companyName) => companyName.Length == 0 ? "" : Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("company:" + companyName)), 0, 8).ToLowerInvariant();

        static string Hash(string phone, string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(phone + ":" + password)));

        static string NewId() => Guid.NewGuid().ToString("N");

        static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
