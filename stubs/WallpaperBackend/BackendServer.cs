/*
 * Replacement for the product's backend REST API, which can't be had: an HTTP server on localhost that
 * answers the endpoints WallpaperAPIHelper posts to, doing the work on its own store (a JSON file of
 * record lists, saved on every change). Replies use the backend's envelope {is_success, data, info},
 * with data a JSON string of Django-style records ({model, pk, fields}).
 * It also replaces the payment server's endpoints that FunctionalServices posts to under appPay/api/
 * (email binding, student mark, subscription signing), answering {succ, msg, data}. A code "mailed"
 * to an address is appended to the mail file beside the store; the subscription signing is a billing
 * service, so it only answers a QR image of a signing text that never turns into a payment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;

namespace WallpaperBackend
{
    public class BackendServer : IDisposable
    {
        static readonly string[] s_r_Tables =
        {
            "categories", "wallpapers", "cursors", "icons", "themes", "taskbars", "explorers", "startmenus",
            "publish_versions", "push_notifications", "authors", "events", "author_applies", "uploads", "admins",
            "email_codes", "email_bindings", "students"
        };

        readonly HttpListener _listener = new HttpListener();
        readonly string _storePath;
        readonly string _mailPath;
        readonly Random _random = new Random();
        readonly JObject _store;
        readonly object _lock = new object();
        Thread _thread;

        public BackendServer(int port, string storePath)
        {
            _storePath = storePath;
            _mailPath = MailPath(storePath);
            _store = File.Exists(storePath) ? JObject.Parse(File.ReadAllText(storePath)) : new JObject();
            foreach (var table in s_r_Tables)
            {
                if (!(_store[table] is JArray)) _store[table] = new JArray();
            }
            _listener.Prefixes.Add($"http://localhost:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    var request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                    object reply;
                    lock (_lock)
                    {
                        reply = Answer(context.Request.Url.AbsolutePath.Trim('/'), request);
                    }
                    if (reply == null)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (JsonException)
                {
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// The envelope for an endpoint, or null for an unknown one.
        /// </summary>
        object Answer(string endpoint, JObject request)
        {
            switch (endpoint)
            {
                case "get_categories": return Records("category", Table("categories"));
                case "search_wallpaper": return Records("wallpaper", Search("wallpapers", request));
                case "search_cursor": return Records("cursor", Search("cursors", request));
                case "search_icon": return Records("icon", Search("icons", request));
                case "search_theme": return Records("theme", Search("themes", request));
                case "search_taskbar": return Records("taskbar", Search("taskbars", request));
                case "search_explorer": return Records("explorer", Search("explorers", request));
                case "search_startmenu": return Records("startmenu", Search("startmenus", request));
                case "get_wallpaper_by_guid": return Records("wallpaper", Table("wallpapers").Where(w => Same(w["guid"], request["guid"])));
                case "get_publish_version":
                    return Records("publish_version", Table("publish_versions").Where(v =>
                        Has(v["channel"], request["channel"]) && Newer((string)v["version_code"], (string)request["version"])));
                case "get_push_notification":
                    return Records("push_notification", Table("push_notifications").Where(n =>
                        Has(n["version"], request["version"]) && Has(n["channel"], request["channel"])
                        && (DateTime?)n["publish_date"] <= DateTime.Now && !((DateTime?)n["expired_date"] < DateTime.Now)));
                case "get_author":
                    return Records("author", Table("authors").Where(a =>
                        request["authorId"] != null ? Same(a["id"], request["authorId"]) : Same(a["user_id"], request["userId"])));
                case "send_wallpaper_event":
                    Insert("events", new JObject { ["name"] = request["EventName"], ["param"] = request["EventParam"] });
                    return Result(true);
                case "check_wallpaper_md5":
                    return Result(!Table("wallpapers").Concat(Table("uploads")).Any(w => Same(w["md5"], request["md5"])));
                case "check_apply_author_enable":
                    return Result(!Table("authors").Any(a => Same(a["user_id"], request["userId"]))
                        && !Table("author_applies").Any(a => Same(a["user_id"], request["userId"]) && (int)a["status"] == 0));
                case "apply_author":
                    Insert("author_applies", new JObject
                    {
                        ["name"] = request["name"], ["id_card"] = request["idcard"], ["phone_no"] = request["phone"], ["email"] = request["email"],
                        ["user_id"] = request["userId"], ["id_card_front"] = request["idcardfront"], ["id_card_back"] = request["idcardback"],
                        ["nick_name"] = request["nickname"], ["avatar"] = request["avatar"], ["status"] = 0, ["reject_reason"] = null, ["admin_id"] = null
                    });
                    return Result(true);
                case "check_upload_wallpaper_enable":
                    return Result(Author(request["authorId"]) != null);
                case "upload_wallpaper_by_author":
                    var author = Author(request["authorId"]);
                    if (author == null) return Result(false);
                    Insert("uploads", new JObject
                    {
                        ["author_id"] = author["id"], ["category_id"] = request["categoryId"], ["type"] = request["type"], ["name"] = request["name"],
                        ["guid"] = request["guid"], ["md5"] = request["md5"], ["extension"] = request["extension"], ["tags"] = request["tags"],
                        ["badge"] = new JArray(), ["comment"] = request["comment"], ["status"] = 0, ["reject_reason"] = null, ["version"] = request["version"],
                        ["author_name"] = author["nick_name"], ["author_avatar"] = author["avatar"]
                    });
                    return Result(true);
                case "login":
                    var admins = Table("admins").Where(a => Same(a["user_name"], request["userName"]) && Same(a["password"], request["passWord"])).ToList();
                    return admins.Count == 0 ? Result(false) : Records("admin", admins);
                case "get_author_apply_by_admin": return Records("author_apply", Table("author_applies"));
                case "get_upload_wallpaper_by_admin": return Records("upload", Table("uploads"));
                case "review_apply_author": return Review("author_applies", request, request["applyId"], apply => Insert("authors", new JObject
                {
                    ["name"] = apply["name"], ["avatar"] = apply["avatar"], ["user_id"] = apply["user_id"], ["nick_name"] = apply["nick_name"],
                    ["phone_no"] = apply["phone_no"], ["id_card"] = apply["id_card"], ["email"] = apply["email"],
                    ["id_card_front"] = apply["id_card_front"], ["id_card_back"] = apply["id_card_back"]
                }));
                case "review_upload_wallpaper": return Review("uploads", request, request["uploadId"], upload => Publish(upload, (int)upload["author_id"], null, null, 0));
                case "upload_wallpaper_by_admin":
                    if (Admin(request["adminId"]) == null) return Result(false);
                    Publish(request, null, (int)request["adminId"], request["badge"], (int?)request["resolutionSupport"] ?? 0);
                    return Result(true);
                default: return AnswerPay(endpoint, request);
            }
        }

        /// <summary>
        /// The file that the codes mailed to addresses are appended to, one "time, address, code" line each.
        /// </summary>
        public static string MailPath(string storePath) => Path.ChangeExtension(storePath, ".mail.txt");

        /// <summary>
        /// The payment server's reply {succ, msg, data} for one of its endpoints, or null for an unknown one.
        /// </summary>
        object AnswerPay(string endpoint, JObject request)
        {
            var email = (string)request["email"];
            var userId = request["userId"];
            var boundTo = Table("email_bindings").FirstOrDefault(b => (string)b["email"] == email)?["user_id"];
            switch (endpoint)
            {
                case "appPay/api/user/email/isBinding":
                    return Pay(boundTo == null, boundTo == null ? "没有绑定过邮箱" : "邮箱已经绑定过");
                case "appPay/api/user/email/sendMail":
                    if (email == null || !email.Contains("@")) return Pay(false, "邮箱地址错误");
                    var code = _random.Next(100000, 1000000).ToString();
                    Insert("email_codes", new JObject { ["email"] = email, ["code"] = code });
                    File.AppendAllText(_mailPath, $"{DateTime.Now:s}\t{email}\t{code}{Environment.NewLine}", Encoding.UTF8);
                    return Pay(true, "验证码已发送");
                case "appPay/api/user/email/checkCode":
                    return IsLatestCode(email, request["code"]) ? Pay(true, "验证码正确") : Pay(false, "验证码错误");
                case "appPay/api/user/email/bindingEmail":
                    if (!IsLatestCode(email, request["code"]) || Absent(userId)) return Pay(false, "验证码错误");
                    if (boundTo != null) return Pay(Same(boundTo, userId), Same(boundTo, userId) ? "绑定成功" : "邮箱已经绑定过");
                    Insert("email_bindings", new JObject { ["email"] = email, ["user_id"] = userId });
                    return Pay(true, "绑定成功");
                case "appPay/api/user/tag/putStudents":
                    if (Absent(userId)) return Pay(false, "未登录");
                    if (!IsStudent(userId)) Insert("students", new JObject { ["user_id"] = userId });
                    return Pay(true, "保存成功");
                case "appPay/api/user/tag/getStudents":
                    return Absent(userId) ? Pay(false, "未登录") : Pay(true, "ok", new JObject { ["isStudents"] = IsStudent(userId) });
                case "appPay/api/alipay/order/generateSignOfFirstPay":
                    var plan = request["plan"] as JObject;
                    if (plan == null || Absent(userId)) return Pay(false, "参数错误");
                    var text = $"alipay-sign-stub://firstPay?user={userId}&subject={Uri.EscapeDataString((string)plan["Subject"] ?? "")}" +
                               $"&first={plan["FirstTimePrice"]}&amount={plan["SingleAmount"]}&period={plan["Period"]}&unit={plan["PeriodType"]}";
                    using (var generator = new QRCodeGenerator())
                    using (var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q))
                    {
                        return Pay(true, "ok", new JObject { ["signOrQrCode"] = Convert.ToBase64String(new PngByteQRCode(data).GetGraphic(10)) });
                    }
                default: return null;
            }
        }

        bool IsLatestCode(string email, JToken code) =>
            Same(Table("email_codes").LastOrDefault(c => (string)c["email"] == email)?["code"], code);

        bool IsStudent(JToken userId) => Table("students").Any(s => Same(s["user_id"], userId));

        static object Pay(bool success, string message, JObject data = null) => new { succ = success, msg = message, data };

        /// <summary>
        /// Sets a pending application or upload to passed (1) or rejected (2); a pass also publishes it.
        /// </summary>
        object Review(string table, JObject request, JToken id, Action<JObject> onPass)
        {
            var record = Table(table).FirstOrDefault(r => Same(r["id"], id));
            if (record == null || Admin(request["adminId"]) == null || (int)record["status"] != 0) return Result(false);
            var pass = (bool)request["pass"];
            record["status"] = pass ? 1 : 2;
            record["reject_reason"] = pass ? null : request["rejectReason"];
            record["admin_id"] = request["adminId"];
            if (pass) onPass(record);
            Save();
            return Result(true);
        }

        void Publish(JObject source, int? authorId, int? adminId, JToken badge, int resolutionSupport)
        {
            var author = authorId == null ? null : Author(authorId);
            Insert("wallpapers", new JObject
            {
                ["name"] = source["name"], ["type"] = source["type"], ["category_id"] = source["category_id"] ?? source["categoryId"],
                ["guid"] = source["guid"], ["md5"] = source["md5"], ["extension"] = source["extension"], ["author_id"] = authorId,
                ["admin_id"] = adminId, ["price"] = 0, ["hot"] = 0, ["is_free"] = 1, ["is_deleted"] = 0, ["resolution_support"] = resolutionSupport,
                ["tags"] = source["tags"], ["badge"] = badge ?? new JArray(), ["author_name"] = author?["nick_name"], ["author_avatar"] = author?["avatar"],
                ["is_local_file"] = false
            });
        }

        /// <summary>
        /// Records of a table filtered by the search fields, ordered by orderBy ("-" for descending;
        /// modify_time is the record's time) and cut to [startIndex, endIndex).
        /// </summary>
        IEnumerable<JObject> Search(string table, JObject request)
        {
            var found = Table(table).Where(r =>
                ((bool?)request["includeDel"] == true || (int?)r["is_deleted"] != 1)
                && (Absent(request["type"]) || Same(r["type"], request["type"]))
                && (Absent(request["categoryId"]) || Same(r["category_id"], request["categoryId"]))
                && (Absent(request["authorId"]) || Same(r["author_id"], request["authorId"]))
                && (Absent(request["guid"]) || Same(r["guid"], request["guid"]))
                && (string.IsNullOrEmpty((string)request["searchText"]) || ((string)r["name"] ?? "").Contains((string)request["searchText"])
                    || (r["tags"] as JArray)?.Any(t => (string)t == (string)request["searchText"]) == true));
            var orderBy = (string)request["orderBy"] ?? "";
            var field = orderBy.TrimStart('-') == "modify_time" ? "create_time" : orderBy.TrimStart('-');
            if (field.Length > 0)
            {
                found = orderBy.StartsWith("-") ? found.OrderByDescending(r => r[field] as JValue) : found.OrderBy(r => r[field] as JValue);
            }
            var start = (int?)request["startIndex"] ?? 0;
            var end = (int?)request["endIndex"] ?? int.MaxValue;
            return found.Skip(start).Take(Math.Max(0, end - start));
        }

        IEnumerable<JObject> Table(string name) => ((JArray)_store[name]).Cast<JObject>();

        JObject Author(JToken id) => Table("authors").FirstOrDefault(a => Same(a["id"], id));

        JObject Admin(JToken id) => Table("admins").FirstOrDefault(a => Same(a["id"], id));

        void Insert(string table, JObject record)
        {
            var rows = (JArray)_store[table];
            record["id"] = rows.Count == 0 ? 1 : rows.Max(r => (int)r["id"]) + 1;
            record["create_time"] = DateTime.Now;
            rows.Add(record);
            Save();
        }

        void Save()
        {
            File.WriteAllText(_storePath, _store.ToString());
        }

        static bool Absent(JToken value) => value == null || value.Type == JTokenType.Null;

        static bool Same(JToken a, JToken b) => a != null && b != null && a.Type != JTokenType.Null && a.ToString() == b.ToString();

        static bool Has(JToken list, JToken value) => (list as JArray)?.Any(v => Same(v, value)) == true;

        static bool Newer(string version, string than) =>
            System.Version.TryParse(version, out var a) && (!System.Version.TryParse(than, out var b) || a > b);

        static object Result(bool success) => new { is_success = success, data = "[]", info = success ? "ok" : "failed" };

        /// <summary>
        /// Django-style query set: the key in pk, the other fields in fields.
        /// </summary>
        static object Records(string model, IEnumerable<JObject> rows)
        {
            var set = rows.Select(r =>
            {
                var fields = (JObject)r.DeepClone();
                fields.Remove("id");
                return new JObject { ["model"] = model, ["pk"] = r["id"], ["fields"] = fields };
            });
            return new { is_success = true, data = JsonConvert.SerializeObject(set), info = "ok" };
        }
    }
}
