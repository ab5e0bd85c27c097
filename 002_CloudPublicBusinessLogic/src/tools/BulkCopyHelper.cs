/*
 * Copies a DataTable into a newly created server table whose columns are all text, and returns
 * that table's name. Both public methods build a column list from the DataTable's column names and
 * have CreateTMP make the table through SqlBuilderEntity. They then stream the rows in with
 * SqlBulkCopy over the "DbTemp" connection string.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;

namespace Cloud.Public.BusinessLogic.tools
{
    /// <summary>
    /// Bulk Copy辅助类
    /// </summary>
    public class BulkCopyHelper
    {
        public string GetTMPtable(DataTable dt, BaseBusiness self)
        {
            string fields_type = string.Empty;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Every column becomes VARCHAR(333); doubling "]" keeps a name like a]b valid
                // inside brackets as [a]]b].
                fields_type += "[" + dt.Columns[i].ColumnName.Replace("]", "]]") + "] VARCHAR(333),";
            }

            using (DbBase db = self.GetDbBase())
            {
                // The bulk copy below opens its own "DbTemp" connection instead of using db, so
                // this table must be reachable from that connection.
                string tmpTable = CreateTMP(db, fields_type);

                using (SqlBulkCopy bulk = new SqlBulkCopy(ConfigHelper.GetValue("DbTemp")))
                {
                    // For 50 rows: Math.Max(100, 5) = 100, and 100 / 10 gives 10. For 5000 rows:
                    // Math.Max(100, 500) = 500, giving 50. The result is never below 10.
                    int BatchSize = Convert.ToInt32((Math.Max(100, dt.Rows.Count / 10) / 10));
                    bulk.BatchSize = BatchSize;
                    bulk.DestinationTableName = tmpTable;
                    bulk.WriteToServer(dt);
                }

                return tmpTable; 
            }
        }

        public string GetTMPtableMax(DataTable dt, BaseBusiness self)
        {
            string fields_type = string.Empty;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Like GetTMPtable, but each column is VARCHAR(max), and names are bracketed
                // without escaping.
                fields_type += "["+dt.Columns[i].ColumnName + "] VARCHAR(max),";
            }

            using (DbBase db = self.GetDbBase())
            {
                string tmpTable = CreateTMP(db, fields_type);

                using (SqlBulkCopy bulk = new SqlBulkCopy(ConfigHelper.GetValue("DbTemp")))
                {
                    int BatchSize = Convert.ToInt32((Math.Max(100, dt.Rows.Count / 10) / 10));
                    bulk.BatchSize = BatchSize;
                    bulk.DestinationTableName = tmpTable;
                    bulk.WriteToServer(dt);
                }

                return tmpTable;
            }

        }

        private string CreateTMP(DbFactory db, string fields_type)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // The SELECT INTO copies the empty #tmp's column layout into the table named by
            // @@temptable. #tmp is dropped first if it exists, so repeated calls on one connection
            // do not collide.
            sb.Sql.AppendLine(
 string.Format(
@"
IF OBJECT_ID(N'tempdb.dbo.#tmp') IS NOT NULL DROP TABLE #tmp;
CREATE TABLE #tmp
(
    {0}
)

SELECT *
INTO @@temptable
FROM #tmp
"
, fields_type
));

            sb.Execute(new { });


            // Callers use this name as the bulk copy destination.
            return sb.TableName;
        }
    }
}
