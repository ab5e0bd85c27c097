/*
 * Handles the user dialog and flips selections in a per-user permission table. GetOnList passes
 * the request parameters to DADialogUser and returns its result without JSON conversion. SwitchGet
 * picks a table from the tag and inverts every row's selection flag.
 */
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;

namespace Cloud.Public.BusinessLogic.dialogs
{
    public partial class BLDialogUser
    {
        /// <summary>
        /// 员工选择对话框数据处理
        /// </summary>
        [ApiAttr("public.dialog.user.get", "选择用户")]
        public CloudDataEntity GetOnList()
        {
            CloudDataEntity result = new CloudDataEntity();
            //
            using (DbBase db = self.GetDbBase())
            {
                DADialogUser da = new DADialogUser();
                result.Data = da.GetOnList(db, self.Params);
            }
            //
            return result;
        }
        /// <summary>
        /// 交换选择
        /// </summary>
        [ApiAttr("public.dialog.user.depotsty.switch.get", "收发货地交换选择")]
        public void SwitchGet()
        {
            int tag = self.Get("tag").AsInt32;
            using (DbPower db = self.GetDbPower())
            {
                // The table name joins CloudHelper.PowerDB(), the dbo schema, a prefix picked by
                // tag and the current user id; for example, tag 1000021 gives power_supp followed
                // by the user id. Any other tag appends nothing.
                string tableName = CloudHelper.PowerDB()+".dbo.";
                if(tag== 1000021){
                    tableName +="power_supp"+ self.UserId;
                }
                if (tag == 1000020)
                {
                    tableName += "power_getdpt" + self.UserId;
                }
                if (tag == 1000019)
                {
                    tableName += "power_setdpt" + self.UserId;
                }
                if (tag == 1000022)
                {
                    tableName += "power_jms" + self.UserId;
                }
                if (tag == 1001010)
                {
                    tableName += "power_user" + self.UserId;
                }

                // Inverts selection on every row: 1 becomes 0, and any other value, including
                // null, becomes 1.
                string sql = @"update a
set a.selection = case a.selection when 1 then 0 else 1 end
from " + tableName + " a";
                db.Execute(sql);
            }
        }
    }
}
