/*
 * Uploads local files and streams to an Aliyun OSS bucket and deletes objects from it, using
 * static connection settings shared by the upload and delete methods. Each of those methods checks
 * the shared CDNSettingDataInfo and, while its AccessKeyId is null or empty, fetches settings from
 * FoundService before building a new OssClient into Client_OSS. The PutFile overloads return Host,
 * a slash and the object key on success, or null on any failure. AsyncPutObjectAsync only starts
 * an upload and rethrows errors. Stream uploads are first screened by their first two bytes.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Voice.Services;
using Voice.Models;
using System.IO;

namespace Voice.Controls
{
    /// <summary>
    /// All members are static, so instances carry no state and every caller shares the same
    /// settings and client.
    /// </summary>
    class Upload
    {
        /// <summary>
        /// Each upload or delete call overwrites this with a new client built from whatever
        /// CDNSettingDataInfo holds at that moment.
        /// </summary>
        static OssClient Client_OSS = null;
        static AutoResetEvent _event = new AutoResetEvent(false);

        /// <summary>
        /// Public and static, so other code may replace it; the methods here refetch only while its
        /// AccessKeyId is null or empty, and never once a non-empty key is loaded.
        /// </summary>
        public static CDNSettingData CDNSettingDataInfo = new CDNSettingData();

        public Upload()
        {

        }

        /// <summary>
        ///  上传文件到阿里云 异步
        /// </summary>
        /// <param name="file_name">文件名 eg:Test.txt</param>
        /// <param name="file_path">文件本地路径 eg:C:/test/Test.txt</param>
        public static async Task AsyncPutObjectAsync(string file_name, string file_path,AsyncCallback callback, object state)
        {

            // Failures are logged to the console and rethrown, so the returned task faults instead
            // of completing normally.
            try
            {
                if (CDNSettingDataInfo.AccessKeyId == null || CDNSettingDataInfo.AccessKeyId.Length == 0)
                {
                    FoundService Found = new FoundService();
                    CDNSettingData obj = await Found.GetCDNSettingAsync(true);
                    // A null settings result leaves the old settings in place, and the client
                    // below is still built from them.
                    if (obj != null)
                        CDNSettingDataInfo = obj;
                }

                Client_OSS = new OssClient(CDNSettingDataInfo.Endpoint, CDNSettingDataInfo.AccessKeyId, CDNSettingDataInfo.AccessKeySecret);

                // Begin/end pattern: the task completes once the request has been started, and the
                // outcome reaches callback together with state.
                Client_OSS.BeginPutObject(CDNSettingDataInfo.Bucket, file_name, file_path, callback, state);
            }
            catch (OssException ex)
            {
                Console.WriteLine("Failed with error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
                ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
                throw;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Decodes only what a single Read of up to 4096 bytes returns, using Encoding.Default,
        /// whose encoding depends on the runtime; the response stream is disposed afterwards.
        /// </summary>
        private static string GetCallbackResponse(PutObjectResult putObjectResult)
        {
            string str = null;

            using (Stream stream = putObjectResult.ResponseStream)
            {
                byte[] data = new byte[4096];
                int length = stream.Read(data, 0, data.Length);
                str = Encoding.Default.GetString(data, 0, length);
            }

            return str;
        }

        /// <summary>
        /// 上传文件到阿里云
        /// </summary>
        /// <param name="objectName">文件名 eg:Test.Txt</param>
        /// <param name="localFilename">文件本地路径 eg:C:/test/Test.txt</param>
        public static async Task<string> PutFile(string objectName, string localFilename)
        {
            // Success needs HTTP 200 and a non-empty ETag; every other outcome, a thrown exception
            // included, yields null, so callers cannot tell the causes apart.
            try
            {
                if (CDNSettingDataInfo.AccessKeyId == null || CDNSettingDataInfo.AccessKeyId.Length == 0)
                {
                    FoundService Found = new FoundService();
                    CDNSettingData obj = await Found.GetCDNSettingAsync(true);
                    // Here, as in the next overload, a null settings result ends the call with
                    // null and no upload attempt.
                    if (obj != null)
                    {
                        CDNSettingDataInfo = obj;
                        Client_OSS = new OssClient(CDNSettingDataInfo.Endpoint, CDNSettingDataInfo.AccessKeyId, CDNSettingDataInfo.AccessKeySecret);
                        PutObjectResult putObjectResult = Client_OSS.PutObject(CDNSettingDataInfo.Bucket, objectName, localFilename);
                        if (putObjectResult.HttpStatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // A null ETag would throw here and be caught below, also giving null.
                            if (putObjectResult.ETag.Length > 0)
                            {
                                // One slash is added with no trimming, so Host h and objectName
                                // a/b.txt give h/a/b.txt.
                                return CDNSettingDataInfo.Host + "/" + objectName;
                            }
                        }
                    }

                }
                else
                {
                    Client_OSS = new OssClient(CDNSettingDataInfo.Endpoint, CDNSettingDataInfo.AccessKeyId, CDNSettingDataInfo.AccessKeySecret);
                    PutObjectResult putObjectResult = Client_OSS.PutObject(CDNSettingDataInfo.Bucket, objectName, localFilename);
                    if (putObjectResult.HttpStatusCode == System.Net.HttpStatusCode.OK)
                    {
                        if (putObjectResult.ETag.Length > 0)
                        {
                            return CDNSettingDataInfo.Host + "/" + objectName;
                        }
                    }
                }
                return null;

            }
            catch (OssException ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
                return null;
            }


        }
        /// <summary>
        /// Uploads a local file under a generated key and returns its address, or null on failure
        /// or when settings cannot be loaded.
        /// </summary>
        public static async Task<string> PutFile(string localFilename)
        {
            Random random = new Random();
            // GetExtension keeps the leading dot and gives an empty string for a name without one;
            // the ?? covers a null result.
            string end = Path.GetExtension(localFilename) ?? string.Empty;
            //获取今天的日期并按照yyyyMM格式转换为字符串
            string today = DateTime.Now.ToString("yyyyMM");
            // Key is the local month folder, then file time and a random number run together, then
            // the extension; e.g. file time 1000, random 42 and .mp3 give yyyyMM/100042.mp3.
            string file_name = today + "/" + DateTime.Now.ToFileTimeUtc().ToString() + random.Next().ToString() + end;
            try
            {
                if (CDNSettingDataInfo.AccessKeyId == null || CDNSettingDataInfo.AccessKeyId.Length == 0)
                {
                    FoundService Found = new FoundService();
                    CDNSettingData obj = await Found.GetCDNSettingAsync(true);
                    if (obj != null)
                    {

                        CDNSettingDataInfo = obj;

                        Client_OSS = new OssClient(CDNSettingDataInfo.Endpoint, CDNSettingDataInfo.AccessKeyId, CDNSettingDataInfo.AccessKeySecret);
                        PutObjectResult putObjectResult = Client_OSS.PutObject(CDNSettingDataInfo.Bucket, file_name, localFilename);
                        if (putObjectResult.HttpStatusCode == System.Net.HttpStatusCode.OK)
                        {
                            if (putObjectResult.ETag.Length > 0)
                            {
                                // Host is joined here with one slash, whether or not it ends in
                                // one.
                                return CDNSettingDataInfo.Host.TrimEnd('/') + "/" + file_name;
                            }
                        }
                    }

                }
                else
                {
                    Client_OSS = new OssClient(CDNSettingDataInfo.Endpoint, CDNSettingDataInfo.AccessKeyId, CDNSettingDataInfo.AccessKeySecret);
                    PutObjectResult putObjectResult = Client_OSS.PutObject(CDNSettingDataInfo.Bucket, file_name, localFilename);
                    if (putObjectResult.HttpStatusCode == System.Net.HttpStatusCode.OK)
                    {
                        if (putObjectResult.ETag.Length > 0)
                        {
                            return CDNSettingDataInfo.Host.TrimEnd('/') + "/" + file_name;
                        }
                    }
                }



            }
            catch (OssException ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
            }
            // Reached after a caught exception or any unsuccessful path, including a failed
            // settings load.
            return null;
        }

        /// <summary>
        /// Accepts only streams whose first two bytes match an entry in IsAllowedExtension; any
        /// other stream returns null before any network call.
        /// </summary>
        public static async Task<string> PutFile(System.IO.Stream stream)
        {
            string ext;
            // A stream that cannot be read makes the BinaryReader inside throw here, outside the
            // try, so the task faults instead of returning null. Reading the header advances the
            // stream.
            if (!IsAllowedExtension(stream, out ext))
            {
                return null;
            }
            
            Random random = new Random();
            //获取今天的日期并按照yyyyMM格式转换为字符串
            string today = DateTime.Now.ToString("yyyyMM");
            // Same key scheme as the path overload, but with the detected extension, e.g.
            // yyyyMM/100042.png.
            string file_name = today + "/" + DateTime.Now.ToFileTimeUtc().ToString() + random.Next().ToString() + "." + ext;
            try
            {
                // A null settings result keeps the old settings, and the upload is still
                // attempted.
                if (CDNSettingDataInfo.AccessKeyId == null || CDNSettingDataInfo.AccessKeyId.Length == 0)
                {
                    FoundService Found = new FoundService();
                    CDNSettingData obj = await Found.GetCDNSettingAsync(true);
                    if (obj != null)
                        CDNSettingDataInfo = obj;
                }

                Client_OSS = new OssClient(CDNSettingDataInfo.Endpoint, CDNSettingDataInfo.AccessKeyId, CDNSettingDataInfo.AccessKeySecret);

                // StreamToBytes needs Length and Seek support; without them it throws, and the
                // catch below turns that into null. Its final seek leaves stream at position 0
                // before the stream is handed to PutObject.
                Stream handlerStream = new MemoryStream(StreamToBytes(stream));

                PutObjectResult putObjectResult = Client_OSS.PutObject(CDNSettingDataInfo.Bucket, file_name, stream);
                if (putObjectResult.HttpStatusCode == System.Net.HttpStatusCode.OK)
                {
                    if (putObjectResult.ETag.Length > 0)
                    {
                        return CDNSettingDataInfo.Host.TrimEnd('/') + "/" + file_name;
                    }
                }
                // Only this path closes the caller's stream; the success and exception paths leave
                // it open.
                stream.Close();

                return null;
            }
            catch (OssException ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns true whenever DeleteObject does not throw and false on any exception; a null
        /// settings result keeps the old settings and the delete is still tried.
        /// </summary>
        public static async Task<bool> deleteObject(string objectName)
        {
            try
            {
                if (CDNSettingDataInfo.AccessKeyId == null ||  CDNSettingDataInfo.AccessKeyId.Length == 0)
                {
                    FoundService Found = new FoundService();
                    CDNSettingData obj = await Found.GetCDNSettingAsync(true);
                    if (obj != null)
                        CDNSettingDataInfo = obj;

                }
                Client_OSS = new OssClient(CDNSettingDataInfo.Endpoint, CDNSettingDataInfo.AccessKeyId, CDNSettingDataInfo.AccessKeySecret);
                Client_OSS.DeleteObject(CDNSettingDataInfo.Bucket, objectName);
                return true;

            }
            catch (OssException ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed with error info: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The first four values equal the strings IsAllowedExtension compares against. Names that
        /// share a value, such as DOC, XLS, DOCX and XLSX, are equal, so converting that number
        /// back gives only one of those names.
        /// </summary>
        public enum FileExtension
        {
            //JPEG图像
            JPG = 255216,
            GIF = 7173,
            BMP = 6677,
            PNG = 13780,
            COM = 7790,
            EXE = 7790,
            DLL = 7790,
            RAR = 8297,
            ZIP = 8075,
            XML = 6063,
            HTML = 6033,
            ASPX = 239187,
            CS = 117115,
            JS = 119105,
            TXT = 210187,
            SQL = 255254,
            BAT = 64101,
            BTSEED = 10056,
            RDP = 255254,
            PSD = 5666,
            PDF = 3780,
            CHM = 7384,
            LOG = 70105,
            REG = 8269,
            HLP = 6395,
            DOC = 208207,
            XLS = 208207,
            DOCX = 208207,
            XLSX = 208207,
        }

        /// <summary>
        /// Writes each of two bytes as decimal text and joins them, then looks the result up in a
        /// four-entry list; e.g. bytes 7 and 5 give 75, which matches nothing, so the result is
        /// false with fExt empty. Fewer than two bytes make ReadByte throw, and that is caught as
        /// false.
        /// </summary>
        private static bool IsAllowedExtension(Stream fs, out string fExt)
        {
            bool IsAllowed = false;
            BinaryReader r = new BinaryReader(fs);
            string fileclass = "";
            fExt = "";
            byte buffer;
            try
            {
                buffer = r.ReadByte();
                fileclass = buffer.ToString();
                buffer = r.ReadByte();
                fileclass += buffer.ToString();
            }
            catch
            {
                return IsAllowed;
            }
            // Entries pair by index with extMatch, so both arrays must keep the same length and
            // order.
            string[] extension = new[] { "255216", "7173", "6677", "13780" };
            string[] extMatch = new[] { "jpg", "gif", "bmp", "png" };
            for (int i = 0; i < extension.Length; i++)
            {
                if (fileclass == extension[i])
                {
                    fExt = extMatch[i];
                    IsAllowed = true;
                    break;
                }
            }
            return IsAllowed;
        }

        /// <summary>
        /// Allocates stream.Length bytes, reads from the current position with one Read call, then
        /// seeks back to 0 whatever was read.
        /// </summary>
        public static byte[] StreamToBytes(Stream stream)
        {
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            // 设置当前流的位置为流的开始
            stream.Seek(0, SeekOrigin.Begin);
            return bytes;
        }

        /// <summary>
        /// Wraps the given array without copying it, so writes through the stream change the
        /// caller's array.
        /// </summary>
        public static Stream BytesToStream(byte[] bytes)
        {
            return new MemoryStream(bytes);
        }
    }
}
