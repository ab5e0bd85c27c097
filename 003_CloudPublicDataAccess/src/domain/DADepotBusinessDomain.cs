/*
 * Adjusts quantity totals in dbo.s_depot_business, one row per formtype, depot_id and clothing_id,
 * from a batch of rows sent as a table-valued parameter. update adds each incoming nums to the
 * matching row, while delete subtracts it. When no row matches, both insert a new one, and delete
 * stores the negated quantity. Both pass one structured parameter to DbFactory.Execute2, so the
 * DataTable columns must fit the type_depot_businestype_dptget table type.
 */
namespace Cloud.Public.DataAccess.domain
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public class DADepotBusinessDomain
    {
        public void update(DbFactory db, DataTable data)
        {
            // ISNULL treats a null on either side as 0, so an existing 5 plus an incoming 3 gives
            // 8, and a null existing value plus 3 gives 3.
            string str = @"MERGE INTO dbo.s_depot_business AS aa
USING
(
    SELECT * FROM @type_depot_businestype_dptget
	) AS bb ON aa.formtype = bb.formtype AND aa.depot_id = bb.depot_id AND aa.clothing_id = bb.clothing_id
WHEN MATCHED THEN UPDATE SET aa.nums= ISNULL(aa.nums,0)+ISNULL(bb.nums,0),aa.update_date=GETDATE()
WHEN NOT MATCHED THEN INSERT(formtype,depot_id,clothing_id,nums,cr_date)
VALUES(bb.formtype,bb.depot_id,bb.clothing_id,bb.nums,GETDATE());";
            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter item = new SqlParameter();
            item.ParameterName = "@type_depot_businestype_dptget";
            // Structured with a TypeName sends the DataTable as a table-valued parameter, and
            // TypeName must name an existing database table type.
            item.SqlDbType = SqlDbType.Structured;
            item.TypeName = "type_depot_businestype_dptget";
            item.Value = data;
            parameters.Add(item);
            db.Execute2(str, parameters);
        }

        public void delete(DbFactory db, DataTable data)
        {
            // An existing 5 minus an incoming 3 gives 2; with no match, the new row gets -3 so
            // later additions net out.
            string str = @"MERGE INTO dbo.s_depot_business AS aa
USING
(
    SELECT * FROM @type_depot_businestype_dptget
	) AS bb ON aa.formtype = bb.formtype AND aa.depot_id = bb.depot_id AND aa.clothing_id = bb.clothing_id
WHEN MATCHED THEN UPDATE SET aa.nums= ISNULL(aa.nums,0) - ISNULL(bb.nums,0),aa.update_date=GETDATE()
WHEN NOT MATCHED THEN INSERT(formtype,depot_id,clothing_id,nums,cr_date)
VALUES(bb.formtype,bb.depot_id,bb.clothing_id,-1*bb.nums,GETDATE());";
            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter item = new SqlParameter();
            item.ParameterName = "@type_depot_businestype_dptget";
            item.SqlDbType = SqlDbType.Structured;
            item.TypeName = "type_depot_businestype_dptget";
            item.Value = data;
            parameters.Add(item);
            db.Execute2(str, parameters);
        }
    }
}
