/*
 * Keeps a login history as <User> elements, each with user_name and avatar_url children, under the
 * <config> root of an XML file in the application-data folder. Every operation first calls
 * CreateXml so the file exists, then loads the whole document, reads or edits it and, for edits,
 * saves it back; nothing is cached between calls. Each load sets XmlResolver to null so no
 * external resources are fetched while parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Voice.Helpers
{
    /// <summary>
    /// 登入记录
    /// </summary>
    public class LoginLog
    {
        public string user_name { get; set; }
        public string avatar_url { get; set; }
    }


    public static class XmlRW
    {
        /// <summary>
        /// One fixed location shared by every method; CreateXml does not create missing folders on
        /// this path.
        /// </summary>
        public static string filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Ralsavel\ent.xml");
        public static void CreateXml()
        {
            // An existing file is left as it is, so a file that is present but empty or malformed
            // makes the later Load throw.
            if (!File.Exists(filepath))
            {
                using (FileStream fs = new FileStream(filepath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // Writes a skeleton with an empty <config> root, which later appends go under.
                    string text = "<?xml version =\"1.0\" encoding=\"utf-8\"?>\r\n" + "<config>\r\n" + "</config>";
                    Byte[] info = new UTF8Encoding(true).GetBytes(text);
                    fs.Write(info, 0, info.Length);
                }
            }
        }
        /// <summary>
        /// insert log
        /// </summary>
        /// <param name="user_name"></param>
        /// <param name="avatar_url"></param>
        public static void WriteXML(string user_name, string avatar_url)
        {
            CreateXml();
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(filepath);
            XmlElement xe1 = xDoc.CreateElement("user_name");
            XmlText xt1 = xDoc.CreateTextNode(user_name);
            XmlElement xe2 = xDoc.CreateElement("avatar_url");
            XmlText xt2 = xDoc.CreateTextNode(avatar_url);

            // Records are appended without checking for an existing user_name, so duplicates can
            // occur; callers can ask checkXML first.
            XmlNode log = xDoc.CreateNode(XmlNodeType.Element, "User", "");

            log.AppendChild(xe1);
            log.LastChild.AppendChild(xt1);
            log.AppendChild(xe2);
            log.LastChild.AppendChild(xt2);
            xDoc.DocumentElement.AppendChild(log);
            xDoc.Save(filepath);
        }
        /// <summary>
        /// 删除Xml某指定节点
        /// </summary>
        /// <param name="user_name">userName</param>
        public static void DeleteNode(string user_name)
        {
            CreateXml();
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(filepath);
            // Matching is an exact, case-sensitive comparison against each user_name element's
            // InnerXml.
            XmlNodeList elements = xDoc.SelectNodes("//user_name");
            if (elements != null)
            {
                foreach (XmlNode element in elements)//查找<user_name>userName</user_name>节点 
                {
                    if (element.InnerXml == user_name)
                    {
                        // Removes the whole <User> parent for each matching user_name, not just
                        // the first.
                        element.ParentNode.ParentNode.RemoveChild(element.ParentNode);//删除<User>节点及内容
                    }
                }
            }
            xDoc.Save(filepath);
        }
        /// <summary>
        /// 传入用户名更新用户某个节点信息
        /// </summary>
        /// <param name="user_name">用户名</param>
        /// <param name="avatar_url">头像路径</param>
        /// <returns></returns>
        public static void UpdateXML(string user_name, string avatar_url)
        {
            CreateXml();
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(filepath);
            XmlNodeList xn = xDoc.SelectNodes("//User");
            if (xn != null)
            {
                foreach (XmlNode xnl in xn)
                {
                    // Each User must have user_name and avatar_url children, or SelectSingleNode
                    // returns null and the access throws; every matching record is updated.
                    if (xnl.SelectSingleNode("user_name").InnerText == user_name)
                    {
                        xnl.SelectSingleNode("avatar_url").InnerText = avatar_url;
                    }
                }
            }
            xDoc.Save(filepath);
        }
        /// <summary>
        /// 返回指定用户名结果
        /// </summary>
        /// <param name="user_name">userName</param>
        /// <returns></returns>
        public static bool checkXML(string user_name)
        {
            CreateXml();
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(filepath);
            XmlNodeList xn = xDoc.SelectNodes("//User");
            if (xn != null)
            {
                foreach (XmlNode xnl in xn)
                {
                    // Returns on the first match; this method has no catch, so a load or parse
                    // error reaches the caller.
                    if (xnl.SelectSingleNode("user_name").InnerText == user_name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public static List<LoginLog> readXML()
        {
            List<LoginLog> list = new List<LoginLog>();
            // Any failure stops the read and returns the records collected so far, or an empty
            // list if loading itself failed.
            try
            {
                CreateXml();
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(filepath);
                XmlNodeList xn = xDoc.SelectNodes("//User");
                if (xn != null)
                {
                    foreach (XmlNode xnl in xn)
                    {
                        LoginLog log = new LoginLog();
                        log.user_name = xnl.SelectSingleNode("user_name").InnerText;
                        log.avatar_url = xnl.SelectSingleNode("avatar_url").InnerText;
                        list.Add(log);
                    }
                }
                return list;
            }
            catch
            {
                return list;
            }
        }
    }
}
