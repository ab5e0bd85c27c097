/*
 * Loads the menu catalogue embedded in this assembly as a JSON resource and filters it by
 * application version. The resource is read and parsed on every call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Plat.DataAccess.DA
{
    public partial class DAMenuRegister
    {
        /// <summary>
        /// 标准菜单目录（随程序发布的 menus.json）；app_ver 非 0 时只取通用及该版本的菜单
        /// </summary>
        public List<PlatMenuEntity> GetMenuList(int app_ver, string appVersion)
        {
            using (Stream stream = typeof(DAMenuRegister).Assembly.GetManifestResourceStream("Cloud.Plat.DataAccess.menus.json"))
            using (StreamReader reader = new StreamReader(stream))
            {
                List<PlatMenuEntity> list = JsonHelper.JsonToModel<List<PlatMenuEntity>>(reader.ReadToEnd());
                // Example: app_ver 2 keeps verDefault items and items whose appversion casts to 2,
                // while app_ver 0 keeps every item.
                return list.Where(j => app_ver == 0 || j.appversion == EnumAppVersion.verDefault || (int)j.appversion == app_ver).ToList();
            }
        }
    }
}
