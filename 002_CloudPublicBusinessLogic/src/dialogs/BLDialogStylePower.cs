/*
 * Serves the dialog that picks which styles a user may access, with each step working on a
 * per-user table named "power_sty" plus the session UserId. Paging reads (GetLeftData,
 * GetRightData) and bulk edits (SelectAll, DeleteAll, SelectAdd, SelectDel) pass that bare name to
 * the data layer over a DbPower connection. FastAdd, FastDel and UpdateLook use a DbBase
 * connection instead and prefix the name with CloudHelper.PowerDB() and ".dbo.". GetLook lists
 * attribute categories, GetLooksub lists the values of one category, and UpdateLook turns the
 * chosen values into SQL conditions that select styles into the table. Every method creates its
 * own DADialogStylePower and disposes its connection before returning.
 */
namespace Cloud.Public.BusinessLogic.dialogs
{
    using Cloud.Public;
    using Cloud.Public.BusinessLogic;
    using Cloud.Public.DataAccess.dialogs;
    using Cloud.Public.Domain;
    using Cloud.Public.Entity;
    using Cloud.Public.Entity.enums;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    [ApiAttr("款式权限选择对话框")]
    public class BLDialogStylePower : BaseBusiness
    {
        /// <summary>
        /// Only checks that the user_id request parameter is present, passing 301 as the check's
        /// code, inside a DbBase scope that is opened and disposed without being used for any
        /// query.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.init", "初始化用户款式权限")]
        public void InitPower()
        {
            using (base.self.GetDbBase())
            {
                string userid = base.self.Get("user_id").Value;
                base.self.CheckStringParams("用户id", userid, true, 301);
            }
        }

        /// <summary>
        /// Returns one page of styles from the left-hand side of the dialog as JSON, with the total
        /// row count for paging.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.left", "查询未选择的款式")]
        public CloudDataEntity GetLeftData()
        {
            CloudDataEntity entity = new CloudDataEntity();
            // user_id must be present, but the table name is built from the session's UserId, not
            // from this parameter.
            string userid = base.self.Get("user_id").Value;
            base.self.CheckStringParams("用户id", userid, true, 301);
            using (DbPower power = base.self.GetDbPower())
            {
                DADialogStylePower power2 = new DADialogStylePower();
                DbPageTable table = new DbPageTable();
                // Only the page index is set here; the data layer receives the DbPageTable and
                // returns the filled one that replaces it.
                table.PageIndex = base.self.Get("pageindex").ToInt32();
                string orderfield = "name_id";
                string ordertype = "name_id";
                // filter_order_field picks the sort column: 0 gives name_id, 1 gives name, 2 gives
                // helpid, and any other value keeps name_id. Each test re-reads the parameter, and
                // the values are exclusive, so at most one branch changes the column.
                if (base.self.Get("filter_order_field").AsInt32 == 0)
                {
                    orderfield = "name_id";
                }
                if (base.self.Get("filter_order_field").AsInt32 == 1)
                {
                    orderfield = "name";
                }
                if (base.self.Get("filter_order_field").AsInt32 == 2)
                {
                    orderfield = "helpid";
                }
                // filter_order_type maps 0 to ASC and 1 to DESC.
                if (base.self.Get("filter_order_type").AsInt32 == 0)
                {
                    ordertype = "ASC";
                }
                if (base.self.Get("filter_order_type").AsInt32 == 1)
                {
                    ordertype = "DESC";
                }
                // Bare table name with no database prefix, for use over the DbPower connection.
                string tablename = "power_sty" + base.self.UserId;
                int num = base.self.Get("style_states").AsInt32;
                // A style_states value of 9 switches to the GetLeftData2 query; every other value,
                // including a missing parameter read as 0, uses GetLeftData.
                if (num == 9)
                {
                    table = power2.GetLeftData2(power, table, tablename, orderfield, ordertype);
                }
                else
                {
                    table = power2.GetLeftData(power, table, tablename, orderfield, ordertype);
                }
                // RecordCount is copied separately because the JSON holds only the rows of the
                // current page.
                entity.Data = table.ToJson();
                entity.RecordCount = table.RecordCount;
                return entity;
            }
        }

