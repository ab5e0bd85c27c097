/*
 * Serves a dialog for choosing which depots (仓店) a user may access, working against a per-user
 * table named "power_dpt" plus the current user id. GetLeftData and GetRightData return paged
 * lists of unselected and selected depots. FastAdd, FastDel, SelectAll, DeleteAll, SelectAdd,
 * SelectDel and SwitchGet change that table through DADialogDepotPower or direct SQL. A second
 * flow filters by depot attribute: GetLook lists the attribute categories, GetLooksub lists the
 * values for one category code, and UpdateLook turns the chosen values into a SQL condition and
 * hands it to the data layer. Every public method opens its own connection in a using block, so
 * nothing is shared between calls except that per-user table.
 */
using Cloud.Public.DataAccess.dialogs;


using System;
using System.Linq;
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.dialogs
{
    //public.dialog.depotpower
    /// <summary>
    /// 仓店权限选择对话框
    /// </summary>
    [ApiAttr("仓店权限选择对话框")]
    public class BLDialogDepotPower : BaseBusiness
    {
        /// <summary>
        /// 查询未选择的仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.left", "查询未选择的仓店")]
        public CloudDataEntity GetLeftData()
        {
            CloudDataEntity obj = new CloudDataEntity();
            string user_id = self.Get("user_id").Value;
            // The user_id parameter is checked before any connection is opened, although the
            // queries below key the table on self.UserId and not on this value.
            self.CheckStringParams("用户id", user_id, true, 301);

            // Three system_menu_id values route the query to the base database and the "ByTotal"
            // data method, which takes the whole request Params. Every other value, including a
            // missing one, uses the power database and the per-user table.
            int filter_system_menu_id = self.Get("system_menu_id").ToInt32();
            if (filter_system_menu_id == 6002052 ||
                filter_system_menu_id == 6002053 ||
                filter_system_menu_id == 6002054)
            {
                // This branch passes no per-user table name, so the request parameters are all the
                // data layer gets.
                using (DbBase db_base = self.GetDbBase())
                {
                    var da = new DADialogDepotPower();
                    var dbpagetable = new DbPageTable();
                    dbpagetable.PageIndex = self.Get("pageindex").ToInt32();
                    // Sort field mapping: filter_order_field 0 gives "name_id", 1 gives "name", 2
                    // gives "helpid". Any other value keeps the initial string. For example, field
                    // 2 with type 1 gives ("helpid", "DESC").
                    string filter_order_field = "name_id";
                    string filter_order_type = "name_id";
                    if (self.Get("filter_order_field").AsInt32 == 0) filter_order_field = "name_id";
                    if (self.Get("filter_order_field").AsInt32 == 1) filter_order_field = "name";
                    if (self.Get("filter_order_field").AsInt32 == 2) filter_order_field = "helpid";
                    // filter_order_type 0 gives "ASC" and 1 gives "DESC". Any other value leaves
                    // the initial string, which is then passed on as the order type.
                    if (self.Get("filter_order_type").AsInt32 == 0) filter_order_type = "ASC";
                    if (self.Get("filter_order_type").AsInt32 == 1) filter_order_type = "DESC";
                    // The data layer's return value replaces dbpagetable. The JSON and RecordCount
                    // below are read from what it returns, not from the object that was passed in.
                    dbpagetable = da.GetLeftDataByTotal(db_base, dbpagetable, filter_order_field, filter_order_type, self.Params);
                    obj.Data = dbpagetable.ToJson();
                    obj.RecordCount = dbpagetable.RecordCount;
                }
            }
            else
            {
                // The bare table name below is enough here because this connection is to the power
                // database itself.
                using (DbPower db_power = self.GetDbPower())
                {
                    var da = new DADialogDepotPower();
                    var db = new DbPageTable();
                    db.PageIndex = self.Get("pageindex").ToInt32();
                    string filter_order_field = "name_id";
                    string filter_order_type = "name_id";
                    if (self.Get("filter_order_field").AsInt32 == 0) filter_order_field = "name_id";
                    if (self.Get("filter_order_field").AsInt32 == 1) filter_order_field = "name";
                    if (self.Get("filter_order_field").AsInt32 == 2) filter_order_field = "helpid";
                    if (self.Get("filter_order_type").AsInt32 == 0) filter_order_type = "ASC";
                    if (self.Get("filter_order_type").AsInt32 == 1) filter_order_type = "DESC";
                    // Each user's depot selections live in their own table, named by appending the
                    // user id. For example, user id 15 gives "power_dpt15".
                    var power_dpt_id = "power_dpt" + self.UserId;
                    // The left side is read from the user's power table, with the same paging and
                    // sort values as the base-database branch.
                    db = da.GetLeftData(db_power, db, power_dpt_id, filter_order_field, filter_order_type);
                    obj.Data = db.ToJson();
                    obj.RecordCount = db.RecordCount;
                }
            }
            // An obj with no Data set can only come back if an exception leaves early, because
            // both branches fill Data and RecordCount.
            return obj;
        }

        /// <summary>
        /// 查询已选择的仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.right", "查询已选择的仓店")]
        public CloudDataEntity GetRightData()
        {
            CloudDataEntity obj = new CloudDataEntity();

            string user_id = self.Get("user_id").Value;
            self.CheckStringParams("用户id", user_id, true, 301);

            // Same routing as GetLeftData: the same three menu ids pick the base database and the
            // "ByTotal" method.
            int filter_system_menu_id = self.Get("system_menu_id").ToInt32();
            if (filter_system_menu_id == 6002052 ||
                filter_system_menu_id == 6002053 ||
                filter_system_menu_id == 6002054)
            {
                using (DbBase db_base = self.GetDbBase())
                {
                    var da = new DADialogDepotPower();
                    var dbpagetable = new DbPageTable();
                    dbpagetable.PageIndex = self.Get("pageindex").ToInt32();
                    string filter_order_field = "name_id";
                    string filter_order_type = "name_id";
                    if (self.Get("filter_order_field").AsInt32 == 0) filter_order_field = "name_id";
                    if (self.Get("filter_order_field").AsInt32 == 1) filter_order_field = "name";
                    if (self.Get("filter_order_field").AsInt32 == 2) filter_order_field = "helpid";
                    if (self.Get("filter_order_type").AsInt32 == 0) filter_order_type = "ASC";
                    if (self.Get("filter_order_type").AsInt32 == 1) filter_order_type = "DESC";
                    // This mirrors GetLeftData, but it reads the selected side through
                    // GetRightDataByTotal.
                    dbpagetable = da.GetRightDataByTotal(db_base, dbpagetable, filter_order_field, filter_order_type, self.Params);
                    obj.Data = dbpagetable.ToJson();
                    obj.RecordCount = dbpagetable.RecordCount;
                }
            }
            else
            {
                using (DbPower db_power = self.GetDbPower())
                {
                    var da = new DADialogDepotPower();
                    var db = new DbPageTable();
                    db.PageIndex = self.Get("pageindex").ToInt32();
                    string filter_order_field = "name_id";
                    string filter_order_type = "name_id";
                    if (self.Get("filter_order_field").AsInt32 == 0) filter_order_field = "name_id";
                    if (self.Get("filter_order_field").AsInt32 == 1) filter_order_field = "name";
                    if (self.Get("filter_order_field").AsInt32 == 2) filter_order_field = "helpid";
                    if (self.Get("filter_order_type").AsInt32 == 0) filter_order_type = "ASC";
                    if (self.Get("filter_order_type").AsInt32 == 1) filter_order_type = "DESC";
                    // Same per-user table name as in GetLeftData, so the left and right lists come
                    // from the same table.
                    var power_dpt_id = "power_dpt" + self.UserId;
                    // Returns the selected depots from the user's table, with the paging and sort
                    // mapping shown above.
                    db = da.GetRightData(db_power, db, power_dpt_id, filter_order_field, filter_order_type);
                    obj.Data = db.ToJson();
                    obj.RecordCount = db.RecordCount;
                }
            }
            return obj;
        }
        /// <summary>
        /// 快速添加仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.fastadd", "快速添加仓店")]
        public void FastAdd()
        {
            using (DbBase db_base = self.GetDbBase())
            {
                // The connection here is to the base database, so the power table is named with
                // the database from CloudHelper.PowerDB() plus the dbo schema. For example,
                // "<powerdb>.dbo.power_dpt15".
                string power_dpt_id = CloudHelper.PowerDB() + ".dbo.power_dpt" + self.UserId;
                var da = new DADialogDepotPower();
                // The whole request Params go to the data layer, which picks which depots to add.
                da.FastAdd(db_base, power_dpt_id, self.Params);
            }
        }

        /// <summary>
        /// 快速移除仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.fastdel", "快速移除仓店")]
        public void FastDel()
        {
            using (DbBase db_base = self.GetDbBase())
            {
                // Same fully qualified name as FastAdd, because this also runs on the
                // base-database connection.
                string power_dpt_id = CloudHelper.PowerDB() + ".dbo.power_dpt" + self.UserId;
                var da = new DADialogDepotPower();
                da.FastDel(db_base, power_dpt_id, self.Params);
            }
        }

        /// <summary>
        /// 选定所有仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.selall", "选定所有仓店")]
        public void SelectAll()
        {
            using (DbPower db_power = self.GetDbPower())
            {
                // Runs on the power-database connection, so the unqualified table name is used.
                var power_dpt_id = "power_dpt" + self.UserId;
                var da = new DADialogDepotPower();
                // Only the table name is passed, with no request parameters, so the operation
                // applies to the whole per-user table.
                da.SelectAll(db_power, power_dpt_id);
            }
        }

        /// <summary>
        /// 清除所有仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.delall", "清除所有仓店")]
        public void DeleteAll()
        {
            using (DbPower db_power = self.GetDbPower())
            {
                var power_dpt_id = "power_dpt" + self.UserId;
                var da = new DADialogDepotPower();
                // Takes the same table name as SelectAll; no depot list is passed.
                da.DeleteAll(db_power, power_dpt_id);
            }
        }

        /// <summary>
        /// 选定选择的仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.seladd", "选定选择的仓店")]
        public void SelectAdd()
        {
            using (DbPower db_power = self.GetDbPower())
            {
                var power_dpt_id = "power_dpt" + self.UserId;
                // The request's array payload lists the depots to select, and it goes to the data
                // layer unchanged.
                var params_list = self.GetDbArray;
                var da = new DADialogDepotPower();
                da.SelectAdd(db_power, power_dpt_id, params_list);
            }
        }
        /// <summary>
        /// 称除选择的仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.seldel", "称除选择的仓店")]
        public void SelectDel()
        {
            using (DbPower db_power = self.GetDbPower())
            {
                var power_dpt_id = "power_dpt" + self.UserId;
                // Same array payload as SelectAdd, used here for removal.
                var params_list = self.GetDbArray;
                var da = new DADialogDepotPower();
                da.SelectDel(db_power, power_dpt_id, params_list);
            }
        }

        #region 按仓店属性类别查询
        /// <summary>
        /// 获取仓店属性类型
        /// </summary>
        [ApiAttr("public.dialog.depotpower.getlook", "获取仓店属性类别")]
        public CloudDataEntity GetLook()
        {
            // Returns a fixed list of 18 depot attribute categories. Each "value" is the code that
            // GetLooksub and UpdateLook compare as a string, and each of the 18 has a branch in
            // both. The "text" field is the label shown to the user.
            CloudDataEntity result = new CloudDataEntity();

            DbArray datas = new DbArray();
            DbObject data = new DbObject();

            // A new DbObject is created for each category before its three fields are added.
            data = new DbObject();
            data.Add("value", 1002);
            data.Add("name", "m_type");
            data.Add("text", "店铺类别");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 1003);
            data.Add("name", "merchant_id");
            data.Add("text", "按结算方");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2006);
            data.Add("name", "st_area");
            data.Add("text", "所在地区");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2007);
            data.Add("name", "st_level");
            data.Add("text", "店铺等级");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2008);
            data.Add("name", "st_depotclassify");
            data.Add("text", "店铺分级");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2009);
            data.Add("name", "st_depotarea");
            data.Add("text", "店铺分区");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2010);
            data.Add("name", "st_commissioner");
            data.Add("text", "专员分区");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2011);
            data.Add("name", "st_sup_area");
            data.Add("text", "督导分区");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 1004);
            data.Add("name", "parentid");
            data.Add("text", "按代理商");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 1005);
            data.Add("name", "depot_states");
            data.Add("text", "店铺状态");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2017);
            data.Add("name", "st_province");
            data.Add("text", "店铺省份");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2018);
            data.Add("name", "st_city");
            data.Add("text", "店铺城市");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2025);
            data.Add("name", "st_place");
            data.Add("text", "店铺位置");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 1006);
            data.Add("name", "st_container_type");
            data.Add("text", "货柜类别");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 1007);
            data.Add("name", "st_buss_circle");
            data.Add("text", "所属商圈");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 1008);
            data.Add("name", "st_sale_name");
            data.Add("text", "商场名称");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2029);
            data.Add("name", "st_brand");
            data.Add("text", "店铺品牌");
            datas.Add(data);

            data = new DbObject();
            data.Add("value", 2030);
            data.Add("name", "webchat_id");
            data.Add("text", "公众号");
            datas.Add(data);



            // No database is touched, so the result is the same on every call.
            result.Data = JsonHelper.ModelToJson(datas);
            return result;
        }


        /// <summary>
        /// 获取仓店属性明细
        /// </summary>
        [ApiAttr("public.dialog.depotpower.getlooksub", "获取仓店属性明细")]
        public CloudDataEntity GetLooksub()
        {
            // The code is one of the "value" numbers from GetLook, sent back as a string.
            // Comparisons below are exact string matches.
            var code = self.Get("code").Value;

            DbArray datas = new DbArray();
            DbObject data = new DbObject();

            CloudDataEntity result = new CloudDataEntity();

            // The code checks are independent ifs, and each sets result.Data for one code. A code
            // with no branch returns a result with no Data set.
            if (code == "2030")
            {
                using (var query = Self.GetDbBase())
                {
                    // Code 2030 lists active rows of plat_accounts (states = 1). Their code column
                    // becomes lookid, and the row number ordered by that code becomes showorder.
                    var _datas = query.Query($@"SELECT id,'2030' AS code,name,code AS lookid, 
	ROW_NUMBER()OVER(ORDER BY code) AS showorder
FROM plat_accounts 
WHERE states = 1");
                    result.Data = JsonHelper.AsJson(_datas);
                }
            }
            // i numbers the fallback rows of the 1002 branch from 1, in the order the enum items
            // are listed.
            int i = 0;
            if (code == "1002")
            {
                using (var query = self.GetDbBase())
                {
                    // code is concatenated into the SQL only inside this branch, where it is known
                    // to equal "1002". It appears as a numeric literal column, and d_type serves
                    // as id, lookid and showorder.
                    var _datas = query.Query(@"SELECT d_type as id," + code + @" as code,d_type as lookid,typename as name,d_type as showorder  
FROM [view_dptype] ORDER BY d_type;");
                    // If the view returns no rows, the list is built from EnumDepotType instead,
                    // so the dialog still has depot types to offer.
                    if (_datas.IsEmpty())
                    {
                        foreach (var item in EnumHelper.QueryEnumItemList<enums.EnumDepotType>())
                        {
                            i++;
                            data = new DbObject();
                            data.Add("id", item.value.ToString());
                            data.Add("code", code);
                            data.Add("lookid", item.value.ToString());
                            data.Add("name", item.text);
                            // showorder counts 1, 2, 3… here, while the view branch uses d_type
                            // itself as showorder.
                            data.Add("showorder", i);
                            datas.Add(data);
                        }
                        result.Data = JsonHelper.ModelToJson(datas);
                    }
                    else
                    {
                        result.Data = JsonHelper.AsJson(_datas);
                    }
                }
            }

            if (code == "1003")
            {
                using (DbBase db_base = self.GetDbBase())
                {
                    var da = new DADialogDepotPower();
                    result.Data = JsonHelper.ModelToJson(da.GetParentJms(db_base));
                }
            }

            if (code == "1004")
            {
                using (DbBase db_base = self.GetDbBase())
                {
                    var da = new DADialogDepotPower();
                    result.Data = JsonHelper.ModelToJson(da.GetParentJms2(db_base));
                }
            }
            // Code 1005 builds two fixed rows. The "id" values 1 and -1 are what UpdateLook puts
            // into "b.states in(...)", while lookid is 1 and 2. For example, picking only 已停用
            // gives " and b.states in(-1)".
            if (code == "1005")
            {
                data = new DbObject();
                data.Add("id", "1");
                data.Add("code", code);
                data.Add("lookid", "1");
                data.Add("name", "已启用");
                data.Add("showorder", 1);
                datas.Add(data);

                data = new DbObject();
                data.Add("id", "-1");
                data.Add("code", code);
                data.Add("lookid", "2");
                data.Add("name", "已停用");
                data.Add("showorder", 2);
                datas.Add(data);

                result.Data = JsonHelper.ModelToJson(datas);
            }

            // These nine codes share one data-layer lookup, which receives the code and returns
            // that category's values.
            if (code == "2006" || code == "2007" || code == "2008" ||
                code == "2009" || code == "2010" || code == "2011" ||
                code == "2017" || code == "2018" || code == "2025")
            {
                using (DbBase db_base = self.GetDbBase())
                {
                    var da = new DADialogDepotPower();
                    result.Data = JsonHelper.ModelToJson(da.getLookSub(db_base, code));
                }
            }
            if (code == "1006")
            {
                using (var query = self.GetDbBase())
                {
                    // Lists each distinct non-empty st_container_type in b_depot once. The value
                    // itself serves as id, lookid and name, and its row number in sorted order is
                    // showorder. NULL and '' are both removed by the ISNULL filter.
                    var _datas = query.Query(@"
SELECT ISNULL(st_container_type, '') AS id," + code + @" AS code,ISNULL(st_container_type, '') AS lookid,ISNULL(st_container_type, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_container_type, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_container_type, '') != ''
GROUP BY ISNULL(st_container_type, '')
ORDER BY ISNULL(st_container_type, '');");
                    result.Data = JsonHelper.AsJson(_datas);
                }
            }
            // Same distinct-value pattern as 1006, on the st_buss_circle column.
            if (code == "1007")
            {
                using (var query = self.GetDbBase())
                {
                    var _datas = query.Query(@"
SELECT ISNULL(st_buss_circle, '') AS id," + code + @" AS code,ISNULL(st_buss_circle, '') AS lookid,ISNULL(st_buss_circle, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_buss_circle, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_buss_circle, '') != ''
GROUP BY ISNULL(st_buss_circle, '')
ORDER BY ISNULL(st_buss_circle, '');");
                    result.Data = JsonHelper.AsJson(_datas);
                }
            }

            // Same distinct-value pattern, on st_sale_name.
            if (code == "1008")
            {
                using (var query = self.GetDbBase())
                {
                    var _datas = query.Query(@"
SELECT ISNULL(st_sale_name, '') AS id," + code + @" AS code,ISNULL(st_sale_name, '') AS lookid,ISNULL(st_sale_name, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_sale_name, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_sale_name, '') != ''
GROUP BY ISNULL(st_sale_name, '')
ORDER BY ISNULL(st_sale_name, '');");
                    result.Data = JsonHelper.AsJson(_datas);
                }
            }

            // Same distinct-value pattern, on st_brand.
            if (code == "2029")
            {
                using (var query = self.GetDbBase())
                {
                    var _datas = query.Query(@"
SELECT ISNULL(st_brand, '') AS id," + code + @" AS code,ISNULL(st_brand, '') AS lookid,ISNULL(st_brand, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_brand, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_brand, '') != ''
GROUP BY ISNULL(st_brand, '')
ORDER BY ISNULL(st_brand, '');");
                    result.Data = JsonHelper.AsJson(_datas);
                }
            }

            // A code matching none of the branches, or a missing code, returns a result whose Data
            // was never set.
            return result;

        }

        /// <summary>
        /// 按仓店属性类型进行查询仓店
        /// </summary>
        [ApiAttr("public.dialog.depotpower.editlook", "按仓店属性选择仓店")]
        public CloudDataEntity UpdateLook()
        {
            // Builds one SQL condition from the attribute values the user picked, then lets the
            // data layer apply it to the user's power table. The result object is returned without
            // Data.
            var result = new CloudDataEntity();
            var power_dpt_id = "power_dpt" + self.UserId;
            using (var db_base = self.GetDbBase())
            {
                // Each item carries the "code" of its category plus an "id" and a "name". Codes
                // 1002, 1003, 1004, 1005 and 2030 filter on id; all others filter on name. Items
                // with any other code are ignored.
                var params_list = self.GetDbArray;
                // Values within one code are OR-ed through IN(...), and different codes are
                // AND-ed, each as its own " and ..." line. An empty list leaves the condition as
                // an empty string.
                StringBuilder sb_where = new StringBuilder();

                var where2 = "";
                // Type ids go in unquoted, so only ids that parse as integers are kept. For
                // example, ids "3" and "x" give " and d_type in(3)". If none parse, the clause is
                // left out entirely.
                where2 = string.Join(",", params_list.Where(j => j.GetString("code") == "1002" && IsInteger(j.GetString("id"))).Select(j => $"{j.GetString("id")}"));
                if (!string.IsNullOrWhiteSpace(where2))
                {
                    sb_where.AppendLine($" and d_type in({where2})");
                }

                var where3 = "";
                // Text values are wrapped in single quotes after SqlText doubles any quote inside
                // them. For example, id A'B gives " and merchant_id in('A''B')".
                where3 = string.Join(",", params_list.Where(j => j.GetString("code") == "1003").Select(j => $"'{SqlText(j.GetString("id"))}'"));
                if (!string.IsNullOrWhiteSpace(where3))
                {
                    sb_where.AppendLine($" and merchant_id in({where3})");
                }

                var where4 = "";
                // Depot states are numeric and unquoted, with the same integer filter. The values
                // come from the 1005 rows, "1" and "-1".
                where4 = string.Join(",", params_list.Where(j => j.GetString("code") == "1005" && IsInteger(j.GetString("id"))).Select(j => $"{j.GetString("id")}"));
                if (!string.IsNullOrWhiteSpace(where4))
                {
                    sb_where.AppendLine($" and b.states in({where4})");
                }

                var where5 = "";
                // Agent ids are matched through the id field, quoted like merchant_id.
                where5 = string.Join(",", params_list.Where(j => j.GetString("code") == "1004").Select(j => $"'{SqlText(j.GetString("id"))}'"));
                if (!string.IsNullOrWhiteSpace(where5))
                {
                    sb_where.AppendLine($" and parentid in({where5})");
                }

                var where6 = "";
                // From here on, codes filter on the "name" field rather than the id. For example,
                // names East and West give " and st_area in('East','West')".
                where6 = string.Join(",", params_list.Where(j => j.GetString("code") == "2006").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where6))
                {
                    sb_where.AppendLine($" and st_area in({where6})");
                }

                var where7 = "";
                where7 = string.Join(",", params_list.Where(j => j.GetString("code") == "2007").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where7))
                {
                    sb_where.AppendLine($" and st_level in({where7})");
                }

                var where8 = "";
                where8 = string.Join(",", params_list.Where(j => j.GetString("code") == "2008").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where8))
                {
                    sb_where.AppendLine($" and st_depotclassify in({where8})");
                }

                var where9 = "";
                where9 = string.Join(",", params_list.Where(j => j.GetString("code") == "2009").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where9))
                {
                    sb_where.AppendLine($" and st_depotarea in({where9})");
                }

                var where10 = "";
                where10 = string.Join(",", params_list.Where(j => j.GetString("code") == "2010").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where10))
                {
                    sb_where.AppendLine($" and st_commissioner in({where10})");
                }

                var where11 = "";
                where11 = string.Join(",", params_list.Where(j => j.GetString("code") == "2011").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where11))
                {
                    sb_where.AppendLine($" and st_sup_area in({where11})");
                }

                var where12 = "";
                where12 = string.Join(",", params_list.Where(j => j.GetString("code") == "2017").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where12))
                {
                    sb_where.AppendLine($" and st_province in({where12})");
                }

                var where13 = "";
                where13 = string.Join(",", params_list.Where(j => j.GetString("code") == "2018").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where13))
                {
                    sb_where.AppendLine($" and st_city in({where13})");
                }

                var where14 = "";
                where14 = string.Join(",", params_list.Where(j => j.GetString("code") == "2025").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where14))
                {
                    sb_where.AppendLine($" and st_place in({where14})");
                }

                var where15 = "";
                where15 = string.Join(",", params_list.Where(j => j.GetString("code") == "1006").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where15))
                {
                    sb_where.AppendLine($" and st_container_type in({where15})");
                }

                var where16 = "";
                where16 = string.Join(",", params_list.Where(j => j.GetString("code") == "1007").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where16))
                {
                    sb_where.AppendLine($" and st_buss_circle in({where16})");
                }

                var where17 = "";
                where17 = string.Join(",", params_list.Where(j => j.GetString("code") == "1008").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where17))
                {
                    sb_where.AppendLine($" and st_sale_name in({where17})");
                }

                var where18 = "";
                where18 = string.Join(",", params_list.Where(j => j.GetString("code") == "2029").Select(j => $"'{SqlText(j.GetString("name"))}'"));
                if (!string.IsNullOrWhiteSpace(where18))
                {
                    sb_where.AppendLine($" and st_brand in({where18})");
                }

                var where19 = "";
                // WeChat account codes use the id field, which the 2030 branch of GetLooksub fills
                // from plat_accounts.id.
                where19 = string.Join(",", params_list.Where(j => j.GetString("code") == "2030").Select(j => $"'{SqlText(j.GetString("id"))}'"));
                if (!string.IsNullOrWhiteSpace(where19))
                {
                    // These ids are not compared with a depot column. Instead, they select depots
                    // linked through plat_accounts_dpt, so a.id must be the depot id in the query
                    // the fragment is placed into.
                    sb_where.AppendLine($" and a.id in(select depot_id from plat_accounts_dpt t1 where t1.webchat_id in({where19}))");
                }


                // This runs on the base-database connection, so the power table gets the
                // database-qualified name, as in FastAdd.
                var power_dpt_sql = CloudHelper.PowerDB() + ".dbo." + power_dpt_id;
                var da = new DADialogDepotPower();
                // The condition goes in as raw SQL text. Every value in it has either passed
                // IsInteger or been quoted through SqlText above.
                da.UpdateLook(db_base, power_dpt_sql, sb_where.ToString());
            }
            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // A null becomes an empty string, so a missing field turns into '' in the IN list
            // instead of failing.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 判断是否为整数
        /// </summary>
        private static bool IsInteger(string value)
        {
            long number;
            // long.TryParse with its default style accepts a leading sign and surrounding
            // whitespace, so "-1" passes, while "1.5" and an empty string do not.
            return long.TryParse(value, out number);
        }
        #endregion

        #region 交换仓店

        /// <summary>
        /// 交换选择店铺
        /// </summary>
        [ApiAttr("public.dialog.depotpower.switch.get", "交换选择店铺")]
        public void SwitchGet()
        {
            // The qualified name is used even though the connection below is to the power
            // database.
            string power_dpt = CloudHelper.PowerDB() + ".dbo.power_dpt" + self.UserId;

            using (var db = self.GetDbPower())
            {
                // Flips every row in the user's table: selection 1 becomes 0, and any other value,
                // including 0 or NULL, becomes 1. For example, rows with selections 1, 0 and NULL
                // end as 0, 1 and 1.
                var sql = $@"update a
set a.selection = case a.selection when 1 then 0 else 1 end
from {power_dpt} a";
                // The SQL has no parameters, so null is passed for them. No WHERE clause is used,
                // so every row of the user's table is updated.
                db.Execute(sql, null);
            }
        }

        #endregion
    }
}
