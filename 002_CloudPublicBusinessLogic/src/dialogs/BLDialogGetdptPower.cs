/*
 * Backs a two-list picker that decides which receiving locations one user may access, held in a
 * per-user SQL table named "power_getdpt" plus the caller's UserId. The list and bulk-selection
 * endpoints pass that table name and request parameters to DADialogGetdptPower. GetLook and
 * GetLooksub feed an attribute browser: GetLook returns the fixed category list and GetLooksub
 * returns the values for one category code. UpdateLook turns the values the caller picked back
 * into a SQL filter for DADialogGetdptPower.UpdateLook. Methods on a GetDbPower connection use the
 * bare table name; the GetDbBase ones qualify it with CloudHelper.PowerDB() and ".dbo.".
 */
using Cloud.Public;
using Cloud.Public.BusinessLogic.enums;
using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Domain;
using Cloud.Public.Entity;
using System;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;

namespace Cloud.Public.BusinessLogic.dialogs
{
    /// <summary>
    /// 收货地权限选择对话框
    /// </summary>
    [ApiAttr("收货地权限选择对话框")]
    public class BLDialogGetdptPower : BaseBusiness
    {
        #region DataApi
        /// <summary>
        /// Returns one page of the left list together with its total row count, so the client can
        /// page through it; GetRightData differs only in which data-access method it calls.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.left", "查询未选择的收货地")]
        public CloudDataEntity GetLeftData()
        {
            var retEntity = new CloudDataEntity();

            // The user_id parameter is checked, with true and 301 passed to the check, before any
            // connection is opened; the table suffix below comes from self.UserId, not from this
            // value.
            var user_id = this.self.Get("user_id").Value;
            this.self.CheckStringParams("用户id", user_id, true, 301);

            using (var db = this.self.GetDbPower())
            {
                var banner = new DADialogGetdptPower();
                var pageTable = new DbPageTable();
                // The requested page number is copied onto a fresh DbPageTable, which the
                // data-access call returns filled in and which replaces this instance.
                pageTable.PageIndex = this.self.Get("pageindex").ToInt32();

                // Both values start as "name_id" and the checks below overwrite them; a
                // filter_order_field outside 0..2 keeps "name_id" as the sort column.
                var fieldName = "name_id";
                var fieldSequence = "name_id";
                // Only the codes 0, 1 and 2 are mapped, so only "name_id", "name" or "helpid" can
                // reach the sort column from the request; for example, 1 gives "name".
                if (this.self.Get("filter_order_field").AsInt32 == 0) { fieldName = "name_id"; }
                if (this.self.Get("filter_order_field").AsInt32 == 1) { fieldName = "name"; }
                if (this.self.Get("filter_order_field").AsInt32 == 2) { fieldName = "helpid"; }
                // Type 0 gives "ASC" and 1 gives "DESC"; any other value leaves fieldSequence at
                // its starting text "name_id", which is passed on unchanged.
                if (this.self.Get("filter_order_type").AsInt32 == 0) { fieldSequence = "ASC"; }
                if (this.self.Get("filter_order_type").AsInt32 == 1) { fieldSequence = "DESC"; }

                // The table name is per user, so two users editing at the same time work on
                // separate tables; the GetDbPower connection lets the bare name be used.
                var spTable = "power_getdpt" + this.self.UserId;
                var mId = this.self.Merchant_Id;

                // The menu id, merchant id and the full parameter set travel with the sort
                // settings; Data is the page as JSON and RecordCount is the total from the
                // returned table.
                pageTable = banner.GetLeftData(db, pageTable, spTable, fieldName, fieldSequence, this.self.MenuId, mId, this.self.Params);
                retEntity.Data = pageTable.ToJson();
                retEntity.RecordCount = pageTable.RecordCount;
            }

            return retEntity;
        }

