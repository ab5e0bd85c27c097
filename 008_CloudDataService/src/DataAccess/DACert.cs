using System;

using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 四方单
    /// </summary>
    public class DACert
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem_mch(DbFactory db, string id)
        {
            string sql = "select * from u_certmch where id = @id";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// 判断配额单是否存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool existsRefQuota(DbFactory db, string cz_id)
        {
            // The parameter is renamed, so the SQL's @id carries cz_id.
            string sql = "select * from u_quota where id = @id;";
            return db.ExistsSql(sql, new { id = cz_id });
        }

        /// <summary>
        /// 更新配额单的状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ov_name"></param>
        /// <param name="ov_date"></param>
        /// <param name="cz_id"></param>
        public void UpdateQuotaStates(DbFactory db, string ov_name, DateTime ov_date, string cz_id)
        {
            // Marks the quota as checked and records who checked it and when. It does not test the
            // quota's earlier state.
            db.Execute(@"UPDATE dbo.u_quota SET ov_sure=1,ov_name=@ov_name,ov_date=@ov_date 
WHERE id=@cz_id", new { ov_name, ov_date, cz_id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db, string id)
        {
            return db.QueryItem("select count(*) as c_count from u_certsub where code = @id", new { id }).GetInt32("c_count");
        }

        /// <summary>
        /// 判断是否存在进货
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkSelljh(DbFactory db, string id)
        {
            string sql = "select id from u_selljhcode a where a.cz_id = @id";
            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 检查配额是不是存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool CheckQuota(DbFactory db, string cz_id)
        {
            // Same check as existsRefQuota.
            return db.ExistsSql("SELECT a.* FROM dbo.u_quota a WHERE a.id=@cz_id", new { cz_id });
        }

        /// <summary>
        /// 检查要审核的单据是否已经审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool CheckQuotaOv(DbFactory db, string cz_id)
        {
            return db.ExistsSql("SELECT a.* FROM dbo.u_quota a WHERE a.id=@cz_id AND a.ov_sure=1", new { cz_id });
        }

        /// <summary>
        /// 判断是否存在发货通知单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkOutindent(DbFactory db, string id)
        {
            string sql = "select id from u_outindent where cz_id = @id";
            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 将订货会订单详细插入到发货通知单详细表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="code"></param>
        public void SetOutindentsetSub(DbFactory db, string id, string code)
        {
            // Style rows are inserted first because the line insert finds its style_code by
            // joining u_outindentstyle on @code and style_id. If the styles did not exist first,
            // no lines would be inserted. Each new row gets an id from func_newid.
            string sql = @"--款式明细
INSERT INTO dbo.u_outindentstyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,boxid,style_id,a.nums,a.j_cost,
	a.x_price,a.discount,a.s_price,a.comment
FROM dbo.u_outindentsetstyle a
WHERE a.code=@id;

--数量明细
INSERT INTO u_outindentsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code,b.id,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM u_outindentsetsub a,dbo.b_clothing c,u_outindentstyle b
WHERE a.code=@id AND b.code=@code AND a.clothing_id=c.id AND c.style_id = b.style_id;";
            db.Execute(sql, new { id, code });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getOutindentItem(DbFactory db, string id)
        {
            string sql = "select * from u_outindent where id = @id";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void updateOutindent(DbFactory db, object data, string id)
        {
            db.Update("u_outindent", data, new { id });
        }

        /// <summary>
        /// 判断是否存在订货会订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkOutindentSet(DbFactory db, string id)
        {
            return db.ExistsSql("select id from u_outindentset where cz_id = @id", new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void EditCert(DbFactory db, object data, string id)
        {
            db.Update("u_certmch", data, new { id });
        }
    }
}