        /// <summary>
        /// Mirrors GetLeftData for the right-hand side of the dialog: the same user_id check, sort
        /// mapping and style_states switch, but it calls GetRightData or GetRightData2.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.right", "查询已选择的款式")]
        public CloudDataEntity GetRightData()
        {
            CloudDataEntity entity = new CloudDataEntity();
            string userid = base.self.Get("user_id").Value;
            base.self.CheckStringParams("用户id", userid, true, 301);
            using (DbPower power = base.self.GetDbPower())
            {
                DADialogStylePower power2 = new DADialogStylePower();
                DbPageTable table = new DbPageTable();
                table.PageIndex = base.self.Get("pageindex").ToInt32();
                string orderfield = "name_id";
                string ordertype = "name_id";
                // Same sort mapping as GetLeftData: 0, 1 and 2 select name_id, name and helpid,
                // and any other value keeps name_id.
                if (base.self.Get("filter_order_field").AsInt32 == 0)
                {
                    orderfield = "name_id";
                }
                if (base.self.Get("filter_order_field").AsInt32 == 1)
                {
                    orderfield = "name";
                }
                if (base.self.Get("filter_order_field").AsInt32 == 2)
                {
                    orderfield = "helpid";
                }
                if (base.self.Get("filter_order_type").AsInt32 == 0)
                {
                    ordertype = "ASC";
                }
                if (base.self.Get("filter_order_type").AsInt32 == 1)
                {
                    ordertype = "DESC";
                }
                string tablename = "power_sty" + base.self.UserId;
                int num = base.self.Get("style_states").AsInt32;
                // style_states equal to 9 selects GetRightData2; all other values use
                // GetRightData.
                if (num == 9)
                {
                    table = power2.GetRightData2(power, table, tablename, orderfield, ordertype);
                }
                else
                {
                    table = power2.GetRightData(power, table, tablename, orderfield, ordertype);
                }
                entity.Data = table.ToJson();
                entity.RecordCount = table.RecordCount;
                return entity;
            }
        }

        /// <summary>
        /// Hands the whole request parameter set to the data layer's FastAdd, which works on the
        /// per-user style table.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.fastadd", "快速添加款式")]
        public void FastAdd()
        {
            using (DbBase base2 = base.self.GetDbBase())
            {
                // The DbBase connection gets a three-part name (PowerDB() result, dbo schema,
                // table) so the statement reaches the per-user table held in that database.
                string tablename = CloudHelper.PowerDB() + ".dbo.power_sty" + base.self.UserId;
                DADialogStylePower power = new DADialogStylePower();
                power.FastAdd(base2, tablename, base.self.Params);
            }
        }

        /// <summary>
        /// Counterpart of FastAdd that calls the data layer's FastDel with the same three-part
        /// table name and the full request parameters.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.fastdel", "快速移除款式")]
        public void FastDel()
        {
            using (DbBase base2 = base.self.GetDbBase())
            {
                string tablename = CloudHelper.PowerDB() + ".dbo.power_sty" + base.self.UserId;
                DADialogStylePower power = new DADialogStylePower();
                power.FastDel(base2, tablename, base.self.Params);
            }
        }

        /// <summary>
        /// Calls SelectAll on the per-user table over DbPower. No request parameters are read, so
        /// the scope is the whole table.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.selall", "选定所有款式")]
        public void SelectAll()
        {
            using (DbPower power = base.self.GetDbPower())
            {
                string tablename = "power_sty" + base.self.UserId;
                DADialogStylePower power2 = new DADialogStylePower();
                power2.SelectAll(power, tablename);
            }
        }

        /// <summary>
        /// Calls DeleteAll on the per-user table with no request parameters, so nothing narrows
        /// which rows are affected.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.delall", "清除所有款式")]
        public void DeleteAll()
        {
            using (DbPower power = base.self.GetDbPower())
            {
                string tablename = "power_sty" + base.self.UserId;
                DADialogStylePower power2 = new DADialogStylePower();
                power2.DeleteAll(power, tablename);
            }
        }

        /// <summary>
        /// Passes the request's array of rows to SelectAdd, which applies them to the per-user
        /// table.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.seladd", "选定选择的款式")]
        public void SelectAdd()
        {
            using (DbPower power = base.self.GetDbPower())
            {
                string tablename = "power_sty" + base.self.UserId;
                // GetDbArray is the row array sent with the request; an empty array is passed on
                // unchanged.
                DbArray dbarray = base.self.GetDbArray;
                DADialogStylePower power2 = new DADialogStylePower();
                power2.SelectAdd(power, tablename, dbarray);
            }
        }

        /// <summary>
        /// Like SelectAdd, but the row array goes to SelectDel.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.seldel", "称除选择的款式")]
        public void SelectDel()
        {
            using (DbPower power = base.self.GetDbPower())
            {
                string tablename = "power_sty" + base.self.UserId;
                DbArray dbarray = base.self.GetDbArray;
                DADialogStylePower power2 = new DADialogStylePower();
                power2.SelectDel(power, tablename, dbarray);
            }
        }

