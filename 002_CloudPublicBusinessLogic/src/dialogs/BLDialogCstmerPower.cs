/*
 * Backs a dialog in which a user picks the wholesale customers they may access, working on a
 * per-user copy of the customer list. The copy lives in the power database, in a table named
 * power_cstmer followed by this.self.UserId. InitData syncs that table from h_customer and is
 * meant to run before the other calls, which page through it, add or remove rows, or mark rows
 * through DADialogCstmerPower. GetLook lists fixed attribute categories coded 1001 to 1017, and
 * GetLooksub lists the values of one category. UpdateLook turns the values a user picked, grouped
 * by those same codes, into SQL filter clauses for DADialogCstmerPower.UpdateLook.
 */
using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;
using System;
using System.Linq;
using System.Text;

namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("批发客户权限选择对话框")]
    public class BLDialogCstmerPower : BaseBusiness
    {
        /// <summary>
        /// 初始化批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.init", "初始化批发客户")]
        public void InitData()
        {
            // The name has three parts, for example <PowerDB()>.dbo.power_cstmer42 for user id 42,
            // so the DbBase connection opened below can reach a table in the other database.
            string tableName = CloudHelper.PowerDB() + ".dbo.power_cstmer" + this.self.UserId;
            using (DbBase db = this.self.GetDbBase())
            {
                // Source rows are every h_customer row with states <> 0, with code mapped to
                // name_id and mobtel to helpid. New customers are inserted with access 1 and
                // selection 0. For customers already present, only the descriptive columns are
                // refreshed, so access and selection survive a repeated init. Rows whose id is no
                // longer in the source are deleted, whether the customer was removed or its states
                // fell to 0.
                string sql = @"MERGE INTO "+ tableName+@" AS a
USING
(
	SELECT a.id,a.code AS name_id,
		a.name,a.mobtel AS helpid,a.states,1 AS access,0 AS selection
	FROM h_customer a
	WHERE a.states <> 0
	)AS b ON a.id=b.id
WHEN NOT MATCHED THEN INSERT (id,name_id,name,helpid,states,access,selection)
	VALUES(b.id,b.name_id,b.name,b.helpid,b.states,b.access,b.selection)
WHEN MATCHED THEN UPDATE SET a.name_id = b.name_id,
	a.name = b.name,a.helpid = b.helpid,a.states = b.states
WHEN NOT MATCHED BY SOURCE THEN DELETE;";
                // The single MERGE statement does the insert, update and delete in one pass over
                // the user's table.
                db.Execute(sql);
            }
        }

        /// <summary>
        /// 查询未选择的批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.left", "查询未选择的批发客户")]
        public CloudDataEntity GetLeftData()
        {
            //返回实例
            var result = new CloudDataEntity();
            // The user_id parameter must pass the required-string check, which uses error code
            // 301. The table queried below is still keyed by this.self.UserId, not by this value.
            string user_id = this.self.Get("user_id").Value;
            //验证字段
            this.self.CheckStringParams("用户id", user_id, true, 301);
            using (DbBase db = this.self.GetDbBase())
            {
                DADialogCstmerPower dal = new DADialogCstmerPower();
                DbPageTable primaryRecord = new DbPageTable();
                // The page number comes from the "pageindex" request value.
                // DADialogCstmerPower.GetLeftData fills and returns the page, so the returned
                // object replaces primaryRecord.
                primaryRecord.PageIndex = this.self.Get("pageindex").ToInt32();
                string tableName = CloudHelper.PowerDB() + ".dbo.power_cstmer" + this.self.UserId;
                primaryRecord = dal.GetLeftData(db, primaryRecord, tableName);
                result.Data = primaryRecord.ToJson();
                // RecordCount is copied alongside the serialized rows so the caller can size its
                // pager.
                result.RecordCount = primaryRecord.RecordCount;
            }
            return result;
        }

        /// <summary>
        /// 获取已选择的批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.right", "查询已选择的批发客户")]
        public CloudDataEntity GetRightData()
        {
            //返回实例
            var result = new CloudDataEntity();
            // Same check as in GetLeftData: user_id is required and fails with code 301, while the
            // table name still comes from this.self.UserId.
            string user_id = this.self.Get("user_id").Value;
            //验证字段
            this.self.CheckStringParams("用户id", user_id, true, 301);
            using (DbBase db = this.self.GetDbBase())
            {
                DADialogCstmerPower dal = new DADialogCstmerPower();
                DbPageTable primaryRecord = new DbPageTable();
                primaryRecord.PageIndex = this.self.Get("pageindex").ToInt32();
                string tableName = CloudHelper.PowerDB() + ".dbo.power_cstmer" + this.self.UserId;
                // GetRightData uses the same paging setup as GetLeftData. Only the DAL query
                // differs: per the summaries, this side returns the customers already chosen.
                primaryRecord = dal.GetRightData(db, primaryRecord, tableName);
                result.Data = primaryRecord.ToJson();
                result.RecordCount = primaryRecord.RecordCount;
            }
            return result;
        }

        /// <summary>
        /// 快速添加批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.fastadd", "快速添加批发客户")]
        public void FastAdd()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                string tableName = CloudHelper.PowerDB() + ".dbo.power_cstmer" + this.self.UserId;
                DADialogCstmerPower dal = new DADialogCstmerPower();
                // The whole request parameter set is handed to the DAL, and the DAL decides which
                // fields pick the customers to add.
                dal.FastAdd(db, tableName, this.self.Params);
            }
        }

        /// <summary>
        /// 快速移除批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.fastdel", "快速移除批发客户")]
        public void FastDel()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                string tableName = CloudHelper.PowerDB() + ".dbo.power_cstmer" + this.self.UserId;
                DADialogCstmerPower dal = new DADialogCstmerPower();
                // This mirrors FastAdd, with the same table and raw parameters passed to the DAL
                // removal routine.
                dal.FastDel(db, tableName, this.self.Params);
            }
        }

        /// <summary>
        /// 选定所有批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.selall", "选定所有批发客户")]
        public void SelectAll()
        {
            // This method opens a DbPower connection instead of DbBase. The table name therefore
            // carries no CloudHelper.PowerDB() prefix, only the dbo schema.
            using (DbPower db = this.self.GetDbPower())
            {
                string tableName = "dbo.power_cstmer" + this.self.UserId;
                DADialogCstmerPower dal = new DADialogCstmerPower();
                dal.SelectAll(db, tableName);
            }
        }

        /// <summary>
        /// 清除所有批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.delall", "清除所有批发客户")]
        public void DeleteAll()
        {
            using (DbPower db = this.self.GetDbPower())
            {
                // This passes the bare table name, without a database or schema prefix, over the
                // DbPower connection.
                string tableName = "power_cstmer" + this.self.UserId;
                DADialogCstmerPower dal = new DADialogCstmerPower();
                dal.DeleteAll(db, tableName);
            }
        }

        /// <summary>
        /// 选定选择的批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.seladd", "选定选择的批发客户")]
        public void SelectAdd()
        {
            using (DbPower db = this.self.GetDbPower())
            {
                string tableName = "power_cstmer" + this.self.UserId;
                // GetDbArray is the JSON array sent with the request.
                // DADialogCstmerPower.SelectAdd reads the rows to mark from it.
                DbArray jsondata = this.self.GetDbArray;
                DADialogCstmerPower dal = new DADialogCstmerPower();
                dal.SelectAdd(db, tableName, jsondata);
            }
        }

        /// <summary>
        /// 称除选择的批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.seldel", "称除选择的批发客户")]
        public void SelectDel()
        {
            using (DbPower db = this.self.GetDbPower())
            {
                string tableName = "power_cstmer" + this.self.UserId;
                // The request array is passed to the DAL in the same shape as in SelectAdd.
                DbArray jsondata = this.self.GetDbArray;
                DADialogCstmerPower dal = new DADialogCstmerPower();
                dal.SelectDel(db, tableName, jsondata);
            }
        }

        /// <summary>
        /// 获取批发客户属性类别
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.getlook", "获取批发客户属性类别")]
        public CloudDataEntity GetLook()
        {
            // Each entry holds a numeric value code, a column-like name and a display text. The
            // value codes must match the branches of GetLooksub and the code filters of
            // UpdateLook, because both key on them. UpdateLook selects by code only, so the name
            // field is carried as written here.
            DbArray results = new DbArray();
            DbObject tmp = new DbObject();
            tmp.Add("value", 1001);
            tmp.Add("name", "depot_id");
            tmp.Add("text", "按店铺");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1002);
            tmp.Add("name", "employe_id");
            tmp.Add("text", "按导购");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1003);
            tmp.Add("name", "brand_id");
            tmp.Add("text", "按品牌");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1004);
            tmp.Add("name", "discount");
            tmp.Add("text", "按折扣");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1005);
            tmp.Add("name", "s_type");
            tmp.Add("text", "按类型");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1006);
            tmp.Add("name", "st_province");
            tmp.Add("text", "按省份");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1007);
            tmp.Add("name", "st_city");
            tmp.Add("text", "按城市");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1008);
            tmp.Add("name", "st_district");
            tmp.Add("text", "按区县");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1009);
            tmp.Add("name", "st_district");
            tmp.Add("text", "平台名称");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1010);
            tmp.Add("name", "st_district");
            tmp.Add("text", "客户圈层");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1011);
            tmp.Add("name", "st_district");
            tmp.Add("text", "客户店铺名");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1012);
            tmp.Add("name", "st_controltype");
            tmp.Add("text", "控货类型");
            results.Add(tmp);


            tmp = new DbObject();
            tmp.Add("value", 1013);
            tmp.Add("name", "st_dptdresstype");
            tmp.Add("text", "店铺服饰类型");
            results.Add(tmp);


            tmp = new DbObject();
            tmp.Add("value", 1014);
            tmp.Add("name", "st_cooperation");
            tmp.Add("text", "合作属性");
            results.Add(tmp);


            tmp = new DbObject();
            tmp.Add("value", 1015);
            tmp.Add("name", "st_platform_grade");
            tmp.Add("text", "平台等级");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1016);
            tmp.Add("name", "by_exp_sell_depot");
            tmp.Add("text", "允许发门店");
            results.Add(tmp);

            tmp = new DbObject();
            tmp.Add("value", 1017);
            tmp.Add("name", "first_area");
            tmp.Add("text", "区域优先级");
            results.Add(tmp);


            // The list is serialized with JsonHelper.ModelToJson; GetLooksub uses AsJson instead.
            return new CloudDataEntity()
            {
                Data = JsonHelper.ModelToJson(results)
            };
        }

        /// <summary>
        /// 获取批发客户属性明细
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.getlooksub", "获取批发客户属性明细")]
        public CloudDataEntity GetLooksub()
        {
            // The code picks at most one of the branches below. An empty or unrecognised code
            // matches none of them and returns an entity whose Data was never set. Every branch
            // returns rows with id, code, lookid, name and showorder. The code is echoed back as a
            // literal so that UpdateLook can group the user's picks by it.
            string code = this.self.Get("code").Value;
            CloudDataEntity result = new CloudDataEntity();
            if (code == "1001")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    // The id here is b_depot.id, while lookid is depotid. UpdateLook reads the id
                    // field for code 1001 and compares it with depot_id. Rows where states is null
                    // or 0 are left out.
                    DbArray depots = db.Query("SELECT id,'1001' AS code,depotid AS lookid,s_name AS name,\r\n	ROW_NUMBER()OVER(ORDER BY depotid ) AS showorder \r\nFROM b_depot WHERE isnull(states,0) <> 0");
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            if (code == "1002")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    // Only employees whose states equals 1 are listed, and showorder numbers them
                    // in code order.
                    DbArray emploues = db.Query("SELECT id,'1002' AS code,code AS lookid,name AS name,\r\n	ROW_NUMBER()OVER(ORDER BY code ) AS showorder \r\nFROM b_employe WHERE isnull(states,0) = 1");
                    result.Data = JsonHelper.AsJson(emploues);
                }
            }
            if (code == "1003")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    // showorder is renumbered 1..n by the view's own showorder and then by code,
                    // so gaps in the source ordering disappear.
                    DbArray brands = db.Query(@"SELECT id,'1003' AS code,code AS lookid,name,ROW_NUMBER()OVER(ORDER BY showorder,code) AS showorder
FROM dbo.view_brand 
WHERE states = 1");
                    result.Data = JsonHelper.AsJson(brands);
                }
            }
            if (code == "1004")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    // This builds one row per distinct non-zero discount in h_customer. id and
                    // name both hold the discount value, and lookid and showorder are its rank:
                    // discounts 0.8 and 0.9 become lookid 1 and 2.
                    DbArray brands = db.Query(@"SELECT discount AS id,'1004' AS code,ROW_NUMBER()OVER(ORDER BY discount) AS lookid,
	discount AS name,
	ROW_NUMBER()OVER(ORDER BY discount) AS showorder
FROM dbo.h_customer 
WHERE ISNULL(discount,0) <> 0
GROUP BY discount
ORDER BY discount;");
                    result.Data = JsonHelper.AsJson(brands);
                }
            }
            if (code == "1005")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    // Lookup values come from b_looksub under a fixed code. UpdateLook matches
                    // this category on the name field against b.s_type.
                    string sql = @"SELECT id,'1005' AS code,lookid,name,
	ROW_NUMBER()OVER(ORDER BY showorder,lookid ) AS showorder 
