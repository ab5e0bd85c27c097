/*
 * Declares a helper class that has only a parameterless constructor and no other members.
 */
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.Util;

namespace Cloud.Public.Entity
{
    public class DbArrayHelper
    {
        public DbArrayHelper()
        {
        }

    }
}
