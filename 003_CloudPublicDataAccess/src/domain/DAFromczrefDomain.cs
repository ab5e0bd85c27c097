/*
 * Maintains u_form_refsub rows keyed by code, where the quantity column is chosen at runtime by
 * name. Callers use exists to choose between add, which creates the row, and edit, which
 * accumulates into it. Column names go through QuoteName because they cannot be bound as
 * parameters.
 */
namespace Cloud.Public.DataAccess.domain
{
    using System;

    public class DAFromczrefDomain
    {
        public bool exists(DbFactory db, string cz_id)
        {
            string query = "select code from u_form_refsub where code = @cz_id";
            return db.ExistsSql(query, new object[] { new { cz_id = cz_id } });
        }

        public void add(DbFactory db, string cz_id, string f_name, int nums)
        {
            string column = QuoteName(f_name);
            string query = "insert into u_form_refsub(code," + column + ",cr_date)\r\nvalues(@cz_id,@nums,getdate());";
            db.Execute(query, new object[] { new { cz_id = cz_id, nums = nums } });
        }

        public void edit(DbFactory db, string cz_id, string f_name, int nums)
        {
            string column = QuoteName(f_name);
            // Both sides go through isnull, so a null column plus 4 stores 4 rather than null.
            string query = "update u_form_refsub\r\nset " + column + "=isnull(" + column + ",0)+isnull(@nums,0)\r\nwhere code = @cz_id;";
            db.Execute(query, new object[] { new { cz_id = cz_id, nums = nums } });
        }

        private static string QuoteName(string name)
        {
            // Brackets the name and doubles each "]", so a]b becomes [a]]b].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
