/*
 * Wraps the wallpaper server's JSON endpoints as static methods over one shared RestClient. Each
 * call builds an anonymous object and serializes it with Newtonsoft.Json. It then passes the
 * endpoint name and body to one of two BasicWebAPI overloads. The generic overload unwraps the
 * CommonResponseJsonModel envelope into an array of models; the bool overload reports only the
 * envelope's is_success. A non-200 status or bad JSON comes back as null or false rather than as
 * an exception, and the only state is the client and the category cache.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using Wallpaper.DataSource.Model;

namespace Wallpaper.DataSource.Helper;

public class WallpaperAPIHelper
{
    /// <summary>
    /// Read once when the type is first used, so a later change to AppConfigManager.ApiUrl never
    /// reaches the client built from it.
    /// </summary>
    private static readonly string API_URL = Config.AppConfigManager.ApiUrl;

    /// <summary>
    /// Endpoint names are relative paths that the shared client resolves against API_URL.
    /// </summary>
    private const string GetCategoriseUrl = "get_categories";

    private const string SearchWallpaperUrl = "search_wallpaper";

    private const string GetWallpaperByGuidUrl = "get_wallpaper_by_guid";

    private const string GetPublishVersionUrl = "get_publish_version";

    private const string GetAuthorUrl = "get_author";

    private const string GetVIPPriceUrl = "get_vip_price";

    private const string GetPushNotificationUrl = "get_push_notification";

    private const string GetABTestUrl = "get_ab_test";

    private const string SendWallpaperEventUrl = "send_wallpaper_event";

    private const string SearchCursorUrl = "search_cursor";

    private const string SearchIconUrl = "search_icon";

    private const string SearchTaskbarUrl = "search_taskbar";

    private const string SearchThemeUrl = "search_theme";

    private const string SearchExplorerUrl = "search_explorer";
    public const string SearchStartMenuUrl = "search_startmenu";

    private const string CheckUploadWallpaperEnableUrl = "check_upload_wallpaper_enable";

    private const string UploadWallpaperByAuthorUrl = "upload_wallpaper_by_author";

    private const string CheckApplyAuthorEnableUrl = "check_apply_author_enable";

    private const string ApplyAuthorUrl = "apply_author";

    private const string CheckWallpaperMD5Url = "check_wallpaper_md5";

    private const string GetUploadWallpaperByAuthorUrl = "get_upload_wallpaper_by_author";

    private const string GetFinanceInfoUrl = "get_finance_info";

    private const string GetAuthorApplyByAdminUrl = "get_author_apply_by_admin";

    private const string ReviewApplyAuthorUrl = "review_apply_author";

    private const string GetUploadWallpaperByAdminUrl = "get_upload_wallpaper_by_admin";

    private const string LoginUrl = "login";

    private const string CreateAdminInfoUrl = "create_admin_info";

    private const string UpdateWallpaperByAdminUrl = "update_wallpaper_by_admin";

    private const string UploadWallpaperByAdminUrl = "upload_wallpaper_by_admin";

    private const string ReviewUploadWallpaperUrl = "review_upload_wallpaper";

    private const string ReviewWithDrawlUrl = "review_withdrawl";

    private const string CreateAuthorUrl = "create_author";

    private const string CreatePublishVersionUrl = "create_publish_version";

    private const string CreateVIPPriceUrl = "create_vip_price";

    private const string CreateABTestUrl = "create_ab_test";

    private const string CreateBubbleTextUrl = "create_bubble_text";

    /// <summary>
    /// One shared RestClient on API_URL for all requests; requests carry only a relative endpoint name.
    /// </summary>
    static RestClient client = new RestClient(API_URL);

    /// <summary>
    /// Set by the first successful GetCategories and then kept for the process lifetime; nothing in
    /// this class clears it.
    /// </summary>
    static CategoryJsonModel[] Cache;

    public static CategoryJsonModel[] GetCategories()
    {
        if (Cache != null)
            return Cache;

        // A failed request leaves Cache null, so the next call asks the server again instead of
        // keeping the failure.
        Cache = BasicWebAPI<CategoryJsonModel>(GetCategoriseUrl, null);
        return Cache;
    }

    /// <param name="orderBy"> orderBy: [modify_time|hot] 或 -[modify_time|hot] </param>
    /// <param name="type"> 1: 壁纸 ； 2: 动态壁纸；3:pc主题壁纸；4:EXE壁纸 </param>
    public static WallpaperJsonModel[] SearchWallpaper(int startIndex, int endIndex, string orderBy, bool includeDel, int? type, int? categoryId = null, int? authorId = null, string searchText = null)
    {
        // Newtonsoft writes each property under its own name, and null filters such as categoryId
        // still appear as JSON null because null values are included by default.
        var param = new
        {
            startIndex = startIndex,
            endIndex = endIndex,
            orderBy = orderBy,
            includeDel = includeDel,
            type = type,
            categoryId = categoryId,
            authorId = authorId,
            searchText = searchText
        };

        return BasicWebAPI<WallpaperJsonModel>(SearchWallpaperUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    /// <summary>
    /// The five Search methods from here to SearchStartMenu send the same startIndex, endIndex,
    /// orderBy, includeDel and guid body and differ only in endpoint and result type, so a change
    /// to the paging keys must be made in each.
    /// </summary>
    public static CursorJsonModel[] SearchCursor(int startIndex, int endIndex, string orderBy, bool includeDel, string guid = null)
    {
        // Projection initializers reuse the parameter names as keys, which gives the same body
        // shape as SearchWallpaper's explicit names.
        var param = new
        {
            startIndex,
            endIndex,
            orderBy,
            includeDel,
            guid
        };

        return BasicWebAPI<CursorJsonModel>(SearchCursorUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static ThemeJsonModel[] SearchTheme(int startIndex, int endIndex, string orderBy, bool includeDel, string guid = null)
    {
        var param = new
        {
            startIndex,
            endIndex,
            orderBy,
            includeDel,
            guid
        };
        return BasicWebAPI<ThemeJsonModel>(SearchThemeUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }
    /// <summary>
    /// 搜索图标
    /// </summary>
    public static IconJsonModel[] SearchIcon(int startIndex, int endIndex, string orderBy, bool includeDel, string guid = null)
    {
        var param = new
        {
            startIndex,
            endIndex,
            orderBy,
            includeDel,
            guid
        };

        return BasicWebAPI<IconJsonModel>(SearchIconUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }
    public static TaskbarJsonModel[] SearchTaskbar(int startIndex, int endIndex, string orderBy, bool includeDel, string guid = null)
    {
        var param = new
        {
            startIndex,
            endIndex,
            orderBy,
            includeDel,
            guid
        };
        return BasicWebAPI<TaskbarJsonModel>(SearchTaskbarUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }
    public static FileExplorerJsonModel[] SearchExplorer(int startIndex, int endIndex, string orderBy, bool includeDel, string guid = null)
    {
        var param = new
        {
            startIndex,
            endIndex,
            orderBy,
            includeDel,
            guid
        };
        return BasicWebAPI<FileExplorerJsonModel>(SearchExplorerUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }
    public static StartMenuJsonModel[] SearchStartMenu(int startIndex, int endIndex, string orderBy, bool includeDel, string guid = null)
    {
        var param = new
        {
            startIndex,
            endIndex,
            orderBy,
            includeDel,
            guid
        };
        return BasicWebAPI<StartMenuJsonModel>(SearchStartMenuUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static WallpaperJsonModel GetWallpaper(string guid)
    {
        var param = new
        {
            guid = guid
        };

        var models = BasicWebAPI<WallpaperJsonModel>(GetWallpaperByGuidUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
        // The null-conditional covers the null that BasicWebAPI returns on failure; an empty array
        // also gives null here.
        return models?.FirstOrDefault();
    }

    public static PublishVersionJsonModel[] GetPublishVersion(string version, string channel)
    {
        var param = new
        {
            version = version,
            channel = channel
        };

        return BasicWebAPI<PublishVersionJsonModel>(GetPublishVersionUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    /// <summary>
    /// Sends the same version and channel body as GetPublishVersion, but to the push-notification
    /// endpoint.
    /// </summary>
    public static PushNotificationJsonModel[] GetPushNotification(string version, string channel)
    {
        var param = new
        {
            version = version,
            channel = channel
        };

        return BasicWebAPI<PushNotificationJsonModel>(GetPushNotificationUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static AuthorJsonModel GetAuthorInfo(int authorId)
    {
        var param = new
        {
            authorId = authorId
        };

        // GetAuthorInfo and GetAuthorInfoByUserId use the same get_author endpoint and differ only
        // in the key sent, authorId or userId. Only the first returned record is used.
        var models = BasicWebAPI<AuthorJsonModel>(GetAuthorUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));

        if (models != null && models.Length > 0)
            return models[0];

        return null;
    }

    public static AuthorJsonModel GetAuthorInfoByUserId(string userId)
    {
        var param = new
        {
            userId = userId
        };

        var models = BasicWebAPI<AuthorJsonModel>(GetAuthorUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));

        if (models != null && models.Length > 0)
            return models[0];

        return null;
    }

    /// <summary>
    /// eventParam is written in place as a nested JSON object under EventParam, so T can be any
    /// type Newtonsoft can serialize.
    /// </summary>
    public static bool SendWallpaperEvent<T>(string eventName, T eventParam)
    {
        var param = new
        {
            EventName = eventName,
            EventParam = eventParam
        };

        // True only when the server answered 200 and its envelope has is_success set.
        return BasicWebAPI(SendWallpaperEventUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static bool CheckWallpaperMD5(string md5)
    {
        var param = new
        {
            md5 = md5
        };

        return BasicWebAPI(CheckWallpaperMD5Url, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static bool CheckApplyAuthorEnable(string userId)
    {
        var param = new
        {
            userId = userId
        };

        return BasicWebAPI(CheckApplyAuthorEnableUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static void ApplyAuthor(string name, string idcard, string phone, string email, string idcardFront, string idcardBack, string nickeName, string avatar, string userId)
    {
        var param = new
        {
            name = name,
            idcard = idcard,
            phone = phone,
            email = email,
            userId = userId,
            idcardfront = idcardFront,
            idcardback = idcardBack,
            nickname = nickeName,
            avatar = avatar
        };

        // The bool result is dropped, so the caller cannot tell whether the application was
        // accepted.
        BasicWebAPI(ApplyAuthorUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static bool CheckUploadWallpaperEnable(int authorId)
    {
        var param = new
        {
            authorId = authorId
        };

        return BasicWebAPI(CheckUploadWallpaperEnableUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static bool UploadWallpaper(int authorId, string guid, string md5, string name, string extension, int type, int categoryId, string[] tags, string comment, string version)
    {
        var param = new
        {
            authorId = authorId,
            guid = guid,
            md5 = md5,
            name = name,
            type = type,
            categoryId = categoryId,
            tags = tags,
            comment = comment,
            extension = extension,
            version = version,
        };

        return BasicWebAPI(UploadWallpaperByAuthorUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static void GetFinanceInfo()
    {
    }

    public static void Withdrawl()
    {
    }

    public static AdminJsonModel[] Login(string userName, string passWord)
    {
        // userName and passWord travel as given in the JSON body of the POST.
        var param = new
        {
            userName = userName,
            passWord = passWord
        };

        // Returns the matching admin records, or null on a non-200 status, a false is_success or
        // unreadable data.
        return BasicWebAPI<AdminJsonModel>(LoginUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static void CreateAdminInfo(string userName, string passWord)
    {
    }

    public static void UpdateWallpaper()
    {
    }
    /// <summary>
    /// 管理员审核上传壁纸
    /// </summary>
    public static bool ReviewUploadWallpaper(int adminId, bool pass, string rejectReason, int uploadId)
    {
        var param = new
        {
            adminId = adminId,
            pass = pass,
            rejectReason = rejectReason,
            uploadId = uploadId
        };

        return BasicWebAPI(ReviewUploadWallpaperUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static AuthorApplyJsonModel[] GetAuthorApplyByAdmin()
    {
        // Passing null skips the body, so this is a POST with no content.
        return BasicWebAPI<AuthorApplyJsonModel>(GetAuthorApplyByAdminUrl, null);
    }

    public static bool ReviewApplyAuthor(int adminId, bool pass, string rejectReason, int applyId)
    {
        var param = new
        {
            adminId = adminId,
            pass = pass,
            rejectReason = rejectReason,
            applyId = applyId
        };

        return BasicWebAPI(ReviewApplyAuthorUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static UploadWallpaperJsonModel[] GetUploadWallpaperByAdmin()
    {
        return BasicWebAPI<UploadWallpaperJsonModel>(GetUploadWallpaperByAdminUrl, null);
    }

    public static bool UploadWallpaperByAdmin(int adminId, string guid, string md5, string name, string extension, int type, int categoryId, string[] tags, string[] badge, int resolutionSupport)
    {
        var param = new
        {
            adminId = adminId,
            guid = guid,
            md5 = md5,
            name = name,
            type = type,
            badge = badge,
            categoryId = categoryId,
            tags = tags,
            extension = extension,
            resolutionSupport = resolutionSupport
        };

        return BasicWebAPI(UploadWallpaperByAdminUrl, Newtonsoft.Json.JsonConvert.SerializeObject(param));
    }

    public static void ReviewWithDrawl()
    {
    }

    public static void CreateAuthor()
    {
    }

    public static void CreatePublishVersion()
    {
    }

    public static void CreateVIPPrice()
    {
    }

    public static void CreateABTest()
    {
    }

    public static void CreateBubbleText()
    {
    }

    /// <summary>
    /// Sends a POST to url, reads the CommonResponseJsonModel envelope and turns its data string
    /// into T[]. data may be an array of QuerySet&lt;T&gt; records, whose fields are kept with pk
    /// copied into Id, or a plain array of T. The result is null on a non-200 status, an unreadable
    /// envelope or a false is_success.
    /// </summary>
    public static T[] BasicWebAPI<T>(string url, string param) where T : PrimaryKeyJsonModel
    {
        var request = new RestRequest(url);

        //不为空时携带体参数
        if (!string.IsNullOrEmpty(param))
        {
            request.AddJsonBody(param);
        }

        //response中可以处理空的情况，为了更灵活一些
        var response = client.Post(request);

        // Any status other than 200 counts as failure, including other 2xx codes such as 204.
        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            Console.WriteLine("请求失败");
            return null;
        }

        // The body must be the envelope object; a bare array or malformed text makes ConvertJson
        // return null, and the next check turns that into a null result.
        var commonResponse = ConvertJson<CommonResponseJsonModel>(response.Content);

        if (commonResponse == null || !commonResponse.is_success)
            return null;

        // First tries to read data as QuerySet<T> records. A plain array of T usually has no pk
        // key, so pk stays 0 and the test below sends it to the plain path. Data that is a JSON
        // object rather than an array makes this return null.
        var querySets = ConvertJson<QuerySet<T>[]>(commonResponse.data);

        // Only the first record's pk is checked. For example, data
        // [{"model":"x","pk":7,"fields":{...}}] gives one T with Id 7, while [{"name":"a"}] reads
        // as pk 0 and goes to the else branch.
        if (querySets != null && querySets.Length > 0 && querySets[0].pk > 0)
        { //如果是二级Data序列化的
            var models = new List<T>();
            foreach (var query in querySets)
            {
                // The record's pk is written into Id, which the PrimaryKeyJsonModel constraint
                // provides, so callers see the key on the model itself.
                query.fields.Id = query.pk;
                models.Add(query.fields);
            }
            return models.ToArray();
        }
        else
        {
            // Reads the same data string again as a plain T[]. The result is null when data is
            // absent, invalid or not an array, and an empty array when data is [].
            var data = ConvertJson<T[]>(commonResponse.data);
            return data;
        }
    }

    /// <summary>
    /// Runs the same request and envelope checks as the generic overload, for endpoints where only
    /// success matters; the data field is ignored.
    /// </summary>
    public static bool BasicWebAPI(string url, string param)
    {
        var request = new RestRequest(url);

        //不为空时携带体参数
        if (!string.IsNullOrEmpty(param))
        {
            request.AddJsonBody(param);
        }

        //response中可以处理空的情况，为了更灵活一些
        var response = client.Post(request);

        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            Console.WriteLine("请求失败");
            return false;
        }

        var commonResponse = ConvertJson<CommonResponseJsonModel>(response.Content);
        // A missing envelope counts as failure, so the result is true only for a 200 reply whose
        // JSON has is_success true.
        return commonResponse != null && commonResponse.is_success;
    }

    /// <summary>
    /// Returns default(T) for null, empty or malformed JSON, or JSON of another shape than T,
    /// instead of throwing.
    /// </summary>
    public static T ConvertJson<T>(string json)
    {
        // Null or empty text returns default(T) without parsing; for a class or array T that
        // default is null.
        if (!string.IsNullOrEmpty(json))
        {
            //验证 JSON 合法性
            if (IsValidJson(json))
            {
                // Validity is checked with System.Text.Json first, but the result is built with
                // Newtonsoft.Json, so a string both accept still goes through Newtonsoft's own
                // mapping, which refuses a shape that does not fit T.
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    // JsonSerializationException and JsonReaderException both derive from
                    // JsonException, so both land here; other exception types still propagate.
                    return default(T);
                }
            }
            else
            {
                Console.WriteLine("Json 不合法");
                return default(T);
            }
        }
        else
        {
            Console.WriteLine("json 为null");
            return default(T);
        }
    }
    /// <summary>
    /// Uses System.Text.Json's default parser, which is stricter than Newtonsoft. Comments,
    /// trailing commas and single-quoted strings fail here, so such text is rejected even where
    /// Newtonsoft could read it.
    /// </summary>
    static bool IsValidJson(string input)
    {
        try
        {
            // 尝试解析 JSON 字符串
            System.Text.Json.JsonDocument.Parse(input);

            // 如果没有抛出异常，则该字符串是有效的 JSON
            return true;
        }
        catch (Exception)
        {
            // Every exception, not only a JSON parse error, is taken to mean invalid input, so the
            // caller only ever sees true or false.
            return false;
        }
    }
}
