using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Voice.Helpers;

namespace Voice.Models
{
    /// <summary>
    /// Reply of found/getsubfound, found/getsubfoundpage and the recommended-posts request: a page
    /// of posts (dynamics).
    /// </summary>
    public class UserDynamic
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserDynamicData> data { get; set; } = new List<UserDynamicData>();
    }

    /// <summary>
    /// One post: text with photos (dynamic_type 0) or a video (1), its author, place and counts.
    /// The same fields are cached in DynamicDB.
    /// </summary>
    public class UserDynamicData
    {
        public int subscribe_id { get; set; }
        public int subscribe_user_id { get; set; }
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        /// <summary>The photo addresses, as a JSON array or separated by commas.</summary>
        public string img_url { get; set; }
        public string video_url { get; set; }
        public string dynamic_txt { get; set; }
        public long create_time { get; set; }
        public decimal local_longitude { get; set; }
        public decimal local_latitude { get; set; }
        public string local_name { get; set; }
        public int hb_id { get; set; }
        public string hb_name { get; set; }
        public string hb_unit { get; set; }
        public int sexuality { get; set; }
        /// <summary>Unix time of the author's birthday.</summary>
        public long birthdate { get; set; }
        public int vip_level { get; set; }
        public int dynamic_type { get; set; }
        public int bill_count { get; set; }
        public int rate { get; set; }
        public int hot_type { get; set; }
        public int comment_count { get; set; }
        public int praise_count { get; set; }
        public int gift_count { get; set; }
        public string naming { get; set; }
        public string naming_type { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public string thumbnail_img { get; set; }
        public string thumbnail_img_dynamic { get; set; }

        /// <summary>The author's age from birthdate.</summary>
        [JsonIgnore]
        public int age => birthdate == 0 ? 0 : Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(birthdate));

        /// <summary>The photo addresses of img_url.</summary>
        [JsonIgnore]
        public List<string> img_list
        {
            get
            {
                if (string.IsNullOrWhiteSpace(img_url))
                    return new List<string>();
                string text = img_url.Trim();
                if (text.StartsWith("["))
                {
                    try
                    {
                        return JsonConvert.DeserializeObject<List<string>>(text) ?? new List<string>();
                    }
                    catch (JsonException)
                    {
                    }
                }
                return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            }
        }

        /// <summary>One entry per photo (or the video's cover), for the post's image layout.</summary>
        [JsonIgnore]
        public List<DynamicImage> img_url_list
        {
            get
            {
                List<string> list = img_list;
                if (dynamic_type == 1)
                    list = new List<string> { string.IsNullOrEmpty(thumbnail_img) ? video_url : thumbnail_img };
                return list.Select(url => new DynamicImage
                {
                    img_url = url,
                    img_list = list,
                    dynamic_type = dynamic_type,
                    img_count = list.Count,
                    width = width,
                    height = height,
                }).ToList();
            }
        }
    }

    /// <summary>One photo of a post, with the post's other photos for the photo browser.</summary>
    public class DynamicImage
    {
        public string img_url { get; set; }
        public List<string> img_list { get; set; } = new List<string>();
        public int dynamic_type { get; set; }
        public int img_count { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>Reply of found/getfoundcomment: a page of comments on a post.</summary>
    public class UserDynamicComment
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserDynamicCommentData> data { get; set; } = new List<UserDynamicCommentData>();
    }

    /// <summary>Reply of found/savedynamicomment: the comment just saved.</summary>
    public class DynamicComment
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserDynamicCommentData data { get; set; }
    }

    public class UserDynamicCommentData
    {
        public long comment_id { get; set; }
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public string content { get; set; }
        public long create_time { get; set; }

        [JsonIgnore]
        public string create_time_dt => Helper.GetDateTimeFromUnixTime(create_time).ToString("yyyy-MM-dd HH:mm");
    }

    /// <summary>Reply of found/getfoundpraise: a page of likes on a post.</summary>
    public class UserDynamicPraise
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserDynamicPraiseData> data { get; set; } = new List<UserDynamicPraiseData>();
    }

    /// <summary>Reply of found/savedynamicpraise: the like just saved.</summary>
    public class DynamicPraise
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserDynamicPraiseData data { get; set; }
    }

    public class UserDynamicPraiseData
    {
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public long create_time { get; set; }
    }

    /// <summary>Reply of found/getfoundgift: a page of gifts sent to a post.</summary>
    public class UserDynamicGift
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserDynamicGiftData> data { get; set; } = new List<UserDynamicGiftData>();
    }

    public class UserDynamicGiftData
    {
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public int product_id { get; set; }
        public string product_name { get; set; }
        public string product_img { get; set; }
        public int product_count { get; set; }
        public long create_time { get; set; }
    }
}
