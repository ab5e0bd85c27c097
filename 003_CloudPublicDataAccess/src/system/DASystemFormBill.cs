/*
 * Issues daily sequential document codes made of a prefix, the user id, "-", a date, "-" and a
 * six-digit counter. Each counter is the highest existing code with that prefix in a table plus
 * one. GetID and GetIDByCrDate take the prefix and table from DAFormType's form info, hold
 * lockobj, and log each issued code to stock_form_bill through AddLog. GetCode, BorrowGetCode and
 * GetOtherCode take the table and prefix directly, hold lockobj2 and log nothing. getList returns
 * only the next counter.
 */
using System;
using System.Linq;
using Cloud.Public.Domain;
using System.Threading.Tasks;
using Cloud.Public.DataAccess.enums;

namespace Cloud.Public.DataAccess.system
{
    public class DASystemFormBill
    {
        /// <summary>
        /// Static, so one lock is shared by every instance in the process; it keeps two GetID or
        /// GetIDByCrDate callers here from reading the same highest code and issuing a duplicate.
        /// </summary>
        private static object lockobj = new object();
        /// <summary>
        /// Separate lock for GetCode, BorrowGetCode and GetOtherCode, so those never wait on
        /// lockobj callers.
        /// </summary>
        private static object lockobj2 = new object();
        /// <summary>
        /// 获取编号
        /// </summary>
        /// <returns></returns>
        public string GetID(DbFactory db, Cloud.Public.Entity.EnumFormType formtype, string userid, string id = "")
        {
            string code = "";
            lock (lockobj)
            {
                DAFormType da = new DAFormType();
                var info = da.GetFormInfo(formtype);
                //userid 是USER ID 不是 USER CODE 
                code = info.header + userid + "-" + DateTime.Now.ToString("yyyyMMdd") + "-";
                // Descending string order yields the highest counter because the suffix is
                // zero-padded to a fixed six digits; quotes in the prefix are doubled for the SQL
                // literal, and (nolock) lets uncommitted codes count too.
                string sql = "select top 1 code from " + info.tbname + @" (nolock)
where code like '" + code.Replace("'", "''") + "%' order by code desc;";
                var dt = db.QueryTable(sql);
                if (dt.Rows.Count == 0)
                {
                    // No code exists for this prefix yet, so the counter starts at 000001.
                    code = (code.Trim() + "1".PadLeft(6, '0'));
                }
                else
                {
                    string row = dt.Rows[0]["code"].ToString().Trim();
                    int code_num = 0;
                    // Example: a newest code ending 000041 parses to 41, becomes 42 and appends
                    // 000042; an unparsable suffix leaves 0 and yields 000001, and a code shorter
                    // than six characters makes Substring throw.
                    int.TryParse(row.Substring(row.Length - 6, 6), out code_num);
                    code_num++;
                    code += (code_num).ToString().PadLeft(6, '0');
                }
                // Logging is queued on a background task and not awaited, so the code is returned
                // even if the insert fails.
                AddLog(new { order_id = id, order_code = code, opersrq = DateTime.Now, user_id = userid, formtype = info.tbname });
            }
            return code;
        }
        /// <summary>
        /// 获取编号
        /// </summary>
        /// <returns></returns>
        public string GetIDByCrDate(DbFactory db, Cloud.Public.Entity.EnumFormType formtype, string cr_date, string userid,string id="")
        {
            string code = "";
            // Identical to GetID except the caller's cr_date string is placed verbatim in the date
            // segment, so its format decides which existing codes match.
            lock (lockobj)
            {
                DAFormType da = new DAFormType();
                var info = da.GetFormInfo(formtype);
                //userid 是USER ID 不是 USER CODE
                code = info.header + userid + "-" + cr_date + "-";
                string sql = "select top 1 code from " + info.tbname + @" (nolock)
where code like '" + code.Replace("'", "''") + "%' order by code desc;";
                var dt = db.QueryTable(sql);
                if (dt.Rows.Count == 0)
                {
                    code = (code.Trim() + "1".PadLeft(6, '0'));
                }
                else
                {
                    string row = dt.Rows[0]["code"].ToString().Trim();
                    int code_num = 0;
                    int.TryParse(row.Substring(row.Length - 6, 6), out code_num);
                    code_num++;
                    code += (code_num).ToString().PadLeft(6, '0');
                }
                AddLog(new { order_id = id, order_code = code, opersrq = DateTime.Now, user_id = userid, formtype = info.tbname });
            }
            return code;
        }

