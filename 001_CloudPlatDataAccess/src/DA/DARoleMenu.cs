/*
 * Manages per-role permission rows in plat_rolemenu: one row per role and menu module, each
 * carrying a set of by* flags. Add seeds the missing rows for a role. Query, PageQuery and
 * PageQuery2 read the rows back, joined to module and menu names. Update and UpdateStates change
 * flags or status through data and where objects supplied by the caller.
 */
using Cloud.Public;
using Cloud.Public.Entity;
using System.Data;
using System.Data.SqlClient;

namespace Cloud.Plat.DataAccess.DA
{
    [ApiAttr("系统角色数据处理")]
    public class DARoleMenu
    {
        /// <summary>
        /// 增加角色菜单权限
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id">角色ID</param>
        /// <param name="username">用户名</param>
        public void Add(DbFactory db,string id,string username,CloudParamEntity p)
        {
            // The MERGE pairs every plat_menusub row with this role's existing grant. Only modules
            // with no grant get a new row, with states -1 and every permission flag set to 1.
            // Running Add again therefore only fills in modules created since, and never resets
            // rows that were edited.
            string sql = string.Format(@"MERGE INTO plat_rolemenu AS A
USING
(
	SELECT * 
	FROM dbo.plat_menusub 
	) AS b ON a.role_id=@id AND a.menusub_id=b.id
WHEN NOT MATCHED
THEN INSERT(id,role_id,menusub_id,states,byquery,byadd,byedit,bydel,bychksure,bysure,byunchk,byunsure,byprint,byexport,
    byset,byviewcost,byviewprice,byeditprice,cr_name,cr_date)
VALUES(dbo.func_newid(),@id,b.id,-1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,@username,getdate());", p.MasterDb_name);
            db.ExistsSql(sql, new { id = id, username = username });
        }

        /// <summary>
        /// 查询角色菜单权限
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Query(DbFactory db,string id)
        {
            DataTable dt;
            // menugroup builds a sortable group label. DENSE_RANK numbers the menus in showorder,
            // menuid order; the number is left-padded with zeros and cut to three digits, then
            // prefixed with 1 and followed by the menu name. For rank 3 and a menu named Sales:
            // '0000'+'3' gives '00003', RIGHT 3 gives '003', and the label is '1003 Sales'.
            string queryStr = @"SELECT a.*,b.itemid,b.itemname,b.grouplabel,c.menuname,
	CAST('1'+RIGHT('0000'+LTRIM(DENSE_RANK()OVER(ORDER BY c.showorder,c.menuid)),3) +' '+ c.menuname AS VARCHAR(100)) AS menugroup	
FROM plat_rolemenu a
INNER JOIN dbo.plat_menusub b ON a.menusub_id=b.id
INNER JOIN plat_menu c ON b.code=c.id
WHERE a.role_id=@id
ORDER BY c.showorder,c.menuid,b.showorder,b.itemid;";
            dt = db.QueryTable(queryStr, new { id = id });

            return dt;
        }
        /// <summary>
        /// 修改角色菜单权限
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="p"></param>
        public void Update(DbFactory db, object data, object p)
        {
            db.Update("plat_rolemenu", data, p);
        }
        public void UpdateStates(DbFactory db, object p1, object p2)
        {
            // Status changes go through the same generic update as any other field change: p1
            // holds the columns to set and p2 the match conditions.
            this.Update(db, p1, p2);
        }
        public DbPageTable PageQuery(DbFactory db, DbPageTable pt, string id,CloudParamEntity p)
        {
            pt.Sql = string.Format(@"SELECT a.*,b.itemid,b.itemname,b.grouplabel,c.menuname,
	CAST('1'+RIGHT('0000'+LTRIM(DENSE_RANK()OVER(ORDER BY c.showorder,c.menuid)),3) +' '+ c.menuname AS VARCHAR(100)) AS menugroup,
    c.showorder AS _key_1,c.menuid AS _key_2,b.showorder AS _key_3,b.itemid as _key_4	
FROM plat_rolemenu a
INNER JOIN dbo.plat_menusub b ON a.menusub_id=b.id
INNER JOIN plat_menu c ON b.code=c.id
WHERE a.role_id=@id", p.MasterDb_name);
            if (p.CheckParameter("filter_code")) pt.Sql += " AND c.id=@filter_code";
            if (p.CheckParameter("filter_states")) pt.Sql += " AND a.states=@filter_states";
            if (p.CheckParameter("filter_text")) pt.Sql += " and (cast(b.itemid as varchar(100))=@filter_text or b.itemname like '%'+@filter_text+'%')";
            // PrimaryKey names the four _key_ aliases selected above, which carry menu order, menu
            // id, module order and module id as the paging key.
            pt.PrimaryKey = "_key_1,_key_2,_key_3,_key_4";
            return db.PageQuery(pt, new
            {
                id = id,
                filter_code = p.Get("filter_code").Value,
                filter_states = p.Get("filter_states").ToInt32(),
                filter_text = p.Get("filter_text").Value
            });
        }
        public DbArray PageQuery2(DbFactory db, string id, CloudParamEntity p)
        {
            string sql = string.Format(@"SELECT a.*,b.itemid,b.itemname,b.grouplabel,c.menuname,
	CAST('1'+RIGHT('0000'+LTRIM(DENSE_RANK()OVER(ORDER BY c.showorder,c.menuid)),3) +' '+ c.menuname AS VARCHAR(100)) AS menugroup,
    c.showorder AS _key_1,c.menuid AS _key_2,b.showorder AS _key_3,b.itemid as _key_4	
FROM plat_rolemenu a
INNER JOIN dbo.plat_menusub b ON a.menusub_id=b.id
INNER JOIN plat_menu c ON b.code=c.id
WHERE a.role_id=@id
", p.MasterDb_name);
            if (p.CheckParameter("filter_code")) sql += " AND c.id=@filter_code";
            if (p.CheckParameter("filter_states")) sql += " AND a.states=@filter_states";
            if (p.CheckParameter("filter_text")) sql += " and (cast(b.itemid as varchar(100))=@filter_text or b.itemname like '%'+@filter_text+'%')";

            // Returns the same rows and filters as PageQuery without paging, in a fixed order.
            // filter_text matches itemid exactly but itemname by substring.
            sql += "\r\norder by c.showorder,c.menuid,b.showorder,b.itemid";
            return db.Query(sql, new
            {
                id = id,
                filter_code = p.Get("filter_code").Value,
                filter_states = p.Get("filter_states").ToInt32(),
                filter_text = p.Get("filter_text").Value
            });
        }
    }
}
