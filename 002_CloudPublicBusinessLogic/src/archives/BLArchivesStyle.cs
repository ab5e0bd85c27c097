using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.archives;

namespace Cloud.Public.BusinessLogic.archives
{
    /// <summary>
    /// 款式档案公共业务方法
    /// </summary>
    [ApiAttr("款式档案公共业务方法")]
    public partial class BLArchivesStyle : BaseBusiness
    {
    }
}
