/*
 * Serves a member selection dialog with two calls. One returns a page of members, built by
 * DADialogSelvipuser from the request parameters, together with the total record count. The other
 * writes the chosen member ids into a temporary table and returns that table's name.
 */
using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;

/**
 * 单据选择对话框
 */
namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("选择对话框-会员资料-业务管理")]
    public class BLDialogSelvipuser : BaseBusiness
    {

        [ApiAttr("public.dialog.vipuser.page.get", "选择会员分页查询列表")]
        public CloudDataEntity SelPageQuery()
        {
            CloudDataEntity res = new CloudDataEntity();

            using (var db = this.self.GetDbBase())
            {
                DbPageTable pt = new DbPageTable();
                pt.PageIndex = this.self.Params.PageIndex;

                DADialogSelvipuser daVipuser = new DADialogSelvipuser();
                pt = daVipuser.pageQuery(db, pt, this.self.Params);

                res.Data = pt.ToJson();
                res.RecordCount = pt.RecordCount;
            }
            return res;
        }

                [ApiAttr("public.dialog.vipuser.page.set", "选择会员计算会员列表")]
          public CloudDataEntity UpdateQuery()
          {
              CloudDataEntity res = new CloudDataEntity();

              using (var db = this.self.GetDbBase())
              {
                  // Every id is inserted inside one transaction, and Commit is reached only after
                  // the last insert.
                  db.BeginTransaction();
                  DADialogSelvipuser daVipuser = new DADialogSelvipuser();

                  string temptable = daVipuser.getVipTempTable(db);

                  var task = this.self.GetDbArray;
                  foreach (DbObject itemObj in task)
                  {
                      this.self.TableInsert(db, temptable, new { id = itemObj.GetString("id") });
                  }

                  db.Commit();

                  // Only the table name is returned, not the ids, so the caller refers to the list
                  // through this name.
                  res.Data = temptable;
              }
              return res;
          }
    }
}
