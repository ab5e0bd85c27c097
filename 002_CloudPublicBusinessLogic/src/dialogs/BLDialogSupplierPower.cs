/*
 * Serves the supplier-permission picker dialog. Each API-attributed method reads request values
 * through self and opens a database connection. It then builds a per-user table name, power_supp
 * followed by the current UserId, and hands it to a new DADialogSupplierPower that runs the query.
 * The two list methods return paged JSON for the left (unselected) and right (selected) sides. The
 * other methods pass request parameters, a posted DbArray, or a SQL filter string built here to
 * the matching DA method. Calls on a DbBase connection qualify the table with
 * CloudHelper.PowerDB() and the dbo schema, while calls on a DbPower connection use the bare name.
 */
using System;
using System.Linq;
using System.Text;

using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;
using Cloud.Public.Entity.enums;

namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("供应商权限选择对话框")]
    public class BLDialogSupplierPower : BaseBusiness
    {
        #region [ 清单 ]
        [ApiAttr("public.dialog.supplierpower.init", "初始化用户供应商权限")]
        public void InitPower()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                string userid = this.self.Get("user_id").Value;
                string mastertable = CloudHelper.PowerDB() + ".dbo.power_supp" + this.self.UserId;
            }
        }
        [ApiAttr("public.dialog.supplierpower.left", "查询未选择的供应商")]
        public CloudDataEntity GetLeftData()
        {
            CloudDataEntity dataentity = new CloudDataEntity();
            string userid = this.self.Get("user_id").Value;
            // user_id must pass CheckStringParams before any query runs, but the table name below
            // is built from self.UserId, not from this value.
            this.self.CheckStringParams("用户id", userid, true, 301);
            using (DbPower db = this.self.GetDbPower())
            {
                DADialogSupplierPower dao = new DADialogSupplierPower();
                DbPageTable table = new DbPageTable();
                // pageindex is passed through unchanged. The DA call returns the DbPageTable that
                // supplies both the JSON rows and RecordCount.
                table.PageIndex = this.self.Get("pageindex").ToInt32();
                string filter_order_field = "name_id";
                string filter_order_type = "name_id";
                // The numeric sort codes map to a fixed set of column and direction words, so only
                // these words reach the DA call. filter_order_field 0, 1 or 2 selects name_id,
                // name or helpid, and filter_order_type 0 or 1 selects ASC or DESC. Any other
                // number keeps the initial value, so field 5 with type 1 gives name_id and DESC.
                if (this.self.Get("filter_order_field").AsInt32 == 0) filter_order_field = "name_id";
                if (this.self.Get("filter_order_field").AsInt32 == 1) filter_order_field = "name";
                if (this.self.Get("filter_order_field").AsInt32 == 2) filter_order_field = "helpid";
                if (this.self.Get("filter_order_type").AsInt32 == 0) filter_order_type = "ASC";
                if (this.self.Get("filter_order_type").AsInt32 == 1) filter_order_type = "DESC";
                // The bare per-user name, for example UserId 42 gives power_supp42, gets no
                // database prefix on this DbPower connection.
                string mastertable = "power_supp" + this.self.UserId;
                table = dao.GetLeftData(db, table, mastertable, filter_order_field, filter_order_type);
                dataentity.Data = table.ToJson();
                dataentity.RecordCount = table.RecordCount;
            }
            return  dataentity;
        }
        [ApiAttr("public.dialog.supplierpower.right", "查询已选择的供应商")]
        public CloudDataEntity GetRightData()
        {
            // This follows the same steps as GetLeftData: the same user_id check, sort-code
            // mapping and paging. The only difference is the call to dao.GetRightData.
            CloudDataEntity dataentity = new CloudDataEntity();
            string userid = this.self.Get("user_id").Value;
            this.self.CheckStringParams("用户id", userid, true, 301);

            using (DbPower db = this.self.GetDbPower())
            {
                DADialogSupplierPower dao = new DADialogSupplierPower();
                DbPageTable table = new DbPageTable();
                table.PageIndex = this.self.Get("pageindex").ToInt32();
                string filter_order_field = "name_id";
                string filter_order_type = "name_id";
                if (this.self.Get("filter_order_field").AsInt32 == 0) filter_order_field = "name_id";
                if (this.self.Get("filter_order_field").AsInt32 == 1) filter_order_field = "name";
                if (this.self.Get("filter_order_field").AsInt32 == 2) filter_order_field = "helpid";
                if (this.self.Get("filter_order_type").AsInt32 == 0) filter_order_type = "ASC";
                if (this.self.Get("filter_order_type").AsInt32 == 1) filter_order_type = "DESC";
                string mastertable = "power_supp" + this.self.UserId;
                table = dao.GetRightData(db , table , mastertable, filter_order_field, filter_order_type);
                dataentity.Data = table.ToJson();
                dataentity.RecordCount = table.RecordCount;
            }
            return dataentity;
        }
        #endregion

        #region [ 快速操作 ]

        [ApiAttr("public.dialog.supplierpower.fastadd", "快速添加供应商")]
        public void FastAdd()
        {
            using (DbBase db = self.GetDbBase())
            {
                // Because this runs on a DbBase connection, the per-user table is qualified as
                // CloudHelper.PowerDB() + .dbo.power_supp + UserId. The whole request parameter
                // set goes to the DA unfiltered.
                string mastertable = CloudHelper.PowerDB() + ".dbo.power_supp" + this.self.UserId;
                DADialogSupplierPower dao = new DADialogSupplierPower();
                dao.FastAdd(db, mastertable, this.self.Params);
            }

        }
        [ApiAttr("public.dialog.supplierpower.fastdel", "快速移除供应商")]
        public void FastDel()
        {
            using (DbBase db = self.GetDbBase())
            {
                // This mirrors FastAdd, with the same qualified table name and the full Params,
                // but calls dao.FastDel.
                string mastertable = CloudHelper.PowerDB() + ".dbo.power_supp" + this.self.UserId;
                DADialogSupplierPower dao = new DADialogSupplierPower();
                dao.FastDel(db, mastertable, this.self.Params);
            }
        }
        [ApiAttr("public.dialog.supplierpower.selall", "选定所有供应商")]
        public void SelectAll()
        {
            using (DbPower db = this.self.GetDbPower())
            {
                string mastertable = "power_supp" + this.self.UserId;
                DADialogSupplierPower dao = new DADialogSupplierPower();
                // No request values are read, so only the table name reaches dao.SelectAll.
                dao.SelectAll(db, mastertable);
            }
        }


        [ApiAttr("public.dialog.supplierpower.delall", "清除所有供应商")]
        public void DeleteAll()
        {
            using (DbPower db = this.self.GetDbPower())
            {
                // As with SelectAll, only the bare table name is passed, here to dao.DeleteAll.
                string mastertable = "power_supp" + this.self.UserId;
                DADialogSupplierPower dao = new DADialogSupplierPower();
                dao.DeleteAll(db, mastertable);
            }
        }
        [ApiAttr("public.dialog.supplierpower.seladd", "选定选择的供应商")]
        public void SelectAdd()
        {
            using (DbPower db = this.self.GetDbPower())
            {
                string mastertable = "power_supp" + this.self.UserId;
                // The posted array of rows goes to the DA as is. SelectDel below does the same for
                // dao.SelectDel.
                DbArray rows = this.self.GetDbArray;
                DADialogSupplierPower dao = new DADialogSupplierPower();
                dao.SelectAdd(db, mastertable, rows);
            }
        }
        [ApiAttr("public.dialog.supplierpower.seldel", "称除选择的供应商")]
        public void SelectDel()
        {
            using (DbPower db = this.self.GetDbPower())
            {
                string mastertable = "power_supp" + this.self.UserId;
                DbArray rows = this.self.GetDbArray;
                DADialogSupplierPower dao =new  DADialogSupplierPower();
                dao.SelectDel(db, mastertable, rows);
            }
        }

        #endregion

        #region [ 快速选择供应商 ]
        [ApiAttr("public.dialog.supplierpower.getlook", "获取供应商属性类别")]
        public CloudDataEntity GetLook()
        {
            CloudDataEntity dataentity = new CloudDataEntity();
            // Loads every EnumLookDepot item and keeps the four whose value is 2005, 2020, 2021 or
            // 2022. These are the same codes that UpdateLook turns into filters on st_type,
            // buyer_name, category_name and st_draw_bill.
            var dt = EnumHelper.QueryEnumItemList<EnumLookDepot>();
            var dt2 = dt.Where(r => r.value.Equals(2005)
            || r.value.Equals(2020)
            || r.value.Equals(2021)
            || r.value.Equals(2022));
            dataentity.Data = JsonHelper.ModelToJson(dt2);
            return dataentity;
        }

        [ApiAttr("public.dialog.supplierpower.getlooksub", "获取供应商属性明细")]
        public CloudDataEntity GetLooksub()
        {
            CloudDataEntity dataentity = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DADialogSupplierPower dao = new DADialogSupplierPower();
                string code = this.self.Get("code").Value;
                // Code 2022 is answered without the DA by a fixed two-item list. Its lookid
                // values, 1 and 0, are what UpdateLook later compares with st_draw_bill. Any other
                // code, including an empty one, goes to dao.getlooksub.
                if (code == "2022")
                {
                    DbArray dt = new DbArray();
                    DbObject str = new DbObject();
                    str.Add("id", 1001);
                    str.Add("code", 2022);
                    str.Add("lookid", 1);
                    str.Add("name", "已开票");
                    dt.Add(str);
                    str = new DbObject();
                    str.Add("id", 1002);
                    str.Add("code", 2022);
                    str.Add("lookid", 0);
                    str.Add("name", "未开票");
                    dt.Add(str);
                    dataentity.Data = dt.AsJson();
                }
                else
                {
                    dataentity.Data = JsonHelper.ModelToJson(dao.getlooksub(db, code));
                }
            }
           
            return dataentity;
        }

        [ApiAttr("public.dialog.supplierpower.editlook", "按供应商属性选择供应商")]
        public CloudDataEntity UpdateLook()
        {
            CloudDataEntity dataentity = new CloudDataEntity();
            // Builds a SQL fragment of AND clauses, one per attribute code found in the posted
            // rows, then hands it to the DA together with the qualified per-user table.
            string mastertable = "power_supp" + this.self.UserId;
            StringBuilder str = new StringBuilder();
            string lookstr = "";
            using (DbBase db = this.self.GetDbBase())
            {
                DbArray rows = this.self.GetDbArray;
                str = new StringBuilder();
                lookstr = "";
                lookstr = "";
                // Rows with code 2005 add their name, quoted by QuoteSql, to a b.st_type in(...)
                // clause. For example, names A and B'C give " and b.st_type in('A','B''C')". A
                // code with no rows adds no clause, so an empty array yields an empty filter
                // string.
                lookstr = string.Join(",", rows.Where(j => j.GetString("code") == "2005").Select(j => QuoteSql(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(lookstr))
                { str.AppendLine(string.Format(" and b.st_type in({0})", lookstr)); }

                lookstr = "";
                // Codes 2020 and 2021 work the same way, matching their names against b.buyer_name
                // and b.category_name.
                lookstr = string.Join(",", rows.Where(j => j.GetString("code") == "2020").Select(j => QuoteSql(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(lookstr))
                { str.AppendLine(string.Format(" and b.buyer_name in({0})", lookstr)); }

                lookstr = "";
                lookstr = string.Join(",", rows.Where(j => j.GetString("code") == "2021").Select(j => QuoteSql(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(lookstr))
                { str.AppendLine(string.Format(" and b.category_name in({0})", lookstr)); }

                lookstr = "";
                // For code 2022 the lookid, not the name, is quoted. Because of isnull, a null
                // st_draw_bill counts as 0 and matches the lookid 0 item from GetLooksub.
                lookstr = string.Join(",", rows.Where(j => j.GetString("code") == "2022").Select(j => QuoteSql(j.GetString("lookid"))));
                if (!string.IsNullOrWhiteSpace(lookstr))
                { str.AppendLine(string.Format(" and isnull(b.st_draw_bill,0) in({0})", lookstr)); }

                // The table is qualified here because the DA call runs on a DbBase connection, as
                // in FastAdd.
                string _mastertable = CloudHelper.PowerDB() + ".dbo." + mastertable;
                DADialogSupplierPower dao = new DADialogSupplierPower();
                dao.UpdateLook(db, _mastertable, str.ToString());

            }          
            // The returned entity has no fields set.
            return dataentity;
        }

        /// <summary>
        /// Wraps a value in single quotes after doubling each embedded single quote. For example,
        /// it's becomes 'it''s', and null becomes two quotes with nothing between them.
        /// </summary>
        private static string QuoteSql(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }
        #endregion
    }
}
