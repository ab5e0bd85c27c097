/*
 * Manages user department records through six API operations: add, update, delete, state change,
 * paged query and a list of enabled departments. Each one opens its own DbBase in a using block
 * and delegates to a new DAUserdpt. Add, update and delete first call the matching DAUserdpt check
 * method with the request data and then perform the write. Add and update send the written object
 * back as JSON in the returned CloudDataEntity, while the delete and state operations return
 * nothing.
 */
using System.Data;
using System.Text;
using Cloud.Public;

using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("平台管理-用户部门-业务")]
    public class BLUserdpt : BaseBusiness
    {

        [ApiAttr("plat.userdpt.item.add", "新增用户部门")]
        public CloudDataEntity Add()
        {
            var ret = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserdpt();
                DbObject param = self.GetDbObject;
                // The new row gets a generated id, plus the current user and date in u_code and
                // u_date; the remaining fields are copied from the posted object.
                var newObj = new
                {
                    id = self.NewId,
                    states=param.GetValue("states"),
                    code = param.GetValue("code"),
                    name = param.GetValue("name"),
                    showorder = param.GetValue("showorder"),
                    comment = param.GetValue("comment"),
                    u_code = self.UserName,
                    u_date = self.GetDate,
                    d_type=param.GetValue("d_type")
                };
                // CheckAdd receives the raw request object rather than newObj, and it runs before
                // da.Add, so the insert comes after the check.
                da.CheckAdd(db,param);
                da.Add(db, newObj);
                // The response carries newObj, including the id that was generated here.
                ret.Data = JsonHelper.ModelToJson(newObj);
            }
            return ret;
        }

        /// <summary>
        /// 更新
        /// </summary>
        [ApiAttr("plat.userdpt.item.update", "更新用户部门")]
        public CloudDataEntity Update()
        {
            var ret = new CloudDataEntity();  
            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserdpt();
                DbObject param = self.GetDbObject;
                var id = param.GetString("id");  
                // Unlike in Add, the update object has no id field; the id is passed to da.Update
                // as a separate argument.
                var newObj = new
                {
                    states=param.GetValue("states"),
                    code = param.GetValue("code"),
                    name = param.GetValue("name"),
                    showorder = param.GetValue("showorder"),
                    comment = param.GetValue("comment"),
                    u_code = self.UserName,
                    u_date = self.GetDate,
                    d_type=param.GetValue("d_type")
                };
                da.CheckEdit(db, param);
                da.Update(db, newObj, id);
                ret.Data = JsonHelper.ModelToJson(newObj);
            }
            return ret;
        }

        /// <summary>
        ///删除
        /// </summary>
        [ApiAttr("plat.userdpt.item.del", "删除用户部门")]
        public void Del()
        {  
            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserdpt();
                // CheckDel and Del both read the id directly from self.Params, and the check is
                // issued first.
                da.CheckDel(db, self.Params["id"].Value);
                da.Del(db, self.Params["id"].Value);
            }
        }

        [ApiAttr("plat.userdpt.states.update", "更新用户部门状态")]
        public void UpdateStates()
        {
            using (DbBase db = self.GetDbBase())
            {
                string id =self.Params["id"].Value;
                int states = self.Params["states"].ToInt32();

                var da = new DAUserdpt();
                da.UpdateStates(db, states, id);
            }
        }


        [ApiAttr("plat.userdpt.page.query", "分页查询用户部门")]
        public CloudDataEntity PageQuery()
        {
            var ret = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserdpt();
                // The whole self.Params collection is passed to PageQuery, and its result is
                // serialised with ModelToJson.
                ret.Data = JsonHelper.ModelToJson(da.PageQuery(db, self.Params));
            }
            return ret;
        }

        /// <summary>
        /// 获取已启用的部门 
        /// </summary>
        [ApiAttr("plat.userdpt.start.get", "获取已启用部门")]
        public CloudDataEntity GetdepotStart()
        {
            var ret = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserdpt();
                // This result is assigned to ret.Data directly, without the ModelToJson step that
                // the other query methods apply.
                ret.Data = da.GetdepotStart(db);
            }
            return ret;
        }
         
    }
}
