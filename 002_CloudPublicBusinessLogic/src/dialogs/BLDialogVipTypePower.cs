/*
 * Exposes the endpoints of a membership-card-type permission picker dialog; each opens a
 * base-database connection and hands the request to DADialogVipTypePower. Unlike the operator
 * dialog, no working-table name is built here. Instead the calls pass the requester's
 * Params.User_Id, the whole Params object, or both, and the data access class works out the rows
 * from those. GetLooksub passes the request's code straight through. GetLook and UpdateLook return
 * a new entity without filling it.
 */
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;
using Cloud.Public.Entity.enums;

namespace Cloud.Public.BusinessLogic.dialogs
{
    /// <summary>
    /// 会员卡类型权限选择对话框
    /// </summary>
    [ApiAttr("会员卡类型权限选择对话框")]
    public class BLDialogVipTypePower : BaseBusiness
    {
        /// <summary>
        /// 初始化用户操作员权限
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.init", "初始化用户权限")]
        public void InitPower()
        {
            using (DbBase db = self.GetDbBase())
            {
                DADialogVipTypePower da = new DADialogVipTypePower();
                // Initialisation receives the complete request parameters rather than a table
                // name.
                da.InitData(db, this.self.Params);
            }
        }
        /// <summary>
        /// 查询未选择的
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.left", "查询未选择的")]
        public CloudDataEntity GetLeftData()
        {
            CloudDataEntity result = new CloudDataEntity();
            string user_id = self.Get("user_id").Value;
            using (DbBase pw = self.GetDbBase())
            {

                DADialogVipTypePower da = new DADialogVipTypePower();
                DbPageTable pageTable = new DbPageTable();
                // pageindex from the request chooses the page; the page table returned by the data
                // access call carries the rows and RecordCount copied into the result.
                pageTable.PageIndex = self.Get("pageindex").ToInt32();
                // Params.User_Id, not a built table name, is passed as the key for the query.
                pageTable = da.GetLeftData(pw, pageTable, this.self.Params.User_Id);
                result.Data = pageTable.ToJson();
                result.RecordCount = pageTable.RecordCount;
            }
            return result;
        }
        /// <summary>
        /// 查询已选择的
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.right", "查询已选择的")]
        public CloudDataEntity GetRightData()
        {
            CloudDataEntity result = new CloudDataEntity();
            string user_id = self.Get("user_id").Value;
            using (DbBase pw = self.GetDbBase())
            {
                DADialogVipTypePower da = new DADialogVipTypePower();
                DbPageTable pageTable = new DbPageTable();
                pageTable.PageIndex = self.Get("pageindex").ToInt32();
                // Same paging and key as GetLeftData; only the data access query differs.
                pageTable = da.GetRightData(pw, pageTable, this.self.Params.User_Id);
                result.Data = pageTable.ToJson();
                result.RecordCount = pageTable.RecordCount;
            }
            return result;
        }
        /// <summary>
        /// 快速添加
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.fastadd", "快速添加")]
        public void FastAdd()
        {
            using (DbBase db = self.GetDbBase())
            {
                DADialogVipTypePower da = new DADialogVipTypePower();
                // Both the requester's id and the full parameter set are passed.
                da.FastAdd(db, this.self.Params.User_Id, this.self.Params);
            }


        }
        /// <summary>
        /// 快速移除
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.fastdel", "快速移除")]
        public void FastDel()
        {
            using (DbBase db = self.GetDbBase())
            {
                DADialogVipTypePower da = new DADialogVipTypePower();
                // Mirrors FastAdd with the same two arguments, calling the removal method.
                da.FastDel(db, this.self.Params.User_Id, this.self.Params);
            }
        }
        /// <summary>
        /// 选定所有
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.selall", "选定所有")]
        public void SelectAll()
        {
            using (DbBase db = self.GetDbBase())
            {
                DADialogVipTypePower da = new DADialogVipTypePower();
                // SelectAll receives only the Params object, not the id separately.
                da.SelectAll(db, this.self.Params);
            }
        }
        /// <summary>
        /// 删除所有
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.delall", "清除所有")]
        public void DeleteAll()
        {
            using (DbBase pw = self.GetDbBase())
            {
                DADialogVipTypePower da = new DADialogVipTypePower();
                // Like SelectAll, only Params is passed to the clear-all call.
                da.DeleteAll(pw, this.self.Params);
            }

        }
        /// <summary>
        /// 选定
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.seladd", "选定选择的")]
        public void SelectAdd()
        {
            using (DbBase pw = self.GetDbBase())
            {
                // The rows to mark come from the request's array payload and go through unchanged,
                // together with Params.User_Id.
                DbArray users = self.GetDbArray;
                DADialogVipTypePower da = new DADialogVipTypePower();
                da.SelectAdd(pw, this.self.Params.User_Id, users);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        [ApiAttr("public.dialog.viptypepower.seldel", "称除选择的")]
        public void SelectDel()
        {
            using (DbBase pw = self.GetDbBase())
            {
                // Same array payload as SelectAdd, handed to the deselect call.
                DbArray users = self.GetDbArray;
                DADialogVipTypePower da = new DADialogVipTypePower();
                da.SelectDel(pw, this.self.Params.User_Id, users);
            }
        }
        /// <summary>
        /// 查询属性类别
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.dialog.viptypepower.getlook", "获取属性类别")]
        public CloudDataEntity GetLook()
        {
            CloudDataEntity result = new CloudDataEntity();
            // Returns the entity with Data and RecordCount left unset.
            return result;
        }
        /// <summary>
        /// 查询属性明细
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.dialog.viptypepower.getlooksub", "获取属性明细")]
        public CloudDataEntity GetLooksub()
        {
            CloudDataEntity result = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                DADialogVipTypePower da = new DADialogVipTypePower();

                string code = self.Get("code").Value;

                // The request's code is passed straight to the data access call and the returned
                // list is serialized with ModelToJson. The operator dialog instead answers code
                // 1000 from a fixed list of its own.
                result.Data = da.getlooksub(db, code).ModelToJson();
            }
            return result;

        }
        /// <summary>
        /// 修改按属性选择
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.dialog.viptypepower.editlook", "按属性选择")]
        public CloudDataEntity UpdateLook()
        {
            CloudDataEntity result = new CloudDataEntity();

            string rptName = "power_supp" + self.UserId;

            // Returns the entity without setting any data.
            return result;
        }
    }
}
