using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.enums;

namespace Cloud.Public.BusinessLogic.archives
{
    [ApiAttr("档案标签公共业务处理")]
    public partial class BLArchivesLabel : BaseBusiness
    {
    }
}
