/*
 * Each class opens a DbFactory on one database of the account set. All of them take their
 * connection string from the DbBase setting except DbTemp, which reads the DbTemp setting. Each
 * takes its database name from the matching CloudParamEntity field. DbMaster, DbPower and DbTemp
 * fall back to a configured name when that field is empty. The others pass the field unchanged,
 * and an empty name leaves the connection on the database named in the connection string.
 */
using System.Data.SqlClient;

namespace Cloud.Public
{
    /// <summary>
    /// 帐套基础数据库
    /// </summary>
    public class DbBase : DbFactory
    {
        public DbBase(CloudParamEntity p) : base(ConfigHelper.GetValue("DbBase"), p.BaseDb_name)
        {
        }

        /// <summary>
        /// Wraps an existing connection; DbFactory decides whether that object is shared or its
        /// string copied.
        /// </summary>
        public DbBase(SqlConnection con) : base(con)
        {
        }
    }

    /// <summary>
    /// 主控数据库（plat_*）
    /// </summary>
    public class DbMaster : DbFactory
    {
        /// <summary>
        /// MasterDB is the Initial Catalog of this same DbBase string, so this connects to the
        /// database the string already names.
        /// </summary>
        public DbMaster() : base(ConfigHelper.GetValue("DbBase"), CloudHelper.MasterDB())
        {
        }

        public DbMaster(CloudParamEntity p) : base(ConfigHelper.GetValue("DbBase"), Name(p.MasterDb_name, CloudHelper.MasterDB()))
        {
        }

        /// <summary>
        /// Fallback rule: Name("", "x") and Name(null, "x") give "x", while Name("y", "x") gives
        /// "y".
        /// </summary>
        internal static string Name(string name, string fallback)
        {
            return string.IsNullOrEmpty(name) ? fallback : name;
        }
    }

    /// <summary>
    /// 权限数据库
    /// </summary>
    public class DbPower : DbFactory
    {
        public DbPower(CloudParamEntity p) : base(ConfigHelper.GetValue("DbBase"), DbMaster.Name(p.PowerDb_name, CloudHelper.PowerDB()))
        {
        }
    }

    /// <summary>
    /// 临时数据库
    /// </summary>
    public class DbTemp : DbFactory
    {
        public DbTemp(CloudParamEntity p) : base(ConfigHelper.GetValue("DbTemp"), DbMaster.Name(p.TempDb_name, CloudHelper.TempDB()))
        {
        }
    }

    /// <summary>
    /// 日志数据库
    /// </summary>
    public class DbLog : DbFactory
    {
        public DbLog(CloudParamEntity p) : base(ConfigHelper.GetValue("DbBase"), p.LogDb_name)
        {
        }
    }

    /// <summary>
    /// 库存数据库
    /// </summary>
    public class DbStock : DbFactory
    {
        public DbStock(CloudParamEntity p) : base(ConfigHelper.GetValue("DbBase"), p.StockDb_name)
        {
        }
    }

    /// <summary>
    /// 报表数据库
    /// </summary>
    public class DbReport : DbFactory
    {
        public DbReport(CloudParamEntity p) : base(ConfigHelper.GetValue("DbBase"), p.ReportDb_name)
        {
        }
    }

    /// <summary>
    /// 标签数据库
    /// </summary>
    public class DbLabel : DbFactory
    {
        public DbLabel(CloudParamEntity p) : base(ConfigHelper.GetValue("DbBase"), p.LabelDb_name)
        {
        }
    }
}
