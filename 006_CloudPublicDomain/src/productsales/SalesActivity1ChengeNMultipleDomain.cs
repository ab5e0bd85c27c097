/*
 * Stores the settings of one sales activity. When run, it sorts the candidate items by s_price but
 * changes no price on the sales order. The constructor keeps its arguments as given. ExecSales
 * calls AssembleStyleList, which sets the private MainList and AssiList, and then returns a result
 * object. In that result, list is the OrderSubList as passed in and exlist is a new empty array.
 * GetDiscountProduct is not supported and throws.
 */
using Cloud.Public.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cloud.Public.Domain.productsales
{
    /// <summary>
    /// Callers use the two override methods. The public properties have private setters, so they
    /// keep their constructor values for the life of the object.
    /// </summary>
    public class SalesActivity1ChengeNMultipleDomain:ISalesDomain
    {
        /// <summary>
        /// 暂时存放主销货区款号（降序排）
        /// </summary>
        private DbArray MainList;
        /// <summary>
        /// 暂时存放协销货区款号（降序排）
        /// </summary>
        private DbArray AssiList;
        /// <summary>
        /// 暂时存放登记区已执行的款号
        /// </summary>
        private int ExecRoute;

        public string Salessub_id { get; private set; }

        public string Order_id { get; private set; }

        public decimal InitPiece { get; private set; } = 0;

        public bool Bydateset { get; private set; }

        public bool Bytimeset { get; private set; }

        public DateTime Programme_begdate { get; private set; }

        public DateTime Programme_enddate { get; private set; }

        public DateTime Activity_begdate { get; private set; }

        public DateTime Activity_enddate { get; private set; }

        public string Activity_begtime { get; private set; }

        public string Activity_endtime { get; private set; }

        public bool Byallvipuser { get; private set; }

        public bool Byallstyle { get; private set; }

        public bool Byallassistyle { get; private set; }

        public DbArray MainStyleList { get; private set; }

        public DbArray AssiStyleList { get; private set; }

        public DbArray OrderSubList { get; private set; }

        public int Sales_order { get; private set; }

        /// <summary>
        /// 是否组合
        /// </summary>
        public bool Combination { get; private set; } = false;

        /// <summary>
        /// Each argument goes into the property of the same name with no checks. A null list shows
        /// up as an exception inside ExecSales, not here.
        /// </summary>
        public SalesActivity1ChengeNMultipleDomain(string salessub_id, string order_id, decimal initpiece,
                     bool bydateset,bool bytimeset,
                     DateTime programme_begdate,DateTime programme_enddate, DateTime activity_begdate, DateTime activity_enddate, string activity_begtime, string activity_endtime, 
                     bool byallvipuser, bool byallstyle, bool byallassistyle, 
                     DbArray mainStyleList, DbArray assiStyleList, DbArray orderSubList,int sales_order)
        {
            Salessub_id = salessub_id;
            Order_id = order_id;
            InitPiece = initpiece;
            Bydateset = bydateset;
            Bytimeset = bytimeset;
            Programme_begdate = programme_begdate;
            Programme_enddate = programme_enddate;
            Activity_begdate = activity_begdate;
            Activity_enddate = activity_enddate;
            Activity_begtime = activity_begtime;
            Activity_endtime = activity_endtime;
            Byallvipuser = byallvipuser;
            Byallstyle = byallstyle;
            Byallassistyle = byallassistyle;
            MainStyleList = mainStyleList;
            AssiStyleList = assiStyleList;
            OrderSubList = orderSubList;
            Sales_order = sales_order;
        }


        public override DbObject ExecSales()
        {
            DbObject dbret = new DbObject();
            // Builds the sorted MainList and AssiList from the current flags before the result
            // object is filled.
            AssembleStyleList();

            DbObject execlist = new DbObject();
            DbArray exlist = new DbArray();
            
            dbret.Add("order_id", Order_id);
            dbret.Add("salessub_id", Salessub_id);
            dbret.Add("cxsums", execlist.GetString("cxsums"));
            // givenums, ticket_id and centum are fixed at zero. This keeps the same result keys as
            // the other activity types in this namespace.
            dbret.Add("givenums", 0);
            dbret.Add("yhsums", execlist.GetString("yhsums"));
            dbret.Add("ticket_id", 0);
            dbret.Add("centum", 0);
            // exlist is a new empty array and list is the order unchanged, so a caller sees no
            // line repriced by this activity.
            dbret.Add("exlist", exlist);
            dbret.Add("list", OrderSubList);
            return dbret;
        }

        private void AssembleStyleList()
        {

            // bylist feeds the main list and baylist the assistant list. Each starts empty and is
            // replaced outright when its all-styles flag is set.
            DbArray bylist = new DbArray();
            DbArray baylist = new DbArray();
            // When Byallstyle is false, the candidates are the order lines, each wrapped in a new
            // DbObject. When it is true, the configured MainStyleList is used instead, whatever
            // was sold.
            if (!Byallstyle)
            {
                foreach (DbObject dbo in OrderSubList)
                {
                    bylist.Add(new DbObject(dbo));
                }
            }
            else
            {
                bylist = MainStyleList;
            }
            // Same choice for the assistant side, driven by Byallassistyle and AssiStyleList.
            if (!Byallassistyle)
            {
                foreach (DbObject dbo in OrderSubList)
                {
                    baylist.Add(new DbObject(dbo));
                }
            }
            else
            {
                baylist = AssiStyleList;
            }
            //价格排序字段
            string filter = "s_price";

            MainList = new DbArray();
            AssiList = new DbArray();
            // Sales_order below 2 sorts cheapest first; 2 or more sorts dearest first. For s_price
            // values 30, 10, 20 that gives 10, 20, 30 or 30, 20, 10. OrderBy is stable, so equal
            // prices keep their input order.
            MainList.AddRange(Sales_order < 2 ? bylist.OrderBy(i => i.GetDecimal(filter)) : bylist.OrderByDescending(i => i.GetDecimal(filter)));
            AssiList.AddRange(Sales_order < 2 ? baylist.OrderBy(i => i.GetDecimal(filter)) : baylist.OrderByDescending(i => i.GetDecimal(filter)));
        }

        public override DbObject GetDiscountProduct()
        {
            // Always throws, so callers must not ask this activity type for discount products.
            throw new NotSupportedException();
        }


    }
}
