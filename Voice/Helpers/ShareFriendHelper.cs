/*
 * Holds share-related enums for channels, content kinds and source pages, plus a lookup that picks
 * a share image URL for a page type.
 */
using System;
using Xamarin;
using Xamarin.Forms;
using Voice.Services;
using Voice.Models;

namespace Voice.Helpers
{
    public class ShareFriendHelper
    {
        /// <summary>
        /// Values start at 1, so default(ShareChannel), which is 0, matches no named channel.
        /// </summary>
        public enum ShareChannel
        {
            Wechat = 1,
            WechatMoments = 2,
            QQ = 3,

        }
        public enum ShareContentType
        {
            TitleContentSmallImage = 1,
            ImageOnly = 2
        }

        public enum ShareFriendType
        {
            AboutMePage = 1,
            SkillsSpecificationsPage = 2,
            LobbyPage = 3,
            BossOrdersPage = 4,
            BargainPage = 5,
            PullNewUserPage = 6,
            RewardVideoPage  = 7,
            MatchPage = 8,
            MatchPagePromotion = 9,
            MatchPageDuiJue = 10
        }
		

        public string GetShareTitle()
        {
            return null;
		}

        public static string GetShareMediaImageUrl(ShareFriendType shareType)
        {
			string url = "";

            Random rd = new Random();

            // Only PullNewUserPage gets an image, and every other type returns the empty string.
            // Next(1, 6) yields 1 to 5, so the file name ends in pullnew1.png through
            // pullnew5.png.
            if (shareType == ShareFriendType.PullNewUserPage)
            {
                //创建随机数

                int pick = rd.Next(1, 6);
                url = "https://share.example/app/html5/share/mediaimages/pullnew" + pick.ToString() + ".png";
            }

            return url;
        }

    }

}
