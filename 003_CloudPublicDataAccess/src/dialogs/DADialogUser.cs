/*
 * Returns users joined to their department as JSON, each with a selection bit starting false.
 * Optional parameters limit the list to one department and leave out users already in
 * plat_userrole for a role or in plat_useredit for a given filter_userid.
 */
using System.Data;

namespace Cloud.Public.DataAccess.dialogs
{
    public class DADialogUser
    {
        public string GetOnList(DbFactory db, CloudParamEntity p)
        {
            string _sql = @"SELECT cast(0 as bit) as selection,a.*,b.name as depot_name
FROM dbo.plat_user  a,dbo.plat_userdpt b
WHERE a.depart_id=b.id ";
            // Each condition is appended only when its parameter is present, but all three values
            // are always bound below.
            if (p.CheckParameter("depot_id"))
            {
                _sql += @" AND b.id=@depot_id";
            }
            if (p.CheckParameter("filter_roleid"))
            {
                // In plat_userrole, code holds the user's id, so users who already have this role
                // are left out.
                _sql += @" AND NOT EXISTS(SELECT 1 FROM dbo.plat_userrole t1 WHERE t1.role_id=@filter_roleid 
			AND t1.code=a.id) ";
            }
            if (p.CheckParameter("filter_userid"))
            {
                _sql += @" AND NOT EXISTS(SELECT 1 FROM dbo.plat_useredit t1 WHERE t1.code=@filter_userid 
			AND t1.user_id=a.id)";
            }
            _sql += " ORDER BY b.showorder,a.userid;";
            DataTable table = db.QueryTable(_sql
                , new
                {
                    depot_id = p.Get("depot_id").Value,
                    filter_roleid = p.Get("filter_roleid").Value,
                    filter_userid = p.Get("filter_userid").Value
                });
            return JsonHelper.ModelToJson(table);
        }
    }
}
