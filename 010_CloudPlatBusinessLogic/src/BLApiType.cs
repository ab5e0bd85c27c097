/*
 * Handles API group records. Each tagged method opens a base-database connection from self, uses
 * DAApiType for checks and persistence, and stamps last_time and last_userid from the session on
 * writes. Add and Update validate the request object before writing, and Del calls
 * CheckApiTypeExists with the id before deleting. UpdateStates writes directly with no check.
 * Query serializes the DataTable from DAApiType.Query to JSON, while QuerySure passes its result
 * through unchanged.
 */
using System.Text;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("API分组业务")]
    public class BLApiType: BaseBusiness
    {
        #region 增加
        [ApiAttr("plat.apitype.item.add", "增加")]
        public void Add()
        {
            using (var d = self.GetDbBase())
            {
                DAApiType da = new DAApiType();
                var oDbObject = self.GetDbObject;

                // The check runs before the row is built, so if it throws, nothing is inserted.
                da.CheckItemAdd(d, oDbObject);
                var row = new
                {
                    id = oDbObject.GetValue("id"),
                    states = oDbObject.GetValue("states"),
                    name = oDbObject.GetValue("name"),
                    showorder = oDbObject.GetValue("showorder"),
                    comment = oDbObject.GetValue("comment"),
                    last_time=this.self.GetDate,
                    last_userid=this.self.UserName,
                };
                da.Add(d, row);
            }
        }
        #endregion

        #region 删除
        [ApiAttr("plat.apitype.item.del", "删除")]
        public void Del()
        {
            using (var d = self.GetDbBase())
            {
                DAApiType da = new DAApiType();

                string id = self.Params["id"].Value;
                // The id goes to CheckApiTypeExists first, so if that throws, the delete does not
                // happen. The delete itself takes an anonymous object holding the id rather than a
                // bare string.
                da.CheckApiTypeExists(d, id);

                da.Del(d, new { id = id });
            }
        }
        #endregion

        #region 更新
        [ApiAttr("plat.apitype.item.update", "更新")]
        public void Update()
        {
            using (var d = self.GetDbBase())
            {
                DAApiType da = new DAApiType();
                var oDbObject = self.GetDbObject;
                da.CheckItemUpdate(d, oDbObject);
                var row = new
                {
                    states = oDbObject.GetValue("states"),
                    name = oDbObject.GetValue("name"),
                    showorder = oDbObject.GetValue("showorder"),
                    comment = oDbObject.GetValue("comment"),
                    last_time = this.self.GetDate,
                    last_userid = this.self.UserName,
                };

                // id is read after the row is built and is kept out of it, so it is passed to
                // Update only as the separate key.
                string id = oDbObject.GetString("id");
                da.Update(d, row, id);
            }
        }
        #endregion 

        #region 更新状态
        [ApiAttr("plat.apitype.states.update", "更新状态")]
        public void UpdateStates()
        {
            using (var d = self.GetDbBase())
            {
                int states = self.Params["states"].ToInt32();
                string id = self.Params["id"].Value;
                DAApiType dapiType = new DAApiType();
                // states is parsed with ToInt32 and id stays the raw string, and both go to
                // UpdateStates without a check call.
                dapiType.UpdateStates(d, states, id);
            }
        }
        #endregion

        #region 查询
        [ApiAttr("plat.apitype.list.get", "查询")]
        public CloudDataEntity Query()
        {
            CloudDataEntity cDataEntity = new CloudDataEntity();
            
            using (var d = self.GetDbBase())
            {
                DAApiType dapiType = new DAApiType();
                DataTable dt = dapiType.Query(d);
                cDataEntity.Data = Cloud.Public.JsonHelper.ModelToJson(dt);
            }
            return cDataEntity;
        }
        #endregion 

        #region 查询有效API分组
        [ApiAttr("plat.apitype.sure.get", "查询有效API分组")]
        public CloudDataEntity QuerySure()
        {
            CloudDataEntity cDataEntity = new CloudDataEntity();           
            using (var d = self.GetDbBase())
            {
                DAApiType dapiType = new DAApiType();                
                // The value from QuerySure goes into Data as it is, without the ModelToJson step
                // that Query applies to its DataTable.
                cDataEntity.Data = dapiType.QuerySure(d);
            }
            return cDataEntity;
        }
        #endregion

    }
}
