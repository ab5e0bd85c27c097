using Cloud.Public.DataAccess;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.system;
using Cloud.DataService.DataAccess;
namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 终端交易单据列表 逻辑类
    /// </summary>
    public class DSTmFormList : BaseBusiness
    {
        public DSTmFormList(CloudParamEntity p)
        {
            this.Params = p;
        }
        /// <summary>
        /// 终端交易单据列表新增
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void Add(Public.DbFactory db, object data)
        {
            // Inserts data as given; no check or default is applied at this layer.
            DATmFormList dao = new DATmFormList();
            dao.add(db, data);
        }
        /// <summary>
        /// 终端交易单据列表删除（通过表单编码）
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        public void Delete(Public.DbBase db, string code)
        {
            // Deletes by form code alone, unlike Deleteform, which also narrows by menu id.
            DATmFormList dao = new DATmFormList();
            dao.delete(db, code);
        }

        ///<summary>
        ///终端交易单据列表删除
        ///</summary>
        ///<param name="db"></param>
        ///<param name="code"></param>
        public void Deleteform(Public.DbBase db, string code,int menuid)
        {
            // The menu id limits the delete to that menu's documents with this code.
            DATmFormList dao = new DATmFormList();
            dao.deleteform(db, code, menuid);
        }
    }
}