        /// <summary>
        /// Returns the list of attribute categories the dialog offers: the EnumLookStyle items,
        /// followed by extra items 9901 to 9904 whose values match the codes GetLooksub and
        /// UpdateLook branch on.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.getlook", "获取款式属性类别")]
        public CloudDataEntity GetLook()
        {
            CloudDataEntity entity = new CloudDataEntity();
            // Extra items are appended to this list, so they always come after the enum items.
            List<EnumBaseEntity> source = EnumHelper.QueryEnumItemList<EnumLookStyle>();
            // The same variable is reused; each extra item needs a new EnumBaseEntity, or the list
            // would hold the same object twice.
            EnumBaseEntity item = new EnumBaseEntity();
            item.value = 9901;
            item.name = "报表尺码组";
            item.text = "报表尺码组";
            source.Add(item);
            // Item 9902 is added only when the user parameter P100034 is false, so with that flag
            // set the supplier list is not offered.
            if (!base.self.UserParams.GetBoolean("P100034"))
            {
                item = new EnumBaseEntity();
                item.value = 9902;
                item.name = "款式供应商";
                item.text = "款式供应商";
                source.Add(item);
            }

            item = new EnumBaseEntity();
            item.value = 9903;
            item.name = "是否启用";
            item.text = "是否启用";
            source.Add(item);
            item = new EnumBaseEntity();
            item.value = 9904;
            item.name = "上货日期";
            item.text = "上货日期";
            source.Add(item);

            // When the calling menu id is 1052196, only the item with value 1004 is returned, and
            // the extras added above are left out. Every other menu gets the full list.
            if (base.self.Get("system_menu_id").AsInt32 == 1052196)
            {
                IEnumerable<EnumBaseEntity> entitys = from p in source
                                                      where p.value == 1004
                                                      select p;
                entity.Data = JsonHelper.ModelToJson<IEnumerable<EnumBaseEntity>>(entitys);
            }
            else
            {
                entity.Data = JsonHelper.ModelToJson<List<EnumBaseEntity>>(source);
            }
            return entity;
        }

        /// <summary>
        /// Returns the selectable values of one category, chosen by the "code" parameter that
        /// carries a value from GetLook.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.getlooksub", "获取款式属性明细")]
        public CloudDataEntity GetLooksub()
        {
            CloudDataEntity entity = new CloudDataEntity();
            using (DbBase base2 = base.self.GetDbBase())
            {
                DADialogStylePower power = new DADialogStylePower();
                // Compared as a string, so codes must arrive exactly as written here; a missing
                // code falls through to the last branch.
                string code = base.self.Get("code").Value;
                if (code == "9901")
                {
                    entity.Data = JsonHelper.ModelToJson<DbArray>(power.getSizeGroup(base2));
                }
                else if (code == "9902")
                {
                    // Codes 9902, 1000, 9903 and 9904 each have a dedicated query, and some of
                    // them also receive the full request parameters.
                    entity.Data = JsonHelper.ModelToJson<DbArray>(power.getSupplier(base2, base.self.Params));
                }
                else if (code == "1000")
                {
                    entity.Data = JsonHelper.ModelToJson<DbArray>(power.getlookbrandsub(base2, code, base.self.Params));
                }
                else if (code == "9903")
                {
                    entity.Data = JsonHelper.ModelToJson<DbArray>(power.getlookstats(base2, code, base.self.Params));
                }
                else if (code == "9904")
                {
                    entity.Data = JsonHelper.ModelToJson<DbArray>(power.getstyledhDate(base2, code, base.self.Params));
                }
                else
                {
                    // Every other category code goes to the generic getlooksub, which receives
                    // only the code.
                    entity.Data = JsonHelper.ModelToJson<DbArray>(power.getlooksub(base2, code));
                }
            }
            return entity;
        }

