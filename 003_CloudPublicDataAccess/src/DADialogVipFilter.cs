/*
 * Builds the data behind the member filter dialog, and turns member criteria into tables of member
 * ids. getFilterData loads vip types, professions and sexes into one list, with codes 1001, 1002
 * and 1003 telling the groups apart. The two getVipTempTable methods run a SELECT INTO @@temptable
 * through SqlBuilderEntity and return its TableName, so later queries can join on the chosen ids.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess
{
    /// <summary>
    /// 会员筛选
    /// </summary>
    public class DADialogVipFilter
    {
        /// <summary>
        /// 获得选择页面的筛选数据
        /// </summary>
        public DbArray getFilterData(DbBase db, CloudParamEntity p)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity(db, p);
            // For Customer users, the vip types are limited to ids whose row in ##power@viptype
            // has access=1. All other user types see every active vip type.
            if (p.UserType == EnumUserType.Customer)
            {
                sql.AppendLine(@"IF OBJECT_ID('tempdb..#list')<>0 DROP TABLE #list;
CREATE TABLE #list(id VARCHAR(100),code INT,value VARCHAR(300));
INSERT INTO #list(id,code,value)
SELECT id,1001 AS code,code+' '+name AS value
FROM dbo.vip_type a WHERE states = 1
and a.id in(select id from ##power@viptype t1 where t1.access=1)
ORDER BY a.code;

--获取会员所在职业
INSERT INTO #list(id,code,value)
SELECT st_profession,1002,st_profession AS value
FROM dbo.vip_user a
WHERE ISNULL(st_profession,'')<>''
GROUP BY a.st_profession
ORDER BY a.st_profession;

--获取会员性别
INSERT INTO #list(id,code,value)
SELECT a.st_sex,1003,st_sex AS value
FROM dbo.vip_user a
WHERE ISNULL(st_sex,'')<>''
GROUP BY a.st_sex
ORDER BY a.st_sex;

SELECT * FROM #list;
");
            }
            else
            {
                sql.AppendLine(@"IF OBJECT_ID('tempdb..#list')<>0 DROP TABLE #list;
CREATE TABLE #list(id VARCHAR(100),code INT,value VARCHAR(300));
INSERT INTO #list(id,code,value)
SELECT id,1001 AS code,code+' '+name AS value
FROM dbo.vip_type a WHERE states = 1

ORDER BY a.code;

--获取会员所在职业
INSERT INTO #list(id,code,value)
SELECT st_profession,1002,st_profession AS value
FROM dbo.vip_user a
WHERE ISNULL(st_profession,'')<>''
GROUP BY a.st_profession
ORDER BY a.st_profession;

--获取会员性别
INSERT INTO #list(id,code,value)
SELECT a.st_sex,1003,st_sex AS value
FROM dbo.vip_user a
WHERE ISNULL(st_sex,'')<>''
GROUP BY a.st_sex
ORDER BY a.st_sex;

SELECT * FROM #list;
");
            }

            // Only the final SELECT returns rows: id, code and value for each entry.
            return sql.Query(null);
        }

        /// <summary>
        /// 从where语句生成temp表
        /// </summary>
        public string getVipTempTable(DbBase db, CloudParamEntity p, string where)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity(db, p);
            // The caller's where text is added after "where 1=1", so it must begin with "and" and
            // may refer to vip_user as a.
            sql.AppendLine(@"select id into @@temptable from vip_user a
where 1=1");
            sql.AppendLine(where);
            sql.Execute(null);
            return sql.TableName;
        }

        /// <summary>
        /// 将bton输入的会员信息转为会员ID临时表
        /// </summary>
        public string getVipTempTable2(DbBase db, CloudParamEntity p, DbArray list)
        {
            // Each input value is matched against vipcode or mobtel, so one list can hold both
            // member codes and phone numbers.
            SqlBuilderEntity sql = new SqlBuilderEntity(db, p);
            sql.AppendLine("create table #value(value varchar(100));");
            foreach (DbObject j in list)
            {
                // Single quotes are doubled so that each value stays a single T-SQL literal. A
                // null value becomes an empty string.
                sql.AppendLine("insert into #value(value)values('" + (j.GetString("value") ?? "").Replace("'", "''") + "');");
            }
            sql.AppendLine(@"select id into @@temptable 
from vip_user a where exists(select 1 from #value t1 where t1.value = a.vipcode or t1.value=a.mobtel);");
            sql.Execute(null);
            return sql.TableName;
        }

    }
}
