/*
 * Serves data-permission records from the base database through DADataHty. Add generates the id on
 * the server with self.NewId, sets parent_id only for brand users, checks the name, inserts, and
 * returns the inserted record as JSON. Update checks the name together with the id, writes, and
 * returns the new values. Del and UpdateStates write straight from Params. PageQuery returns a
 * sorted page with its record count, and QueryType returns permission categories without opening a
 * connection.
 */
using System.Text;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;
using Cloud.Public;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("数据权限业务处理")]
    public class BLDataHty : BaseBusiness
    {
        #region 添加数据权限
        [ApiAttr("plat.datahty.item.add", "添加数据权限")]
        public CloudDataEntity Add()
        {
            CloudDataEntity cloudDataEntity = new CloudDataEntity();
            using (var d = self.GetDbBase())
            {
                DADataHty dadatahty = new DADataHty();
                var row = this.self.GetDbObject;
                var parent_id = string.Empty;
                // For any user type other than eBrand, parent_id stays string.Empty.
                if (this.self.UserType == Public.EnumUserType.eBrand)
                {
                    //添加子节点
                    parent_id = this.self.Parent_Id;
                }

                var row1 = new
                {
                    id = self.NewId,
                    states = row.GetValue("states"),
                    code = row.GetValue("code"),
                    name = row.GetValue("name"),
                    s_type = row.GetValue("s_type"),
                    showorder = row.GetValue("showorder"),
                    comment = row.GetValue("comment"),
                    last_userid = this.self.UserName,
                    last_time = this.self.GetDate,
                    parent_id = parent_id,
                };
                // Only the name is checked on add. The check runs before Add, so if it throws,
                // nothing is inserted.
                dadatahty.CheckAdd(d, new { name = row1.name });
                dadatahty.Add(d, row1);
                // The JSON echoes row1, including the generated id, parent_id and the server-set
                // last_userid and last_time.
                cloudDataEntity.Data = JsonHelper.ModelToJson(row1);

                return cloudDataEntity;
            }
        }
        #endregion

        #region 删除数据权限
        [ApiAttr("plat.datahty.item.del", "删除数据权限")]
        public void Del()
        {
            using (var d = self.GetDbBase())
            {
                string id = self.Params["id"].Value;
                DADataHty dadatahty = new DADataHty();
                dadatahty.Del(d, id);
            }
        }
        #endregion

        #region 更新数据权限
        [ApiAttr("plat.datahty.item.update", "更新数据权限")]
        public CloudDataEntity Update()
        {
            CloudDataEntity cloudDataEntity = new CloudDataEntity();
            using (var d = self.GetDbBase())
            {
                DADataHty dadatahty = new DADataHty();
                var row = this.self.GetDbObject;
                string id = row.GetString("id");
                var row1 = new
                {
                    states = row.GetValue("states"),
                    code = row.GetValue("code"),
                    name = row.GetValue("name"),
                    s_type = row.GetValue("s_type"),
                    showorder = row.GetValue("showorder"),
                    comment = row.GetValue("comment"),
                    last_userid = this.self.UserName,
                    last_time = this.self.GetDate,
                };

                // Unlike CheckAdd, the edit check also receives the id along with the name.
                dadatahty.CheckEdit(d,new { name = row1.name,id=id });
                dadatahty.Update(d, row1, id);
                // Data carries row1, which has no id member, so the response holds the new values
                // but not the key.
                cloudDataEntity.Data = JsonHelper.ModelToJson(row1);
                return cloudDataEntity;
            }
        }
        #endregion

        #region 更新数据权限状态
        [ApiAttr("plat.datahty.states.update", "更新数据权限状态")]
        public void UpdateStates()
        {
            using (var d = self.GetDbBase())
            {
                DADataHty dadatahty = new DADataHty();
                int states = self.Params["states"].ToInt32();
                string id = self.Params["id"].Value;
                // states and id go straight from Params to UpdateStates with no check call.
                dadatahty.UpdateStates(d, states, id);
            }
        }
        #endregion

        #region 分页查询数据权限
        [ApiAttr("plat.datahty.page.get", "分页查询数据权限")]
        public CloudDataEntity PageQuery()
        {
            CloudDataEntity cDataEntity = new CloudDataEntity();
            using (var d = self.GetDbBase())
            {
                DbPageTable dptable = new DbPageTable();
                dptable.PageIndex = self.Params["pageindex"].ToInt32();
                int filter = self.Params["filter"].ToInt32();
                DADataHty dadatahty = new DADataHty();
                // Rows with a null or 0 showorder sort as 9999. A row with showorder 3 therefore
                // comes before unset rows, and ties sort by s_type and then name. A showorder
                // above 9999 would sort after the unset rows.
                dptable = dadatahty.PageQuery(d, dptable, "case isnull(showorder,0) when 0 then 9999 else showorder end,s_type,name", self.Params);

                cDataEntity.Data = dptable.ToJson();
                cDataEntity.RecordCount = dptable.RecordCount;
            }
            return cDataEntity;
        }
        #endregion

        //获取数据权限 class
        #region 查询数据权限类别
        [ApiAttr("plat.datahty.type.get", "查询数据权限类别")]
        public CloudDataEntity QueryType()
        {
            CloudDataEntity cDataEntity = new CloudDataEntity();
            //不需要数据库
            DADataHty dadatahty = new DADataHty();
            // The categories returned by DADataHty.QueryType are serialized with ModelToJson into
            // Data.
            cDataEntity.Data = JsonHelper.ModelToJson(dadatahty.QueryType());
            return cDataEntity;
        }
        #endregion 
    }
}
