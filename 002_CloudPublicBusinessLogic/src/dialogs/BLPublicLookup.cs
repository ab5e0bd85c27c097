using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;

namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("通用选择对话框-单选-业务处理")]
    public partial class BLPublicLookup : BaseBusiness
    {

    }
}