        /// <summary>
        /// Same steps and parameters as GetLeftData, but calls GetRightData to fetch the other list
        /// of the picker.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.right", "查询已选择的收货地")]
        public CloudDataEntity GetRightData()
        {
            var retEntity = new CloudDataEntity();

            var user_id = this.self.Get("user_id").Value;
            this.self.CheckStringParams("用户id", user_id, true, 301);

            using (var db = this.self.GetDbPower())
            {
                var banner = new DADialogGetdptPower();
                var pageTable = new DbPageTable();
                pageTable.PageIndex = this.self.Get("pageindex").ToInt32();

                var fieldName = "name_id";
                var fieldSequence = "name_id";
                if (this.self.Get("filter_order_field").AsInt32 == 0) { fieldName = "name_id"; }
                if (this.self.Get("filter_order_field").AsInt32 == 1) { fieldName = "name"; }
                if (this.self.Get("filter_order_field").AsInt32 == 2) { fieldName = "helpid"; }
                if (this.self.Get("filter_order_type").AsInt32 == 0) { fieldSequence = "ASC"; }
                if (this.self.Get("filter_order_type").AsInt32 == 1) { fieldSequence = "DESC"; }

                // The same per-user table as the left list, so both lists are views of one table.
                var spTable = "power_getdpt" + this.self.UserId;
                var mId = this.self.Merchant_Id;

                pageTable = banner.GetRightData(db, pageTable, spTable, fieldName, fieldSequence, this.self.MenuId, mId, this.self.Params);
                retEntity.Data = pageTable.ToJson();
                retEntity.RecordCount = pageTable.RecordCount;
            }

            return retEntity;
        }

        /// <summary>
        /// Runs on a GetDbBase connection, so the per-user table is reached through a three-part
        /// name built from CloudHelper.PowerDB(); the raw request parameters go straight to the
        /// data-access method.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.fastadd", "快速添加收货地")]
        public void FastAdd()
        {
            using (var db = this.self.GetDbBase())
            {
                var spTable = CloudHelper.PowerDB() + ".dbo.power_getdpt" + this.self.UserId;
                var banner = new DADialogGetdptPower();
                banner.FastAdd(db, spTable, this.self.Params);
            }
        }

        /// <summary>
        /// Mirror of FastAdd: same connection, same qualified table name, but calls FastDel with
        /// the request parameters.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.fastdel", "快速移除收货地")]
        public void FastDel()
        {
            using (var db = this.self.GetDbBase())
            {
                var spTable = CloudHelper.PowerDB() + ".dbo.power_getdpt" + this.self.UserId;
                var banner = new DADialogGetdptPower();
                banner.FastDel(db, spTable, this.self.Params);
            }
        }

        /// <summary>
        /// Takes no request data; the data-access method works on the whole per-user table, reached
        /// by its bare name on the GetDbPower connection.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.selall", "选定所有收货地")]
        public void SelectAll()
        {
            using (var db = this.self.GetDbPower())
            {
                var spTable = "power_getdpt" + this.self.UserId;
                var banner = new DADialogGetdptPower();
                banner.SelectAll(db, spTable);
            }
        }

        /// <summary>
        /// Counterpart of SelectAll for the same table, calling DeleteAll instead.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.delall", "清除所有收货地")]
        public void DeleteAll()
        {
            using (var db = this.self.GetDbPower())
            {
                var spTable = "power_getdpt" + this.self.UserId;
                var banner = new DADialogGetdptPower();
                banner.DeleteAll(db, spTable);
            }
        }

        /// <summary>
        /// The request body's array is handed through unchanged, so the data-access method decides
        /// which fields of each item it reads.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.seladd", "选定选择的收货地")]
        public void SelectAdd()
        {
            using (var db = this.self.GetDbPower())
            {
                var spTable = "power_getdpt" + this.self.UserId;
                var data = this.self.GetDbArray;
                var banner = new DADialogGetdptPower();
                banner.SelectAdd(db, spTable, data);
            }
        }

        /// <summary>
        /// Same as SelectAdd, with the same table and array, but calls SelectDel.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.seldel", "称除选择的收货地")]
        public void SelectDel()
        {
            using (var db = this.self.GetDbPower())
            {
                var spTable = "power_getdpt" + this.self.UserId;
                var data = this.self.GetDbArray;
                var banner = new DADialogGetdptPower();
                banner.SelectDel(db, spTable, data);
            }
        }
        #endregion

        #region DataEdit  属性选择权限

