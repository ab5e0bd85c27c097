/*
 * Returns the rows for one category. The request's code value is read as an integer type and
 * passed, with all request parameters, to DAArchivesLook.Query on a single connection; the result
 * is stored without JSON conversion.
 */
using Cloud.Public;
using Cloud.Public.DataAccess.archives;

namespace Cloud.Public.BusinessLogic.archives
{
    public partial class BLArchivesLook
    {
        [ApiAttr("public.archives.look.get", "获取常用资料类别")]
        public CloudDataEntity Query()
        {
            CloudDataEntity result = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DAArchivesLook da = new DAArchivesLook();
                int type = self.Get("code").ToInt32();
                result.Data = da.Query(db, type, self.Params);
            }
            return result;
        }
    }
}
