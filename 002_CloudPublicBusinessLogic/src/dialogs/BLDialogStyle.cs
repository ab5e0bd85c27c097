using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;
namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("款式相关对话框")]
    public partial  class BLDialogStyle :BaseBusiness
    {
    }
}
