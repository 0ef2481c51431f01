using System;
using System.Collections.Generic;
using System.Text;
using COSXML;
using COSXML.Model.Object;
using COSXML.Auth;
using COSXML.Transfer;
using COSXML.Common;
using COSSTS;
using COSXML.Model.Bucket;
using COSXML.Model.Tag;

namespace Wallpaper.DataSource.Manager
{
    /// <summary>
    /// Singleton wrapper around a COS client. InitCosXml must be called before any other method,
    /// because every request goes through cosXml and that field starts out null.
    /// </summary>
    public class TencentCosManager
    {
        private static TencentCosManager instance;
        private static readonly object lockObject = new object();
        
        /// <summary>
        /// 安全凭据信息
        /// </summary>
        private string secretId = "temp-secret-id";
        private string secretKey = "temp-secret-key";

        private CosXmlServer cosXml;

        private string nextMarker;

        private string region = "ap-shanghai";//地域名称
        private string bucket = "bucket-guangzhou-1250000000";//存储桶名称，命名规则为[bucket名]-[appid]

        public static TencentCosManager Instance
        {
            get
            {
                // Double-checked locking. The outer check skips the lock once the instance exists.
                // The inner check stops two threads that both saw null from each creating an
                // instance.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new TencentCosManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Asks STS for temporary credentials that allow the upload, existence-check and listing
        /// actions below, on this bucket and region, for 1800 seconds. The long-term secretId and secretKey are used only
        /// to sign this request. InitCosXml reads the "Credentials" entry of the returned
        /// dictionary.
        /// </summary>
        private Dictionary<string, object> GetCredential()
        {

            // "*" lets the temporary key act on any object path in the bucket.
            string allowPrefix = "*";
            // Upload actions, and the existence check and listing that DoesObjectExist and the
            // listing methods make.
            string[] actions = {
            // 简单上传
            "name/cos:PutObject",
            // 表单上传、小程序上传
            "name/cos:PostObject",
            // 分块上传：初始化分块
            "name/cos:InitiateMultipartUpload",
            // 分块上传：查询 bucket 里面的分块上传的块
            "name/cos:ListMultipartUploads",
            // 分块上传：查询 bucket 里面的分块上传合并完成的块
            "name/cos:ListParts",
            // 分块上传：上传分块块
            "name/cos:UploadPart",
            // 分块上传：完成分块上传
            "name/cos:CompleteMultipartUpload",
            // 查询对象是否存在
            "name/cos:HeadObject",
            // 列出存储桶中的对象
            "name/cos:GetBucket"
                };


            Dictionary<string, object> config = new Dictionary<string, object>();
            config.Add("bucket", bucket);
            config.Add("region", region);
            config.Add("allowPrefix", allowPrefix);
            config.Add("allowActions", actions);
            // The temporary key lasts 30 minutes (1800 seconds).
            config.Add("durationSeconds", 1800);
            config.Add("secretId", secretId);
            config.Add("secretKey", secretKey);


            // 临时密钥生成
            Dictionary<string, object> credential = STSClient.genCredential(config);
            // Prints only the keys of the STS response, never the values.
            foreach (KeyValuePair<string, object> item in credential)
            {
                Console.WriteLine("{0}", item.Key.ToString());
            }

            return credential;
        }

        public void InitCosXml()
        {

            var dictionary = GetCredential();
            // Indexing throws if the STS response has no "Credentials" entry. If the entry is not
            // a JObject, credential is null and the lookups below throw.
            var credential = dictionary["Credentials"] as Newtonsoft.Json.Linq.JObject;
            CosXmlConfig config = new CosXmlConfig.Builder()
               .SetRegion(region)
               .Build();

            // The client uses a 600-second key window, e.g. 1700000000 to 1700000600, which fits
            // inside the 1800 seconds STS granted.
            long startTime = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
            long keyDuration = startTime + 600;
            QCloudCredentialProvider qCloudCredentialProvider = new DefaultSessionQCloudCredentialProvider(
             credential["TmpSecretId"].ToString(),
             credential["TmpSecretKey"].ToString(),
             startTime,
             keyDuration,
             credential["Token"].ToString()
            );

            this.cosXml = new CosXmlServer(config, qCloudCredentialProvider);
        }

        /// <summary>
        /// Uploads content as UTF-8 bytes under key in the bucket. Returns false instead of throwing
        /// on any COS client or server exception. The optional action runs on every progress
        /// callback and receives no progress values.
        /// </summary>
        public bool PutObjectByte(string key, string content,Action action = null)
        {
            try
            {
                PutObjectRequest request = new PutObjectRequest(bucket, key, System.Text.Encoding.UTF8.GetBytes(content));
                request.SetCosProgressCallback(delegate (long completed, long total)
                {
                    action?.Invoke();
                });

                PutObjectResult result = cosXml.PutObject(request);

                return result.IsSuccessful();
            }
            catch (COSXML.CosException.CosClientException)
            {
                return false;
            }
            catch (COSXML.CosException.CosServerException)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断指定对象是否存在
        /// </summary>
        /// <returns></returns>
        public bool DoesObjectExist(string key)
        {
            // A client or server error also gives false, so false does not prove the object is
            // absent.
            try
            {
                DoesObjectExistRequest request = new DoesObjectExistRequest(bucket, key);
                return cosXml.DoesObjectExist(request);
            }
            catch (COSXML.CosException.CosClientException)
            {
                return false;
            }
            catch (COSXML.CosException.CosServerException)
            {
                return false;
            }
        }
        /// <summary>
        /// 列出下一页
        /// </summary>
        public void GetBucketNextPage()
        {
            // Lists the bucket from nextMarker onward and only prints the result; the marker then
            // moves on, so repeated calls page through the bucket.
            try
            {
                GetBucketRequest request = new GetBucketRequest(bucket);
                request.SetMarker(nextMarker);
                GetBucketResult result = cosXml.GetBucket(request);
                ListBucket listBucket = result.listBucket;
                nextMarker = listBucket.nextMarker;

                Console.WriteLine(result.GetResultInfo());
            }
            catch (COSXML.CosException.CosClientException clientEx)
            {
                Console.WriteLine("CosClientException: " + clientEx);
            }
            catch (COSXML.CosException.CosServerException serverEx)
            {
                Console.WriteLine("CosServerException: " + serverEx.GetInfo());
            }
        }

        /// <summary>
        /// 通过目录列出
        /// </summary>
        public List<string> GetBucketWithDelimiter(string key)
        {
            // Returns only object keys directly under the given directory key, e.g. "dir/". With
            // "/" as the delimiter, deeper paths are grouped into common prefixes, which are read
            // but not returned. Returns null on COS errors, so callers must tell null apart from an empty
            // list.
            try
            {
                List<string> list = new List<string>();
                GetBucketRequest request = new GetBucketRequest(bucket);
                request.SetPrefix(key);//设置路径前缀
                request.SetDelimiter("/");//设置分隔符，一般为“/”
                GetBucketResult result = cosXml.GetBucket(request);
                ListBucket listBucket = result.listBucket;
                List<ListBucket.Contents> contentsList = listBucket.contentsList;
                List<ListBucket.CommonPrefixes> commonPrefixesList = listBucket.commonPrefixesList;
                foreach (ListBucket.Contents contents in contentsList)
                {
                    list.Add(contents.key);
                }
                return list;
            }
            catch (COSXML.CosException.CosClientException)
            {
                return null;
            }
            catch (COSXML.CosException.CosServerException)
            {
                return null;
            }
        }
    }
}
