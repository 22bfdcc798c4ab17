/*
 * Keeps a per-login SQLite cache through one static SQLiteConnection that every SqlDB instance
 * shares. The cache holds the profile, login token, settings, blacklist, private and order chat
 * history, system messages, name/avatar lookups, feed items, a timeline stamp, search keywords and
 * chat rooms. Most methods lock objLock and open the connection lazily. They make sure the target
 * table exists, either through CheckTable or a GetTableInfo test followed by CreateTable, and then
 * run a sqlite-net query or raw SQL. Several tables are kept to one row by deleting everything
 * before each insert. The "latest" message inserts look for a matching row first, so a message
 * given twice is stored once. SetDbPath or SetNewDBpath point the shared connection at another
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Voice.Services;
using Voice.Helpers;
using Newtonsoft.Json;
using SQLite;
using System.IO;
using System.Threading.Tasks;

namespace Voice.Models
{
    /// <summary>
    /// Instances carry no fields of their own: the connection, its path and the lock are static, so
    /// any number of SqlDB objects read and write the same database, and building one mainly makes
    /// sure the folder and connection exist.
    /// </summary>
    public class SqlDB
    {
        /// <summary>
        /// These names are passed to GetTableInfo, which reports the columns of the named table and
        /// an empty list when no such table exists. Each name must therefore equal the table name
        /// sqlite-net uses for the mapped class, by default the class name, or the existence test
        /// will never find the table.
        /// </summary>
        private const string KeyWordTable = "SearchKeyWordDB";
        private const string UserInfoTable = "UserInfoDB";
        private const string UserLoginTable = "UserLoginDB";
        private const string UserVisitTable = "UserVisitDB";
        private const string UserSettingTable = "UserSettingDB";
        private const string SetBlackTable = "SetBlackTable";
        private const string SettingTable = "SettingTable";
        private const string UserLoginStateRecorde = "UserLoginStateRecorde";

        /// <summary>
        /// The feed and timestamp methods use these two names for their table checks; like the
        /// names above they must match the mapped class names.
        /// </summary>
        private const string _DynamicDB = "DynamicDB";
        private const string _TimelineDB = "TimelineDB";

        /// <summary>
        /// One connection for the whole process; it stays null until the constructor or a lazy-open
        /// check creates it, and SetDbPath and SetNewDBpath replace it.
        /// </summary>
        private static SQLiteConnection sqliteConn;
        /// <summary>
        /// C# lock is re-entrant for the thread that holds it, which is why methods such as
        /// SetOrUpdateBlackTableMethod can call GetBlackTable or CheckTable while already inside
        /// lock (objLock) without blocking themselves.
        /// </summary>
        private static object objLock = new object();// 创建静态的对象，做write lock
        /// <summary>
        /// There is one database file per login. The file name comes from Settings.LoginUserID when
        /// the type loads. For example, user 123 gets "userdb3_123.db3" in the app's data folder.
        /// </summary>
        private static string dbPath = UserDbPath(Helpers.Settings.LoginUserID);
        /// <summary>
        /// The app's data folder, which the constructor and SetNewDBpath create: VOICE_DATA_DIR
        /// when that is set, else "Voice" under the local application data folder.
        /// </summary>
        private static string path => DataFolder();

        public static string DataFolder()
        {
            // IsNullOrEmpty sends both an unset and an empty VOICE_DATA_DIR to the default folder,
            // so an empty value never becomes a relative path.
            string dir = Environment.GetEnvironmentVariable("VOICE_DATA_DIR");
            return string.IsNullOrEmpty(dir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Voice") : dir;
        }

        /// <summary>The database file of one login.</summary>
        public static string UserDbPath(int userId)
        {
            return Path.Combine(DataFolder(), "userdb3_" + userId.ToString() + ".db3");
        }

        public static void SetDbPath()
        {
            // Run this after Settings.LoginUserID changes: it forgets the current connection
            // without closing it and recomputes dbPath for the new user, e.g. user 42 gives
            // "userdb3_42.db3" in the data folder.
            sqliteConn = null;
            dbPath = UserDbPath(Helpers.Settings.LoginUserID);
        }
        /// <summary>
        /// 有权限
        /// </summary>
        public SqlDB()
        {
            // bHaveFolder turns true only when the folder already exists or was created here, and
            // the connection is opened synchronously only in that case.
            bool bHaveFolder = false;
            if (!System.IO.Directory.Exists(path))
            {
                try {
                    System.IO.Directory.CreateDirectory(path);
                    bHaveFolder = true;
                } catch (UnauthorizedAccessException)
                {
                    // When creating the folder is refused, the storage permission is requested on
                    // a background task; if granted, the folder and connection are created there,
                    // so the constructor can return before sqliteConn is set.
                    Task.Run(async () => {
                        if (await Helpers.Helper.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Storage) != Plugin.Permissions.Abstractions.PermissionStatus.Granted) return;

                        System.IO.Directory.CreateDirectory(path);
                        if (sqliteConn == null)
                        {
                            sqliteConn = new SQLiteConnection(dbPath);
                        }
                    });
                }
            }
            else {
                bHaveFolder = true;
            }
            // The null test keeps the shared connection when an earlier instance already opened
            // one, so constructing more SqlDB objects does not open more connections.
            if (bHaveFolder && sqliteConn == null)
            {
                sqliteConn = new SQLiteConnection(dbPath);
            }

        }
        public void SetNewDBpath(string newPath)
        {
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            dbPath = newPath;
            // The connection is reopened only when the path really changes; the old one is closed
            // first. The new one gets Create | ReadWrite | SharedCache, so a missing file at
            // newPath is created.
            if(sqliteConn.DatabasePath != newPath)
            {
                sqliteConn.Close();
                sqliteConn = null;
                sqliteConn = new SQLiteConnection(dbPath, SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.SharedCache);
            }
        }

        //退出登录
        public bool Logout()
        {
            // Logout empties the profile, login and user-setting tables but leaves chat, message,
            // keyword and room data in the file; it returns true whenever no exception is thrown.
            lock (objLock)
            {
                // This lazy-open test, repeated through the class, opens a connection only when no
                // connection is held and the database file does not yet exist; sqlite-net's
                // default open flags then create the file.
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                //个人信息
                if (sqliteConn.GetTableInfo(UserInfoTable).Count == 0)
                {
                    // Each table is created if absent before its "delete from", because deleting
                    // from a table that does not exist would raise an SQLite error.
                    sqliteConn.CreateTable<UserInfoDB>();
                }
                sqliteConn.Execute("delete from UserInfoDB");
                //登录标识
                if (sqliteConn.GetTableInfo(UserLoginTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserLoginDB>();
                }
                sqliteConn.Execute("delete from UserLoginDB");
                if (sqliteConn.GetTableInfo(UserSettingTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserSettingDB>();
                }
                sqliteConn.Execute("delete from UserSettingDB");
                return true;
            }

        }

        /// <summary>
        /// Names the two SQL column types CheckTableInfo can add; each value is written into the
        /// ALTER TABLE text as its own name.
        /// </summary>
        public enum ColumnType
        {
            integer,varchar
        }


        /// <summary>
        /// Adds a column to T's table when the table lacks it, so an existing table picks up a
        /// field added to the mapped class without losing rows. Columns that already exist are left
        /// alone, and the call does nothing when the type has neither listed value.
        /// </summary>
        public void CheckTableInfo<T>(string ColumnName, ColumnType Type)
        {
            lock (objLock)//加锁保证线程的安全
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }

                // The table name is typeof(T).Name, so this only sees the table when T maps to a
                // table of the same name.
                var teams = sqliteConn.GetTableInfo(typeof(T).Name).Where(c => c.Name == ColumnName).Count();
                if (teams == 0)
                {
                    string CreateColumn = string.Empty;
                    if (Type == ColumnType.integer)
                    {
                        // Example: CheckTableInfo<SettingTable>("IsOrderPush", ColumnType.integer)
                        // on a table without that column runs "alter table SettingTable add COLUMN
                        // IsOrderPush integer".
                        CreateColumn = string.Format("alter table {0} add COLUMN {1} {2} ", typeof(T).Name, ColumnName, "integer");
                    }else if (Type == ColumnType.varchar)
                    {
                        CreateColumn = string.Format("alter table {0} add COLUMN {1} {2} ", typeof(T).Name, ColumnName, "varchar");
                    }

                    if(CreateColumn != string.Empty)
                        sqliteConn.Execute(CreateColumn);
                }
            }
        }
        /// <summary>
        /// 取出黑名单本地缓存
        /// </summary>
        /// <returns></returns>
        public SetBlackTable GetBlackTable(int user_id)
        {
            // CheckTable runs before the lock and creates the table if needed, so the query below
            // always has a table to read.
            CheckTable(typeof(SetBlackTable));//检查表格

            lock (objLock)
            {
                // Returns the first stored row for user_id, or null when that user has none.
                return sqliteConn.Table<SetBlackTable>()?.Where(c=>c.user_id== user_id).FirstOrDefault();
            }
        }

        /// <summary>
        /// 设置黑名单本地缓存 - 更新单个对象
        /// </summary>
        /// <returns></returns>
        public bool SetOrUpdateBlackTableMethod(SetBlackTable userinfo, bool IsDel = false)
        {
            if (userinfo == null)
            {
                return false;
            }

            CheckTable(typeof(SetBlackTable));//检查表格

            lock (objLock)
            {
                // IsDel clears every row of the table, not only userinfo's. Otherwise an existing
                // row is updated only when IsBlack differs, a missing row is inserted, and an
                // existing row with the same IsBlack is left as is; all three paths return true.
                if (IsDel)
                {
                    sqliteConn.DeleteAll<SetBlackTable>();
                }
                else if (GetBlackTable(userinfo.user_id) != null && GetBlackTable(userinfo.user_id).IsBlack != userinfo.IsBlack)
                {
                    // Update finds the stored row through the primary key of SetBlackTable, so
                    // userinfo must carry the key of the row being changed.
                    sqliteConn.Update(userinfo);
                }
                else if (GetBlackTable(userinfo.user_id) == null)
                {
                    sqliteConn.Insert(userinfo);
                }

                return true;
            }
        }
        /// <summary>
        /// 设置黑名单本地缓存 - 批量插入不存在的用户
        /// </summary>
        /// <returns></returns>
        public bool SetBlackAllTableMethod(List<BlackListData> items)
        {
            if (items == null)
            {
                return false;
            }

            CheckTable(typeof(SetBlackTable));//检查表格

            lock (objLock)
            {
                SetBlackTable userinfo = null;
                foreach (var t in items)
                {
                    // Every user in the list is stored with IsBlack = true, but only when no row
                    // exists for that user yet; an existing row keeps its IsBlack even if it is
                    // false.
                    userinfo = new SetBlackTable() { user_id = t.user_id, IsBlack = true };
                    if (GetBlackTable(t.user_id) == null)
                    {
                        sqliteConn.Insert(userinfo);
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// 获取设置本地缓存
        /// </summary>
        /// <returns></returns>
        public SettingTable GetSettingTable(int? UserId = null)
        {
            // Both checks run before the query, so a SettingTable created before IsOrderPush
            // existed gains that column before any row is read into the class.
            CheckTable(typeof(SettingTable));//检查表格
            CheckTableInfo<SettingTable>("IsOrderPush", ColumnType.integer);

            lock (objLock)
            {
                TableQuery<SettingTable> SettingTableInfo = null;
                var userInfo = GetUserInfo();
                // With no UserId no query is built, so the method returns null; with one, it
                // returns the row whose ID equals it, or null.
                if (UserId != null)
                    SettingTableInfo = sqliteConn.Table<SettingTable>().Where(c => c.ID == UserId);

                return SettingTableInfo?.FirstOrDefault();
            }
        }

        /// <summary>
        /// 设置设置本地缓存 - 更新单个对象
        /// </summary>
        /// <returns></returns>
        public bool SetSettingTable(SettingTable Settingrinfo, int? UserId = null)
        {
            CheckTable(typeof(SettingTable));//检查表格
            CheckTableInfo<SettingTable>("IsOrderPush", ColumnType.integer);

            // The key looked up is UserId if given, else Settingrinfo.ID; a row found means
            // Update, otherwise Insert. Each write takes the lock on its own, after the lookup has
            // released it.
            if (GetSettingTable(UserId ?? Settingrinfo?.ID) != null)
            {
                lock (objLock)
                {
                    sqliteConn.Update(Settingrinfo);
                }
            }
            else
            {
                lock (objLock)
                {
                    sqliteConn.Insert(Settingrinfo);
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the first stored row that matches predExpr, or null when there is no match or
        /// predExpr is null.
        /// </summary>
        public UserLoginStateRecorde GetUserLoginStateRecordeTable(Expression<Func<UserLoginStateRecorde, bool>> predExpr)
        {
            CheckTable(typeof(UserLoginStateRecorde));//检查表格

            lock (objLock)
            {
                TableQuery<UserLoginStateRecorde> UserLoginStateRecordeTable = null;
                if (predExpr != null)
                {
                    UserLoginStateRecordeTable = sqliteConn.Table<UserLoginStateRecorde>().Where(predExpr);
                }

                // ToList runs the translated query and FirstOrDefault then picks the first row it
                // returned.
                return UserLoginStateRecordeTable == null ? null : UserLoginStateRecordeTable.ToList().FirstOrDefault();
            }
        }
        public List<UserLoginStateRecorde> GetAllAccount()
        { CheckTable(typeof(UserLoginStateRecorde));//检查表格
            lock (objLock)
            {
                // Every saved account except the row with ID -1 and any row without a
                // LoginAccount.
                return sqliteConn.Table<UserLoginStateRecorde>().Where(c => c.ID != -1&&c.LoginAccount!=null).ToList();
            }
        }

        /// <summary>
        /// 设置登录记录本地缓存 - 根据条件 如果符合条件的有，替换符合条件的新的值	如果没符合的，自动插入新的值
        /// </summary>
        /// <returns></returns>
        public bool SetUserLoginStateRecordeTable(UserLoginStateRecorde UserLoginStateRecordeinfo = null,
            Expression<Func<UserLoginStateRecorde, bool>> predExpr = null, bool IsSetNewValue = true, bool IsUpdateTime = true)
        {
            // Upsert keyed by predExpr: without a predicate nothing is read or written. With a
            // matching row, that row is saved again, or the caller's object replaces it. With no
            // match and an object given, the object is inserted. The result is true in each case
            // unless an exception escapes.
            CheckTable(typeof(UserLoginStateRecorde));//检查表格

            lock (objLock)
            {
                if (predExpr != null)
                {
                    var UserLoginStateRecorde = GetUserLoginStateRecordeTable(predExpr);
                    if (UserLoginStateRecorde != null)
                    {
                        if (IsUpdateTime)
                        {
                            // The stamp is DateTime.Now.ToString(), so its text depends on the
                            // current culture of the device.
                            UserLoginStateRecorde.LoginTime = DateTime.Now.ToString();
                        }

                        // With IsSetNewValue and a caller's object, that object replaces the
                        // matching row and must carry the matching primary key. Without either, the
                        // stored row is saved again and only LoginTime changes.
                        if (IsSetNewValue && UserLoginStateRecordeinfo != null)
                        {
                            if (IsUpdateTime)
                            {
                                UserLoginStateRecordeinfo.LoginTime = DateTime.Now.ToString();
                            }
                            sqliteConn.Update(UserLoginStateRecordeinfo);
                        }
                        else {
                            sqliteConn.Update(UserLoginStateRecorde);
                        }

                    }
                    else if (UserLoginStateRecordeinfo != null)
                    {
                        // A new record always gets the current time, even when IsUpdateTime is
                        // false.
                        UserLoginStateRecordeinfo.LoginTime = DateTime.Now.ToString();
                        sqliteConn.Insert(UserLoginStateRecordeinfo);
                    }
                }

                return true;
            }
        }


        /// <summary>
        /// 获取个人资料本地缓存
        /// </summary>
        /// <returns></returns>
        public UserInfoDB GetUserInfo()
        {
            // Any exception, including a failure to open or create the table, is swallowed and
            // reported as null, so callers cannot tell an error from an empty profile.
            lock (objLock)
            {
                try
                {
                    if (!File.Exists(dbPath) && sqliteConn == null)
                    {
                        sqliteConn = new SQLiteConnection(dbPath);
                    }
                    if (sqliteConn.GetTableInfo(UserInfoTable).Count == 0)
                    {
                        sqliteConn.CreateTable<UserInfoDB>();
                    }
                    // The table is kept to one row by SetUserInfo and SetUserInfoDB, so the first
                    // row is the stored profile.
                    return sqliteConn.Table<UserInfoDB>().FirstOrDefault();
                }
                catch (Exception) { return null; }

            }
        }
        /// <summary>
        /// 设置个人资料本地缓存
        /// </summary>
        /// <returns></returns>
        public bool SetUserInfo(UserInfoData userinfo)
        {
            // A null profile writes nothing and returns false.
            if (userinfo == null)
            {
                return false;
            }
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                List<SQLiteConnection.ColumnInfo> Columns = sqliteConn.GetTableInfo(UserInfoTable);
                // A missing table is created. A table with fewer than 24 columns is dropped and
                // rebuilt from the current UserInfoDB class, which discards its rows; this costs
                // nothing because the next steps clear the table anyway.
                if (Columns.Count == 0)
                {
                    sqliteConn.CreateTable<UserInfoDB>();
                }
                else if (Columns.Count < 24)
                {
                    sqliteConn.DropTable<UserInfoDB>();
                    sqliteConn.CreateTable<UserInfoDB>();
                }
                // Only the properties listed here are copied from userinfo; any other property of
                // UserInfoDB keeps its default in the stored row.
                var info = new UserInfoDB()
                {
                    user_id = userinfo.user_id,
                    user_name = userinfo.user_name,
                    nick_name = userinfo.nick_name,
                    avatar_url = userinfo.avatar_url,
                    head_frame = userinfo.head_frame,
                    card_frame = userinfo.card_frame,
                    isgod = userinfo.isgod,
                    iscs = userinfo.iscs,
                    voice_url = userinfo.voice_url,
                    online_status = userinfo.online_status,
                    last_online_time = userinfo.last_online_time,
                    sexuality = userinfo.sexuality,
                    birthdate = userinfo.birthdate,
                    autograph = userinfo.autograph,
                    naming = userinfo.naming,
                    naming_icon = userinfo.naming_icon,
                    naming_type = userinfo.naming_type,
                    hobby_like = userinfo.hobby_like,
                    isset_hobby_like = userinfo.isset_hobby_like,

                    vip_level = userinfo.vip_level,
                    enter_frame = userinfo.enter_frame,
                    pop_frame = userinfo.pop_frame,
                    pop_border_color = userinfo.pop_border_color,
                    pop_back_color = userinfo.pop_back_color,
                };
                // Deleting all rows before inserting keeps exactly one profile row, which is what
                // GetUserInfo's FirstOrDefault depends on.
                sqliteConn.DeleteAll<UserInfoDB>();
                sqliteConn.Insert(info);
                return true;
            }
        }

        /// <summary>
        /// 设置个人资料本地缓存
        /// </summary>
        /// <returns></returns>
        public bool SetUserInfoDB(UserInfoDB userinfo)
        {
            if (userinfo == null)
            {
                return false;
            }
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                List<SQLiteConnection.ColumnInfo> Columns = sqliteConn.GetTableInfo(UserInfoTable);
                if (Columns.Count == 0)
                {
                    sqliteConn.CreateTable<UserInfoDB>();
                }
                else if (Columns.Count < 24)
                {
                    sqliteConn.DropTable<UserInfoDB>();
                    sqliteConn.CreateTable<UserInfoDB>();
                }
                // Same rebuild and copy as SetUserInfo, but from a UserInfoDB; copying into a new
                // object means only the listed properties reach the stored row.
                var info = new UserInfoDB()
                {
                    user_id = userinfo.user_id,
                    user_name = userinfo.user_name,
                    nick_name = userinfo.nick_name,
                    avatar_url = userinfo.avatar_url,
                    head_frame = userinfo.head_frame,
                    card_frame = userinfo.card_frame,
                    isgod = userinfo.isgod,
                    iscs = userinfo.iscs,
                    voice_url = userinfo.voice_url,
                    online_status = userinfo.online_status,
                    last_online_time = userinfo.last_online_time,
                    sexuality = userinfo.sexuality,
                    birthdate = userinfo.birthdate,
                    autograph = userinfo.autograph,
                    naming = userinfo.naming,
                    naming_icon = userinfo.naming_icon,
                    naming_type = userinfo.naming_type,
                    hobby_like = userinfo.hobby_like,
                    isset_hobby_like = userinfo.isset_hobby_like,

                    vip_level = userinfo.vip_level,
                    enter_frame = userinfo.enter_frame,
                    pop_frame = userinfo.pop_frame,
                    pop_border_color = userinfo.pop_border_color,
                    pop_back_color = userinfo.pop_back_color,
                };
                sqliteConn.DeleteAll<UserInfoDB>();
                sqliteConn.Insert(info);
                return true;
            }
        }

        /// <summary>
        /// 设置访问记录本地缓存
        /// </summary>
        /// <returns></returns>
        public bool insertUserVisitDB(UserVisitDB visitlog)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(UserVisitTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserVisitDB>();
                }
                // Each call appends a row, with no duplicate check, so the same visit given twice
                // is stored twice.
                sqliteConn.Insert(visitlog);
                return true;
            }
        }

        /// <summary>
        /// 获取访问记录本地缓存
        /// </summary>
        /// <returns></returns>
        public List<UserVisitDB> GetUserVisitLog()
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(UserVisitTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserVisitDB>();
                }
                // Returns every stored visit in table order, or an empty list after the table is
                // first created.
                return sqliteConn.Table<UserVisitDB>().ToList();
            }
        }

        /// <summary>
        /// 删除个人资料本地缓存
        /// </summary>
        /// <param name="user_id"></param>
        /// <returns></returns>
        public bool DelUserInfo(int user_id)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(UserInfoTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserInfoDB>();
                }
                // Delete<T>(key) removes the row whose primary key equals user_id; the result is
                // true whether or not a row was found.
                sqliteConn.Delete<UserInfoDB>(user_id);
                return true;
            }
        }

        /// <summary>
        /// 获取登录信息本地缓存
        /// </summary>
        /// <returns></returns>
        public UserLoginDB GetUserLogin()
        {
            lock (objLock)
            {
                try
                {
                    if (!File.Exists(dbPath) && sqliteConn == null)
                    {
                        sqliteConn = new SQLiteConnection(dbPath);
                    }
                    List<SQLiteConnection.ColumnInfo> Columns = sqliteConn.GetTableInfo(UserLoginTable);
                    // Same check as elsewhere, but a null column list skips the create, and any
                    // exception yields null as in GetUserInfo.
                    if (Columns != null && Columns.Count == 0)
                    {
                        sqliteConn.CreateTable<UserLoginDB>();
                    }
                    return sqliteConn.Table<UserLoginDB>().FirstOrDefault();
                }
                catch (Exception) { return null; }

            }
        }
        /// <summary>
        /// 获取登录信息本地缓存
        /// </summary>
        /// <returns></returns>
        public List<UserLoginDB> GetUserLoginAll()
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(UserLoginTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserLoginDB>();
                }
                return sqliteConn.Table<UserLoginDB>().ToList();
            }
        }

        /// <summary>
        /// 设置登录信息本地缓存
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool SetUserLogin(int userid, string token, string xgtoken)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(UserLoginTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserLoginDB>();
                }
                var info = new UserLoginDB()
                {
                    user_id = userid,
                    token = token,
                    xgtoken = xgtoken,
                };
                // Clearing before inserting keeps a single login row, so GetUserLogin's
                // FirstOrDefault returns the latest saved token pair.
                sqliteConn.DeleteAll<UserLoginDB>();
                sqliteConn.Insert(info);
                return true;
            }
        }

        /// <summary>
        /// 删除登录信息本地缓存
        /// </summary>
        /// <param name="user_id"></param>
        /// <returns></returns>
        public bool DelUserLogin(int user_id)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(UserLoginTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserLoginDB>();
                }
                // Removes the login row by primary key and returns true even when no row had that
                // key.
                sqliteConn.Delete<UserLoginDB>(user_id);
                return true;
            }
        }

        /// <summary>
        /// 获取本地私聊聊天数据
        /// </summary>
        /// <param name="Room"></param>
        /// <param name="CreateTime"></param>
        /// <param name="BeginTme"></param>
        /// <param name="Count"></param>
        /// <returns></returns>
        public IEnumerable<Message> GetPrivateChatMessageDescending(string Room, int CreateTime, int BeginTme = 0, int Count = 5)
        {
            // Returns null when the table cannot be checked or Room is empty, so callers must
            // treat null apart from an empty list.
            if (!CheckTable(typeof(UserPrivateChatDB)) || String.IsNullOrEmpty(Room))
            {
                return null;
            }

            lock (objLock)
            {
                // SQL selects the room's rows older than CreateTime, newest _id first; BeginTme
                // and Count are then applied in memory after ToList.
                TableQuery<UserPrivateChatDB> QueryChatTable = sqliteConn.Table<UserPrivateChatDB>()?.Where(Item => (Item.room == Room) &&
                    Item.create_time < CreateTime).OrderByDescending(Item => Item._id);

                if (QueryChatTable != null)
                {
                    IList<Message> Messages = new List<Message>();
                    IEnumerable<UserPrivateChatDB> ChatDBs = QueryChatTable.ToList();
                    if (ChatDBs == null)
                        return Messages;
                    // Example: CreateTime 1000, BeginTme 900, Count 5 returns up to five messages
                    // with 900 < create_time < 1000, highest _id first. BeginTme 0 means no lower
                    // bound, and Count -1 means no limit.
                    if (BeginTme != 0)
                    {
                        ChatDBs = ChatDBs.Where(m => m.create_time > BeginTme);
                    }
                    if (ChatDBs != null && Count != -1)
                    {
                        ChatDBs = ChatDBs.Take(Count);
                    }

                    foreach (var i in ChatDBs)
                    {
                        // Rows that ToMessage cannot turn into a Message are skipped, so fewer
                        // than Count messages may come back.
                        var Message = i.ToMessage();
                        if (Message != null)
                            Messages.Add(Message);
                    }

                    return Messages;
                }

                return null;
            }
        }

        /// <summary>
        /// 分割私聊消息，把相同的roomId分开来
        /// </summary>
        /// <param name="Messages"></param>
        /// <returns></returns>
        private IEnumerable<IEnumerable<UserPrivateChatDB>> SplitPrivateChatMessage(IEnumerable<Message> Messages)
        {
            // Only messages that MessageService.IsChatMessageType accepts are kept; others in the
            // input are dropped without notice.
            IList<UserPrivateChatDB> PrivateChatDB = new List<UserPrivateChatDB>();

            foreach (Message Message in Messages)
            {
                if (MessageService.IsChatMessageType(Message))
                {
                    PrivateChatDB.Add(new UserPrivateChatDB(Message));
                }
            }

            if (PrivateChatDB != null || PrivateChatDB.Count() > 0)
            {
                // Groups the kept rows by room, each group ordered by create_time ascending, so
                // the first item of a group is its earliest and the last its latest.
                return from Item in PrivateChatDB
                       group Item by Item.room
                       into i
                       select new
                       {
                           groups = i.AsEnumerable<UserPrivateChatDB>().OrderBy(m => m.create_time).AsEnumerable<UserPrivateChatDB>()
                       } into a
                       select a.groups;
            }

            return new List<IEnumerable<UserPrivateChatDB>>();
        }

        /// <summary>
        /// 把最先的私聊消息插入到本地缓存数据库中
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public int InsertPrivateChatMessage(Message Message)
        {
            // Delegates to the single-message insert, so it shares its duplicate check and return
            // values.
            return InsertPrivateChatLatestMessage(Message);
        }

        /// <summary>
        /// 把最先的消息插入到私聊缓存中尾部	一条
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public int InsertPrivateChatLatestMessage(Message Message)
        {
            if (CheckTable(typeof(UserPrivateChatDB)) && Message != null)
            {
                // The content is serialized to JSON here so it can be compared with the stored
                // content column; a row only matches when the stored text is that same JSON
                // string.
                var ContentStr = JsonConvert.SerializeObject(Message.Content);

                lock (objLock)
                {
                    try
                    {
                        // Matching on type, time, sender, receiver and content finds a message
                        // already stored; order by _id desc makes the first hit the newest such
                        // row.
                        var SqlString = @"select * from UserPrivateChatDB
                                        where msg_type = ? and create_time = ? and user_id = ?
                                                and to_user_id = ? and content = ?
                                                order by _id desc";
                        var Items = sqliteConn.Query<UserPrivateChatDB>(SqlString,
                                        Message.Msg_type, Message.Create_time, Message.User_id, Message.To_user_id, ContentStr);

                        // No match means a new row: its _id is returned after a successful Insert,
                        // and -1 when Insert reports no row. A match returns the existing row's
                        // _id.
                        if (Items == null || Items.Count == 0)
                        {
                            var ChatDB = new UserPrivateChatDB(Message);
                            if (ChatDB != null && sqliteConn.Insert(ChatDB) > 0)
                            {
                                // ChatDB._id is read after Insert because sqlite-net writes the
                                // new key back into the object when the key is auto-incremented.
                                return ChatDB._id;
                            }
                            return -1;
                        }
                        else
                            return Items.FirstOrDefault()._id;

                    }
                    catch (Exception) { }
                }
            }
            return -1;
        }

        /// <summary>
        /// 把最先的私聊消息插入到本地缓存数据库中
        /// </summary>
        /// <param name="Messages"></param>
        /// <returns></returns>
        public IEnumerable<Message> InsertPrivateChatLatestMessage(IEnumerable<Message> Messages)
        {
            // Returns null when the table check fails, the input is null, or no group produced a
            // result.
            if (!CheckTable(typeof(UserPrivateChatDB)) || Messages == null)
            {
                return null;
            }

            IList<Message> Results = new List<Message>();

            lock (objLock)
            {
                // Works per room group, so each room gets at most one result: its last stored
                // message.
                foreach (var Group in SplitPrivateChatMessage(Messages))
                {
                    // Re-sorting by create_time makes the first and last items the group's time
                    // bounds for the lookup below.
                    var FindMessages = Group.OrderBy(m => m.create_time).ToList();
                    UserPrivateChatDB MinMessageDB = FindMessages.FirstOrDefault();
                    UserPrivateChatDB MaxMessageDB = FindMessages.LastOrDefault();
                    UserPrivateChatDB MessageDB = MaxMessageDB;
                    // Loads the stored rows of the same room and receiver whose create_time falls
                    // between the group's earliest and latest times; the receiver taken is the one
                    // of the earliest message.
                    var SelectResults = sqliteConn.Table<UserPrivateChatDB>().Where(Item => (Item.room == MinMessageDB.room) &&
                        Item.to_user_id == MinMessageDB.to_user_id &&
                        Item.create_time >= MinMessageDB.create_time &&
                        Item.create_time <= MaxMessageDB.create_time).OrderBy(Item => Item.create_time);
                    // Count() runs the query once, and each Where below adds conditions and
                    // queries the database again, so rows inserted earlier in this loop are seen
                    // by later items.
                    if (SelectResults != null && SelectResults.Count() > 0)
                    {
                        foreach (var i in Group)
                        {
                            // A group item is treated as already stored when a row in that window
                            // has the same create_time and content.
                            var Msgdb = SelectResults.Where(Item => Item.create_time == i.create_time && Item.content == i.content).OrderByDescending(Item => Item._id).ToList();
                            if (Msgdb == null || Msgdb.Count == 0)
                            {
                                // A failed insert (0 rows) stops this group; MessageDB then keeps
                                // the last item processed before it, or the latest item if the
                                // failure came first.
                                if (sqliteConn.Insert(i) == 0)
                                {
                                    break;
                                }
                            }
                            // Every processed item, stored before or newly inserted, becomes
                            // MessageDB, so a full pass ends on the group's latest message.
                            MessageDB = i;
                        }
                    }
                    else
                    {
                        // With nothing stored in the window, the whole group goes in with
                        // InsertAll inside one transaction; if that inserts nothing, the group
                        // gives no result.
                        if (sqliteConn.InsertAll(Group, true) == 0)
                            continue;
                    }
                    // Example: a room group at times 10, 20, 30 whose time-20 message is already
                    // stored inserts 10 and 30, and the message at 30 is returned.
                    var OkMessage = MessageDB.ToMessage();
                    if (OkMessage != null)
                        Results.Add(new MessageData(OkMessage));
                }
            }

            if (Results.Count() <= 0)
            {
                return null;
            }

            return Results;
        }

        /// <summary>
        /// 更新私聊消息内容
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public bool UpdatePrivateChatMessage(int _Id, Message Message)
        {
            if (CheckTable(typeof(UserPrivateChatDB)) && _Id > 0 && Message != null)
            {
                lock (objLock)
                {
                    // Builds a row from Message with the given _id so Update rewrites that
                    // existing row by primary key; true is returned whether or not a row had that
                    // _id.
                    var ChatDB = new UserPrivateChatDB(_Id, Message);
                    if (ChatDB != null)
                    {
                        sqliteConn.Update(ChatDB);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 删除私聊聊天记录消息
        /// </summary>
        /// <param name="Room"></param>
        /// <returns></returns>
        public bool DeletePrivateChatMessage(string Room)
        {
            if (CheckTable(typeof(UserPrivateChatDB)) && !String.IsNullOrEmpty(Room))
            {
                lock (objLock)
                {
                    // True only when at least one row of the room was deleted; an empty room gives
                    // false.
                    if (sqliteConn.Execute("delete from UserPrivateChatDB where room = ?", Room) > 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 删除私聊聊天记录某一条消息
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="Message"></param>
        /// <returns></returns>
        public bool DeletePrivateChatMessage(int _id, Message Message)
        {
            if (CheckTable(typeof(UserPrivateChatDB)) && _id > 0 && Message != null)
            {
                lock (objLock)
                {
                    // The values are formatted straight into the SQL; the row must have this _id
                    // and this sender/receiver pair to be removed.
                    if (sqliteConn.Execute(string.Format("delete from UserPrivateChatDB where _id={0} and (user_id={1} and to_user_id={2})", _id, Message.User_id, Message.To_user_id)) > 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 删除私聊聊天记录某一条消息
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public bool DeletePrivateChatMessage(Message Message)
        {
            if (CheckTable(typeof(UserSystemMessageDB)) && Message != null)
            {
                lock (objLock)
                {
                    var PrivateDB = new UserSystemMessageDB(Message);
                    // The match values come from a UserSystemMessageDB built from Message; the
                    // result is true only when at least one row was deleted.
                    return sqliteConn.Execute("delete from UserPrivateChatDB where msg_type=? and create_time=? and user_id=? and to_user_id=? and content=?", PrivateDB.msg_type, PrivateDB.create_time, PrivateDB.user_id, PrivateDB.to_user_id, PrivateDB.content) > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取聊单聊天记录数据
        /// </summary>
        /// <param name="CreateTime"></param>
        /// <param name="Count"></param>
        /// <returns></returns>
        public IEnumerable<Message> GetOrderChatMessageDescending(int CreateTime, int Count = 30)
        {
            if (CheckTable(typeof(UserOrderChatDB)))
            {
                lock (objLock)
                {
                    // Rows older than CreateTime, newest first, with _id breaking ties between
                    // rows with the same time.
                    TableQuery<UserOrderChatDB> QueryChatTable = sqliteConn.Table<UserOrderChatDB>().Where(Item => Item.create_time < CreateTime).OrderByDescending(Item => Item.create_time).ThenByDescending(Item => Item._id);
                    if (QueryChatTable != null)
                    {
                        // Take becomes a LIMIT in the SQL, so at most Count rows are read, e.g.
                        // Count 30 loads up to 30.
                        var ChatDBs = QueryChatTable.Take(Count).ToList();

                        IList<Message> Messages = new List<Message>();

                        foreach (var i in ChatDBs)
                        {
                            var Message = i.ToMessage();
                            if (Message != null)
                                Messages.Add(Message);
                        }

                        return Messages;
                    }
                }
            }
            return null;
        }

        /// <summary>			
        /// 把最先的单聊消息插入到本地缓存数据库中
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public int InsertOrderChatMessage(Message Message)
        {
            if (CheckTable(typeof(UserOrderChatDB)) && Message != null)
            {
                lock (objLock)
                {
                    // Plain insert with no duplicate check; returns the new _id, or -1 when the
                    // check fails, Message is null or nothing was inserted.
                    var ChatDB = new UserOrderChatDB(Message);
                    if (ChatDB != null && sqliteConn.Insert(ChatDB) > 0)
                    {
                        return ChatDB._id;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 把最先的单聊消息插入到本地缓存数据库中
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public int InsertOrderChatLatestMessage(Message Message)
        {
            if (CheckTable(typeof(UserOrderChatDB)) && Message != null)
            {
                lock (objLock)
                {
                    // Finds the newest stored row with the same type, time, sender and receiver;
                    // content is not part of this query.
                    UserOrderChatDB Chat = sqliteConn.Table<UserOrderChatDB>().Where(Item => Item.msg_type == Message.Msg_type && Item.create_time == Message.Create_time && Item.user_id == Message.User_id && Item.to_user_id == Message.To_user_id).OrderByDescending(Item => Item._id).FirstOrDefault();
                    if (Chat != null)
                    {
                        // The stored content is parsed as a MessageBody and its Content compared
                        // with Message.Content.Content; equal text returns the existing _id, and
                        // anything else falls through to a new insert.
                        MessageBody Body = JsonConvert.DeserializeObject<MessageBody>(Chat.content);
                        if (Body.Content == Message.Content.Content)
                            return Chat._id;
                    }

                    var ChatDB = new UserOrderChatDB(Message);
                    if (ChatDB != null && sqliteConn.Insert(ChatDB) > 0)
                    {
                        return ChatDB._id;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 更新单聊消息内容
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public bool UpdateOrderChatMessage(int _id, Message Message)
        {
            if (CheckTable(typeof(UserOrderChatDB)) && _id > 0 && Message != null)
            {
                lock (objLock)
                {
                    // Same update-by-key as UpdatePrivateChatMessage, for the order chat table.
                    var ChatDB = new UserOrderChatDB(_id, Message);
                    if (ChatDB != null)
                    {
                        sqliteConn.Update(ChatDB);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 删除单聊聊天记录消息
        /// </summary>
        /// <returns></returns>
        public bool DeleteOrderChatMessage()
        {
            if (CheckTable(typeof(UserOrderChatDB)))
            {
                lock (objLock)
                {
                    // Reads the row with the highest _id; an empty table counts as 0.
                    UserOrderChatDB OrderChat = sqliteConn.Table<UserOrderChatDB>().OrderByDescending(Item => Item._id).FirstOrDefault();
                    // Below 2040109464 the rows are deleted and the table stays; otherwise the
                    // whole table is dropped, and the next CheckTable call creates it again.
                    if ((OrderChat != null ? OrderChat._id : 0) < 2040109464)
                        sqliteConn.Execute("delete from UserOrderChatDB");
                    else
                        sqliteConn.Execute("drop table UserOrderChatDB");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 删除单聊聊天记录某一条消息
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="Message"></param>
        /// <returns></returns>
        public bool DeleteOrderChatMessage(int _id, Message Message)
        {
            if (CheckTable(typeof(UserOrderChatDB)) && _id > 0 && Message != null)
            {
                lock (objLock)
                {
                    // Deletes the row with this _id and sender/receiver pair; true is returned
                    // whether or not a row matched.
                    sqliteConn.Execute(string.Format("delete from UserOrderChatDB where _id={0} and user_id={1} and to_user_id={2}", _id, Message.User_id, Message.To_user_id));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 得到私聊最后一条消息,左边通知栏读取这个方法
        /// </summary>
        /// <param name="MyId"></param>
        /// <returns></returns>
        public IList<LatestMessageData> GetPrivateChatLatestMessage(int MyId)
        {
            if (!CheckTable(typeof(UserPrivateChatDB)))
            {
                return null;
            }

            lock (objLock)
            {
                // SQL keeps rows in a real room (not null, "" or "0") that MyId sent or received,
                // newest first; the grouping by room then runs in memory over all of those rows.
                var Results = from Item in sqliteConn.Table<UserPrivateChatDB>().Where(Item => Item.room != null && Item.room != "" && Item.room != "0" && (Item.user_id == MyId || Item.to_user_id == MyId)).OrderByDescending(Item => Item.create_time)
                              group Item by Item.room
                              into i
                              select new
                              {
                                  // In-memory grouping keeps the newest-first order inside each
                                  // room, so Take(100) holds the room's 100 newest messages and
                                  // the first is the latest.
                                  groups = i.Take(100)
                              } into a
                              select a.groups;

                IList<LatestMessageData> Messages = new List<LatestMessageData>();

                if (Results == null || Results.Count() == 0)
                    return Messages;

                foreach (var i in Results)
                {
                    var Item = i.FirstOrDefault();
                    if (Item != null)
                    {
                        var Message = Item.ToMessage();
                        if (Message != null)
                        {
                            var latestMessageData = new LatestMessageData(Message);
                            // The unread count covers only those 100 rows, so it never exceeds
                            // 100; a message counts when MyId is its receiver and its status is 0.
                            latestMessageData.Count = i.Where(m => m.to_user_id == MyId && m.status == 0).Count();
                            Messages.Add(latestMessageData);
                        }
                    }
                }

                if (Messages == null)
                    return Messages;

                // Rooms are listed with the most recent message first.
                return Messages.OrderByDescending(m => m.Create_time).ToList();
            }
        }

        /// <summary>
        /// 清空私聊未读消息
        /// </summary>
        /// <param name="Room"></param>
        /// <returns></returns>
        public bool ClearPrivateChatMessageStatus(string Room)
        {
            if (CheckTable(typeof(UserPrivateChatDB)) && !String.IsNullOrEmpty(Room))
            {
                lock (objLock)
                {
                    // Status 1 is read and 0 unread, as counted in GetPrivateChatLatestMessage;
                    // true only when some unread row in the room changed.
                    return sqliteConn.Execute("update UserPrivateChatDB set status = 1 where room = ? and status = 0", Room) > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 清空私聊未读消息
        /// </summary>
        /// <param name="_messageID"></param>
        /// <returns></returns>
        public bool ClearPrivateChatMessageStatus(int _messageID)
        {
            if (CheckTable(typeof(UserPrivateChatDB)) && _messageID > 0)
            {
                lock (objLock)
                {
                    // Marks a single message read by _id; false when it was already read or does
                    // not exist.
                    return sqliteConn.Execute(string.Format("update UserPrivateChatDB set status = 1 where _id = {0} and status = 0", _messageID)) > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 清空所有的未读消息
        /// </summary>
        /// <returns></returns>
        public bool ClearPrivateChatMessageAllStatus()
        {
            if (CheckTable(typeof(UserPrivateChatDB)))
            {
                lock (objLock)
                {
                    // Marks every unread private message read; false when none were unread.
                    return sqliteConn.Execute("update UserPrivateChatDB set status = 1 where  status = 0") > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 分割系统类型的消息，把相同的Type分开来
        /// </summary>
        /// <param name="Messages"></param>
        /// <returns></returns>
        private IEnumerable<IEnumerable<UserSystemMessageDB>> SplitSystemTypeMessage(IEnumerable<Message> Messages)
        {
            // Only messages that MessageService.IsSystemType accepts are kept.
            IList<UserSystemMessageDB> SystemMessageDBs = new List<UserSystemMessageDB>();

            foreach (Message Message in Messages)
            {
                if (MessageService.IsSystemType(Message))
                {
                    SystemMessageDBs.Add(new UserSystemMessageDB(Message));
                }
            }

            if (SystemMessageDBs != null || SystemMessageDBs.Count() > 0)
            {
                // One group per msg_type, each ordered by create_time ascending;
                // InsertSystemTypeLatestMessage takes its time bounds from this order.
                return from Item in SystemMessageDBs
                       group Item by Item.msg_type
                       into i
                       select new
                       {
                           groups = i.AsEnumerable<UserSystemMessageDB>().OrderBy(m => m.create_time).AsEnumerable<UserSystemMessageDB>()
                       }
                       into a
                       select a.groups;
            }

            return new List<IEnumerable<UserSystemMessageDB>>();
        }

        /// <summary>
        /// 把最先的消息插入到系统类型缓存中尾部	一条
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public bool InsertSystemTypeLatestMessage(Message Message)
        {
            if (CheckTable(typeof(UserSystemMessageDB)) && Message != null)
            {
                try
                {
                    lock (objLock)
                    {
                        // Serialized content is compared with the stored content column, as in the
                        // private chat single insert.
                        var sContent = JsonConvert.SerializeObject(Message.Content);
                        // A message is already stored when type, time, sender, receiver and
                        // content all match an existing row.
                        var Message_db = sqliteConn.Table<UserSystemMessageDB>().Where(Item => Item.msg_type == Message.Msg_type && Item.create_time == Message.Create_time && Item.user_id == Message.User_id && Item.to_user_id == Message.To_user_id && Item.content == sContent).OrderByDescending(Item => Item._id).FirstOrDefault();
                        if (Message_db == null)
                        {
                            // True means stored, either already or by this insert; false means the
                            // insert wrote no row or an exception was swallowed.
                            var insertResult = sqliteConn.Insert(new UserSystemMessageDB(Message));
                            if (insertResult == 0)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                catch (Exception) { }
            }
            return false;
        }

        /// <summary>
        /// 删除系统聊天记录某一条消息
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public bool DeleteSystemTypeMessage(Message Message)
        {
            if (CheckTable(typeof(UserSystemMessageDB)) && Message != null)
            {
                lock (objLock)
                {
                    var SysMsg = new UserSystemMessageDB(Message);
                    // Deletes rows matching the five identifying fields of the converted message;
                    // true only when at least one row went.
                    return sqliteConn.Execute("delete from UserSystemMessageDB where msg_type=? and create_time=? and user_id=? and to_user_id=? and content=?", SysMsg.msg_type, SysMsg.create_time, SysMsg.user_id, SysMsg.to_user_id, SysMsg.content) > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 把最先的系统类型消息插入到本地缓存数据库中
        /// </summary>
        /// <param name="Messages"></param>
        /// <returns></returns>
        public IEnumerable<Message> InsertSystemTypeLatestMessage(IEnumerable<Message> Messages)
        {
            if (!CheckTable(typeof(UserSystemMessageDB)) || Messages == null)
            {
                return null;
            }

            lock (objLock)
            {
                IList<Message> Results = new List<Message>();

                foreach (var Group in SplitSystemTypeMessage(Messages))
                {
                    // No re-sort here: First and Last are the earliest and latest only because
                    // SplitSystemTypeMessage ordered each group by create_time.
                    UserSystemMessageDB MinMessageDB = Group.FirstOrDefault();
                    UserSystemMessageDB MaxMessageDB = Group.LastOrDefault();
                    UserSystemMessageDB MessageDB = MaxMessageDB;
                    // Loads stored rows of the same type and receiver (taken from the earliest
                    // message) within the group's time window.
                    var SelectResults = sqliteConn.Table<UserSystemMessageDB>().Where(Item => (Item.msg_type == MinMessageDB.msg_type) &&
                        Item.to_user_id == MinMessageDB.to_user_id &&
                        Item.create_time >= MinMessageDB.create_time &&
                        Item.create_time <= MaxMessageDB.create_time).OrderBy(Item => Item.create_time);
                    if (SelectResults != null && SelectResults.Count() > 0)
                    {
                        foreach (var i in Group)
                        {
                            // Unlike the private chat version, a match here also requires the same
                            // sender and receiver, besides time and content.
                            var Message_db = SelectResults.Where(Item => Item.user_id == i.user_id && Item.to_user_id == i.to_user_id && Item.create_time == i.create_time && Item.content == i.content).OrderByDescending(Item => Item._id).FirstOrDefault();
                            if (Message_db == null)
                            {
                                var insertResult = sqliteConn.Insert(i);
                                if (insertResult == 0)
                                {
                                    break;
                                }
                            }
                            MessageDB = i;
                        }
                    }
                    else
                    {
                        // With nothing in the window, the group is inserted in one transaction,
                        // and a group that inserts nothing gives no result.
                        if (sqliteConn.InsertAll(Group, true) == 0)
                            continue;
                    }
                    var OkMessage = MessageDB.ToMessage();
                    if (OkMessage != null)
                        Results.Add(new MessageData(OkMessage));
                }

                // One message per type group, the last one processed, or null when no group gave a
                // result.
                return Results.Count() > 0 ? Results : null;
            }
        }

        /// <summary>
        /// 获取系统类型的最后一条消息
        /// </summary>
        /// <param name="MyId"></param>
        /// <returns></returns>
        public IList<LatestMessageData> GetSystemTypeLatestMessage(int MyId)
        {
            if (!CheckTable(typeof(UserSystemMessageDB)))
            {
                return null;
            }

            lock (objLock)
            {
                // Rows addressed to MyId or to everyone (to_user_id -1), newest first, grouped by
                // msg_type in memory.
                var Results = from Item in sqliteConn.Table<UserSystemMessageDB>().Where(Item => Item.to_user_id == MyId || Item.to_user_id == -1).OrderByDescending(Item => Item.create_time)
                              group Item by Item.msg_type
                              into i
                              select new
                              {
                                  groups = i.Take(100)
                              } into a
                              select a.groups;

                IList<LatestMessageData> Messages = new List<LatestMessageData>();

                if (Results == null || Results.Count() == 0)
                    return Messages;

                foreach (var i in Results)
                {
                    var Item = i.FirstOrDefault();
                    if (Item != null)
                    {
                        var Message = Item.ToMessage();
                        if (Message != null)
                        {
                            var latestMessageData = new LatestMessageData(Message);
                            // Unread means status 0 among the type's 100 newest rows, so the count
                            // is at most 100.
                            latestMessageData.Count = i.Where(m => m.status == 0).Count();
                            Messages.Add(latestMessageData);
                        }
                    }
                }

                if (Messages == null)
                    return Messages;

                // The result is ordered by message type, not by time.
                return Messages.OrderBy(m => m.Msg_type).ToList();
            }
        }

        /// <summary>
        /// 读取本地操作系统类型聊天记录数据
        /// </summary>
        /// <param name="MyId"></param>
        /// <param name="Type"></param>
        /// <param name="CreateTime"></param>
        /// <param name="Count"></param>
        /// <returns></returns>
        public IEnumerable<UserSystemMessageData> GetUserSystemTypeMessageDescending(int MyId, int Type, int CreateTime, int Count = 30)
        {
            if (CheckTable(typeof(UserSystemMessageDB)) && MessageService.IsSystemType(Type))
            {
                lock (objLock)
                {
                    // Rows of one system type for MyId or for everyone, older than CreateTime,
                    // newest first, with _id breaking ties.
                    TableQuery<UserSystemMessageDB> QueryChatTable = sqliteConn.Table<UserSystemMessageDB>().Where(Item => (Item.to_user_id == MyId || Item.to_user_id == -1) && Item.msg_type == Type && Item.create_time < CreateTime).OrderByDescending(Item => Item.create_time).ThenByDescending(Item => Item._id);
                    // An empty result gives null rather than an empty list.
                    if (QueryChatTable != null && QueryChatTable.Count() > 0)
                    {
                        var ChatDBs = QueryChatTable.Take(Count).ToList();

                        IList<UserSystemMessageData> Messages = new List<UserSystemMessageData>();

                        foreach (var i in ChatDBs)
                        {
                            // Expiry changes only the returned object, not the stored row.
                            // Example: Create_time 1000 and Display_time 60 with the current Unix
                            // time 1100 gives 1060 <= 1100, so Execute becomes 1 and an empty
                            // Execute_result gets the expiry text. A Display_time of 0 counts as
                            // expired at once.
                            var Message = i.ToMessage();
                            if (Message != null)
                            {
                                //如果时间不在限定时间内，则已过期
                                if (Message.Create_time + Message.Display_time <= (int)Helper.GetUnixTimeFromDateTime(DateTime.Now))
                                {
                                    Message.Execute = 1;
                                    Message.Execute_result = Message.Execute_result != null && Message.Execute_result.Length > 0 ? Message.Execute_result : "已过期";
                                }

                                Messages.Add(Message);
                            }
                        }

                        return Messages;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 清空系统类型未读消息
        /// </summary>
        /// <returns></returns>
        public bool ClearUserSystemTypeMessageStatus(int MyId, int Type)
        {
            if (CheckTable(typeof(UserSystemMessageDB)) && MessageService.IsSystemType(Type))
            {
                lock (objLock)
                {
                    // Marks every unread row of this type read, for MyId and for everyone; true
                    // when any row changed.
                    return sqliteConn.Execute(string.Format("update UserSystemMessageDB set status = 1 where (to_user_id = {0} or to_user_id = -1) and msg_type = {1} and status = 0", MyId, Type)) > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 清空系统类型未读消息
        /// </summary>
        /// <returns></returns>
        public bool ClearUserSystemTypeMessageStatus()
        {
            if (CheckTable(typeof(UserSystemMessageDB)))
            {
                lock (objLock)
                {
                    // Marks all unread system messages read regardless of type or receiver.
                    return sqliteConn.Execute(string.Format("update UserSystemMessageDB set status = 1 where status = 0")) > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 清空系统类型未读消息
        /// </summary>
        /// <returns></returns>
        public bool ClearUserSystemTypeMessageAvailable(int MyId, int Type, long Timestamp, string desc)
        {
            if (CheckTable(typeof(UserSystemMessageDB)) && MessageService.IsSystemType(Type))
            {
                lock (objLock)
                {
                    // Marks as executed the unexecuted rows of this type addressed to MyId alone
                    // (broadcast rows are left out) whose time has run out. Example: create_time
                    // 1000, display_time 60, Timestamp 1060 qualifies; display_time 0 never does.
                    // desc becomes the result text, "" when null.
                    return sqliteConn.Execute("update UserSystemMessageDB set execute = 1, execute_result = ? where to_user_id = ? and msg_type = ? "+
                        " and execute = 0 and (display_time != 0 and (create_time + display_time) <= ?)",
                        desc ?? "", MyId, Type, Timestamp) > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 执行操作类型消息聊天记录某一条消息，执行状态保存
        /// </summary>
        /// <returns></returns>
        public bool ExecuteSystemTypeMessageResult(UserSystemMessageData Data)
        {
            if (CheckTable(typeof(UserSystemMessageDB)) && Data != null && MessageService.IsSystemType(Data.Msg_type))
            {
                lock (objLock)
                {
                    var SysMsg = new UserSystemMessageDB(Data);
                    // Saves Data's execute state and result onto the stored row found by the five
                    // identifying fields taken from its converted form.
                    return sqliteConn.Execute("update UserSystemMessageDB set execute = ?, execute_result = ? where user_id = ? and to_user_id = ? and msg_type = ? and create_time = ? and content = ?", Data.Execute, Data.Execute_result ?? "", SysMsg.user_id, SysMsg.to_user_id, SysMsg.msg_type, SysMsg.create_time, SysMsg.content) > 0;
                }
            }
            return false;
        }

        public UserNameAvatar GetUserNameAvatar(int UserId)
        {
            if (CheckTable(typeof(UserNameAvatarDB)))//检查表格
            {
                lock (objLock)
                {
                    // Looks up the cached name and avatar by the user's id stored in _id; null
                    // when nothing is cached or the table check fails.
                    UserNameAvatarDB tempUserInfo = sqliteConn.Table<UserNameAvatarDB>()?.Where(Item => Item._id == UserId).FirstOrDefault();
                    if (tempUserInfo != null)
                    {
                        var NameAvatar = new UserNameAvatar()
                        {
                            id = tempUserInfo._id,
                            name = tempUserInfo.name,
                            avatar = tempUserInfo.avatar,
                        };
                        return NameAvatar;
                    }
                }
            }

            return null;
        }

        public void InsertOrUpdateUserNameAvatar(UserNameAvatar NewNameAvatar)
        {
            // An avatar of "NoneAvatar.png" is never cached, so a stored real avatar is not
            // overwritten by it.
            if (NewNameAvatar != null && NewNameAvatar.avatar == "NoneAvatar.png")
                return;

            if (CheckTable(typeof(UserNameAvatarDB)))//检查表格
            {
                lock (objLock)
                {
                    // A null result from the conversion means nothing is written.
                    var NewNameAvatarDB = UserNameAvatarDB.ToUserNameAvatarDB(NewNameAvatar);
                    if (NewNameAvatarDB != null)
                    {
                        try
                        {

                            // Count() and FirstOrDefault each run the query; exceptions from
                            // either, or from the writes, are swallowed.
                            TableQuery<UserNameAvatarDB> Result = sqliteConn.Table<UserNameAvatarDB>()?.Where(Item => Item._id == NewNameAvatarDB._id);
                            if (Result != null && Result.Count() > 0)
                            {
                                var UserNameAvatar = Result.FirstOrDefault();
                                // An existing row is rewritten only when its name or avatar
                                // differs; otherwise the table is left as is.
                                if (NewNameAvatarDB.name != UserNameAvatar.name || NewNameAvatarDB.avatar != UserNameAvatar.avatar)
                                {
                                    sqliteConn.Update(NewNameAvatarDB);
                                }
                            }
                            else
                            {
                                sqliteConn.Insert(NewNameAvatarDB);
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        public void InsertOrUpdateUserNameAvatar(IEnumerable<UserNameAvatar> NewNameAvatars)
        {
            // Each item is handled by the single-item method, which takes and releases the lock on
            // its own, so the batch is not written as one unit.
            if (NewNameAvatars != null && NewNameAvatars.Count() > 0)
            {
                foreach (UserNameAvatar Item in NewNameAvatars)
                {
                    InsertOrUpdateUserNameAvatar(Item);
                }
            }
        }

        /// <summary>
        /// Ensures Type's table exists and reports success, so callers can skip their work on
        /// false. A null Type or any exception, such as a failure to open or create, returns false
        /// instead of throwing.
        /// </summary>
        private bool CheckTable(Type Type)
        {
            lock (objLock)
            {
                if (Type != null)
                {
                    try
                    {
                        if (!File.Exists(dbPath) && sqliteConn == null)
                        {
                            sqliteConn = new SQLiteConnection(dbPath);
                        }
                        // The table name is Type.Name, which must match the name sqlite-net gives
                        // the class's table.
                        if (sqliteConn.GetTableInfo(Type.Name).Count == 0)
                        {
                            sqliteConn.CreateTable(Type);
                        }
                        return true;
                    }
                    catch (Exception) { }
                }
            }
            return false;
        }
        /// <summary>
        /// 查询我关注的动态列表-微聊
        /// </summary>
        /// <param name="pageindex">页数索引</param>
        /// <param name="pagesize">每页数量</param>
        /// <returns></returns>
        public List<DynamicDB> GetFoundSub(int pageindex, int pagesize, int total)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(_DynamicDB).Count == 0)
                {
                    sqliteConn.CreateTable<DynamicDB>();
                }
                // Returns the pagesize newest rows by create_time.
                return sqliteConn.Table<DynamicDB>().OrderByDescending(item => item.create_time).Take(pagesize).ToList();
            }
        }

        /// <summary>
        /// 根据动态编号查询对应动态信息
        /// </summary>
        /// <param name="dynamic_id">编号</param>
        /// <returns></returns>
        public DynamicDB GetFoundSubByDynamicID(long dynamic_id)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(_DynamicDB).Count == 0)
                {
                    sqliteConn.CreateTable<DynamicDB>();
                }

                // The newest row for this dynamic_id, or null when none is stored.
                return sqliteConn.Table<DynamicDB>().Where(item => item.dynamic_id == dynamic_id).OrderByDescending(item => item.create_time).FirstOrDefault();
            }
        }
        public int InsertFoundSub(List<UserDynamicData> dynamiclist)
        {
            // A null list writes nothing and returns -1; any other list returns 1 after its rows
            // are written.
            if (dynamiclist == null) { return -1; }
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(_DynamicDB).Count == 0)
                {
                    sqliteConn.CreateTable<DynamicDB>();
                }
                foreach (UserDynamicData item in dynamiclist)
                {
                    // img_url is stored as JSON text, so readers must deserialize it.
                    DynamicDB info = new DynamicDB()
                    {
                        subscribe_id = item.subscribe_id,
                        subscribe_user_id = item.subscribe_user_id,
                        dynamic_id = item.dynamic_id,
                        user_id = item.user_id,
                        nick_name = item.nick_name,
                        avatar_url = item.avatar_url,
                        img_url = JsonConvert.SerializeObject(item.img_url),
                        video_url = item.video_url,
                        dynamic_txt = item.dynamic_txt,
                        create_time = item.create_time,
                        local_longitude = item.local_longitude,
                        local_latitude = item.local_latitude,
                        local_name = item.local_name,
                        hb_id = item.hb_id,
                        hb_name = item.hb_name,
                        hb_unit = item.hb_unit,
                        vip_level = item.vip_level,
                        dynamic_type = item.dynamic_type,
                        bill_count = item.bill_count,
                        rate = item.rate,
                        hot_type = item.hot_type,
                        comment_count = item.comment_count,
                        praise_count = item.praise_count,
                        gift_count = item.gift_count,
                        naming = item.naming,
                        thumbnail_img = item.thumbnail_img,
                        thumbnail_img_dynamic = item.thumbnail_img_dynamic,

                        width = item.width,
                        height = item.height
                    };

                    // InsertOrReplace overwrites a row with the same primary key, so a feed item
                    // fetched again replaces its older copy; each item is written on its own, not
                    // in one transaction.
                    sqliteConn.InsertOrReplace(info);
                }
                return 1;
            }

        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public double GetTimeline()
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(_TimelineDB).Count == 0)
                {
                    sqliteConn.CreateTable<TimelineDB>();
                }
                // Returns 0 when no timestamp has been saved yet.
                return sqliteConn.Table<TimelineDB>().FirstOrDefault()?.timeline ?? 0;
            }
        }
        /// <summary>
        /// 设置时间戳
        /// </summary>
        /// <returns></returns>
        public bool SetTimeline()
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(_TimelineDB).Count == 0)
                {
                    sqliteConn.CreateTable<TimelineDB>();
                }


                // Saves the Unix time of ten days before now, e.g. a call at time T stores T minus
                // 864000 seconds, replacing any previous value so only one row remains.
                var endtime = DateTime.Now.AddDays(-10);
                var info = new TimelineDB()
                {
                    timeline = Helper.GetUnixTimeFromDateTime(endtime)
                };
                sqliteConn.DeleteAll<TimelineDB>();
                sqliteConn.Insert(info);
                return true;
            }
        }

        /// <summary>
        /// 改变个人资料本地缓存   头像
        /// </summary>
        /// <returns></returns>
        public bool UpdateUserAvatar(int user_id, string avatar_url)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(UserInfoTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserInfoDB>();
                }
                // A null avatar is stored as an empty string; true only when a row with this
                // user_id was changed.
                return sqliteConn.Execute(@"update UserInfoDB set avatar_url = ? where user_id = ? ", avatar_url ?? "", user_id) > 0;
            }
        }


        /// <summary>
        /// 获取用户设置信息本地缓存
        /// </summary>
        /// <returns></returns>
        public UserSettingDB GetUserSetting(int user_id)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                // A missing table is created with a default settings row for user_id. A table with
                // exactly 6 columns is dropped and rebuilt with the same default row, which
                // discards the old settings.
                List<SQLiteConnection.ColumnInfo> columns = sqliteConn.GetTableInfo(UserSettingTable);
                if (columns.Count == 0)
                {
                    sqliteConn.CreateTable<UserSettingDB>();
                    var info = new UserSettingDB()
                    {
                        user_id = user_id,
                        msg_notifiy = 1,
                        msg_notify_detail = 1,
                        msg_chat_notify = 0,
                        msg_vibration = 0,
                        msg_sound = 1,
                        msg_push =1,
                    };
                    sqliteConn.Insert(info);
                }
                else if (columns.Count == 6)
                {
                    sqliteConn.DropTable<UserSettingDB>();
                    sqliteConn.CreateTable<UserSettingDB>();
                    var info = new UserSettingDB()
                    {
                        user_id = user_id,
                        msg_notifiy = 1,
                        msg_notify_detail = 1,
                        msg_chat_notify = 0,
                        msg_vibration = 0,
                        msg_sound = 1,
                        msg_push = 1,
                    };
                    sqliteConn.Insert(info);
                }
                // If the table exists but is empty, a default row is inserted and returned, so the
                // method never returns null.
                var data = sqliteConn.Table<UserSettingDB>().FirstOrDefault();
                if (data == null)
                {
                    var info = new UserSettingDB()
                    {
                        user_id = user_id,
                        msg_notifiy = 1,
                        msg_notify_detail = 1,
                        msg_chat_notify = 0,
                        msg_vibration = 0,
                        msg_sound = 1,
                        msg_push = 1,
                    };
                    sqliteConn.Insert(info);
                    data = info;
                }
                return data;
            }
        }
        /// <summary>
        /// 更新用户设置信息本地缓存
        /// </summary>
        /// <returns></returns>
        public bool SetUserSettingDB(UserSettingDB usersetting)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(UserSettingTable).Count == 0)
                {
                    sqliteConn.CreateTable<UserSettingDB>();
                }
                // Keeps settings to one row: the table is cleared and the given object inserted;
                // it returns true whenever no exception is thrown.
                sqliteConn.DeleteAll<UserSettingDB>();
                sqliteConn.Insert(usersetting);
                return true;
            }
        }

        #region 搜索关键字相关操作
        public bool InsertKeyWord(string strkeyword)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(KeyWordTable).Count == 0)
                {
                    sqliteConn.CreateTable<SearchKeyWordDB>();
                }
                var info = new SearchKeyWordDB()
                {
                    keyword = strkeyword,
                    create_time = DateTime.Now
                };
                // InsertOrReplace with the current time overwrites a row with the same key, so a
                // keyword saved again gets a new create_time and moves to the front of
                // GetKeyWords.
                sqliteConn.InsertOrReplace(info);
                return true;
            }
        }
        public List<SearchKeyWordDB> GetKeyWords()
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(KeyWordTable).Count == 0)
                {
                    sqliteConn.CreateTable<SearchKeyWordDB>();
                }
                // Keywords are listed from the most recently saved.
                return sqliteConn.Table<SearchKeyWordDB>().OrderByDescending(item => item.create_time).ToList();
            }
        }
        /// <summary>
        /// 删除关键字
        /// </summary>
        /// <returns></returns>
        public bool RemoveKeyWord(string keyword)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(KeyWordTable).Count == 0)
                {
                    sqliteConn.CreateTable<SearchKeyWordDB>();
                }
                // Deletes by primary key with the keyword text; true is returned even when no row
                // matched.
                sqliteConn.Delete<SearchKeyWordDB>(keyword);
                return true;
            }
        }
        /// <summary>
        ///删除所有关键字
        /// </summary>
        /// <returns></returns>
        public bool RemoveKeyWordAll()
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(KeyWordTable).Count == 0)
                {
                    sqliteConn.CreateTable<SearchKeyWordDB>();
                }
                // Removes every saved keyword but keeps the table.
                sqliteConn.DeleteAll<SearchKeyWordDB>();
                return true;
            }
        }
        #endregion

        #region 设置当前聊天室应用层相关的操作
        /// <param name="is_selected">是否为当前聊天室，0为否，1为是</param>
        public bool InsertChatRoom(string lobby_id, string lobby_name, int is_selected = 0)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(typeof(ChatRoomListDB).Name).Count == 0)
                {
                    sqliteConn.CreateTable<ChatRoomListDB>();
                }
                var info = new ChatRoomListDB()
                {
                    lobby_id = lobby_id,
                    lobby_name = lobby_name,
                    create_time = DateTime.Now,
                    is_selected= is_selected                
                };
                // As with keywords, a row with the same key is replaced, which also refreshes
                // create_time and resets is_selected to the given value.
                sqliteConn.InsertOrReplace(info);
                return true;
            }
        }
        public List<ChatRoomListDB> GetChatRooms()
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(typeof(ChatRoomListDB).Name).Count == 0)
                {
                    sqliteConn.CreateTable<ChatRoomListDB>();
                }
                // Rooms are listed from the most recently saved.
                return sqliteConn.Table<ChatRoomListDB>().OrderByDescending(item => item.create_time).ToList();
            }
        }
        /// <summary>
        /// 删除聊天室
        /// </summary>
        /// <returns></returns>
        public bool RemoveChatRoom(string lobby_id)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(typeof(ChatRoomListDB).Name).Count == 0)
                {
                    sqliteConn.CreateTable<ChatRoomListDB>();
                }
                // Deletes by primary key with lobby_id; true even when no room matched.
                sqliteConn.Delete<ChatRoomListDB>(lobby_id);
                return true;
            }
        }
        /// <summary>
        /// 更新聊天室
        /// </summary>
        /// <returns></returns>
        public bool UpdateChatRoom(string lobby_id, int is_selected = 1)
        {
            lock (objLock)
            {
                if (!File.Exists(dbPath) && sqliteConn == null)
                {
                    sqliteConn = new SQLiteConnection(dbPath);
                }
                if (sqliteConn.GetTableInfo(typeof(ChatRoomListDB).Name).Count == 0)
                {
                    sqliteConn.CreateTable<ChatRoomListDB>();
                }
                // Clearing is_selected on every room first leaves at most the named room selected
                // when is_selected is 1. Example: rooms A (selected) and B, UpdateChatRoom("B")
                // leaves only B selected; the result is false when no room has that lobby_id,
                // after all rooms were already cleared.
                sqliteConn.Execute("update ChatRoomListDB set is_selected =0");
                return sqliteConn.Execute(@"update ChatRoomListDB set is_selected = ? where lobby_id = ? ", is_selected, lobby_id ?? "") > 0;
            }
        }
        #endregion
    }
}
