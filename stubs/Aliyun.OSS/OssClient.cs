// Stand-in for the outside package Aliyun.OSS (Aliyun cloud object storage client): only what
// Voice uses. No cloud is reached: an upload writes the object's bytes into the app's data folder
// ($VOICE_DATA_DIR, else LocalApplicationData/Voice) under oss/<bucket>/<key>, and a delete
// removes that file. A put answers status OK with the MD5 of the bytes as ETag, as OSS does.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Aliyun.OSS.Common;

namespace Aliyun.OSS.Common
{
    public class OssException : Exception
    {
        public OssException(string errorCode, string message) : base(message) { ErrorCode = errorCode; }
        public string ErrorCode { get; }
        public string RequestId { get; set; } = "";
        public string HostId { get; set; } = "";
    }
}

namespace Aliyun.OSS
{
    public class PutObjectResult
    {
        public HttpStatusCode HttpStatusCode { get; set; }
        public string ETag { get; set; }
        /// <summary>The body of OSS's answer (empty for a plain put).</summary>
        public Stream ResponseStream { get; set; } = new MemoryStream();
    }

    public class OssClient
    {
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
        }

        public PutObjectResult PutObject(string bucketName, string key, string fileToUpload)
        {
            using (var file = File.OpenRead(fileToUpload))
                return PutObject(bucketName, key, file);
        }

        public PutObjectResult PutObject(string bucketName, string key, Stream content)
        {
            var path = ObjectPath(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            byte[] hash;
            using (var file = File.Create(path))
            {
                content.CopyTo(file);
                file.Position = 0;
                using (var md5 = MD5.Create())
                    hash = md5.ComputeHash(file);
            }
            Console.WriteLine("[oss] stored " + bucketName + "/" + key);
            return new PutObjectResult
            {
                HttpStatusCode = HttpStatusCode.OK,
                ETag = BitConverter.ToString(hash).Replace("-", ""),
            };
        }

        /// <summary>Puts the file on a worker thread and then calls callback.</summary>
        public IAsyncResult BeginPutObject(string bucketName, string key, string fileToUpload, AsyncCallback callback, object state)
        {
            var task = Task.Factory.StartNew(s => PutObject(bucketName, key, fileToUpload), state);
            if (callback != null)
                task.ContinueWith(t => callback(t));
            return task;
        }

        public void DeleteObject(string bucketName, string key)
        {
            var path = ObjectPath(bucketName, key);
            if (File.Exists(path))
                File.Delete(path);
        }

        static string ObjectPath(string bucketName, string key)
        {
            if (string.IsNullOrEmpty(bucketName))
                throw new OssException("InvalidBucketName", "The specified bucket is not valid.");
            if (string.IsNullOrEmpty(key) || key.Contains(".."))
                throw new OssException("InvalidObjectName", "The specified object is not valid.");
            var dir = Environment.GetEnvironmentVariable("VOICE_DATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Voice");
            return Path.Combine(dir, "oss", bucketName, key.TrimStart('/'));
        }
    }
}
