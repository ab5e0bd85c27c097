using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.archives;

namespace Cloud.Public.BusinessLogic.archives
{
    [ApiAttr("常用资料类别档案公共业务处理")]
    public partial class BLArchivesLook : BaseBusiness
    {

    }
}
