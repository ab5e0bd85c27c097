/*
 * Base for business classes called by the dispatcher. DllHelper assigns the call's
 * CloudParamEntity to the writable Params property before calling a method, and every other member
 * reads from it. Properties expose user, depot, menu and book values, the call data as a DbObject
 * or DbArray, and new contexts for each database. The check methods throw ResultException with a
 * message built from the field name, which ends the call with that message.
 */
using System;
using System.Data.SqlClient;
using Cloud.Public;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 业务类的基类：调度程序在调用接口方法前把本次调用的参数交给 Params
    /// </summary>
    public class BaseBusiness
    {
        /// <summary>
        /// Starts as an empty CloudParamEntity, so members can be read before the dispatcher
        /// assigns the real parameters.
        /// </summary>
        public CloudParamEntity Params { get; set; } = new CloudParamEntity();

        public BaseBusiness self { get { return this; } }

        public BaseBusiness Self { get { return this; } }

        public CloudParameter Get(string key)
        {
            return Params.Get(key);
        }

        /// <summary>
        /// Each read returns the current time, so two reads in one call may differ.
        /// </summary>
        public DateTime GetDate { get { return DateTime.Now; } }

        /// <summary>
        /// Each read calls CloudHelper.NewId again and yields a new id; keep it in a local when the
        /// same id is needed twice.
        /// </summary>
        public string NewId { get { return CloudHelper.NewId(); } }

        public string GetTempTable { get { return CloudHelper.TempTable(); } }

        public string UserId { get { return Params.UserId; } }
        public string UserName { get { return Params.UserName; } }
        public string User_Id { get { return Params.User_Id; } }
        public EnumUserType UserType { get { return Params.UserType; } }
        public int MenuId { get { return Params.MenuId; } }
        public string Depot_Id { get { return Params.Depot_Id; } }
        public string Parent_Id { get { return Params.Parent_Id; } }
        /// <summary>
        /// Taken from UserInfo's merchant_id, not from a field of Params itself.
        /// </summary>
        public string Merchant_Id { get { return Params.UserInfo.GetString("merchant_id"); } }
        public DbObject UserInfo { get { return Params.UserInfo; } }
        public DbObject SystemParams { get { return Params.SystemParams; } }
        public DbObject UserParams { get { return Params.UserParams; } }
        public DbObject UserBook { get { return Params.UserBook; } }
        public string OrderId { get { return Params.OrderId; } }

        /// <summary>
        /// 本次调用的数据（Params.Data）作为对象
        /// </summary>
        public DbObject GetDbObject { get { return JsonHelper.JsonToDbObject(Params.Data) ?? new DbObject(); } }

        /// <summary>
        /// 本次调用的数据（Params.Data）作为数组
        /// </summary>
        public DbArray GetDbArray { get { return JsonHelper.JsonToDbArray(Params.Data); } }

        public string DbNameBase()
        {
            // A null or empty BaseDb_name falls back to CloudHelper.BaseDB().
            return string.IsNullOrEmpty(Params.BaseDb_name) ? CloudHelper.BaseDB() : Params.BaseDb_name;
        }

        /// <summary>
        /// 帐套基础数据库的连接（未打开）
        /// </summary>
        public SqlConnection SqlConnection
        {
            get
            {
                // Takes server and credentials from the DbBase setting and replaces only the
                // database name. Each read builds a new, unopened connection that the caller must
                // open and dispose.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConfigHelper.GetValue("DbBase"));
                builder.InitialCatalog = DbNameBase();
                return new SqlConnection(builder.ConnectionString);
            }
        }

        /// <summary>
        /// Each call builds a new context from the current Params.
        /// </summary>
        public DbBase GetDbBase() { return new DbBase(Params); }
        public DbMaster GetDbMaster() { return new DbMaster(Params); }
        public DbPower GetDbPower() { return new DbPower(Params); }
        public DbTemp GetDbTemp() { return new DbTemp(Params); }
        public DbLog GetDbLog() { return new DbLog(Params); }
        public DbStock GetDbStock() { return new DbStock(Params); }
        public DbReport GetDbReport() { return new DbReport(Params); }
        public DbLabel GetDbLabel() { return new DbLabel(Params); }

        /// <summary>
        /// 以业务消息中止本次调用
        /// </summary>
        public void ShowRaiseMessage(string message)
        {
            throw new ResultException(message);
        }

        public void VarIsEmpty(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Unlike CheckStringParams, this takes no code and always appends the suffix.
                throw new ResultException(name + "不能为空！");
            }
        }

        public void CheckStringParams(string name, string value, bool required = true, int code = 0)
        {
            if (required && string.IsNullOrEmpty(value))
            {
                // A name that already ends with the suffix is used as is: '名称' becomes '名称不能为空！',
                // while '名称不能为空！' is not doubled. With required false, an empty value passes.
                throw new ResultException(code, name.EndsWith("不能为空！") ? name : name + "不能为空！");
            }
        }

        public void CheckStringParams(string name, string value, int maxLength, bool required, int code)
        {
            CheckStringParams(name, value, required, code);
            // A null value skips the length test. With maxLength 20, a 20-character value passes
            // and a 21-character value throws.
            if (value != null && value.Length > maxLength)
            {
                throw new ResultException(code, name + "长度不能超过" + maxLength + "！");
            }
        }

        public void CheckIntParams(string name, int value, bool required = false, int code = 0)
        {
            // Zero counts as empty, so a required integer field cannot legitimately be 0.
            if (required && value == 0)
            {
                throw new ResultException(code, name + "不能为空！");
            }
        }

        public void CheckDecimalParams(string name, decimal value, bool required = false, int code = 0)
        {
            // As with integers, 0m is treated as missing.
            if (required && value == 0m)
            {
                throw new ResultException(code, name + "不能为空！");
            }
        }

        public void CheckDateTimeParams(string name, DateTime value, bool required = true, int code = 0)
        {
            // DateTime.MinValue, the default of an unset DateTime, counts as empty.
            if (required && value == DateTime.MinValue)
            {
                throw new ResultException(code, name + "不能为空！");
            }
        }

        public void CheckObjectParams(string name, object value, bool required = true, int code = 0)
        {
            // Convert.ToString gives an empty string for null, so null and any value whose text is
            // empty both fail.
            if (required && string.IsNullOrEmpty(Convert.ToString(value)))
            {
                throw new ResultException(code, name + "不能为空！");
            }
        }

        public int TableInsert(DbFactory db, string table, object values)
        {
            // Returns whatever db.Insert returns; nothing is checked here.
            return db.Insert(table, values);
        }

        public int TableUpdate(DbFactory db, string table, object values, object where)
        {
            return db.Update(table, values, where);
        }
    }

    /// <summary>
    /// 业务类标记
    /// </summary>
    public interface IBaseBusiness
    {
    }
}