        /// <summary>
        /// Turns a value into a quoted SQL string literal by doubling embedded single quotes and
        /// wrapping the result in single quotes; null becomes an empty literal. For example, O'Neil
        /// becomes 'O''Neil'.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Builds SQL filter text from the attribute values chosen in the dialog and passes it to
        /// the data layer, which selects the matching styles into the per-user table. The returned
        /// entity carries no data.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.editlook", "按款式属性选择款式")]
        public CloudDataEntity UpdateLook()
        {
            CloudDataEntity entity = new CloudDataEntity();
            // The bare name gets its database and schema prefix later, just before the data-layer
            // call.
            string tablename = "power_sty" + base.self.UserId;
            using (DbBase base2 = base.self.GetDbBase())
            {
                // Each row has a category "code" and either an "id" or a "name". Codes 1000, 9901
                // and 9902 use "id"; all others use "name".
                DbArray dbarray = base.self.GetDbArray;
                // Collects one line per category that has selections. Each line starts with "
                // and", so the pieces join into one conjunction, and an empty request yields an
                // empty string.
                StringBuilder builder = new StringBuilder();
                string tempstyle = "";
                string tempstyleEnum = "";
                // For each code, all matching values are quoted and joined by commas. Two rows
                // with code 1000 and ids A and B give "'A','B'", which becomes the line " and
                // brand_id in('A','B')".
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1000"
                                              select SqlQuote(j.GetString("id"))));
                // Categories with no rows give an empty join and add no condition. Codes with no
                // block here, such as 1012, 1019, 1023 and 1030, are ignored.
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and brand_id in({0})", tempstyle));
                }
                tempstyle = "";
                // From here on every category follows the same pattern with its own column name;
                // only the code-to-column pairing differs from block to block.
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1001"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_year in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1002"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_month in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1003"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_dl in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1004"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_xl in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1005"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_cloth in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1006"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_xz in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1007"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_type in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1008"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_sex in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1009"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_pitch in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1010"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_patern in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1011"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_bd in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1013"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_selltype in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1014"
                                              select SqlQuote(j.GetString("name"))));
                // Code 1014 maps to the unprefixed column unit, not to an st_ column.
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and unit in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1015"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_form in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1016"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_stylist in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1017"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_price in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1018"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_material in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1020"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_template in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1021"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_collar in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1022"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_element in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1024"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_clothlen in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1025"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_outside in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1026"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_thickness in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1027"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_buyer in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1028"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_dh_month in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1029"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_dh_type in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1031"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_attribute in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1032"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_color_system in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1033"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_color_block in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1034"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_ages in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1035"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_mbtype in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1036"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and st_produces in({0})", tempstyle));
                }
                tempstyle = "";
                // Code 1037 is reduced to a single states value instead of an IN list of names, so
                // tempstyleEnum is cleared before use.
                tempstyleEnum = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "1037"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    // The joined string equals "'启用'" only when exactly one row with that name was
                    // sent. Any other name, or more than one row, yields -1.
                    if (tempstyle == "'启用'")
                    {
                        tempstyleEnum = "1";
                    }
                    else
                    {
                        tempstyleEnum = "-1";
                    }
                    // This condition uses the b alias, so it refers to b.states in whatever query
                    // the data layer builds.
                    builder.AppendLine(string.Format(" and b.states in({0})", tempstyleEnum));
                }
                // Code 9901 filters by rptsizegrp_id using the ids that GetLooksub returns from
                // getSizeGroup.
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "9901"
                                              select SqlQuote(j.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and rptsizegrp_id in({0})", tempstyle));
                }
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "9904"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    // SQL Server style 126 in a char(10) leaves the yyyy-mm-dd part of st_dh_date,
                    // so the chosen names must be in that form to match.
                    builder.AppendLine(string.Format(" and convert(char(10),st_dh_date,126) in({0})", tempstyle));
                }
                // Code 9902 filters suppliers by id.
                tempstyle = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "9902"
                                              select SqlQuote(j.GetString("id"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    builder.AppendLine(string.Format(" and supplier_id in({0})", tempstyle));
                }
                tempstyle = "";
                // Code 9903 uses the same single-value states rule as 1037. If both codes are
                // sent, two separate b.states conditions are appended and both must hold.
                tempstyleEnum = "";
                tempstyle = string.Join(",", (from j in dbarray
                                              where j.GetString("code") == "9903"
                                              select SqlQuote(j.GetString("name"))));
                if (!string.IsNullOrWhiteSpace(tempstyle))
                {
                    if (tempstyle == "'启用'")
                    {
                        tempstyleEnum = "1";
                    }
                    else
                    {
                        tempstyleEnum = "-1";
                    }
                    builder.AppendLine(string.Format(" and b.states in({0})", tempstyleEnum));
                }
                // The three-part name is needed because the statement runs over the DbBase
                // connection, as in FastAdd.
                string tableName = CloudHelper.PowerDB() + ".dbo." + tablename;
                DADialogStylePower power = new DADialogStylePower();
                // The fragments are passed on as one string, joined by the line breaks AppendLine
                // added.
                power.UpdateLook(base2, tableName, builder.ToString());
            }
            return entity;
        }

        /// <summary>
        /// Passes all request parameters to the data layer's switchGet over the DbPower connection
        /// and returns an entity with no data.
        /// </summary>
        [ApiAttr("public.dialog.stylepower.swithch.get", "交换选择款式")]
        public CloudDataEntity SwitchGet()
        {
            CloudDataEntity entity = new CloudDataEntity();
            using (DbPower power = base.self.GetDbPower())
            {
                DADialogStylePower power2 = new DADialogStylePower();
                power2.switchGet(power, base.self.Params);
            }
            return entity;
        }

    }
}
