/*
 * Login lookups for employees (b_employe) and operators (plat_user). Each is found either by code
 * or userid with password, or by a weixin openid, and each lookup returns one DbObject. Employee
 * lookups join the depot, the merchant and the linked plat_user. They shape the row with the same
 * column names as the operator lookups (userid_auto, depot_id, depot_states, smerchantid,
 * depot_name), so callers can read either kind the same way. After a match, the editEmpLoginTime,
 * editUserLoginTime and UpdateLoginStates methods write login data back to the matched table.
 */
using System.Linq;
using Cloud.Public;
using Cloud.Public.BusinessLogic;

namespace Cloud.Plat.DataAccess.DA
{
    public class DAWeiXinMinCodeLogin
    {
        /// <summary>
        /// Looks up an employee by code and password. The LEFT JOINs keep the employee when the
        /// depot, merchant or linked user is missing, leaving those columns null, and ISNULL turns
        /// unset permission flags into 0. The row carries a fixed utype of 3 and uses the employee
        /// code as userid_auto, whereas operator rows read utype from plat_user.
        /// </summary>
        public DbObject GetEmpItem(DbFactory db, string userid, string password,string d_type)
        {
            if(d_type=="cunnian")
			{
				var retob = db.QueryItem(@"
SELECT cast(a.id as varchar(36)) as id,a.states,3 AS utype,a.code AS employeid,a.name AS employe_name,'wx66' AS userid,
       a.code AS userid_auto,a.name AS username,
       c.id smerchantid,cast(c.id as varchar(36)) as merchant_id,c.merchantid,cast(a.depot_id as varchar(36)) as depot_id,
       b.states as depot_states,b.depotid,b.s_name as depot_name,a.st_phone,a.weixin_openid,CAST(a.user_id AS VARCHAR(50)) AS system_user_id,
	   d.userid AS system_userid,
       ISNULL(a.by_editdis, 0) AS by_editdis,
       ISNULL(a.byallcustomer, 0) AS byallcustomer,
       ISNULL(a.by_edit_style_price, 0) AS by_edit_style_price,
       ISNULL(a.by_edit_style_cost, 0) AS by_edit_style_cost
FROM b_employe a
LEFT JOIN dbo.b_depot b ON a.depot_id = b.id
LEFT JOIN dbo.b_merchant c ON c.id = b.merchant_id
LEFT JOIN dbo.plat_user AS d ON a.user_id = d.id
WHERE a.code = @userid and a.password = @password", new { userid = userid, password = password });
                return retob;
			}
            else
			{
				var retob = db.QueryItem(@"
SELECT cast(a.id as varchar(36)) as id,a.states,3 AS utype,a.code AS employeid,a.name AS employe_name,'wx66' AS userid,
       a.code AS userid_auto,a.name AS username,
       c.id smerchantid,cast(c.id as varchar(36)) as merchant_id,c.merchantid,cast(a.depot_id as varchar(36)) as depot_id,
       b.states as depot_states,b.depotid,b.s_name as depot_name,a.st_phone,a.weixin_openid,CAST(a.user_id AS VARCHAR(50)) AS system_user_id,
	   d.userid AS system_userid,
       ISNULL(a.by_editdis, 0) AS by_editdis,
       ISNULL(a.byallcustomer, 0) AS byallcustomer,
       ISNULL(a.by_edit_style_price, 0) AS by_edit_style_price,
       ISNULL(a.by_edit_style_cost, 0) AS by_edit_style_cost
FROM b_employe a
LEFT JOIN dbo.b_depot b ON a.depot_id = b.id
LEFT JOIN dbo.b_merchant c ON c.id = b.merchant_id
LEFT JOIN dbo.plat_user AS d ON a.user_id = d.id
WHERE a.code = @userid and a.password = @password", new { userid = userid, password = password });
                return retob;
			}

        }

        /// <summary>
        /// Matches a plat_user row only when userid, password and weixin_openid all agree.
        /// </summary>
        public DbObject GetUserUserOpenidItem(DbFactory db, string userid, string password, string openid)
        {
            var retob = db.QueryItem("select * from plat_user where userid=@userid AND password=@password AND weixin_openid=@openid",new{userid=userid,password=password,openid=openid});
            return retob;
        }

        /// <summary>
        /// Matches an employee by code and openid without a password. It returns every b_employe
        /// column rather than the shaped login row.
        /// </summary>
        public DbObject GetEmpUserOpenidItem(DbFactory db, string userid,  string openid)
        {
            var retob = db.QueryItem("select * from b_employe where code=@userid AND weixin_openid=@openid", new { userid = userid, openid = openid });
            return retob;
        }

        /// <summary>
        /// Returns only the paramjson column of the depot with the given id.
        /// </summary>
        public DbObject Getparms(DbFactory db,string id)
        {
            string sql = "SELECT paramjson FROM dbo.b_depot where id=@id";
            
            return db.QueryItem(sql.ToString(),new { id = id });
        }

        /// <summary>
        /// Returns the same shaped employee row as GetEmpItem, but finds it by weixin_openid alone,
        /// with no password.
        /// </summary>
        public DbObject GetEmpOpenidItem(DbFactory db, string openid,string d_type)
        {
            if (d_type == "cunnian")
			{
				var retob = db.QueryItem(@"
SELECT cast(a.id as varchar(36)) as id,a.states,3 AS utype,a.code AS employeid,a.name AS employe_name,'wx66' AS userid,
       a.code AS userid_auto,a.name AS username,
       c.id smerchantid,cast(c.id as varchar(36)) as merchant_id,c.merchantid,cast(a.depot_id as varchar(36)) as depot_id,
       b.states as depot_states,b.depotid,b.s_name as depot_name,a.st_phone,a.weixin_openid,CAST(a.user_id AS VARCHAR(50)) AS system_user_id,
	   d.userid AS system_userid,
       ISNULL(a.by_editdis, 0) AS by_editdis,
       ISNULL(a.byallcustomer, 0) AS byallcustomer,
       ISNULL(a.by_edit_style_price, 0) AS by_edit_style_price,
       ISNULL(a.by_edit_style_cost, 0) AS by_edit_style_cost
FROM b_employe a
LEFT JOIN dbo.b_depot b ON a.depot_id = b.id
LEFT JOIN dbo.b_merchant c ON c.id = b.merchant_id
LEFT JOIN dbo.plat_user AS d ON a.user_id = d.id
WHERE a.weixin_openid = @openid", new { openid = openid });
                return retob;
			}
            else
			{
				var retob = db.QueryItem(@"
SELECT cast(a.id as varchar(36)) as id,a.states,3 AS utype,a.code AS employeid,a.name AS employe_name,'wx66' AS userid,
       a.code AS userid_auto,a.name AS username,
       c.id smerchantid,cast(c.id as varchar(36)) as merchant_id,c.merchantid,cast(a.depot_id as varchar(36)) as depot_id,
       b.states as depot_states,b.depotid,b.s_name as depot_name,a.st_phone,a.weixin_openid,CAST(a.user_id AS VARCHAR(50)) AS system_user_id,
	   d.userid AS system_userid,
       ISNULL(a.by_editdis, 0) AS by_editdis,
       ISNULL(a.byallcustomer, 0) AS byallcustomer,
       ISNULL(a.by_edit_style_price, 0) AS by_edit_style_price,
       ISNULL(a.by_edit_style_cost, 0) AS by_edit_style_cost
FROM b_employe a
LEFT JOIN dbo.b_depot b ON a.depot_id = b.id
LEFT JOIN dbo.b_merchant c ON c.id = b.merchant_id
LEFT JOIN dbo.plat_user AS d ON a.user_id = d.id
WHERE a.weixin_openid = @openid", new { openid = openid });
                return retob;
			}

        }

        /// <summary>
        /// Writes the given columns to the b_employe row whose id is v.
        /// </summary>
        public void editEmpLoginTime(DbFactory db, object data, string v)
        {
            db.Update("b_employe", data, new { id = v });
        }

        /// <summary>
        /// Operator login by userid and password against plat_user. Depot and merchant come through
        /// LEFT JOINs, by_weixin defaults to 0, and userid is repeated as userid_auto to match the
        /// employee row shape.
        /// </summary>
        public DbObject GetOperatorItem(DbFactory db, string userid, string password)
        {
            var retob = db.QueryItem(@"
SELECT cast(a.id as varchar(36)) as id,a.states,a.utype,a.userid,a.username,c.id smerchantid,
    c.merchantid,cast(a.depot_id as varchar(36)) as depot_id,b.states as depot_states,b.depotid,
    b.s_name as depot_name,a.st_phone,a.weixin_openid,ISNULL(a.by_weixin,0) AS by_weixin,a.userid AS userid_auto,
	a.usersign
FROM plat_user a
LEFT JOIN dbo.b_depot b ON a.depot_id = b.id
LEFT JOIN dbo.b_merchant c ON c.id=b.merchant_id
WHERE a.userid = @userid and a.password=@password", new { userid = userid, password = password });
            return retob;

        }

        /// <summary>
        /// Differs from GetOperatorOpenidItem only in matching the value against weixin_userid
        /// instead of weixin_openid.
        /// </summary>
        public DbObject GetOperatorOpenidItemQy(DbFactory db,   string openid)
        {
            var retob = db.QueryItem(@"SELECT cast(a.id as varchar(36)) as id,a.states,a.utype,a.userid,a.username,c.id smerchantid,
c.merchantid,cast(a.depot_id as varchar(36)) as depot_id,b.states as depot_states,b.depotid,b.s_name as depot_name,
a.st_phone,a.weixin_openid,ISNULL(a.by_weixin,0) AS by_weixin,a.userid AS userid_auto,
a.usersign
FROM plat_user a
LEFT JOIN dbo.b_depot b ON a.depot_id = b.id
LEFT JOIN dbo.b_merchant c ON c.id=b.merchant_id
WHERE a.weixin_userid = @openid", new { openid = openid });
            return retob;
        }


        /// <summary>
        /// Operator lookup by weixin_openid with no password, returning the same columns as
        /// GetOperatorItem.
        /// </summary>
        public DbObject GetOperatorOpenidItem(DbFactory db,  string openid)
        {
            var retob = db.QueryItem(@"SELECT cast(a.id as varchar(36)) as id,a.states,a.utype,a.userid,a.username,c.id smerchantid,c.merchantid,
CAST(a.depot_id as varchar(36)) as depot_id,b.states as depot_states,b.depotid,b.s_name as depot_name,a.st_phone,a.weixin_openid,
ISNULL(a.by_weixin,0) AS by_weixin,a.userid AS userid_auto,a.usersign
FROM plat_user a
LEFT JOIN dbo.b_depot b ON a.depot_id = b.id
LEFT JOIN dbo.b_merchant c ON c.id=b.merchant_id
WHERE a.weixin_openid = @openid", new { openid = openid });
            return retob;
        }


        /// <summary>
        /// Writes the given columns to the plat_user row whose id is v.
        /// </summary>
        public void editUserLoginTime(DbFactory db, object data, string v)
        {
            db.Update("plat_user", data , new{id=v});
        }

        /// <summary>
        /// Sets logindatetime to the database server's current time on every b_employe row with
        /// this openid, not on a single employee id.
        /// </summary>
        public void UpdateLoginStates(DbBase db, string openid)
        {
            db.Execute(@"UPDATE a SET logindatetime = GETDATE() FROM dbo.b_employe AS a WHERE a.weixin_openid = @openid", new { openid = openid });
        }
    }
}
