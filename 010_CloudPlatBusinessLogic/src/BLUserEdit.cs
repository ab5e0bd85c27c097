/*
 * Exposes three API operations over pairs of user codes: listing the entries stored for one code,
 * adding one entry for each item of the posted array, and deleting an entry by id. Each operation
 * opens its own DbBase in a using block and hands the work to a new DAUserEdit, so no state is
 * shared between calls.
 */
using System.Data;
using System.Text;
using Cloud.Public;

using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("用户可修改制单人的业务处理")]
    public class BLUserEdit : BaseBusiness
    {
        [ApiAttr("plat.useredit.list.get", "查询可以修改的用户列表")]
        public CloudDataEntity Query()
        {
            var ret = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserEdit();
                var code = self.Get("code").Value;
                self.CheckStringParams("用户id", code, true, 301);
                ret.Data = JsonHelper.ModelToJson(da.query(db,code));
            }
            return ret;
        }


        [ApiAttr("plat.useredit.list.add", "添加可以修改的用户")]
        public void Add()
        {
            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserEdit();

                var code = self.Get("code").Value;
                self.CheckStringParams("用户id", code, true, 301);
                // Every insert runs between BeginTransaction and Commit, so Commit is reached only
                // after each da.add call in the loop has returned.
                db.BeginTransaction();
                foreach (var item in self.GetDbArray)
                {
                    var add = new
                    {
                        id=self.NewId,
                        code=code,
                        other_code=item.GetString("id"),
                        u_code=self.UserName,
                        u_date=self.GetDate
                    };
                    // The code/other_code pair is passed again as a separate object alongside the
                    // full row, and other_code comes from the id field of each array item.
                    da.add(db,add,new{code=code,other_code= item.GetString("id")});
                }

                db.Commit();
            }
        } 

        [ApiAttr("plat.useredit.item.del", "删除用户")]
        public void Del()
        {
            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserEdit();
                var id = self.Get("id").Value;
                self.CheckStringParams("id", id, true, 301);
                da.del(db,id) ;
            }
        }




    }
}