FROM b_looksub where code = '2015'";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            if (code == "1006")
            {
                //省
                using (DbBase db = this.self.GetDbBase())
                {
                    // The three area branches differ only in the type value. UpdateLook filters
                    // these categories by name, not by id, against st_province, st_city and
                    // st_district.
                    string sql = @"select id,'1006' as code ,id as lookid,name,ROW_NUMBER()OVER(ORDER BY id) AS showorder  from azmtp_areas where type=1 order by id";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }

            }
            if (code == "1007")
            {
                //市
                using (DbBase db = this.self.GetDbBase())
                {
                    string sql = @"select id,'1007' as code ,id as lookid,name,ROW_NUMBER()OVER(ORDER BY id) AS showorder from azmtp_areas where type=2 order by id";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }

            }
            if (code == "1008")
            {
                //区
                using (DbBase db = this.self.GetDbBase())
                {
                    string sql = @"select id,'1008' as code ,id as lookid,name,ROW_NUMBER()OVER(ORDER BY id) AS showorder  from azmtp_areas where type=3 order by id";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            //平台名称
            if (code == "1009")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    // For this branch and the next six (1009 to 1015), the query lists each
                    // distinct non-empty value of one h_customer column. id and name are the value
                    // itself, and lookid and showorder are its alphabetical rank. For example, the
                    // values X, Y and X give two rows, with ranks 1 and 2.
                    string sql = @"select st_platform AS id,'1009' AS code,ROW_NUMBER()OVER(ORDER BY st_platform) AS lookid, 
	st_platform AS name,
	ROW_NUMBER()OVER(ORDER BY st_platform) AS showorder
from h_customer
where isnull(st_platform,'') <> ''
group by st_platform
order by st_platform";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            //客户圈层
            if (code == "1010")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    string sql = @"select st_circle AS id,'1010' AS code,ROW_NUMBER()OVER(ORDER BY st_circle) AS lookid, 
	st_circle AS name,
	ROW_NUMBER()OVER(ORDER BY st_circle) AS showorder
from h_customer
where isnull(st_circle,'') <> ''
group by st_circle
order by st_circle";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            //客户店铺名称
            if (code == "1011")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    string sql = @"select st_customerdpt AS id,'1011' AS code,ROW_NUMBER()OVER(ORDER BY st_customerdpt) AS lookid, 
	st_customerdpt AS name,
	ROW_NUMBER()OVER(ORDER BY st_customerdpt) AS showorder
from h_customer
where isnull(st_customerdpt,'') <> ''
group by st_customerdpt
order by st_customerdpt";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            //控货类型
            if (code == "1012")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    string sql = @"select st_controltype AS id,'1012' AS code,ROW_NUMBER()OVER(ORDER BY st_controltype) AS lookid, 
	st_controltype AS name,
	ROW_NUMBER()OVER(ORDER BY st_controltype) AS showorder
from h_customer
where isnull(st_controltype,'') <> ''
group by st_controltype
order by st_controltype";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            //店铺服饰类型
            if (code == "1013")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    string sql = @"select st_dptdresstype AS id,'1013' AS code,ROW_NUMBER()OVER(ORDER BY st_dptdresstype) AS lookid, 
	st_dptdresstype AS name,
	ROW_NUMBER()OVER(ORDER BY st_dptdresstype) AS showorder
from h_customer
where isnull(st_dptdresstype,'') <> ''
group by st_dptdresstype
order by st_dptdresstype";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            //合作属性
            if (code == "1014")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    string sql = @"select st_cooperation AS id,'1014' AS code,ROW_NUMBER()OVER(ORDER BY st_cooperation) AS lookid, 
	st_cooperation AS name,
	ROW_NUMBER()OVER(ORDER BY st_cooperation) AS showorder
from h_customer
where isnull(st_cooperation,'') <> ''
group by st_cooperation
order by st_cooperation";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            //平台等级
            if (code == "1015")
            {
                using (DbBase db = this.self.GetDbBase())
                {
                    string sql = @"select st_platform_grade AS id,'1015' AS code,ROW_NUMBER()OVER(ORDER BY st_platform_grade) AS lookid, 
	st_platform_grade AS name,
	ROW_NUMBER()OVER(ORDER BY st_platform_grade) AS showorder
from h_customer
where isnull(st_platform_grade,'') <> ''
group by st_platform_grade
order by st_platform_grade";
                    DbArray depots = db.Query(sql);
                    result.Data = JsonHelper.AsJson(depots);
                }
            }
            //是否允许发门店
            if (code == "1016")
            {
                // These are static yes and no options. The id is the string "1" or "0" and is
                // compared in UpdateLook against isnull(by_exp_sell_depot,0). Picking 否 therefore
                // also matches customers whose column is null.
                DbArray depots = new DbArray();
                DbObject var = new DbObject();
                var.Add("id", "1");
                var.Add("code", "1016");
                var.Add("lookid", 1);
                var.Add("name", "是");
                var.Add("showorder", 1);
                depots.Add(var);

                var = new DbObject();
                var.Add("id", "0");
                var.Add("code", "1016");
                var.Add("lookid", 2);
                var.Add("name", "否");
                var.Add("showorder", 2);
                depots.Add(var);

                result.Data = JsonHelper.AsJson(depots);
            }
            //区域优先级
            if (code == "1017")
            {
                // This works the same way as 1016, but UpdateLook applies it to first_area.
                DbArray depots = new DbArray();
                DbObject var = new DbObject();
                var.Add("id", "1");
                var.Add("code", "1017");
                var.Add("lookid", 1);
                var.Add("name", "是");
                var.Add("showorder", 1);
                depots.Add(var);

                var = new DbObject();
                var.Add("id", "0");
                var.Add("code", "1017");
                var.Add("lookid", 2);
                var.Add("name", "否");
                var.Add("showorder", 2);
                depots.Add(var);

                result.Data = JsonHelper.AsJson(depots);
            }
            return result;
        }

        /// <summary>
        /// 转为SQL字符串常量
        /// </summary>
        private static string QuoteValue(string value)
        {
            // This wraps the value in single quotes and doubles any quote inside it, and a null
            // turns into an empty literal. For example, O'Neil becomes 'O''Neil' and null becomes
            // ''.
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// 按批发客户属性选择批发客户
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.editlook", "按批发客户属性选择批发客户")]
        public CloudDataEntity UpdateLook()
        {
            CloudDataEntity result = new CloudDataEntity();
            // The name is built without a database prefix here. The three-part name is assembled
            // just before the DAL call.
            string tableName = "power_cstmer" + this.self.UserId;
            using (DbBase db = this.self.GetDbBase())
            {
                // Each element is one picked lookup row from GetLooksub, holding at least code and
                // either id or name.
                DbArray jsondata = this.self.GetDbArray;
                // Each category that has picks adds one " and ... in(...)" line. Values within a
                // category are OR-ed through IN, and categories are AND-ed together. Picking two
                // provinces and one brand therefore keeps only customers in either province who
                // also carry that brand.
                StringBuilder whereSql = new StringBuilder();
                string lookids = "";
                // For codes 1001 to 1004, 1016 and 1017 the id field is quoted; the other codes
                // use the name field. string.Join over no matches yields an empty string, so the
                // IsNullOrWhiteSpace test skips the clause. A single pick always yields at least
                // '', so a pick whose field is missing still adds a filter on the empty string.
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1001").Select(s => QuoteValue(s.GetString("id"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    // depot_id, employe_id and the b alias are not defined in this method. They
                    // must resolve in the statement DADialogCstmerPower.UpdateLook wraps around
                    // these fragments.
                    whereSql.AppendLine(string.Format(" and depot_id in({0})", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1002").Select(s => QuoteValue(s.GetString("id"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and employe_id in({0})", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1003").Select(s => QuoteValue(s.GetString("id"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    // A customer matches if any h_customer_brand row links it to one of the picked
                    // brands with selection = 1.
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.customer_id FROM dbo.h_customer_brand t1 WHERE t1.brand_id IN({0}) and t1.selection=1)", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1004").Select(s => QuoteValue(s.GetString("id"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    // The discount values arrive as quoted text, taken from the id that GetLooksub
                    // set to the discount itself.
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE t1.discount IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1005").Select(s => QuoteValue(s.GetString("name"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    // s_type is matched against the lookup name from b_looksub, not against its
                    // lookid.
                    whereSql.AppendLine(string.Format(" and b.s_type in({0})", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1006").Select(s => QuoteValue(s.GetString("name"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.st_province in({0})", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1007").Select(s => QuoteValue(s.GetString("name"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.st_city in({0})", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1008").Select(s => QuoteValue(s.GetString("name"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.st_district in({0})", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1009").Select(s => QuoteValue(s.GetString("name"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    // Codes 1009 to 1015 each test a single h_customer column by subquery on id,
                    // matching the columns that GetLooksub grouped for the same codes.
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE t1.st_platform IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1010").Select(s => QuoteValue(s.GetString("name"))));
                if (!String.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE t1.st_circle IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1011").Select(s => QuoteValue(s.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE t1.st_customerdpt IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1012").Select(s => QuoteValue(s.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE t1.st_controltype IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1013").Select(s => QuoteValue(s.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE t1.st_dptdresstype IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1014").Select(s => QuoteValue(s.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE t1.st_cooperation IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1015").Select(s => QuoteValue(s.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE t1.st_platform_grade IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1016").Select(s => QuoteValue(s.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(lookids))
                {
                    // isnull maps null to 0, so the "0" option covers both null and 0 in
                    // by_exp_sell_depot.
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE isnull(t1.by_exp_sell_depot,0) IN({0}))", lookids));
                }
                lookids = "";
                lookids = string.Join(",", jsondata.Where(s => s.GetString("code") == "1017").Select(s => QuoteValue(s.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(lookids))
                {
                    whereSql.AppendLine(string.Format(" and b.id in(SELECT t1.id FROM dbo.h_customer t1 WHERE isnull(t1.first_area,0) IN({0}))", lookids));
                }
                // This has the same three-part form as in InitData, so the DbBase connection can
                // reach the power database table.
                string fromSql = CloudHelper.PowerDB() + ".dbo." + tableName;
                DADialogCstmerPower dal = new DADialogCstmerPower();
                // The WHERE fragment may be empty when nothing was picked. It is passed to the DAL
                // as is, and the returned entity carries no data.
                dal.UpdateLook(db, fromSql, whereSql.ToString());
            }
            return result;
        }

        /// <summary>
        /// 返回批发客户列表
        /// </summary>
        [ApiAttr("public.dialog.cstmerpower.item.get", "返回批发客户列表")]
        public CloudDataEntity GetCstmerItem()
        {
            var result = new CloudDataEntity();
            using (DbBase db = this.self.GetDbBase())
            {
                // This DbPageTable is constructed with the user id, unlike the left and right
                // queries.
                DbPageTable page = new DbPageTable(this.self.UserId);
                // The page index comes from Params.PageIndex, and the full parameter set goes to
                // getPageData for its own filtering.
                page.PageIndex = this.self.Params.PageIndex;
                DADialogCstmerPower dal = new DADialogCstmerPower();
                page = dal.getPageData(db, page, this.self.Params);
                // page.Data is serialized with JsonHelper.AsJson. The other list methods call
                // ToJson on the page itself.
                result.Data = JsonHelper.AsJson(page.Data);
                result.RecordCount = page.RecordCount;
            }
            return result;
        }
    }
}
