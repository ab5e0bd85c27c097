using System;
using System.Text;
using Cloud.Public;


namespace Cloud.Public.Entity
{
    /// <summary>
    /// SQL字符串动态生成实体
    /// </summary>
    public class SqlBuilderEntity
    {
        /// <summary>
        /// Connection used only by the execute and query methods. Every constructor sets it.
        /// </summary>
        DbFactory _db = null;
        CloudParamEntity _param = null;
        private string _tablename = null;
        /// <summary>
        /// Starts as an empty string, so placeholders expanded before any user is known produce
        /// names with no user suffix.
        /// </summary>
        private string _userid = "";
        /// <summary>
        /// 临时表名
        /// </summary>
        public string TableName
        {
            // Returns the name chosen by the most recent execute or query call, so callers can
            // read the temp table the script wrote to. It is null before the first run.
            get { return _tablename; }
        }
        /// <summary>
        /// SQL文本
        /// </summary>
        public StringBuilder Sql = new StringBuilder();
        /// <summary>
        /// SQL字符串动态生成类实例
        /// </summary>
        /// <param name="db">数据库实例</param>
        /// <param name="p">系统参数实例</param>
        public SqlBuilderEntity(DbFactory db, CloudParamEntity p)
        {
            _db = db; _param = p;
        }
        /// <summary>
        /// SQL字符串动态生成类实例
        /// </summary>
        /// <param name="db">数据库实例</param>
        public SqlBuilderEntity(DbFactory db)
        {
            _db = db;
        }
        /// <summary>
        /// 增加模式权限
        /// </summary>
        public void AddPowerStyle(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // The drop before SELECT INTO lets the script run again on the same connection,
            // because SELECT INTO fails if #sty already exists. For example, PowerDb_name "pw" and
            // UserId "u01" read from pw.dbo.power_styu01, keeping only rows with selection and
            // access both 1.
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#sty')<>0 DROP TABLE #sty;\r\n" +
"SELECT id INTO #sty FROM "+p.PowerDb_name+".dbo.power_sty" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加模式权限,固定表名后面带用户ID
        /// </summary>
        public void AddPowerStyleUser(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // This is the same name that GetInitSql substitutes for ##sty@user, so later text can
            // refer to the table through that placeholder. It lives in the TempDB database under a
            // fixed per-user name instead of as a session-scoped # table.
            string power_sty = GetUsePowerTable("sty", p.UserId);
            // OBJECT_ID gets the full database.dbo.table name, so the existence check looks in
            // that database rather than in tempdb.
            sbFunName.AppendLine("IF OBJECT_ID('" + power_sty + "')<>0 DROP TABLE " + power_sty + ";\r\n" +
"SELECT id INTO " + power_sty + " FROM "+p.PowerDb_name+".dbo.power_sty" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }

		/// <summary>
        /// 增加客户权限
        /// </summary>
        public void AddPowerCstmer(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // Customer access has only this session-table form. Later SQL can also read the source
            // table directly through ##power@cstmer.
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#cstmer')<>0 DROP TABLE #cstmer;\r\n" +
"SELECT id INTO #cstmer FROM "+p.PowerDb_name+".dbo.power_cstmer" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加售卖机构权限
        /// </summary>
        public void AddPowerSetdpt(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#setdpt')<>0 DROP TABLE #setdpt;\r\n" +
"SELECT id INTO #setdpt FROM "+p.PowerDb_name+".dbo.power_setdpt" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加售卖机构权限，表名固定带用户ID
        /// </summary>
        public void AddPowerSetdptUser(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            // The target name matches what ##setdpt@user expands to in GetInitSql.
            string power_setdpt = GetUsePowerTable("setdpt", p.UserId);
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            sbFunName.AppendLine("IF OBJECT_ID('" + power_setdpt + "')<>0 DROP TABLE " + power_setdpt + ";\r\n" +
"SELECT id INTO " + power_setdpt + " FROM "+p.PowerDb_name+".dbo.power_setdpt" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加订购机构权限
        /// </summary>
        public void AddPowerGetdpt(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // Fills #getdpt with every accessible order depot. The ByMchParam variant below fills
            // the same table with a narrower set.
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#getdpt')<>0 DROP TABLE #getdpt;\r\n" +
"SELECT id INTO #getdpt FROM "+p.PowerDb_name+".dbo.power_getdpt" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }

        /// <summary>
        /// 增加订购机构权限
        /// </summary>
        public void AddPowerGetdptByMchParam(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // Keeps only accessible order depots whose merchant is either a merchant in the user's
            // power_jms table flagged byretail, or the merchant of the user's own depot
            // (plat_user.depot_id). GROUP BY merges merchants that appear in both branches.
            // dbo.b_depot and dbo.plat_user are read from the connection's current database, not
            // PowerDb_name.
            sbFunName.AppendLine(@"IF OBJECT_ID('tempdb.dbo.#getdpt')<>0 DROP TABLE #getdpt;
SELECT a.id
INTO #getdpt
FROM "+p.PowerDb_name+".dbo.power_getdpt"+p.UserId+@" AS a
INNER JOIN (
	SELECT k1.id
	FROM dbo.b_depot AS k1
	INNER JOIN (
		SELECT o1.merchant_id
		FROM (
			SELECT t1.id AS merchant_id
			FROM "+p.PowerDb_name+@".dbo.power_jms"+p.UserId+@" AS t1
			WHERE ISNULL(t1.byretail, 0) = 1 
			UNION ALL 
			SELECT t2.merchant_id
			FROM dbo.plat_user AS t1
			INNER JOIN dbo.b_depot AS t2 ON t1.depot_id = t2.id
			WHERE t1.userid = '"+p.UserId+@"'
		) AS o1
		GROUP BY o1.merchant_id
	) AS k2 ON k1.merchant_id = k2.merchant_id 
) AS b ON a.id = b.id
WHERE a.access = 1 AND a.selection = 1");
            Sql.AppendLine(sbFunName.ToString());
        }

        /// <summary>
        /// 增加订购机构权限，表名固定带用户ID
        /// </summary>
        public void AddPowerGetdptUser(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            string power_getdpt = GetUsePowerTable("getdpt", p.UserId);
            sbFunName.AppendLine("IF OBJECT_ID('" + power_getdpt + "')<>0 DROP TABLE " + power_getdpt + ";\r\n" +
"SELECT id INTO " + power_getdpt + " FROM "+p.PowerDb_name+".dbo.power_getdpt" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加机构权限，表名固定带用户ID
        /// </summary>
        public void AddPowerDepotUser(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // The target name matches what ##dpt@user expands to in GetInitSql.
            string power_dpt = GetUsePowerTable("dpt", p.UserId);
            sbFunName.AppendLine("IF OBJECT_ID('" + power_dpt + "')<>0 DROP TABLE " + power_dpt + ";\r\n" +
"SELECT id INTO " + power_dpt + " FROM "+p.PowerDb_name+".dbo.power_dpt" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }

        /// <summary>
        /// 增加机构权限
        /// </summary>
        public void AddPowerDepot(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // AddPowerDepot, AddPowerDepot2 and AddDptUserDepot all write #dpt. If more than one
            // is appended, whichever runs last in the script decides its contents.
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#dpt')<>0 DROP TABLE #dpt;\r\n" +
"SELECT id INTO #dpt FROM "+p.PowerDb_name+".dbo.power_dpt" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加机构权限2,值查询机构权限，没有selection权限
        /// </summary>
        public void AddPowerDepot2(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // Leaves out the selection=1 condition, so every row with access = 1 is kept,
            // including unselected depots.
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#dpt')<>0 DROP TABLE #dpt;\r\n" +
"SELECT id INTO #dpt FROM "+p.PowerDb_name+".dbo.power_dpt" + p.UserId + " WHERE  access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }

        /// <summary>
        /// 增加当前用户机构，用于查询当前机构的数据
        /// </summary>
        public void AddDptUserDepot(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // Builds a one-row #dpt holding only the user's own depot, with Depot_Id written into
            // the text as a literal. Filters that join on #dpt then cover just that depot.
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#dpt')<>0 DROP TABLE #dpt;\r\n" +
"SELECT " + p.Depot_Id + " AS id INTO #dpt;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加商家权限
        /// </summary>
        public void AddPowerMerchant(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            // Merchant ids come from power_jms<UserId>, the same table that
            // AddPowerGetdptByMchParam reads.
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#jms')<>0 DROP TABLE #jms;\r\n" +
"SELECT id INTO #jms FROM "+p.PowerDb_name+".dbo.power_jms" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加商家权限,表名固定带用户ID
        /// </summary>
        public void AddPowerMerchantUser(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            string power_jms = GetUsePowerTable("jms", p.UserId);
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            sbFunName.AppendLine("IF OBJECT_ID('" + power_jms + "')<>0 DROP TABLE " + power_jms + ";\r\n" +
"SELECT id INTO " + power_jms + " FROM "+p.PowerDb_name+".dbo.power_jms" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加供应商权限,表名固定带用户ID
        /// </summary>
        public void AddPowerSupplierUser(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            // The target name matches what ##supp@user expands to in GetInitSql.
            string power_supp = GetUsePowerTable("supp", p.UserId);
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            sbFunName.AppendLine("IF OBJECT_ID('" + power_supp + "')<>0 DROP TABLE " + power_supp + ";\r\n" +
"SELECT id INTO " + power_supp + " FROM "+p.PowerDb_name+".dbo.power_supp" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 增加供应商权限
        /// </summary>
        public void AddPowerSupplier(CloudParamEntity p)
        {
            this._userid = p.UserId;
            this._param = p;
            System.Text.StringBuilder sbFunName = new System.Text.StringBuilder();
            sbFunName.AppendLine("IF OBJECT_ID('tempdb.dbo.#supp')<>0 DROP TABLE #supp;\r\n" +
"SELECT id INTO #supp FROM "+p.PowerDb_name+".dbo.power_supp" + p.UserId + " WHERE selection=1 AND access = 1;");
            Sql.AppendLine(sbFunName.ToString());
        }
        /// <summary>
        /// 过滤模式权限
        /// </summary>
        /// <param name="p">参数实体</param>
        /// <param name="fieldname">指定模式字段</param>
        public void SetPowerStyle(CloudParamEntity p, string fieldname)
        {
            this._userid = p.UserId;
            this._param = p;
            // Appends only an AND fragment, so a WHERE clause must already precede it in Sql. The
            // subquery text comes from p.GetStyle with selection 1 and the given column name.
            Sql.AppendLine(string.Format(" and exists({0})", p.GetStyle(1, fieldname)));
        }
        /// <summary>
        /// 过滤售卖机构权限
        /// </summary>
        /// <param name="p">参数实体</param>
        /// <param name="fieldname">指定机构字段</param>
        public void SetPowerSetdpt(CloudParamEntity p, string fieldname)
        {
            this._userid = p.UserId;
            this._param = p;
            // Same pattern as SetPowerStyle, with the subquery taken from p.GetSetdpt.
            Sql.AppendLine(string.Format(" and exists({0})", p.GetSetdpt(1, fieldname)));
        }
        /// <summary>
        /// 过滤订购机构权限
        /// </summary>
        /// <param name="p">参数实体</param>
        /// <param name="fieldname">指定机构字段</param>
        public void SetPowerGetdpt(CloudParamEntity p, string fieldname)
        {
            this._userid = p.UserId;
            this._param = p;
            // Same pattern, with the subquery taken from p.GetGetdpt.
            Sql.AppendLine(string.Format(" and exists({0})", p.GetGetdpt(1, fieldname)));
        }
        /// <summary>
        /// 过滤全部机构
        /// </summary>
        /// <param name="p">参数实体</param>
        /// <param name="fieldname">指定机构字段</param>
        public void SetPowerDepot(CloudParamEntity p, string fieldname)
        {
            this._userid = p.UserId;
            this._param = p;
            // Same pattern, with the subquery taken from p.GetDepot.
            Sql.AppendLine(string.Format(" and exists({0})", p.GetDepot(1, fieldname)));
        }

        /// <summary>
        /// 过滤全部供应商
        /// </summary>
        /// <param name="p">参数实体</param>
        /// <param name="fieldname">指定供应商字段</param>
        public void SetPowerSupplier(CloudParamEntity p, string fieldname)
        {
            this._userid = p.UserId;
            this._param = p;
            // Same pattern, with the subquery taken from p.GetSupplier.
            Sql.AppendLine(string.Format(" and exists({0})", p.GetSupplier(1, fieldname)));
        }
        /// <summary>
        /// 过滤商家权限
        /// </summary>
        /// <param name="p">参数实体</param>
        /// <param name="fieldname">指定商家字段</param>
        public void SetPowerMerchant(CloudParamEntity p, string fieldname)
        {
            this._userid = p.UserId;
            this._param = p;
            // Same pattern, with the subquery taken from p.GetMerchant.
            Sql.AppendLine(string.Format(" and exists({0})", p.GetMerchant(1, fieldname)));
        }
        /// <summary>
        /// 增加一行SQL文本
        /// </summary>
        /// <param name="value">SQL文本</param>
        public void AppendLine(string value)
        {
            // Adds a newline after the text. Append and AppendFormat add none, so the next
            // fragment continues on the same line.
            Sql.AppendLine(value);
        }
        /// <summary>
        /// 格式化一行SQL文本
        /// </summary>
        /// <param name="format">格式化格式</param>
        /// <param name="args">参数</param>
        public void AppendFormat(string format, params object[] args)
        {
            // Uses composite formatting ({0}, {1} ...), so literal braces in the SQL must be
            // doubled. No newline is added.
            Sql.AppendFormat(format, args);
        }
        /// <summary>
        /// 返回SQL文本
        /// </summary>
        /// <returns></returns>
        public string ToSql()
        {
            // Returns the text with every placeholder still in place. Use SqlValue to see the
            // expanded form.
            return Sql.ToString();
        }

        /// <summary>
        /// 返回SQL文本
        /// </summary>
        /// <returns></returns>
        public string SqlValue
        {
            get
            {
                // Expands placeholders with whatever temp table name the last execute or query
                // call chose. Before any such call, @@temptable stays unreplaced.
                return GetInitSql();
            }
        }
        /// <summary>
        /// 增加一行SQL文本
        /// </summary>
        /// <returns></returns>
        public void Append(string value)
        {
            Sql.Append(value);
        }
        /// <summary>
        /// 增加过滤条件
        /// </summary>
        /// <returns></returns>
        public void AddWhere(string wheresql)
        {
            Sql.AppendLine(wheresql);
        }
        /// <summary>
        /// 执行SQL文本
        /// </summary>
        /// <param name="where">过滤条件参数</param>
        public void Execute(object where = null)
        {
            // A new temp table name is chosen on every call. With a parameter object the user id
            // is appended; for example, if TempTable() returned "tmp_" and UserId is "u01", the
            // name would be "tmp_u01".
            if (_param != null)
            {
                this._tablename = CloudHelper.TempTable() + _param.UserId;
            }
            else
            {
                this._tablename = CloudHelper.TempTable();
            }
            var sql = GetInitSql();
            // The filter object is always wrapped in a one-element array, even when it is null.
            // The affected-row result is discarded here; Execute2 returns it.
            _db.Execute(sql, new object[] { where });
        }
        /// <summary>
        /// 执行SQL文本
        /// </summary>
        /// <param name="where">过滤条件参数</param>
        public int Execute2(object where)
        {
            if (_param != null)
            {
                this._tablename = CloudHelper.TempTable() + _param.UserId;
            }
            else
            {
                this._tablename = CloudHelper.TempTable();
            }
            var sql = GetInitSql();
            // Same as Execute but returns what _db.Execute reports, and it has no default for
            // where.
            return _db.Execute(sql, new object[] { where });
        }
        /// <summary>
        /// 执行SQL文本,并返回单条记录
        /// </summary>
        /// <param name="where">过滤条件参数</param>
        public DbObject QueryItem(object where)
        {
            if (_param != null)
            {
                this._tablename = CloudHelper.TempTable() + _param.UserId;
            }
            else
            {
                this._tablename = CloudHelper.TempTable();
            }
            var sql = GetInitSql();
            // Same naming and expansion steps as Execute, then asks the connection for a single
            // record.
            return _db.QueryItem(sql, new object[] { where });
        }
        /// <summary>
        /// 执行SQL文本,并返回结果集
        /// </summary>
        /// <param name="where">过滤条件参数</param>
        public DbArray Query(object where = null)
        {
            if (_param != null)
            {
                this._tablename = CloudHelper.TempTable() + _param.UserId;
            }
            else
            {
                this._tablename = CloudHelper.TempTable();
            }
            var sql = GetInitSql();
            // A null filter passes a null parameter array here, whereas Execute passes an array
            // holding null.
            if (where == null)
            {
                return _db.Query(sql, null);
            }
            else
            {
                return _db.Query(sql, new object[] { where });
            }
        }
        /// <summary>
        /// 执行SQL文本,并返回DataTable
        /// </summary>
        /// <param name="where">过滤条件参数</param>
        /// <returns></returns>
        public System.Data.DataTable QueryTable(object where)
        {
            if (_param != null)
            {
                this._tablename = CloudHelper.TempTable() + _param.UserId;
            }
            else
            {
                this._tablename = CloudHelper.TempTable();
            }
            var sql = GetInitSql();
            // Same null handling as Query, returning a DataTable instead.
            if (where == null)
            {
                return _db.QueryTable(sql, null);
            }
            else
            {
                return _db.QueryTable(sql, new object[] { where });
            }
        }
        /// <summary>
        /// 执行SQL文本,并返回DataSet
        /// </summary>
        /// <param name="where">过滤条件参数</param>
        /// <returns></returns>
        public System.Data.DataSet QueryDataSet(object where)
        {
            if (_param != null)
            {
                this._tablename = CloudHelper.TempTable() + _param.UserId;
            }
            else
            {
                this._tablename = CloudHelper.TempTable();
            }
            var sql = GetInitSql();
            // Same null handling as Query, returning a DataSet for scripts that produce several
            // result sets.
            if (where == null)
            {
                return _db.QueryDataSet(sql, null);
            }
            else
            {
                return _db.QueryDataSet(sql, new object[] { where });
            }
        }
        /// <summary>
        /// 清空SQL
        /// </summary>
        public void Clear()
        {
            // Empties only the text. The stored parameters, user id and last temp table name stay
            // for the next script.
            Sql.Clear();
        }
        /// <summary>
        /// 内部方法，初始化SQL
        /// </summary>
        private string GetInitSql()
        {
            // All replacements use Regex.Replace with IgnoreCase, so placeholders match in any
            // letter case and every occurrence is replaced.
            if (_param != null)
            {
                this._userid = _param.UserId;
            }
            string sql = "";
            if (!string.IsNullOrEmpty(this._tablename))
            {
                // @@temptable is only replaced once an execute or query call has chosen a name.
                // Otherwise the text passes through unchanged.
                sql = System.Text.RegularExpressions.Regex.Replace(Sql.ToString(), "@@temptable", this._tablename, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            else
            {
                sql = Sql.ToString();
            }
            // Database-name placeholders come from CloudHelper. @@dblabel is the base database
            // name followed by "_Label".
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "@@dbstock", CloudHelper.StockDB(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "@@dbtemp", CloudHelper.TempDB(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "@@dblabel", CloudHelper.BaseDB() + "_Label", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // Each ##<kind>@user becomes TempDB().dbo.TEMP_power_<kind><userid>, which is the
            // table the matching Add*User method fills.
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##sty@user", GetUsePowerTable("sty", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##dpt@user", GetUsePowerTable("dpt", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##setdpt@user", GetUsePowerTable("setdpt", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##getdpt@user", GetUsePowerTable("getdpt", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##jms@user", GetUsePowerTable("jms", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##supp@user", GetUsePowerTable("supp", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // Each ##power@<kind> points directly at the user's source table in PowerDB(). This
            // includes viptype, user and cstmer, which no Add*User method creates.
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@sty", GetUsePowerTable2("sty", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@dpt", GetUsePowerTable2("dpt", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@setdpt", GetUsePowerTable2("setdpt", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@getdpt", GetUsePowerTable2("getdpt", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@jms", GetUsePowerTable2("jms", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@supp", GetUsePowerTable2("supp", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@viptype", GetUsePowerTable2("viptype", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@user", GetUsePowerTable2("user", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, "##power@cstmer", GetUsePowerTable2("cstmer", _userid), System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            return sql;
        }

        /// <summary>
        /// With kind "dpt" and user "u01" this returns TempDB() + ".dbo.TEMP_power_dptu01". The
        /// Add*User methods and the ##x@user placeholders both use this name.
        /// </summary>
        private string GetUsePowerTable(string powertype, string userid)
        {
            return CloudHelper.TempDB() + ".dbo.TEMP_power_" + powertype + userid;
        }

        /// <summary>
        /// Both parts are trimmed, so "dpt " and " u01" give PowerDB() + ".dbo.power_dptu01".
        /// userid must not be null, because Trim is called on it.
        /// </summary>
        private string GetUsePowerTable2(string powertype, string userid)
        {
            return CloudHelper.PowerDB() + ".dbo.power_" + powertype.Trim() + userid.Trim();
        }
    }
}
