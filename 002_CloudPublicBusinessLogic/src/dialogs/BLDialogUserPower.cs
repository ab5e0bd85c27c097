/*
 * Backs an operator-permission picker dialog by keeping a working table in the power database for
 * each user, named power_user followed by the caller's user id. InitPower builds that table: it
 * creates it from dbo.power_user if absent, empties it and refills it with every active platform
 * user, with selection set to 0. The paging, fast add/remove, select-all, clear-all and per-row
 * select/deselect endpoints then read or change the same table through DADialogUserPower. GetLook
 * and GetLooksub supply the attribute filters that UpdateLook turns into a WHERE fragment for bulk
 * selection.
 */
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;
using Cloud.Public.Entity.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cloud.Public.BusinessLogic.dialogs
{
    /// <summary>
    /// 用户权限选择对话框
    /// </summary>
    [ApiAttr("操作员权限选择对话框")]
    public class BLDialogUserPower : BaseBusiness
    {
        /// <summary>
        /// 初始化用户操作员权限
        /// </summary>
        [ApiAttr("public.dialog.userpower.init", "初始化用户操作员权限")]
        public void InitPower()
        {
            string user_id = self.Get("user_id").Value;
            // The user_id parameter is only checked for presence here; the table name below is
            // built from self.UserId, not from this value.
            self.CheckStringParams("用户编号", user_id, true, (int)ErrorCode.LACK_LOGIN_PARAMS);
            using (DbPower pw = self.GetDbPower())
            {
                // Removes every non-word character so the id can be spliced into table and
                // constraint names; for example an id of a-01 becomes a01, giving the table
                // power_usera01 and the keys PK_power_usera01 and IX_power_usera01.
                string userid = Regex.Replace(self.UserId ?? "", @"[^\w]", "");
                string rptName = "power_user" + userid;
                // The batch creates the table only when object_id finds none, copying
                // dbo.power_user's columns and adding a clustered key on id and a unique key on
                // name_id. It then always truncates it, so a repeated call resets the selection.
                // Each plat_user row with states = 1 is read from the base database named by
                // DbNameBase and inserted with utype 1, 2 or 3 mapped to the head office, branch
                // or store label in helpid, plus states 1, selection 0 and access 1. A utype
                // outside 1 to 3 leaves helpid NULL.
                string sql = @"if object_id('" + rptName + @"') is null
begin
    select * into " + rptName + @" from dbo.power_user;
    ALTER TABLE " + rptName + @" ADD  CONSTRAINT [PK_power_user" + userid + @"] PRIMARY KEY CLUSTERED([id] ASC);
    ALTER TABLE " + rptName + @" ADD  CONSTRAINT [IX_power_user" + userid + @"] UNIQUE NONCLUSTERED([name_id] ASC)
end;
TRUNCATE TABLE " + rptName + @";

insert into " + rptName + @"(id,name_id,name,helpid,states,selection,access)
SELECT a.id as id,a.userid as name_id,a.username as name,
    case utype when 1 then '总部' when 2 then '分支' when 3 then '店铺' end as helpid,
    1,0,1
FROM " + self.DbNameBase() + @".dbo.plat_user  a
WHERE states = 1
order by utype,userid;
";
                // The whole batch goes in one call, so the create, truncate and insert run in that
                // order on the power connection.
                pw.Execute(sql);
            }
        }
        /// <summary>
        /// 查询未选择的操作员
        /// </summary>
        [ApiAttr("public.dialog.userpower.left", "查询未选择的操作员")]
        public CloudDataEntity GetLeftData()
        {
            CloudDataEntity result = new CloudDataEntity();
            string user_id = self.Get("user_id").Value;
            self.CheckStringParams("用户id", user_id, true, (int)ErrorCode.LACK_LOGIN_PARAMS);
            using (DbPower pw = self.GetDbPower())
            {
                DADialogUserPower da = new DADialogUserPower();
                DbPageTable pageTable = new DbPageTable();
                // pageindex from the request picks the page; the data access call returns the page
                // table filled with its rows and RecordCount, which are copied into the result.
                pageTable.PageIndex = self.Get("pageindex").ToInt32();
                // self.UserId is used here without the filtering InitPower applies, so this name
                // matches the table InitPower built only when the id has no non-word characters.
                string rptName = "power_user" + self.UserId;
                pageTable = da.GetLeftData(pw, pageTable, rptName);
                result.Data = pageTable.ToJson();
                result.RecordCount = pageTable.RecordCount;
            }
            return result;
        }
        /// <summary>
        /// 查询已选择的操作员
        /// </summary>
        [ApiAttr("public.dialog.userpower.right", "查询已选择的操作员")]
        public CloudDataEntity GetRightData()
        {
            CloudDataEntity result = new CloudDataEntity();
            string user_id = self.Get("user_id").Value;
            self.CheckStringParams("用户id", user_id, true, (int)ErrorCode.LACK_LOGIN_PARAMS);
            using (DbPower pw = self.GetDbPower())
            {
                DADialogUserPower da = new DADialogUserPower();
                DbPageTable pageTable = new DbPageTable();
                pageTable.PageIndex = self.Get("pageindex").ToInt32();
                string rptName = "power_user" + self.UserId;
                // Reads the same working table as GetLeftData; only the data access query differs.
                pageTable = da.GetRightData(pw, pageTable, rptName);
                result.Data = pageTable.ToJson();
                result.RecordCount = pageTable.RecordCount;
            }
            return result;
        }
        /// <summary>
        /// 快速添加用户
        /// </summary>
        [ApiAttr("public.dialog.userpower.fastadd", "快速添加操作员")]
        public void FastAdd()
        {
            using (DbBase db = self.GetDbBase())
            {
                // A base-database connection cannot name the table bare, so the power database
                // name and dbo schema are prefixed, unlike the DbPower endpoints.
                string rptName = CloudHelper.PowerDB() + ".dbo.power_user" + self.UserId;
                DADialogUserPower da = new DADialogUserPower();
                // The whole request parameter set is passed on together with the table name.
                da.FastAdd(db, rptName, self.Params);
            }


        }
        /// <summary>
        /// 快速移除用户
        /// </summary>
        [ApiAttr("public.dialog.userpower.fastdel", "快速移除操作员")]
        public void FastDel()
        {
            using (DbBase db = self.GetDbBase())
            {
                // Same qualified table name as FastAdd, because this also runs on the base
                // connection.
                string rptName = CloudHelper.PowerDB() + ".dbo.power_user" + self.UserId;
                DADialogUserPower da = new DADialogUserPower();
                da.FastDel(db, rptName, self.Params);
            }
        }
        /// <summary>
        /// 选定所有
        /// </summary>
        [ApiAttr("public.dialog.userpower.selall", "选定所有操作员")]
        public void SelectAll()
        {
            using (DbPower pw = self.GetDbPower())
            {
                // Runs on the power connection, so the bare table name is enough.
                string rptName = "power_user" + self.UserId;
                DADialogUserPower da = new DADialogUserPower();
                da.SelectAll(pw, rptName);
            }
        }
        /// <summary>
        /// 删除所有
        /// </summary>
        [ApiAttr("public.dialog.userpower.delall", "清除所有操作员")]
        public void DeleteAll()
        {
            using (DbPower pw = self.GetDbPower())
            {
                string rptName = "power_user" + self.UserId;
                DADialogUserPower da = new DADialogUserPower();
                da.DeleteAll(pw, rptName);
            }

        }
        /// <summary>
        /// 选定
        /// </summary>
        [ApiAttr("public.dialog.userpower.seladd", "选定选择的操作员")]
        public void SelectAdd()
        {
            using (DbPower pw = self.GetDbPower())
            {
                string rptName = "power_user" + self.UserId;
                // The rows to mark come from the request's array payload and are handed over
                // unchanged.
                DbArray users = self.GetDbArray;
                DADialogUserPower da = new DADialogUserPower();
                da.SelectAdd(pw, rptName, users);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        [ApiAttr("public.dialog.userpower.seldel", "称除选择的操作员")]
        public void SelectDel()
        {
            using (DbPower pw = self.GetDbPower())
            {
                string rptName = "power_user" + self.UserId;
                // Same array payload as SelectAdd, passed to the deselect call instead.
                DbArray users = self.GetDbArray;
                DADialogUserPower da = new DADialogUserPower();
                da.SelectDel(pw, rptName, users);
            }
        }
        /// <summary>
        /// 查询属性类别
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.dialog.userpower.getlook", "获取操作员属性类别")]
        public CloudDataEntity GetLook()
        {
            // The categories come from the EnumLookUser items alone, with no database access.
            CloudDataEntity result = new CloudDataEntity();
            // 反射属性内容
            List<EnumBaseEntity> lookList = EnumHelper.QueryEnumItemList<EnumLookUser>();
            // 反射出来的内容转成json
            result.Data = lookList.ModelToJson();
            return result;
        }
        /// <summary>
        /// 查询属性明细
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.dialog.userpower.getlooksub", "获取操作员属性明细")]
        public CloudDataEntity GetLooksub()
        {
            CloudDataEntity result = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DADialogUserPower da = new DADialogUserPower();
                string code = self.Get("code").Value;
                // Code 1000 is answered from a fixed list whose ids 1, 2 and 3 equal the utype
                // values InitPower maps to labels, so UpdateLook can filter b.utype with them.
                if (code == "1000")
                {
                    DbArray dt =new DbArray ();
                    DbObject dr = new DbObject();
                    dr.Add("id", 1);
                    dr.Add("code", 1000);
                    dr.Add("lookid", 1);
                    dr.Add("name","总部用户");
                    dr.Add("showorder", 1);
                    dt.Add(dr);
                    dr = new DbObject();
                    dr.Add("id", 2);
                    dr.Add("code", 1000);
                    dr.Add("lookid", 2);
                    dr.Add("name", "分支用户");
                    dr.Add("showorder", 2);
                    dt.Add(dr);
                    dr = new DbObject();
                    dr.Add("id", 3);
                    dr.Add("code", 1000);
                    dr.Add("lookid", 3);
                    dr.Add("name", "店铺用户");
                    dr.Add("showorder", 3);
                    dt.Add(dr);
                    result.Data = dt.ModelToJson();
                }
                // Code 1001 returns departments from the base database; any other code leaves Data
                // unset.
                if (code == "1001")
                    result.Data = da.getUserdepart(db).AsJson();

            }
            return result;

        }
        /// <summary>
        /// 修改按属性选择
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.dialog.userpower.editlook", "按操作员属性选择操作员")]
        public CloudDataEntity UpdateLook()
        {
            CloudDataEntity result = new CloudDataEntity();

            string rptName = "power_user" + self.UserId;
            using (DbBase db = self.GetDbBase())
            {
                DbArray orgname = self.GetDbArray;
                System.Text.StringBuilder where = new System.Text.StringBuilder();
                string code = "";
                //用户
                code = string.Join(",", orgname.Where(p => p.GetString("code")=="1000").Select(p => ("'" + (p.GetString("id") ?? "").Replace("'", "''") + "'")));
                // With no matching items the condition is left out rather than written as an empty
                // IN list.
                if (!string.IsNullOrWhiteSpace(code))
                {                  
                        where.AppendLine(string.Format(" and b.utype in({0})", code));                   
                }
                code = "";
                //部门
                code = string.Join(",", orgname.Where(p => p.GetString("code") == "1001").Select(p => ("'" + (p.GetString("id") ?? "").Replace("'", "''") + "'")));
                if (!string.IsNullOrWhiteSpace(code))
                {
                    where.AppendLine(string.Format(" and b.depart_id in({0})", code));
                }

                // Both conditions, when present, start with and, so a user has to match a chosen
                // type and a chosen department at once; the table is qualified with the power
                // database name because db is a base connection.
                string newrptName = CloudHelper.PowerDB() + ".dbo." + rptName;
                DADialogUserPower da = new DADialogUserPower();
                da.UpdateLook(db, newrptName, where.ToString());
            }     
            // The result carries no data; the change happens in the table.
            return result;
        }
    }
}
