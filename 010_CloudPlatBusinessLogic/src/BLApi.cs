/*
 * Exposes API-registry records as service endpoints. Each public method carries an ApiAttr route
 * key, opens a base-database connection from self inside a using block, creates a DAApi and hands
 * it request values. Writes read fields from self.GetDbObject or self.Params, and they stamp
 * last_userid and last_time from the caller's session rather than from the request. Add and Update
 * call a DAApi check before writing, while Del and UpdateStates do not. Reads wrap DAApi results
 * in a CloudDataEntity as JSON.
 */
using System.Text;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("API接口业务")]
    public class BLApi : BaseBusiness
    {
        #region 增加API接口
        [ApiAttr("plat.api.item.add", "增加API接口")]
        public void Add()
        {
            // The using block disposes the connection when the method ends, including when the
            // check or the insert throws.
            using (var d = self.GetDbBase())
            {
                DAApi dapi = new DAApi();
                var oDbObject = self.GetDbObject;
                // Validation runs on the raw request object before the row is built, so if it
                // throws, dapi.Add is never reached.
                dapi.CheckApiAdd(d, oDbObject);

                // The id is taken from the request and not generated here. last_userid and
                // last_time come from the session and the current date, so any values the client
                // sends for them are not used.
                var row = new
                {
                    id = oDbObject.GetString("id"),
                    states = oDbObject.GetValue("states"),
                    api_code = oDbObject.GetValue("api_code"),
                    api_name = oDbObject.GetValue("api_name"),
                    api_dllname = oDbObject.GetValue("api_dllname"),
                    api_classname = oDbObject.GetValue("api_classname"),
                    api_methodname = oDbObject.GetValue("api_methodname"),
                    api_key = oDbObject.GetValue("api_key"),
                    api_type = oDbObject.GetValue("api_type"),
                    api_power = oDbObject.GetValue("api_power"),
                    type_id = oDbObject.GetValue("type_id"),
                    last_userid = self.UserName,
                    last_time = self.GetDate,
                    comment = oDbObject.GetValue("comment"),
                    no_log = oDbObject.GetValue("no_log"),
                };
                dapi.Add(d, row);
            }
        }
        #endregion

        #region 删除API接口
        [ApiAttr("plat.api.item.del", "删除API接口")]
        public void Del()
        {
            using (var d = self.GetDbBase())
            {
                DAApi dapi = new DAApi();
                // Del reads id from self.Params and passes it straight to dapi.Del, with no check
                // call beforehand.
                string id = self.Params["id"].Value; ;
                dapi.Del(d, id);
            }
        }
        #endregion

        #region 更新API接口
        [ApiAttr("plat.api.item.update", "更新API接口")]
        public void Update()
        {
            using (var d = self.GetDbBase())
            {
                var oDbObject = self.GetDbObject;
                DAApi dapi = new DAApi();
                dapi.CheckApiUpdate(d, oDbObject);

                // id is read on its own and kept out of row, so row holds only the columns to
                // change and the key travels as a separate argument to dapi.Update.
                string id = oDbObject.GetString("id");
                var row = new 
                {
                    states = oDbObject.GetValue("states"),
                    api_code = oDbObject.GetValue("api_code"),
                    api_name = oDbObject.GetValue("api_name"),
                    api_dllname = oDbObject.GetValue("api_dllname"),
                    api_classname = oDbObject.GetValue("api_classname"),
                    api_methodname = oDbObject.GetValue("api_methodname"),
                    api_key = oDbObject.GetValue("api_key"),
                    api_type = oDbObject.GetValue("api_type"),
                    api_power = oDbObject.GetValue("api_power"),
                    type_id = oDbObject.GetValue("type_id"),
                    last_userid = this.self.UserName,
                    last_time = this.self.GetDate,
                    comment = oDbObject.GetValue("comment"),
                    no_log = oDbObject.GetValue("no_log"),
                };
                dapi.Update(d, row, id);
            }
        }
        #endregion

        #region API接口状态更新
        [ApiAttr("plat.api.states.update", "API接口状态更新")]
        public void UpdateStates()
        {
            using (var d = this.self.GetDbBase())
            {
                DAApi dapi = new DAApi();
                // states is converted with ToInt32 before the call, while id is passed as the raw
                // string.
                int states = self.Params["states"].ToInt32();
                string id = self.Params["id"].Value;
                dapi.UpdateStates(d, states, id);
            }
        }
        #endregion 

        #region 查询单个API接口
        [ApiAttr("plat.api.item.get", "查询API接口")]
        public CloudDataEntity Query()
        {
            CloudDataEntity cDataEntity = new CloudDataEntity();
            using (var d = self.GetDbBase())
            {
                DAApi dapi = new DAApi();
                // The record that dapi.Query returns for the id is serialized with ModelToJson and
                // placed in Data.
                cDataEntity.Data = JsonHelper.ModelToJson(dapi.Query(d, self.Params["id"].Value));
            }
            return cDataEntity;
        }
        #endregion

        #region 查询API接口
        [ApiAttr("plat.api.page.get", "分页查询API接口")]
        public CloudDataEntity PageQuery()
        {
            CloudDataEntity cDataEntity = new CloudDataEntity();
            using (var d = self.GetDbBase())
            {
                DAApi dapi = new DAApi();
                DbPageTable dResults = new DbPageTable();
                // Only PageIndex is set on the new page table. The whole Params collection also
                // goes to PageQuery, and the table it returns replaces dResults.
                dResults.PageIndex = self.Params["pageindex"].ToInt32();
                dResults = dapi.PageQuery(d, dResults, self.Params);

                cDataEntity.Data = dResults.ToJson();
                // RecordCount from the returned table is copied next to the page's JSON so the
                // caller receives both.
                cDataEntity.RecordCount = dResults.RecordCount;
            }
            return cDataEntity;
        }
        #endregion 

    }
}
