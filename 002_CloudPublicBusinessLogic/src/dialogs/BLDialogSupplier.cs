using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;

namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("供应商选择对话框业务处理")]
    public partial class BLDialogSupplier : BaseBusiness
    {

    }
}
