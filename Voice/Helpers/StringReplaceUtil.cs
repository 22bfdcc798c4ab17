/*
 * Masks user names, ID card numbers, phone numbers and bank card numbers by replacing middle
 * characters with '*'. Each public method picks a regex whose lookbehind and lookahead set how
 * many characters stay visible at each end, and replaceAction replaces every match.
 */
using System;
using System.Text.RegularExpressions;

namespace Voice.Helpers
{
    public class StringReplaceUtil
    {
        /**
         * 用户名转星号
         * @param userName
         * @return
         */
        public static string userNameReplaceWithStar(string userName)
        {
            string result = "";
            if (userName == null)
            {
                userName = "";
            } 
            int length = userName.Length;
            // Null, empty and one-character names all become a single '*'.
            if ( length <=1) {
                result = "*";
            } else if (length == 2) {
                // The zero-length lookbehind keeps only the last character: "ab" becomes "*b".
                string regular = "(?<=\\w{0})\\w(?=\\w{1})";
                result = replaceAction(userName, regular);

            } else if (length >= 3 && length <=6) {
                // Each word character with at least one before and one after is masked, so "abcde"
                // becomes "a***e".
                string regular = "(?<=\\w{1})\\w(?=\\w{1})";
                result = replaceAction(userName,regular);
            } else if (length == 7) {
                string regular = "(?<=\\w{1})\\w(?=\\w{2})";
                result = replaceAction(userName, regular);
            }else if (length == 8) {
                string regular = "(?<=\\w{2})\\w(?=\\w{2})";
                result = replaceAction(userName, regular);
            }else if (length == 9) {
                string regular = "(?<=\\w{2})\\w(?=\\w{3})";
                result = replaceAction(userName, regular);
            }else if (length == 10) {
                string regular = "(?<=\\w{3})\\w(?=\\w{3})";
                result = replaceAction(userName, regular);
            }else if(length >= 11)  {
                // Names of 11 or more characters keep three leading and four trailing characters:
                // "abcdefghijk" becomes "abc****hijk".
                string regular = "(?<=\\w{3})\\w(?=\\w{4})";
                result = replaceAction(userName, regular);
            }
            return result;
        }
        /**
         * 替换正则表达式匹配到的字符串
         * @param username
         * @return
         */
        private static string replaceAction(string username, string regular){
            // A non-word character breaks the lookarounds, so characters next to spaces or
            // punctuation may stay unmasked.
            Regex sub = new Regex(regular);
            return sub.Replace(username, "*");
        }

        /**
         * 身份证号隐藏处理
         * @param idCard
         * @return
         */
        public static string idCardReplaceWithStar(string idCard){
            if (idCard == null || idCard.Length < 18) {
                return null;
            }
            string regular = "(?<=\\w{4})\\w(?=\\w{4})";
            return replaceAction(idCard,regular);

        }
        /**
        * 电话号码隐藏处理
        * @param idCard
        * @return
        */
        public static string mobileReplaceWithStar(string idCard){
            if (idCard == null || idCard.Length < 11) {
                return null;
            }
            // Keeps three leading and four trailing digits: "12345678901" becomes "123****8901".
            string regular = "(?<=\\d{3})\\d(?=\\d{4})";
            return replaceAction(idCard,regular);
        }


        /**
         * 银行卡号隐藏处理
         * @param bankCard
         * @return
         */
        public static string bankCardReplaceWithStar(string bankCard){
            if (bankCard == null || bankCard.Length < 16) {
                return null;
            }
            // The zero-length lookbehind always holds, so every digit followed by four more digits
            // is masked and only the last four show.
            string regular = "(?<=\\d{0})\\d(?=\\d{4})";
            return replaceAction(bankCard, regular);
        }
    }
}
