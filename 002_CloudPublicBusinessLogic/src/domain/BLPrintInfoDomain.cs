/*
 * Raises print counts through FormPrintInfoCommon, built with the database and user name: either a
 * single code, or the id of each entry in a DbArray.
 */
using System.Text;
using Cloud.Public.Entity;
using Cloud.Public.Domain.business;
using Cloud.Public.Domain;

namespace Cloud.Public.BusinessLogic.domain
{
    [ApiAttr("领域模型-打印消息-公共业务")]
    public class BLPrintInfoDomain : BaseBusiness
    {
        #region 增加打印次数
        public void AddPrnCount(DbFactory db,string code,string username)
        {
            var print = new FormPrintInfoCommon(db, username);
            print.Update(code);
        }

        public void AddArrayPrnCount(DbFactory db,DbArray list,string username)
        {
            var print = new FormPrintInfoCommon(db, username);
            // One FormPrintInfoCommon serves the whole loop; an empty list makes no updates.
            foreach(var item in list)
            {
                print.Update(item.GetString("id"));
            }
        }
        #endregion
    }
}
