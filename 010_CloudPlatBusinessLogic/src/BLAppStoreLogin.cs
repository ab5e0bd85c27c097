/*
 * Defines two login-related endpoints. The login method checks that the account and password are
 * present and returns an entity carrying an empty message. The check method returns a new empty
 * entity.
 */
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;
using Cloud.Plat.DataAccess;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("App管理-登陆")]
    public class BLAppStoreLogin : BaseBusiness
    {
        #region 用户登陆
        [ApiAttr("plat.system.weixin.operator.user.login", "用户登陆")]
        public CloudDataEntity User_Login()
        {
            
            string wxwork = self.Get("wxwork").Value;
            string userid = self.Get("userid").Value;
            string pwd = self.Get("password").Value;
            string openid = self.Get("openid").Value;

            // Both checks pass the full message text and code 301. The account is checked before
            // the password, so when both are empty the account check runs first.
            self.CheckStringParams("登陆帐号不能为空！", userid, true, 301);
            self.CheckStringParams("登陆密码不能为空！", pwd, true, 301);


            //服务端重置密码
            string reSetPwd = "";
            string message = "";

            CloudDataEntity checkEntity = new CloudDataEntity();
            checkEntity.MessageInfo = message;

            // The returned entity carries only MessageInfo, set from message, with no Data.
            return checkEntity;
        }
        #endregion

        #region 检查用户状态
        [ApiAttr("plat.system.weixin.operator.user.check", "检查用户状态")]
        public CloudDataEntity User_OutLogin()
        {
            string token = self.Get("token").Value;
            CloudDataEntity cloudDataEntity = new CloudDataEntity();


            return cloudDataEntity;
        }

        #endregion
    }
}
