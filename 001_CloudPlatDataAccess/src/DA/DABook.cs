/*
 * Data access for the plat_book table. checkdata rejects a name, bookid or password that is
 * already used by another row. add, edit and del write by id, and query lists books with optional
 * filters. add and edit do no checking themselves, so duplicates are caught only when checkdata
 * runs before them.
 */
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic;


namespace Cloud.Plat.DataAccess.DA
{
    public class DABook
    {
        public void checkdata(DbMaster db, object where)
        {
            //1、检查名称是否重复

            if (db.ExistsSql("select 1 from plat_book where id<>@id and name=@name", where))
            {
                throw new ResultException("名称不能重复！");
            }

            //2.检查编号是否重复
            if (db.ExistsSql("select 1 from plat_book where id<>@id and bookid=@bookid", where))
            {
                throw new ResultException("编号不能重复！");
            }

            //3、检查授权码是否重复
            if (db.ExistsSql("select 1 from plat_book where id<>@id and password=@password", where))
            {
                throw new ResultException("授权码不能重复！");
            }
        }


        public void add(DbMaster db, object data)
        {
            db.Insert("plat_book", data);
        }

        public void del(DbMaster db, string id)
        {
            db.Delete("plat_book", new { id=id});
        }

        public void edit(DbMaster db, object data, string id)
        {
           db.Update("plat_book", data, new { id = id });
        }

        public DbArray query(DbMaster db, CloudParamEntity p)
        {
            var sb = new StringBuilder();
            // The 1=1 base lets each optional filter start with "and". For example, when only
            // filter_search "A1" is given, the SQL becomes where 1=1 and (bookid like '%A1%' or
            // name like '%A1%') order by bookid.
            sb.AppendLine("select * from plat_book where 1=1 ");
            if (p.CheckParameter("states"))
            {
                sb.AppendLine(" and states=@states");
            }
            if (p.CheckParameter("filter_search"))
            {
                sb.AppendLine(" and (bookid like '%'+@filter_search+'%' or name like '%'+@filter_search+'%')");
            }
            sb.AppendLine(" order by bookid;");
            // Both values are bound on every call, but the SQL refers only to those whose filter
            // was appended above.
            return db.Query(sb.ToString(), new { states=p.Get("states").ToInt32() ,filter_search=p.Get("filter_search").Value});
        }
    }
}
