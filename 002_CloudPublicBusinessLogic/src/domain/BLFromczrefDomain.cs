/*
 * Adjusts a per-id reference count. The enum is first mapped to a type field, then the row for
 * cz_id is created when absent or edited when present, with Del sending the count negated.
 */
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.domain;

namespace Cloud.Public.BusinessLogic.domain
{
    public class BLFromczrefDomain
    {
        #region 增加订单引用数量
        public void Add(DbFactory db,Enumformczref s_type,string cz_id,int nums)
        {
            string p_type = EnumHelper.GetField(s_type);
            // An enum value with no mapped field ends the call silently, so nothing is written.
            if (string.IsNullOrWhiteSpace(p_type)) return;
            DAFromczrefDomain da = new DAFromczrefDomain();
            if(!da.exists(db,cz_id))
            {
                da.add(db, cz_id, p_type, nums);
            }else
            {
                da.edit(db, cz_id, p_type, nums);
            }
        }
        #endregion

        #region 减少订单引用数量
        public void Del(DbFactory db,Enumformczref s_type,string cz_id,int nums)
        {
            string p_type = EnumHelper.GetField(s_type);
            if (string.IsNullOrWhiteSpace(p_type)) return;
            DAFromczrefDomain da = new DAFromczrefDomain();
            if (!da.exists(db, cz_id))
            {
                // Del mirrors Add with nums times -1, so Del with 3 passes -3 to add or edit.
                da.add(db, cz_id, p_type, -1 * nums);
            }
            else
            {
                da.edit(db, cz_id, p_type, -1 * nums);
            }
        }
        #endregion
    }
}
