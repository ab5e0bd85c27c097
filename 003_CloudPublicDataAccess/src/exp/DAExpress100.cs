/*
 * Looks up carrier query settings and writes a log row for calls to a third-party service. The
 * lookups each run one parameterized SELECT through the caller's DbFactory and return a single
 * row. Authorization settings come from c_expapi by store; query settings come from c_exp, found
 * by store and inner code, optionally by type, or by row id. AddLog takes an API_LogMsg, opens its
 * own log connection from the business object and inserts the message into a table whose name is
 * read from system parameters.
 */
using System;
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.exp
{
    /// <summary>
    /// Holds no state, so one instance can serve any number of calls and connections.
    /// </summary>
    public class DAExpress100
    {
        /// <summary>
        /// 获取门店API授权信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public DbObject getExpApiParams(DbFactory db, string depot_id)
        {
            // Filters on depot_id alone, so it returns one set of API authorization settings per
            // store.
            string sql = " SELECT * FROM c_expapi WHERE depot_id = @depot_id ";
            return db.QueryItem(sql, new { depot_id = depot_id });
        }

        /// <summary>
        /// 1.0获取查询物流数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="inner_code"></param>
        /// <returns></returns>
        public DbObject getExpParams(DbFactory db, string depot_id, string inner_code)
        {
            // Matches on both depot_id and inner_code; the overload below adds exptype to narrow
            // the same c_exp lookup further.
            string sql = " SELECT * FROM c_exp WHERE depot_id = @depot_id and inner_code=@inner_code ";
            return db.QueryItem(sql, new { depot_id = depot_id, inner_code = inner_code });
        }

        /// <summary>
        /// 1.0获取查询物流数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="inner_code"></param>
        /// <param name="exptype"></param>
        /// <returns></returns>
        public DbObject getExpParams(DbFactory db, string depot_id, string inner_code, string exptype)
        {
            // Same query as the two-key overload with an extra exptype condition; a row whose
            // exptype differs is not returned even if store and inner code match.
            string sql = " SELECT * FROM c_exp WHERE depot_id = @depot_id and inner_code=@inner_code and exptype=@exptype ";
            return db.QueryItem(sql, new { depot_id = depot_id, inner_code = inner_code, exptype= exptype });
        }

        /// <summary>
        /// 2.0获取查询物流数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public DbObject getV2ExpParams(DbFactory db, object data)
        {
            // The caller's object is handed straight through as the parameter set, so it must
            // carry a member named id to bind @id.
            string sql = " SELECT * FROM c_exp WHERE id = @id ";
            return db.QueryItem(sql, data);
        }

        /// <summary>
        /// 写入第三方请求日志
        /// </summary>
        /// <param name="log_self"></param>
        /// <param name="log"></param>
        public void AddLog(BaseBusiness log_self, API_LogMsg log)
        {
            // The log connection comes from the business object, not from a DbFactory passed in,
            // and the using block disposes it once the insert finishes or throws.
            using (DbLog db = log_self.GetDbLog())
            {
                // The property names of this anonymous object are lower-case forms of the
                // API_LogMsg members and are what Insert receives, so renaming one changes the key
                // it is written under.
                var size = new { typename = log.typename, status = log.status, apiid =  log.ApiID, apicode = log.ApiCode, apiparam = log.ApiParam, apiresult = log.ApiResult };
                // The target table name is the trimmed value of system parameter P1026003, which
                // lets it be changed without changing code.
                db.Insert(log_self.SystemParams.GetString("P1026003").Trim(), size);
            }
        }
    }

    /// <summary>
    /// Carries one log entry for AddLog; ApiParam and ApiResult are typed object, though every
    /// constructor that sets them passes strings.
    /// </summary>
    public class API_LogMsg
    {
        /// <summary>
        /// 接口
        /// </summary>
        public string typename { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 第三方平台
        /// </summary>
        public string ApiID { get; set; }
        /// <summary>
        /// 授权编码
        /// </summary>
        public string ApiCode { get; set; }
        /// <summary>
        /// 授权参数
        /// </summary>
        public object ApiParam { get; set; }
        /// <summary>
        /// 授权回调
        /// </summary>
        public object ApiResult { get; set; }

        public API_LogMsg()
        { }

        /// <summary>
        /// Each constructor sets typename and status and then a growing subset of the other
        /// members; any member not passed stays null.
        /// </summary>
        public API_LogMsg(string _typename, int _status)
        {
            this.typename = _typename;
            this.status = _status;
        }

        public API_LogMsg(string _typename, int _status, string _ApiCode)
        {
            this.typename = _typename;
            this.status = _status;
            this.ApiCode = _ApiCode;
        }

        /// <summary>
        /// Sets ApiParam and ApiResult but leaves ApiID and ApiCode null; the overloads below add
        /// ApiID and then ApiCode in that order.
        /// </summary>
        public API_LogMsg(string _typename, int _status, string _ApiParam, string _ApiResult)
        {
            this.typename = _typename;
            this.status = _status;
            this.ApiParam = _ApiParam;
            this.ApiResult = _ApiResult;
        }

        public API_LogMsg(string _typename, int _status, string _ApiID, string _ApiParam, string _ApiResult)
        {
            this.typename = _typename;
            this.status = _status;
            this.ApiID = _ApiID;
            this.ApiParam = _ApiParam;
            this.ApiResult = _ApiResult;
        }

        public API_LogMsg(string _typename, int _status, string _ApiID, string _ApiCode, string _ApiParam, string _ApiResult)
        {
            this.typename = _typename;
            this.status = _status;
            this.ApiID = _ApiID;
            this.ApiCode = _ApiCode;
            this.ApiParam = _ApiParam;
            this.ApiResult = _ApiResult;
        }
    }
}
