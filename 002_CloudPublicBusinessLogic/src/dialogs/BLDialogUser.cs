using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;

namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("选择用户对话框业务处理")]
    public partial class BLDialogUser : BaseBusiness
    {

    }
}