	  /// <summary>
	  /// Same numbering as GetID, with the table and prefix (default TB) passed in directly; the
	  /// date segment is today's date and no log row is written.
	  /// </summary>
	  public string GetCode(DbFactory db, string tablename, string userid, string start = "TB")
        {
            string code = "";
            //userid 是USER ID 不是 USER CODE
            code = start + userid + "-" + DateTime.Now.ToString("yyyyMMdd") + "-";
            lock (lockobj2)
            {
                string sql = "select top 1 code from " + tablename + @" (nolock)
where code like '" + code.Replace("'", "''") + "%' order by code desc;";
                var dt = db.QueryTable(sql);
                if (dt.Rows.Count == 0)
                {
                    code = (code.Trim() + "1".PadLeft(6, '0'));
                }
                else
                {
                    string row = dt.Rows[0]["code"].ToString().Trim();
                    int code_num = 0;
                    int.TryParse(row.Substring(row.Length - 6, 6), out code_num);
                    code_num++;
                    code += (code_num).ToString().PadLeft(6, '0');
                }
            }
            return code;
        }
	 /// <summary>
	 /// GetCode with the prefix fixed to JS.
	 /// </summary>
	 public string BorrowGetCode(DbFactory db, string tablename, string userid)
        {
            string code = "";
            //userid 是USER ID 不是 USER CODE
            code = "JS" + userid + "-" + DateTime.Now.ToString("yyyyMMdd") + "-";
            lock (lockobj2)
            {
                string sql = "select top 1 code from " + tablename + @" (nolock)
where code like '" + code.Replace("'", "''") + "%' order by code desc;";
                var dt = db.QueryTable(sql);
                if (dt.Rows.Count == 0)
                {
                    code = (code.Trim() + "1".PadLeft(6, '0'));
                }
                else
                {
                    string row = dt.Rows[0]["code"].ToString().Trim();
                    int code_num = 0;
                    int.TryParse(row.Substring(row.Length - 6, 6), out code_num);
                    code_num++;
                    code += (code_num).ToString().PadLeft(6, '0');
                }
            }
            return code;
        }

        /// <summary>
        /// GetCode with the prefix taken from title.
        /// </summary>
        public string GetOtherCode(DbFactory db,string title, string tablename, string userid)
        {
            string code = "";
            //userid 是USER ID 不是 USER CODE
            code = title + userid + "-" + DateTime.Now.ToString("yyyyMMdd") + "-";
            lock (lockobj2)
            {
                string sql = "select top 1 code from " + tablename + @" (nolock)
where code like '" + code.Replace("'", "''") + "%' order by code desc;";
                var dt = db.QueryTable(sql);
                if (dt.Rows.Count == 0)
                {
                    code = (code.Trim() + "1".PadLeft(6, '0'));
                }
                else
                {
                    string row = dt.Rows[0]["code"].ToString().Trim();
                    int code_num = 0;
                    int.TryParse(row.Substring(row.Length - 6, 6), out code_num);
                    code_num++;
                    code += (code_num).ToString().PadLeft(6, '0');
                }
            }
            return code;
        }
        public DbObject getList(DbFactory db, string code, string tablename)
        {
            // max_code is the largest six-character suffix among matches plus one, or 1 when none
            // match because isnull turns the empty max into 0; suffixes 000007 and 000012 give 13.
            // A null code adds nothing, so the pattern is just % and every row matches.
            return db.QueryItem(@"select isnull(max(right(code,6)),0)+1 as max_code from " + tablename + @" as a(nolock) 
where a.code like '" + (code == null ? null : code.Replace("'", "''")) + "%';");
        }
        /// <summary>
        /// Inserts data as a stock_form_bill row on a started task with its own DbStock connection,
        /// outside the caller's db and transaction; exceptions are swallowed, so callers cannot
        /// tell whether the row was written.
        /// </summary>
        public void AddLog(object data)
        {
            Task task = new Task(() =>
            {
                try {
                    using (DbStock db = new DbStock(new CloudParamEntity()))
                    {
                        db.Insert("stock_form_bill", data);
                    }
                }
                catch (Exception)
                { }
                
            });
            task.Start();
        }
        /// <summary>
        /// Update counterpart of AddLog: sets data on the stock_form_bill rows matched by where, on
        /// its own connection, swallowing any exception.
        /// </summary>
        public void UpdateLog(object data, object where)
        {
            Task task = new Task(() =>
            {
                try
                {
                    using (DbStock db = new DbStock(new CloudParamEntity()))
                    {
                        db.Update("stock_form_bill", data, where);
                    }
                }
                catch (Exception)
                { }

            });
            task.Start();
        }
        public void UpdateCzcode(string id, string cz_id)
        {
        }
    }
}
