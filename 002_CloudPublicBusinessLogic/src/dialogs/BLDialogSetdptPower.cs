/*
 * Backs a dialog for choosing shipping locations, keeping the user's choices in a per-user table
 * named "power_setdpt" plus the caller's UserId. The left and right endpoints list that table's
 * unselected and selected side through DADialogSetdptPower, with paging and sorting taken from the
 * request. The add, delete, select-all and clear endpoints change the same table. GetLook returns
 * a fixed list of attribute categories, each with a numeric value. GetLooksub and UpdateLook
 * branch on that value: the first lists the category's options, and the second turns the options
 * the user picked into SQL filter clauses.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.dialogs;

namespace Cloud.Public.BusinessLogic.dialogs
{
    /// <summary>
    /// Every public method is exposed as an API endpoint through ApiAttr. All of them derive the
    /// table name from self.UserId, so each user only reads and changes their own selection table.
    /// </summary>
    [ApiAttr("发货地权限选择对话框")]
    public class BLDialogSetdptPower : BaseBusiness
    {
        /// <summary>
        /// Lists the side of the selection table labelled as unselected, one page at a time. Sort
        /// field, sort direction, menu id, merchant id and the raw request parameters are all
        /// passed on to the data-access layer.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.left", "查询未选择的发货地")]
        public CloudDataEntity GetLeftData()
        {
            CloudDataEntity result = new CloudDataEntity();
            string operid = self.Get("user_id").Value;
            // The user_id request parameter is checked before any connection is opened, so a
            // request without a valid user id never reaches the database.
            self.CheckStringParams("用户id", operid, true, 301);

            // The table is named here without a database prefix because the query runs on the
            // DbPower connection.
            using (DbPower dbPower = self.GetDbPower())
            {
                #region 查询未选择的UNI明细
                DADialogSetdptPower da = new DADialogSetdptPower();

                //构建分页实体
                DbPageTable page = new DbPageTable();
                // The page index comes from the request. The page size and the record count are
                // filled in by the data-access call.
                page.PageIndex = self.Get("pageindex").ToInt32();

                //定义查询参数
                string powertable = string.Format("power_setdpt{0}", self.UserId);

                //确定排序
                string orderfield = "name_id";
                string ordertype = "name_id";
                // filter_order_field maps 0, 1 and 2 to name_id, name and helpid. Any other value
                // keeps name_id. Each check is separate, so the last one that matches wins.
                if (self.Get("filter_order_field").AsInt32 == 0) orderfield = "name_id";
                if (self.Get("filter_order_field").AsInt32 == 1) orderfield = "name";
                if (self.Get("filter_order_field").AsInt32 == 2) orderfield = "helpid";
                // filter_order_type 0 gives ASC and 1 gives DESC.
                if (self.Get("filter_order_type").AsInt32 == 0) ordertype = "ASC";
                if (self.Get("filter_order_type").AsInt32 == 1) ordertype = "DESC";

                string filtermerchantid = self.Merchant_Id;

                // The page object is replaced by the one the data-access layer returns. Its rows
                // and total come from that returned object.
                page = da.GetLeftData(dbPower, page, powertable, orderfield, ordertype, self.MenuId, filtermerchantid, self.Params);
                result.Data = page.ToJson();
                // RecordCount is the total number of matching records, so the client can page
                // through them. It is not the number of rows on this page.
                result.RecordCount = page.RecordCount;
                #endregion
            }

            return result;
        }

        /// <summary>
        /// Works like GetLeftData, with the same validation, sort mapping and table name, but calls
        /// GetRightData to list the side labelled as selected.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.right", "查询已选择的发货地")]
        public CloudDataEntity GetRightData()
        {
            CloudDataEntity result = new CloudDataEntity();
            string operid = self.Get("user_id").Value;
            self.CheckStringParams("用户id", operid, true, 301);

            using (DbPower dbPower = self.GetDbPower())
            {
                #region 查询已选择的UNI明细
                DADialogSetdptPower da = new DADialogSetdptPower();

                //构建分页实体
                DbPageTable page = new DbPageTable();
                page.PageIndex = self.Get("pageindex").ToInt32();

                //确定排序
                string orderfield = "name_id";
                string ordertype = "name_id";
                // The same mapping as in GetLeftData: 0, 1 and 2 give name_id, name and helpid,
                // and any other value keeps name_id.
                if (self.Get("filter_order_field").AsInt32 == 0) orderfield = "name_id";
                if (self.Get("filter_order_field").AsInt32 == 1) orderfield = "name";
                if (self.Get("filter_order_field").AsInt32 == 2) orderfield = "helpid";
                if (self.Get("filter_order_type").AsInt32 == 0) ordertype = "ASC";
                if (self.Get("filter_order_type").AsInt32 == 1) ordertype = "DESC";

                //定义查询参数
                string powertable = string.Format("power_setdpt{0}", self.UserId);

                string filtermerchantid = self.Merchant_Id;
                page = da.GetRightData(dbPower, page, powertable, orderfield, ordertype, self.MenuId, filtermerchantid, self.Params);
                result.Data = page.ToJson();
                result.RecordCount = page.RecordCount;
                #endregion
            }

            return result;
        }

        /// <summary>
        /// Adds locations using the request parameters as they arrive. The data-access layer
        /// decides which parameters it reads.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.fastadd", "快速添加发货地")]
        public void FastAdd()
        {
            // This runs on the DbBase connection, so the selection table has to be qualified with
            // the power database name from CloudHelper.PowerDB().
            using (DbBase dbBase = self.GetDbBase())
            {
                string powerdb = CloudHelper.PowerDB();
                // For example, if PowerDB returns "P" and UserId is 7, the table is
                // "P.dbo.power_setdpt7".
                string powertable = string.Format("{0}.dbo.power_setdpt{1}", powerdb, self.UserId);
                DADialogSetdptPower da = new DADialogSetdptPower();
                da.FastAdd(dbBase, powertable, self.Params);
            }
        }

        /// <summary>
        /// The reverse of FastAdd. It uses the same qualified table name on the DbBase connection
        /// and passes the request parameters as they arrive.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.fastdel", "快速移除发货地")]
        public void FastDel()
        {
            using (DbBase dbBase = self.GetDbBase())
            {
                string powerdb = CloudHelper.PowerDB();
                string powertable = string.Format("{0}.dbo.power_setdpt{1}", powerdb, self.UserId);
                DADialogSetdptPower da = new DADialogSetdptPower();
                da.FastDel(dbBase, powertable, self.Params);
            }
        }

        /// <summary>
        /// Takes no request input besides the user. The whole select-all operation is done by the
        /// data-access layer against the user's table.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.selall", "选定所有发货地")]
        public void SelectAll()
        {
            // The DbPower connection is used, so the bare table name is enough here.
            using (DbPower dbPower = self.GetDbPower())
            {
                string powertable = string.Format("power_setdpt{0}", self.UserId);
                DADialogSetdptPower da = new DADialogSetdptPower();
                da.SelectAll(dbPower, powertable);
            }
        }

        /// <summary>
        /// The opposite of SelectAll. It clears the user's table through the data-access layer, on
        /// the same DbPower connection with the bare table name.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.delall", "清除所有发货地")]
        public void DeleteAll()
        {
            using (DbPower dbPower = self.GetDbPower())
            {
                string powertable = string.Format("power_setdpt{0}", self.UserId);
                DADialogSetdptPower da = new DADialogSetdptPower();
                da.DeleteAll(dbPower, powertable);
            }
        }

        /// <summary>
        /// Adds only the rows the client sent in the request body's array, which is read through
        /// self.GetDbArray.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.seladd", "选定选择的发货地")]
        public void SelectAdd()
        {
            using (DbPower dbPower = self.GetDbPower())
            {
                string powertable = string.Format("power_setdpt{0}", self.UserId);
                DbArray jdatalst = self.GetDbArray;
                DADialogSetdptPower da = new DADialogSetdptPower();
                da.SelectAdd(dbPower, powertable, jdatalst);
            }
        }

        /// <summary>
        /// Removes only the rows sent in the request body's array, using the same table and
        /// connection as SelectAdd.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.seldel", "称除选择的发货地")]
        public void SelectDel()
        {
            using (DbPower dbPower = self.GetDbPower())
            {
                string powertable = string.Format("power_setdpt{0}", self.UserId);
                DbArray jdatalst = self.GetDbArray;
                DADialogSetdptPower da = new DADialogSetdptPower();
                da.SelectDel(dbPower, powertable, jdatalst);
            }
        }

        /// <summary>
        /// 获取发货地属性类别
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.getlook", "获取发货地属性类别")]
        public CloudDataEntity GetLook()
        {
            // Builds a fixed list of 17 categories, each with value, name and text. The rows are
            // returned in the order they are added, not sorted by value. Each value is the code
            // that GetLooksub and UpdateLook branch on, so a category added here needs matching
            // branches in both methods.
            CloudDataEntity result = new CloudDataEntity();
            //数组（总）
            DbArray data = new DbArray();
            DbObject row = new DbObject();
            row = new DbObject();
            row.Add("value", 1002);
            row.Add("name", "m_type");
            row.Add("text", "店铺类别");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 1003);
            row.Add("name", "merchant_id");
            row.Add("text", "按结算方");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2006);
            row.Add("name", "st_area");
            row.Add("text", "所在地区");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2007);
            row.Add("name", "st_level");
            row.Add("text", "店铺等级");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2008);
            row.Add("name", "st_depotclassify");
            row.Add("text", "店铺分级");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2009);
            row.Add("name", "st_depotarea");
            row.Add("text", "店铺分区");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2010);
            row.Add("name", "st_commissioner");
            row.Add("text", "专员分区");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2011);
            row.Add("name", "st_sup_area");
            row.Add("text", "督导分区");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 1004);
            row.Add("name", "parentid");
            row.Add("text", "按代理商");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 1005);
            row.Add("name", "depot_states");
            row.Add("text", "店铺状态");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2017);
            row.Add("name", "st_province");
            row.Add("text", "店铺省份");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2018);
            row.Add("name", "st_city");
            row.Add("text", "店铺城市");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2025);
            row.Add("name", "st_place");
            row.Add("text", "店铺位置");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 1006);
            row.Add("name", "st_container_type");
            row.Add("text", "货柜类别");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 1007);
            row.Add("name", "st_buss_circle");
            row.Add("text", "所属商圈");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 1008);
            row.Add("name", "st_sale_name");
            row.Add("text", "商场名称");
            data.Add(row);
            row = new DbObject();
            row.Add("value", 2029);
            row.Add("name", "st_brand");
            row.Add("text", "店铺品牌");
            data.Add(row);
            // The whole array is serialized at once. This method never touches the database.
            result.Data = JsonHelper.ModelToJson(data);
            return result;
        }

        /// <summary>
        /// 获取发货地属性明细
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.getlooksub", "获取发货地属性明细")]
        public CloudDataEntity GetLooksub()
        {
            // The code is compared as a string against exact literals. For example, "1002"
            // matches, but " 1002" or "01002" match nothing.
            string code = self.Get("code").Value;
            //数组（总）
            DbArray data = new DbArray();
            DbObject row = new DbObject();

            // The code checks below are separate if statements, not an else-if chain. An unknown
            // or missing code matches none of them and leaves result.Data unset.
            CloudDataEntity result = new CloudDataEntity();
            if (code == "1002")
            {
                using (DbBase dbBase = self.GetDbBase())
                {
                    // The code embedded into the SQL here is always the literal "1002", because
                    // the check above must pass first. Each type's id, lookid and showorder all
                    // take the value of d_type.
                    var dt = dbBase.Query(string.Format(@"SELECT d_type as id,{0} as code,d_type as lookid,typename as name,d_type as showorder  
FROM [view_dptype] ORDER BY d_type;"
            , code));
                    // When the view returns no rows, the options fall back to the EnumDepotType
                    // enum. Id and lookid are the enum values, and showorder counts from 1.
                    if (dt.IsEmpty())
                    {
                        var i = 0;
                        foreach (var item in EnumHelper.QueryEnumItemList<Cloud.Public.BusinessLogic.enums.EnumDepotType>())
                        {
                            // The counter goes up before it is used, so the first enum item gets
                            // showorder 1 and the third gets 3.
                            i++;
                            row = new DbObject();
                            row.Add("id", item.value.ToString());
                            row.Add("code", code);
                            row.Add("lookid", item.value.ToString());
                            row.Add("name", item.text);
                            row.Add("showorder", i);
                            data.Add(row);
                        }
                        result.Data = JsonHelper.ModelToJson(data);
                    }
                    else
                    {
                        // The view's result is serialized as it is, which keeps its ORDER BY
                        // d_type.
                        result.Data = JsonHelper.AsJson(dt);
                    }
                }
            }

            if (code == "1003")
            {
                using (DbBase dbBase = self.GetDbBase())
                {
                    DADialogSetdptPower da = new DADialogSetdptPower();
                    // Merchant options come from DADialogSetdptPower.GetParentJms. UpdateLook
                    // later filters merchant_id using the id of each row the user picks.
                    result.Data = JsonHelper.ModelToJson(da.GetParentJms(dbBase));
                }
            }
            if (code == "1005")
            {
                // The status options are fixed. Their id values, 1 and -1, are what UpdateLook
                // puts into the b.states filter. Their lookid values, 1 and 2, are used only for
                // display order and lookup on the client.
                row = new DbObject();
                row.Add("id", "1");
                row.Add("code", code);
                row.Add("lookid", "1");
                row.Add("name", "已启用");
                row.Add("showorder", 1);
                data.Add(row);
                row = new DbObject();
                row.Add("id", "-1");
                row.Add("code", code);
                row.Add("lookid", "2");
                row.Add("name", "已停用");
                row.Add("showorder", 2);
                data.Add(row);
                result.Data = JsonHelper.ModelToJson(data);
            }
            // These nine codes are served by DADialogDepotPower.getLookSub, the data access of
            // another dialog, which takes the code itself.
            if (code == "2006" || code == "2007" || code == "2008" || code == "2009" || code == "2010" || code == "2011" || code == "2017" || code == "2018" || code == "2025")
            {
                using (DbBase dbBase = self.GetDbBase())
                {
                    DADialogDepotPower da = new DADialogDepotPower();
                    result.Data = JsonHelper.ModelToJson(da.getLookSub(dbBase, code));
                }
            }
            if (code == "1004")
            {
                using (DbBase dbBase = self.GetDbBase())
                {
                    DADialogSetdptPower da = new DADialogSetdptPower();
                    // Agent options come from GetParentJms2. UpdateLook later matches each picked
                    // row's id against parentid.
                    result.Data = JsonHelper.ModelToJson(da.GetParentJms2(dbBase));
                }
            }
            if (code == "1006")
            {
                using (DbBase dbBase = self.GetDbBase())
                {
                    // Lists the distinct non-empty container types in b_depot. Id, lookid and name
                    // all hold the same text, and ROW_NUMBER numbers the rows from 1 in
                    // alphabetical order. UpdateLook matches on the name field.
                    var dt = dbBase.Query(string.Format(@"
SELECT ISNULL(st_container_type, '') AS id,{0} AS code,ISNULL(st_container_type, '') AS lookid,ISNULL(st_container_type, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_container_type, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_container_type, '') != ''
GROUP BY ISNULL(st_container_type, '')
ORDER BY ISNULL(st_container_type, '');", code));
                    result.Data = JsonHelper.AsJson(dt);
                }
            }
            // The same pattern as for 1006, applied to the st_buss_circle column of b_depot.
            if (code == "1007")
            {
                using (DbBase dbBase = self.GetDbBase())
                {
                    var dt = dbBase.Query(string.Format(@"
SELECT ISNULL(st_buss_circle, '') AS id,{0} AS code,ISNULL(st_buss_circle, '') AS lookid,ISNULL(st_buss_circle, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_buss_circle, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_buss_circle, '') != ''
GROUP BY ISNULL(st_buss_circle, '')
ORDER BY ISNULL(st_buss_circle, '');", code));
                    result.Data = JsonHelper.AsJson(dt);
                }
            }
            // The same pattern, applied to the st_sale_name column.
            if (code == "1008")
            {
                using (DbBase dbBase = self.GetDbBase())
                {
                    var dt = dbBase.Query(string.Format(@"
SELECT ISNULL(st_sale_name, '') AS id,{0} AS code,ISNULL(st_sale_name, '') AS lookid,ISNULL(st_sale_name, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_sale_name, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_sale_name, '') != ''
GROUP BY ISNULL(st_sale_name, '')
ORDER BY ISNULL(st_sale_name, '');", code));
                    result.Data = JsonHelper.AsJson(dt);
                }
            }
            // The same pattern, applied to the st_brand column.
            if (code == "2029")
            {
                using (DbBase dbBase = self.GetDbBase())
                {
                    var dt = dbBase.Query(string.Format(@"
SELECT ISNULL(st_brand, '') AS id,{0} AS code,ISNULL(st_brand, '') AS lookid,ISNULL(st_brand, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_brand, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_brand, '') != ''
GROUP BY ISNULL(st_brand, '')
ORDER BY ISNULL(st_brand, '');", code));
                    result.Data = JsonHelper.AsJson(dt);
                }
            }
            // For an unrecognised code this returns a result with no Data.
            return result;
        }

        /// <summary>
        /// Turns the attribute options the user picked into one WHERE fragment. The data-access
        /// layer applies that fragment to the user's selection table. The result object is returned
        /// empty.
        /// </summary>
        [ApiAttr("public.dialog.setdptpower.editlook", "按发货地属性选择发货地")]
        public CloudDataEntity UpdateLook()
        {
            CloudDataEntity result = new CloudDataEntity();

            // This name is bare, but further down it is prefixed with the power database, because
            // the work runs on the DbBase connection.
            string powertable = string.Format("power_setdpt{0}", self.UserId);

            using (DbBase dbBase = self.GetDbBase())
            {
                // Each entry in the request array has a code from GetLook and an id or name from
                // GetLooksub.
                var jlst = self.GetDbArray;
                // Clauses are collected here. Picks with the same code are OR-ed inside one IN
                // list, and different codes are AND-ed. For example, picks 1002/3, 1002/5 and
                // 2006/"East" produce " and d_type in(3,5)" and " and st_area in('East')".
                StringBuilder sw = new StringBuilder();


                string semi = "";
                // Depot type ids go through SqlNumber, so an id that is not numeric becomes NULL.
                // Since x IN (NULL) is never true in SQL, such an entry matches no rows.
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "1002").Select(j => SqlNumber(j.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    // A clause is added only when at least one entry has this code. With no picks,
                    // the fragment stays an empty string.
                    sw.AppendLine(string.Format(" and d_type in({0})", semi));
                }
                semi = "";
                // Merchant and agent ids are text, so they are quoted and escaped by SqlText
                // rather than parsed as numbers.
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "1003").Select(j => SqlText(j.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and merchant_id in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "1004").Select(j => SqlText(j.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and parentid in({0})", semi));
                }
                semi = "";
                // Status ids are numeric (1 or -1 from GetLooksub) and are compared against
                // b.states. The alias b must exist in the query the fragment is inserted into.
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "1005").Select(j => SqlNumber(j.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and b.states in({0})", semi));
                }
                semi = "";
                // From here on, every code filters on the option's name field, not its id, because
                // GetLooksub gives those options text values.
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2006").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_area in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2007").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_level in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2008").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_depotclassify in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2009").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_depotarea in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2010").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_commissioner in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2011").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_sup_area in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2017").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_province in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2018").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_city in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2025").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_place in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "1006").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_container_type in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "1007").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_buss_circle in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "1008").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_sale_name in({0})", semi));
                }
                semi = "";
                semi = string.Join(",", jlst.Where(j => j.GetString("code") == "2029").Select(j => SqlText(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(semi))
                {
                    sw.AppendLine(string.Format(" and st_brand in({0})", semi));
                }

                string powerdb = CloudHelper.PowerDB();
                // For example, with power database "P" and UserId 7, this gives
                // "P.dbo.power_setdpt7".
                string fieldtable = powerdb + ".dbo." + powertable;
                DADialogSetdptPower da = new DADialogSetdptPower();
                // The fragment is passed as raw SQL text, and every clause starts with " and ".
                // The data-access layer must put it after an existing condition.
                da.UpdateLook(dbBase, fieldtable, sw.ToString());
            }
            return result;
        }

        /// <summary>
        /// Quotes a value for use as a SQL string literal by doubling embedded single quotes. For
        /// example, O'Neil becomes 'O''Neil', and null becomes ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return string.Format("'{0}'", (value ?? "").Replace("'", "''"));
        }

        /// <summary>
        /// Returns the parsed integer as text, or the literal NULL when parsing fails. For example,
        /// "12" gives 12, while "abc", "" or null give NULL. Any value that parses as a long can be
        /// embedded in the SQL as it is.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
