/*
 * Reply envelope carrying storage settings as strings: key id and secret, bucket, endpoint and
 * host.
 */
namespace Voice.Models
{
    public class CDNSettingData
    {
        public string AccessKeyId { get; set; }

        public string AccessKeySecret { get; set; }

        public string Bucket { get; set; }

        public string Endpoint { get; set; }

        public string Host { get; set; }
    }

    public class CDNSetting
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }
        public CDNSettingData data { get; set; }
    }
}
