/*
 * Backs a two-pane dialog for choosing which settlement parties (结算方) the current user may access.
 * The selection is kept in a per-user table named "power_jms" plus self.UserId. GetLeftData and
 * GetRightData page through the unselected and selected rows. The add, remove, select-all and
 * clear methods change that table. GetLook lists attribute categories, GetLooksub returns the
 * items for one category code, and UpdateLook turns the chosen items into extra AND filters for
 * data access. Methods on GetDbPower use the bare table name, while methods on GetDbBase prefix it
 * with CloudHelper.PowerDB() + ".dbo.".
 */
#region 

using Cloud.Public.BusinessLogic.enums;
using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;
using System.Linq;

#endregion

namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("结算方权限选择对话框")]
    public class BLDialogMerchantPower : BaseBusiness
    {
        [ApiAttr("public.dialog.jmspower.left", "查询未选择的结算方")]
        public CloudDataEntity GetLeftData()
        {
            var result = new CloudDataEntity();
            // 获取会ID,用于查询该用户下的权限数据
            var ID = self.Get("user_id").Value;
            // The user_id value is only checked for presence here, failing with code 301; the
            // table name below is built from self.UserId, not from this value.
            self.CheckStringParams("用户id", ID, true, 301);
            // 打开数据库链接
            using (var db = self.GetDbPower())
            {
                var bll = new DADialogJmspower();
                // 创建分页对象
                var pageTable = new DbPageTable();
                // 设置当前页码
                pageTable.PageIndex = self.Get("pageindex").ToInt32();
                // 默认查询字段
                var sortField = "name_id";
                // 默认排序方法
                var sortType = "name_id";
                // 按拼音排序
                if (self.Get("filter_order_field").AsInt32 == 0)
                {
                    sortField = "name_id";
                }
                // 按名称排序
                if (self.Get("filter_order_field").AsInt32 == 1)
                {
                    sortField = "name";
                }
                // 按助记码排序 
                if (self.Get("filter_order_field").AsInt32 == 2)
                {
                    sortField = "helpid";
                }
                // asc
                if (self.Get("filter_order_type").AsInt32 == 0)
                {
                    sortType = "ASC";
                }                // desc
                if (self.Get("filter_order_type").AsInt32 == 1)
                {
                    sortType = "DESC";
                }
                // For UserId 15 this gives "power_jms15", unqualified because GetDbPower already
                // connects to the power database.
                var inpower = "power_jms" + self.UserId;
                // The data layer fills and returns the page object, so the reassignment picks up
                // its rows and RecordCount.
                pageTable = bll.GetLeftData(db, pageTable, inpower, self.Params, sortField, sortType);
                result.Data = pageTable.ToJson();
                result.RecordCount = pageTable.RecordCount;
            }
            return result;
        }

        [ApiAttr("public.dialog.jmspower.right", "查询已选择的结算方")]
        public CloudDataEntity GetRightData()
        {
            var result = new CloudDataEntity();
            // 获取会ID,用于查询该用户下的权限数据
            var ID = self.Get("user_id").Value;
            // Same parameter handling as GetLeftData; only the data-layer call differs, returning
            // the already selected rows.
            self.CheckStringParams("用户id", ID, true, 301);
            // 打开数据库链接
            using (var db = self.GetDbPower())
            {
                var bll = new DADialogJmspower();
                // 创建分页对象
                var pageTable = new DbPageTable();
                // 设置当前页码
                pageTable.PageIndex = self.Get("pageindex").ToInt32();
                // 默认查询字段
                var sortField = "name_id";
                // 默认排序方法
                var sortType = "name_id";
                // 按拼音排序
                if (self.Get("filter_order_field").AsInt32 == 0)
                {
                    sortField = "name_id";
                }
                // 按名称排序
                if (self.Get("filter_order_field").AsInt32 == 1)
                {
                    sortField = "name";
                }
                // 按助记码排序 
                if (self.Get("filter_order_field").AsInt32 == 2)
                {
                    sortField = "helpid";
                }
                // asc
                if (self.Get("filter_order_type").AsInt32 == 0)
                {
                    sortType = "ASC";
                }                // desc
                if (self.Get("filter_order_type").AsInt32 == 1)
                {
                    sortType = "DESC";
                }
                var inpower = "power_jms" + self.UserId;
                pageTable = bll.GetRightData(db, pageTable, inpower, self.Params, sortField, sortType);
                result.Data = pageTable.ToJson();
                result.RecordCount = pageTable.RecordCount;
            }
            return result;
        }

        [ApiAttr("public.dialog.jmspower.fastadd", "快速添加结算方")]
        public void FastAdd()
        {
            using (var db = self.GetDbBase())
            {
                // This connection is the base database, so the per-user table is qualified with
                // the power database name and dbo schema.
                var inpower = CloudHelper.PowerDB() + ".dbo." + "power_jms" + self.UserId;
                var bll = new DADialogJmspower();
                // The raw request parameters go to the data layer unchanged.
                bll.FastAdd(db, inpower, self.Params);
            }
        }

        [ApiAttr("public.dialog.jmspower.fastdel", "快速移除结算方")]
        public void FastDel()
        {
            using (var db = self.GetDbBase())
            {
                // Qualified the same way as in FastAdd, because this also runs on the base
                // connection.
                var inpower = CloudHelper.PowerDB() + ".dbo." + "power_jms" + self.UserId;
                var bll = new DADialogJmspower();
                bll.FastDel(db, inpower, self.Params);
            }
        }

        [ApiAttr("public.dialog.jmspower.selall", "选定所有结算方")]
        public void SelectAll()
        {
            using (var db = self.GetDbPower())
            {
                // Runs on the power connection, so the bare table name is enough.
                var inpower = "power_jms" + self.UserId;
                var bll = new DADialogJmspower();
                bll.SelectAll(db, inpower);
            }
        }

        [ApiAttr("public.dialog.jmspower.delall", "清除所有结算方")]
        public void DeleteAll()
        {
            using (var db = self.GetDbPower())
            {
                var inpower = "power_jms" + self.UserId;
                var bll = new DADialogJmspower();
                bll.DeleteAll(db, inpower);
            }
        }

        [ApiAttr("public.dialog.jmspower.seladd", "选定选择的结算方")]
        public void SelectAdd()
        {
            using (var db = self.GetDbPower())
            {
                var inpower = "power_jms" + self.UserId;
                // The rows to add come from the request body as an array and are passed to the
                // data layer as is.
                var data = self.GetDbArray;
                var bll = new DADialogJmspower();
                bll.SelectAdd(db, inpower, data);
            }
        }

        [ApiAttr("public.dialog.jmspower.seldel", "称除选择的结算方")]
        public void SelectDel()
        {
            using (var db = self.GetDbPower())
            {
                var inpower = "power_jms" + self.UserId;
                // Mirrors SelectAdd, with the array naming the rows to remove from the per-user
                // table.
                var data = self.GetDbArray;
                var bll = new DADialogJmspower();
                bll.SelectDel(db, inpower, data);
            }
        }

        [ApiAttr("public.dialog.jmspower.getlook", "获取结算方属性类别")]
        public CloudDataEntity GetLook()
        {
            var result = new CloudDataEntity();
            // Each "value" is the category code that the client sends back as "code" to GetLooksub
            // and as each item's "code" to UpdateLook. The list order, not the numeric order, is
            // the display order.
            var data = new DbArray
                {
                    new DbObject{{"value", 1001},{"name","st_area"},{"text","按地区"}},

                    new DbObject{{"value", 1004},{"name", "st_province"},{"text","按省份"}},

                    new DbObject{{"value", 1005},{"name", "st_city"},{"text","按城市"}},

                    new DbObject{{"value", 1006},{"name", "st_district"},{"text","按区域"}},

                    new DbObject{{"value", 1002},{"name","m_type"},{"text","结算方类别"}},

                    new DbObject{{"value", 1003},{"name","parent_id"},{"text","一级结算方"}},

                    new DbObject{{"value", 2001},{"name","mch_states"},{"text","状态"}}
                };
            result.Data = JsonHelper.ModelToJson(data);
            return result;
        }

        [ApiAttr("public.dialog.jmspower.getlooksub", "获取结算方属性明细")]
        public CloudDataEntity GetLooksub()
        {
            var typoid = self.Get("code").Value;
            var data = new DbArray();
            var dict = new DbObject();
            var result = new CloudDataEntity();
            // The code is compared as a string, and each branch is independent. A code that
            // matches no branch returns the result with Data never set.
            if (typoid == "1001")
            {
                using (var db = self.GetDbBase())
                {
                    var bll = new DADialogJmspower();
                    result.Data = JsonHelper.ModelToJson(bll.GetLooksubArea(db));
                }
            }
            if (typoid == "1004")
            {
                using (var db = self.GetDbBase())
                {
                    var bll = new DADialogJmspower();
                    result.Data = JsonHelper.ModelToJson(bll.getMerchantProven(db));
                }
            }
            if (typoid == "1005")
            {
                using (var db = self.GetDbBase())
                {
                    var bll = new DADialogJmspower();
                    result.Data = JsonHelper.ModelToJson(bll.getMerchantCity(db));
                }
            }
            if (typoid == "1006")
            {
                using (var db = self.GetDbBase())
                {
                    var bll = new DADialogJmspower();
                    result.Data = JsonHelper.ModelToJson(bll.getMerchantDistrict(db));
                }
            }
            var num = 0;
            // The 1002 items are built from the EnumMerhantType enum instead of the database. num
            // is raised before each add, so showorder runs 1, 2, 3 and so on, and id and lookid
            // both hold the enum value.
            if (typoid == "1002")
            {
                var lst = EnumHelper.QueryEnumItemList<EnumMerhantType>();
                foreach (var vr in lst)
                {
                    num++;
                    dict = new DbObject();
                    dict.Add("id", vr.value.ToString());
                    dict.Add("code", typoid);
                    dict.Add("lookid", vr.value.ToString());
                    dict.Add("name", vr.text);
                    dict.Add("showorder", num);
                    data.Add(dict);
                }
                result.Data = JsonHelper.ModelToJson(data);
            }
            if (typoid == "1003")
            {
                using (var db = self.GetDbBase())
                {
                    var bll = new DADialogJmspower();
                    result.Data = JsonHelper.ModelToJson(bll.GetParentJms(db));
                }
            }
            if (typoid == "2001")
            {
                // Status has two fixed items, with id "1" for enabled and "-1" for disabled.
                // UpdateLook quotes these ids into the b.states filter.
                dict = new DbObject();
                dict.Add("id", "1");
                dict.Add("code", 2001);
                dict.Add("lookid", "01");
                dict.Add("name", "已启用");
                dict.Add("showorder", 1);
                data.Add(dict);
                dict = new DbObject();
                dict.Add("id", "-1");
                dict.Add("code", 2001);
                dict.Add("lookid", "02");
                dict.Add("name", "已停用");
                dict.Add("showorder", 2);
                data.Add(dict);
                // This branch serializes with AsJson, while the others use ModelToJson.
                result.Data = JsonHelper.AsJson(data);
            }
            return result;
        }

        [ApiAttr("public.dialog.jmspower.editlook", "按结算方属性选择结算方")]
        public CloudDataEntity UpdateLook()
        {
            var result = new CloudDataEntity();
            var inpower = "power_jms" + self.UserId;
            using (var db = self.GetDbBase())
            {
                // Each posted item carries the category "code" from GetLook, plus "name" and/or
                // "id" from GetLooksub. Items sharing a code are joined into one IN list, and the
                // different codes are ANDed. An empty array gives an empty filter string.
                var data = self.GetDbArray;
                var strExtendWhere = new System.Text.StringBuilder();
                // where 结算方地区
                var strWhere = "";
                // Region, province, city and district match on the item's name, quoted by
                // SqlQuote. For example, names A and O'Neil give " AND st_area in('A','O''Neil')".
                strWhere = string.Join(",", data.Where(n => n.GetString("code") == "1001").Select(n => SqlQuote(n.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(strWhere))
                    strExtendWhere.AppendLine(string.Format(" AND st_area in({0})", strWhere));

                // where 结算方省份
                strWhere = "";
                strWhere = string.Join(",", data.Where(n => n.GetString("code") == "1004").Select(n => SqlQuote(n.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(strWhere))
                    strExtendWhere.AppendLine(string.Format(" AND ISNULL(st_province,'') in({0})", strWhere));

                // where 结算方城市
                strWhere = "";
                strWhere = string.Join(",", data.Where(n => n.GetString("code") == "1005").Select(n => SqlQuote(n.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(strWhere))
                    strExtendWhere.AppendLine(string.Format(" AND ISNULL(st_city,'') in({0})", strWhere));

                // where 结算方区域
                strWhere = "";
                strWhere = string.Join(",", data.Where(n => n.GetString("code") == "1006").Select(n => SqlQuote(n.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(strWhere))
                    strExtendWhere.AppendLine(string.Format(" AND ISNULL(st_district,'') in({0})", strWhere));

                // where 结算方类别
                strWhere = "";
                // Type ids are inserted unquoted, so only ids that parse as int are kept. With ids
                // "2", "x" and "5", the list becomes "2,5".
                strWhere = string.Join(",", data.Where(n => n.GetString("code") == "1002" && IsInteger(n.GetString("id"))).Select(n => n.GetString("id")));
                if (!string.IsNullOrWhiteSpace(strWhere))
                    strExtendWhere.AppendLine(string.Format(" and m_type in({0})", strWhere));

                // where 一级结算方
                strWhere = "";
                // Parent-party items use the quoted id, not the name.
                strWhere = string.Join(",", data.Where(n => n.GetString("code") == "1003").Select(n => SqlQuote(n.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(strWhere))
                {
                    // The system parameter P1002047 decides whether the chosen ids match b.id
                    // itself or b.parentid.
                    var isScan = self.SystemParams.GetBoolean("P1002047");
                    if (isScan)
                        strExtendWhere.AppendLine(string.Format(" AND b.id in({0})", strWhere));
                    else
                        strExtendWhere.AppendLine(string.Format(" AND b.parentid in({0})", strWhere));
                }

                // where 结算方状态
                strWhere = "";
                // With both status items chosen, this gives " and b.states in('1','-1')".
                strWhere = string.Join(",", data.Where(n => n.GetString("code") == "2001").Select(n => SqlQuote(n.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(strWhere))
                    strExtendWhere.AppendLine(string.Format(" and b.states in({0})", strWhere));

                // The filter runs on the base connection, so the table is qualified as in FastAdd.
                // The result returned to the client carries no data.
                var inpower2 = CloudHelper.PowerDB() + ".dbo." + inpower;
                var bll = new DADialogJmspower();
                bll.UpdateLook(db, inpower2, strExtendWhere.ToString());
            }
            return result;
        }

        private static string SqlQuote(string value)
        {
            // Wraps the value in single quotes and doubles any embedded quote; null becomes ''.
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        private static bool IsInteger(string value)
        {
            int number;
            // int.TryParse rejects empty, non-numeric and out-of-range text; a leading sign such
            // as "-3" still passes.
            return int.TryParse(value, out number);
        }
    }
}