        /// <summary>
        /// Builds the category list in code, with no database access; each entry has a numeric
        /// "value", a column-like "name" and a display "text", and the array order here is the
        /// order the client receives.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.getlook", "获取收货地属性类别")]
        public CloudDataEntity GetLook()
        {
            var retEntity = new CloudDataEntity();

            // The "value" numbers are the codes GetLooksub and UpdateLook compare against, so a
            // new category needs matching branches in both methods.
            var look = new DbArray();
            var look1 = new DbObject();
            look1 = new DbObject();
            look1.Add("value", 1002);
            look1.Add("name", "m_type");
            look1.Add("text", "店铺类别");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 1003);
            look1.Add("name", "merchant_id");
            look1.Add("text", "按结算方");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2006);
            look1.Add("name", "st_area");
            look1.Add("text", "所在地区");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2007);
            look1.Add("name", "st_level");
            look1.Add("text", "店铺等级");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2008);
            look1.Add("name", "st_depotclassify");
            look1.Add("text", "店铺分级");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2009);
            look1.Add("name", "st_depotarea");
            look1.Add("text", "店铺分区");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2010);
            look1.Add("name", "st_commissioner");
            look1.Add("text", "专员分区");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2011);
            look1.Add("name", "st_sup_area");
            look1.Add("text", "督导分区");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 1004);
            look1.Add("name", "st_parent");
            look1.Add("text", "按代理商");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 1005);
            look1.Add("name", "depot_states");
            look1.Add("text", "店铺状态");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2017);
            look1.Add("name", "st_province");
            look1.Add("text", "店铺省份");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2018);
            look1.Add("name", "st_city");
            look1.Add("text", "店铺城市");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2025);
            look1.Add("name", "st_place");
            look1.Add("text", "店铺位置");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 1006);
            look1.Add("name", "st_container_type");
            look1.Add("text", "货柜类别");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 1007);
            look1.Add("name", "st_buss_circle");
            look1.Add("text", "所属商圈");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 1008);
            look1.Add("name", "st_sale_name");
            look1.Add("text", "商场名称");
            look.Add(look1);
            look1 = new DbObject();
            look1.Add("value", 2029);
            look1.Add("name", "st_brand");
            look1.Add("text", "店铺品牌");
            look.Add(look1);
            // Serialised with ModelToJson because the array was built in memory; GetLooksub uses
            // AsJson for query results.
            retEntity.Data = JsonHelper.ModelToJson<DbArray>(look);
            return retEntity;
        }

        /// <summary>
        /// Returns the selectable values of one category as rows with id, code, lookid, name and
        /// showorder; the code comes from the request and an unknown code leaves Data unset.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.getlooksub", "获取收货地属性明细")]
        public CloudDataEntity GetLooksub()
        {
            // Each branch below runs only when code equals one of its string literals, so the text
            // joined into the SQL strings is always one of those literals; the literals differ, so
            // at most one branch runs.
            var code = this.self.Get("code").Value;
            var look = new DbArray();
            var look1 = new DbObject();
            var retEntity = new CloudDataEntity();
            // Store types come from the view_dptype view; the enum is used only when the view
            // returns nothing.
            if(code == "1002")
            {
                int i = 0;
                using (var db = this.self.GetDbBase())
                {
                    var ls = db.Query(@"SELECT d_type as id," + code + @" as code,d_type as lookid,typename as name,d_type as showorder  
FROM [view_dptype] ORDER BY d_type;");
                    // Fallback: every EnumDepotType item becomes a row whose id and lookid are the
                    // enum value as text and whose showorder counts up from 1, e.g. the third item
                    // gets showorder 3.
                    if(ls.IsEmpty() == true)
                    {
                        foreach (var itemNote in EnumHelper.QueryEnumItemList<EnumDepotType>())
                        {
                            i += 1;
                            look1 = new DbObject();
                            look1.Add("id", itemNote.value.ToString());
                            look1.Add("code", code);
                            look1.Add("lookid", itemNote.value.ToString());
                            look1.Add("name", itemNote.text);
                            look1.Add("showorder", i);
                            look.Add(look1);
                        }
                        retEntity.Data = JsonHelper.ModelToJson<DbArray>(look);
                    }
                    else
                    {
                        retEntity.Data = JsonHelper.AsJson<DbArray>(ls);
                    }
                }
            }
            // Settlement parties come from GetParentJms; the rows are built by the data-access
            // class.
            if(code == "1003")
            {
                using (var db = this.self.GetDbBase())
                {
                    var banner = new DADialogGetdptPower();
                    retEntity.Data = JsonHelper.ModelToJson<DbArray>(banner.GetParentJms(db));
                }
            }
            // These nine codes share one lookup in DADialogDepotPower, which receives the code and
            // picks the attribute itself.
            if(code == "2006" || code == "2007" || code == "2008" || code == "2009" || code == "2010" || code == "2011" || code == "2017" || code == "2018" || code == "2025")
            {
                using (var db = this.self.GetDbBase())
                {
                    var banner = new DADialogDepotPower();
                    retEntity.Data = JsonHelper.ModelToJson<DbArray>(banner.getLookSub(db, code));
                }
            }
            // Agents come from GetParentJmsParent, the only branch besides 1003 that reads
            // parent-related data.
            if (code == "1004")
            {
                using (var db = this.self.GetDbBase())
                {
                    var banner = new DADialogGetdptPower();
                    retEntity.Data = JsonHelper.ModelToJson<DbArray>(banner.GetParentJmsParent(db));
                }
            }
            // Status has two fixed rows; the ids "1" and "-1" are the values UpdateLook puts into
            // the b.states filter, while lookid numbers them 1 and 2.
            if (code == "1005")
            {
                look1 = new DbObject();
                look1.Add("id", "1");
                look1.Add("code", code);
                look1.Add("lookid", "1");
                look1.Add("name", "已启用");
                look1.Add("showorder", 1);
                look.Add(look1);
                look1 = new DbObject();
                look1.Add("id", "-1");
                look1.Add("code", code);
                look1.Add("lookid", "2");
                look1.Add("name", "已停用");
                look1.Add("showorder", 2);
                look.Add(look1);
                retEntity.Data = JsonHelper.ModelToJson<DbArray>(look);
            }
            // The free-text depot columns (1006, 1007, 1008, 2029) share one pattern: distinct
            // non-blank values from b_depot, with id, lookid and name all set to the text itself.
            if (code == "1006")
            {
                using (var db = this.self.GetDbBase())
                {
                    // ISNULL turns NULL into an empty string so the WHERE can drop NULL and blank
                    // in one test; GROUP BY removes duplicates and ROW_NUMBER over the same order
                    // gives showorder 1, 2, 3 in alphabetical order.
                    var ls = db.Query(@"
SELECT ISNULL(st_container_type, '') AS id," + code + @" AS code,ISNULL(st_container_type, '') AS lookid,ISNULL(st_container_type, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_container_type, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_container_type, '') != ''
GROUP BY ISNULL(st_container_type, '')
ORDER BY ISNULL(st_container_type, '');");
                    retEntity.Data = JsonHelper.AsJson<DbArray>(ls);
                }
            }
            if (code == "1007")
            {
                using (var db = this.self.GetDbBase())
                {
                    var ls = db.Query(@"
SELECT ISNULL(st_buss_circle, '') AS id," + code + @" AS code,ISNULL(st_buss_circle, '') AS lookid,ISNULL(st_buss_circle, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_buss_circle, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_buss_circle, '') != ''
GROUP BY ISNULL(st_buss_circle, '')
ORDER BY ISNULL(st_buss_circle, '');");
                    retEntity.Data = JsonHelper.AsJson<DbArray>(ls);
                }
            }
            if (code == "1008")
            {
                using (var db = this.self.GetDbBase())
                {
                    var ls = db.Query(@"
SELECT ISNULL(st_sale_name, '') AS id," + code + @" AS code,ISNULL(st_sale_name, '') AS lookid,ISNULL(st_sale_name, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_sale_name, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_sale_name, '') != ''
GROUP BY ISNULL(st_sale_name, '')
ORDER BY ISNULL(st_sale_name, '');");
                    retEntity.Data = JsonHelper.AsJson<DbArray>(ls);
                }
            }
            // Store brand uses the same distinct-value query, on st_brand.
            if (code == "2029")
            {
                using (var db = this.self.GetDbBase())
                {
                    var ls = db.Query(@"
SELECT ISNULL(st_brand, '') AS id," + code + @" AS code,ISNULL(st_brand, '') AS lookid,ISNULL(st_brand, '') AS name,ROW_NUMBER() OVER(ORDER BY ISNULL(st_brand, '')) AS showorder  
FROM b_depot
WHERE ISNULL(st_brand, '') != ''
GROUP BY ISNULL(st_brand, '')
ORDER BY ISNULL(st_brand, '');");
                    retEntity.Data = JsonHelper.AsJson<DbArray>(ls);
                }
            }
            // Unknown or missing codes reach this point with Data never assigned.
            return retEntity;
        }

        /// <summary>
        /// Turns the attribute values the caller picked into SQL conditions, one IN list per
        /// category, and passes them with the qualified per-user table to
        /// DADialogGetdptPower.UpdateLook; Data is never set, so the result is an empty entity.
        /// </summary>
        [ApiAttr("public.dialog.getdptpower.editlook", "按收货地属性选择收货地")]
        public CloudDataEntity UpdateLook()
        {
            var retEntity = new CloudDataEntity();

            // Table prefix matching the other endpoints; it is qualified with PowerDB below
            // because this method opens a GetDbBase connection.
            var spTable = "power_getdpt" + this.self.UserId;

            using (var db = this.self.GetDbBase())
            {
                // Each item is expected to carry "code" plus "id" or "name", in the shape
                // GetLooksub returns.
                var look = this.self.GetDbArray;
                // Categories with no picked items add nothing, so an empty selection passes an
                // empty string; each added fragment starts with " and " and ends with a line break
                // from AppendLine.
                var where = new StringBuilder();
                var where1 = "";

                // Codes 1002 and 1005 go in unquoted, so items whose id fails long.TryParse are
                // dropped; e.g. ids "3", "x", "5" give " and d_type in(3,5)".
                where1 = String.Join(",", look.Where(t => t.GetString("code") == "1002" && IsSqlNumber(t.GetString("id"))).Select(t => t.GetString("id")));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and d_type in(" + where1 + ")"); }

                // Settlement-party and agent filters use the id, quoted by SqlString, since those
                // ids need not be numeric.
                where1 = String.Join(",", look.Where(t => t.GetString("code") == "1003").Select(t => SqlString(t.GetString("id"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and merchant_id in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "1004").Select(t => SqlString(t.GetString("id"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and parentid in(" + where1 + ")"); }

                // For status, picking both rows from GetLooksub gives " and b.states in(1,-1)";
                // the "-1" passes because long.TryParse accepts a leading sign.
                where1 = String.Join(",", look.Where(t => t.GetString("code") == "1005" && IsSqlNumber(t.GetString("id"))).Select(t => (t.GetString("id"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and b.states in(" + where1 + ")"); }

                // From here on each category filters by the item's "name", quoted and escaped;
                // names "East" and "A'B" under 2006 give " and st_area in('East','A''B')".
                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2006").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_area in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2007").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_level in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2008").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_depotclassify in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2009").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_depotarea in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2010").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_commissioner in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2011").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_sup_area in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2017").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_province in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2018").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_city in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2025").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_place in(" + where1 + ")"); }

                // For the free-text categories GetLooksub sets name equal to id, so filtering by
                // name matches the stored column value exactly.
                where1 = String.Join(",", look.Where(t => t.GetString("code") == "1006").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_container_type in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "1007").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_buss_circle in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "1008").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_sale_name in(" + where1 + ")"); }

                where1 = String.Join(",", look.Where(t => t.GetString("code") == "2029").Select(t => SqlString(t.GetString("name"))));
                if (string.IsNullOrWhiteSpace(where1) == false) { where.AppendLine(" and st_brand in(" + where1 + ")"); }

                // Three-part name so the GetDbBase connection can reach the per-user table; the
                // connection and clause are handed over together.
                var spTable1 = CloudHelper.PowerDB() + ".dbo." + spTable;
                var banner = new DADialogGetdptPower();
                banner.UpdateLook(db, spTable1, where.ToString());
            }
            return retEntity;
        }

        /// <summary>
        /// Wraps a value as a T-SQL string literal: null becomes '' and each single quote is
        /// doubled, so "A'B" becomes 'A''B'.
        /// </summary>
        private static string SqlString(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// True only when the text parses as a 64-bit integer; null, empty, decimals and values
        /// beyond the long range give false, and the item is then left out of the numeric IN lists.
        /// </summary>
        private static bool IsSqlNumber(string value)
        {
            long number;
            // long.TryParse with default styles also accepts a leading sign and surrounding white
            // space, so " 7" passes and is inserted as written.
            return long.TryParse(value, out number);
        }

        #endregion
    }
}
