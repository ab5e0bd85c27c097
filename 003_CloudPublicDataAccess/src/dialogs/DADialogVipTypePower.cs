/*
 * Backs a two-list picker for member-type permissions stored per user in s_power_viptype, where
 * each row links a user_id to a vip_type through data_id. InitData rebuilds the caller's rows from
 * the current member types while keeping earlier selections. GetLeftData and GetRightData then
 * page the unselected and selected rows, taking code, name and comment from vip_type. FastAdd,
 * FastDel, SelectAll, DeleteAll, SelectAdd and SelectDel flip selection, each limited to one
 * user_id. getlooksub and UpdateLook do no database work.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.dialogs
{
    /// <summary>
    /// 会员类型权限数据访问类
    /// </summary>
    public class DADialogVipTypePower
    {
        /// <summary>
        /// 获取左边的数据
        /// </summary>
        public DbPageTable GetLeftData(DbFactory db, DbPageTable ptable, string user_id)
        {
            StringBuilder s = new StringBuilder();
            // a.id is the s_power_viptype row id, which SelectAdd and SelectDel expect back.
            // name_id, name and helpid come from the vip_type code, name and comment.
            s.AppendLine(@"SELECT a.id,b.code AS name_id,b.name AS name,b.comment AS helpid
FROM s_power_viptype a
INNER JOIN dbo.vip_type b ON a.data_id = b.id
where a.user_id = @user_id and a.access = 1 and a.selection=0");

            ptable.Sql = s.ToString();
            ptable.PrimaryKey = "name_id";
            // user_id is bound as a query parameter, so each user sees only their own rows.
            return db.PageQuery(ptable, new { user_id = user_id });
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData(DbBase db, CloudParamEntity p)
        {
            // The source list depends on user type. VipUser rows come from ##power@viptype
            // restricted to access = 1; all other users get every vip_type row.
            if (p.UserType == EnumUserType.VipUser)//会员专卖店人员
            {
                SqlBuilderEntity sb = new SqlBuilderEntity(db, p);
                // The snapshot must come before the delete. The MERGE reads prior selection from
                // this copy, so reversing these steps would reset every type to 0.
                sb.AppendLine("select * into @@temptable from s_power_viptype where user_id = @user_id;");
                sb.AppendLine("delete from s_power_viptype where user_id = @user_id;");
                // After the delete no row for this user can match, so the MERGE inserts one row
                // per source type with access 1 and its old selection, or 0 if new. E.g. type T
                // selected before keeps 1, new type U starts at 0, and types gone from the source
                // lose their row.
                sb.AppendLine(@"MERGE INTO s_power_viptype AS a
USING
(
	SELECT @user_id AS user_id,a.id AS data_id,isnull(b1.selection,0) as selection
	FROM ##power@viptype a
    left join @@temptable b1 on a.id = b1.data_id
    where a.access = 1
	) AS b ON a.user_id = b.user_id AND a.data_id = b.data_id 
WHEN NOT MATCHED THEN INSERT(id,user_id,data_id,selection,access)
VALUES(dbo.func_id(),b.user_id,b.data_id,b.selection,1);
drop table @@temptable;");
                // The user bound here is p.User_Id, not a separately passed id.
                sb.Execute(new { user_id = p.User_Id });
            }
            else
            {
                SqlBuilderEntity sb = new SqlBuilderEntity(db, p);
                // Same snapshot, delete, rebuild and drop sequence, drawing on every vip_type row.
                sb.AppendLine(@"select * into @@temptable from s_power_viptype where user_id = @user_id;
delete from s_power_viptype where user_id = @user_id;
MERGE INTO s_power_viptype AS a
USING
(
	SELECT @user_id AS user_id,a1.id AS data_id,isnull(b1.selection,0) as selection
	FROM vip_type a1
    left join @@temptable b1 on a1.id = b1.data_id
	) AS b ON a.user_id = b.user_id AND a.data_id = b.data_id 
WHEN NOT MATCHED THEN INSERT(id,user_id,data_id,selection,access)
VALUES(dbo.func_id(),b.user_id,b.data_id,b.selection,1);
drop table @@temptable;");
                sb.Execute(new { user_id = p.User_Id });
            }
        }
        /// <summary>
        /// 获取右边的数据
        /// </summary>
        public DbPageTable GetRightData(DbBase db, DbPageTable ptable, string user_id)
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine(@"SELECT a.id,b.code AS name_id,b.name AS name,b.comment AS helpid
FROM s_power_viptype a
INNER JOIN dbo.vip_type b ON a.data_id = b.id
where a.user_id = @user_id and a.access = 1 and a.selection=1");
            ptable.Sql = s.ToString();
            ptable.PrimaryKey = "name_id";
            return db.PageQuery(ptable, new { user_id = user_id });
        }

        /// <summary>
        /// 快捷添加符合查找条件的记录
        /// </summary>
        public void FastAdd(DbBase db, string user_id, CloudParamEntity p)
        {
            StringBuilder s = new StringBuilder();
            if (p.CheckParameter("filter_search_like_style"))
            {
                // Contains search across the joined vip_type code, name and comment, limited to
                // this user's unselected rows. It is the only search mode offered.
                s.AppendLine(@"update t1 set t1.selection=1 from s_power_viptype as t1
left join vip_type as t2 on t1.data_id = t2.id
where t1.user_id = @user_id and (t2.code like '%'+@filter_search_like_style+'%'
    or t2.name like '%'+@filter_search_like_style+'%'
    or t2.comment like '%'+@filter_search_like_style+'%')
and t1.selection=0;");
                db.Execute(s.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value
                , user_id = user_id });
            }
        }

        /// <summary>
        /// 快速删除
        /// </summary>
        public void FastDel(DbBase db, string user_id, CloudParamEntity p)
        {
            StringBuilder s = new StringBuilder();
            if (p.CheckParameter("filter_search_like_style"))
            {
                // Mirror of FastAdd that returns this user's matching selected rows to 0.
                s.AppendLine(@"update t1 set t1.selection=0 
from s_power_viptype as t1
left join vip_type as t2 on t1.data_id = t2.id
where t1.user_id = @user_id and (t2.code like '%'+@filter_search_like_style+'%'
    or t2.name like '%'+@filter_search_like_style+'%'
    or t2.comment like '%'+@filter_search_like_style+'%')
and t1.selection=1;");
                db.Execute(s.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value
                , user_id = user_id });
            }
        }
        /// <summary>
        /// 全选
        /// </summary>
        public void SelectAll(DbBase db, CloudParamEntity p)
        {
            // Scoped to p.User_Id rather than to a user id passed in.
            string s = @"update s_power_viptype 
set selection = 1 
where selection=0
    and user_id = @user_id";
            db.Execute(s, new { user_id = p.User_Id });//更新选中，全选
        }
        /// <summary>
        /// 全清
        /// </summary>
        public void DeleteAll(DbBase db, CloudParamEntity p)
        {
            // Clears only this user's selected rows; other users' choices stay.
            string s = @"update s_power_viptype 
set selection = 0 
where selection=1
    and user_id = @user_id";
            db.Execute(s, new { user_id = p.User_Id });//取消选中，全清
        }
        /// <summary>
        /// 选中添加
        /// </summary>
        public void SelectAdd(DbBase db, string user_id, DbArray arr)
        {
            StringBuilder s = new StringBuilder();
            foreach (DbObject r in arr)
            {
                // Builds one UPDATE per element, matched on both user_id and the row id taken from
                // styleid, so ids that belong to another user's rows change nothing.
                s.AppendLine("update a set selection=1 from s_power_viptype as a where a.user_id = @user_id and id='" + (r.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            // An empty array sends nothing to the database.
            if (s.ToString() != "")
            {
                db.Execute(s.ToString(), new { user_id = user_id });//更新选中
            }
        }
        /// <summary>
        /// 取消选中
        /// </summary>
        public void SelectDel(DbBase db, string user_id, DbArray arr)
        {
            StringBuilder s = new StringBuilder();
            foreach (DbObject r in arr)
            {
                // Same per-element update as SelectAdd, setting selection back to 0 for this user.
                s.AppendLine("update a set selection=0 from s_power_viptype as a where user_id = @user_id and id='" + (r.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            if (s.ToString() != "")
            {
                db.Execute(s.ToString(), new { user_id = user_id });//取消选中
            }
        }
        /// <summary>
        /// 获取辅助资料项目（无数据）
        /// </summary>
        public DbArray getlooksub(DbBase db, string code)
        {
            // Returns an empty array whatever code is passed, so no lookup items are offered for
            // member types.
            return new DbArray();
        }
        /// <summary>
        /// 更新已选项目（无操作）
        /// </summary>
        public void UpdateLook(DbBase db, string powertable, string s1)
        {
        }
    }
}
