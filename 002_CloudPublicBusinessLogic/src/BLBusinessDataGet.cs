/*
 * Builds filtered queries for feature-page data. Each method takes base SQL from a
 * DABusinessSqlGet call and wraps it in a SqlBuilderEntity bound to the given database and
 * parameter set. It then narrows the query by every permission scope whose byCheck flag is set on
 * p, and appends optional where fragments for parameters that CheckParameter reports present.
 * Every method except GetStockRecordsSql then calls Execute with the named values and returns the
 * builder's TableName, not rows. GetStockRecordsSql returns the composed SQL text without running
 * it. The DbReport overloads repeat their DbBase counterparts step for step, differing only in the
 * database type handed to the builder.
 */
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;
using Cloud.Public.Domain;
using Cloud.Public.BusinessLogic;

namespace Cloud.Public.BusinessLogic
{
    /// <summary>
    /// 功能页面数据获取通用业务逻辑类
    /// </summary>
    public class BLBusinessDataGet : BaseBusiness
    {
        /// <summary>
        /// 获取进销存记账 SQL
        /// </summary>
        /// 
        public string GetStockRecordsSql(DbBase db, CloudParamEntity p)
        {
            // A new data-access object and builder are made per call, so no SQL or parameter state
            // carries over between requests on this instance.
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            // The base SQL must be appended first; the permission and filter steps below refer to
            // aliases a and c, which only exist in this base query.
            sb.Append(da.getStockRecordsSql());
            
            // 权限验证
            if (p.byCheckDepot)
            {
                // The column name passed here must match the alias used in the base SQL; changing
                // the base query's aliases means changing these strings too.
                sb.SetPowerDepot(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                // Only the condition text is added; this method never supplies values, so a caller
                // that runs the returned SQL must bind @filter_begdate and @filter_enddate itself
                // whenever filter_date is present.
                sb.AddWhere(" and a.sure_date between @filter_begdate and @filter_enddate");
            }

            // Returns composed SQL text rather than executing it, unlike every other method here,
            // which run the query and return a table name.
            return sb.ToSql();
        }

        /// <summary>
        /// 获取进销存记账
        /// </summary>
        /// 
        public string GetStockRecords(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            // Unlike GetStockRecordsSql, this uses the getStockRecords query and also executes it.
            sb.Append(da.getStockRecords());

            // 权限验证
            if (p.byCheckDepot)
            {
                sb.SetPowerDepot(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                // Like the other where fragments, this one begins with "and", so it extends a
                // condition already present rather than starting a new WHERE clause.
                sb.AddWhere(" and a.sure_date between @filter_begdate and @filter_enddate");
            }

            if (p.CheckParameter("filter_formtype"))
            {
                // Here the form-type filter compares a.formtype; GetOutdepot reuses the same
                // filter_formtype parameter but compares a.selltype.
                sb.AddWhere(" and a.formtype = @filter_formtype");
            }

            // All three values are passed even when their condition was not added. For example,
            // with only filter_date set, filter_formtype is still bound but never referenced by
            // the SQL.
            sb.Execute(new
            {
                filter_formtype = p.Get("filter_formtype").Value,
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            // The caller receives TableName from the builder after Execute, not a result set, and
            // reads the data through that name.
            return sb.TableName;
        }

        /// <summary>
        /// 获取进销存进货记录汇总
        /// </summary>
        /// 
        public string GetIndepot(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetIndepot());

            // 权限验证
            if (p.byCheckSupplier)
            {
                // Incoming-stock data is limited by both supplier and receiving-depot scopes. Each
                // scope applies only when its own flag is set, so either, both or neither may
                // restrict the query.
                sb.SetPowerSupplier(p, "a.supplier_id");
            }

            if (p.byCheckGetdpt)
            {
                // The receiving-depot scope is applied to a.depot_id, the same column the depot
                // scope uses in the stock-record queries.
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            // No filter_formtype is passed, because this query has no form-type condition.
            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取进销存出货记录汇总
        /// </summary>
        /// 
        public string GetOutdepot(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetOutdepot());

            // 权限验证
            if (p.byCheckSupplier)
            {
                // Outgoing data also checks supplier scope on a.supplier_id, so the base query
                // from GetOutdepot must expose that column under alias a.
                sb.SetPowerSupplier(p, "a.supplier_id");
            }

            if (p.byCheckGetdpt)
            {
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            if (p.CheckParameter("filter_formtype"))
            {
                // The outgoing filter reuses the filter_formtype parameter name but tests
                // a.selltype.
                sb.AddWhere(" AND a.selltype = @filter_formtype");
            }

            sb.Execute(new
            {
                filter_formtype = p.Get("filter_formtype").Value,
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取进销存调拨记录汇总
        /// </summary>
        /// 
        public string GetIndent(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetIndent());

            // 权限验证
            if (p.byCheckSetdpt)
            {
                // Transfer data is checked on both sides: the sending depot through a.setdepot_id
                // and the receiving depot through a.depot_id.
                sb.SetPowerSetdpt(p, "a.setdepot_id");
            }

            if (p.byCheckGetdpt)
            {
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            if (p.CheckParameter("d_type"))
            {
                // d_type is written without a table alias, so it must resolve to exactly one
                // column among the tables joined in the base query.
                sb.AddWhere(" AND d_type = @d_type");
            }

            // The d_type value comes from the parameter of the same name, matching @d_type in the
            // condition above.
            sb.Execute(new
            {
                d_type = p.Get("d_type").Value,
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取进销存买卖记录汇总
        /// </summary>
        /// 
        public string GetSell(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetSell());

            // 权限验证
            if (p.byCheckMerchant)
            {
                // Sell data applies up to four independent scopes: merchant, sending depot,
                // receiving depot and style. Each one is added only when its own flag is true.
                sb.SetPowerMerchant(p, "a.merchant_id");
            }

            if (p.byCheckSetdpt)
            {
                sb.SetPowerSetdpt(p, "a.setdepot_id");
            }

            if (p.byCheckGetdpt)
            {
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取进销存库存
        /// </summary>
        /// 
        public string GetStock(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            // The stock query exposes style under alias b, not c as the other queries do, so the
            // style scope below targets b.style_id.
            sb.Append(da.GetStock());

            // 权限验证
            if (p.byCheckDepot)
            {
                sb.SetPowerDepot(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                // Uses alias b to match the GetStock base query; passing c.style_id here would
                // point at an alias this query may not define.
                sb.SetPowerStyle(p, "b.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                // The stock query is filtered by a.sure_date like the record queries, so its base
                // SQL must carry a sure_date column on alias a.
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取供应商对账单
        /// </summary>
        /// 
        public string GetCertSupplier(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetCertSupplier());

            // 权限验证
            if (p.byCheckSupplier)
            {
                // Supplier statements check only supplier scope; no depot or style restriction is
                // applied.
                sb.SetPowerSupplier(p, "a.supplier_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取客户对账单
        /// </summary>
        /// 
        public string GetCertMerchant(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetCertMerchant());

            // 权限验证
            if (p.byCheckMerchant)
            {
                // Merchant statements likewise check only merchant scope.
                sb.SetPowerMerchant(p, "a.merchant_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取客户销售单据
        /// </summary>
        public string GetMSell(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetMSell());

            // 权限验证
            if (p.byCheckMerchant)
            {
                // Merchant sales documents combine merchant scope with receiving-depot and style
                // scopes, but not sending-depot scope.
                sb.SetPowerMerchant(p, "a.merchant_id");
            }

            if (p.byCheckGetdpt)
            {
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取客户销售单据
        /// </summary>
        public string GetMSellSet(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetMSellSet());

            // 权限验证
            if (p.byCheckSetdpt)
            {
                // Uses sending-depot scope instead of the merchant scope used by GetMSell,
                // although both are summarized as merchant sales documents.
                sb.SetPowerSetdpt(p, "a.setdepot_id");
            }

            if (p.byCheckGetdpt)
            {
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取物流公司配送单
        /// </summary>
        public string GetOutindentset(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            // Applies the same sending-depot, receiving-depot and style scopes and date filter as
            // GetMSellSet, over the GetOutindentset base query.
            sb.Append(da.GetOutindentset());

            // 权限验证
            if (p.byCheckSetdpt)
            {
                sb.SetPowerSetdpt(p, "a.setdepot_id");
            }

            if (p.byCheckGetdpt)
            {
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取客户账单记录
        /// </summary>
        public string GetMerchantAccountReords(DbBase db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetMerchantAccountReords());

            // 权限验证
            if (p.byCheckMerchant)
            {
                // Merchant account records apply merchant scope only.
                sb.SetPowerMerchant(p, "a.merchant_id");
            }

            // filter_jxc takes precedence over filter_date. When both are present, only records up
            // to the end date are kept, and the begin date is ignored. For example, filter_jxc
            // with an end date at month end selects everything confirmed on or before that day.
            if (p.CheckParameter("filter_jxc"))
            {
                sb.AddWhere(" and a.sure_date <= @filter_enddate");

                // The type filter is nested, so filter_jxc_type has effect only when filter_jxc is
                // also present; on its own it adds no condition.
                if (p.CheckParameter("filter_jxc_type"))
                {
                    sb.AddWhere(" and a.formtype = @filter_jxc_type");
                }
            }
            else if (p.CheckParameter("filter_date"))
            {
                // Reached only when filter_jxc is absent, so the full begin-to-end range applies
                // in that case.
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            // filter_jxc_type is bound by that name to match the @filter_jxc_type condition;
            // filter_begdate is passed even in the filter_jxc branch, where it goes unused.
            sb.Execute(new
            {
                filter_jxc_type = p.Get("filter_jxc_type").Value,
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }


        /// <summary>
        /// 获取进销存进货记录汇总
        /// </summary>
        /// 
        public string GetIndepot(DbReport db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            // Same steps as the DbBase GetIndepot; only the database object differs, so a change
            // to one version usually needs the same change in the other.
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetIndepot());

            // 权限验证
            if (p.byCheckSupplier)
            {
                sb.SetPowerSupplier(p, "a.supplier_id");
            }

            if (p.byCheckGetdpt)
            {
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取进销存出货记录汇总
        /// </summary>
        /// 
        public string GetOutdepot(DbReport db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            // Mirrors the DbBase GetOutdepot, including the selltype comparison for
            // filter_formtype.
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetOutdepot());

            // 权限验证
            if (p.byCheckSupplier)
            {
                sb.SetPowerSupplier(p, "a.supplier_id");
            }

            if (p.byCheckGetdpt)
            {
                sb.SetPowerGetdpt(p, "a.depot_id");
            }

            // 权限验证
            if (p.byCheckStyle)
            {
                sb.SetPowerStyle(p, "c.style_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            if (p.CheckParameter("filter_formtype"))
            {
                sb.AddWhere(" AND a.selltype = @filter_formtype");
            }

            sb.Execute(new
            {
                filter_formtype = p.Get("filter_formtype").Value,
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            return sb.TableName;
        }

        /// <summary>
        /// 获取供应商对账单
        /// </summary>
        /// 
        public string GetCertSupplier(DbReport db, CloudParamEntity p)
        {
            DABusinessSqlGet da = new DABusinessSqlGet();
            // Mirrors the DbBase GetCertSupplier: supplier scope plus the optional date range, run
            // against a DbReport.
            SqlBuilderEntity sb = new SqlBuilderEntity(db, p);

            sb.Append(da.GetCertSupplier());

            // 权限验证
            if (p.byCheckSupplier)
            {
                sb.SetPowerSupplier(p, "a.supplier_id");
            }

            // 查询条件判断
            if (p.CheckParameter("filter_date"))
            {
                sb.AddWhere(" AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            sb.Execute(new
            {
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value
            });

            // As in the other executing methods, the caller gets the builder's table name rather
            // than the rows themselves.
            return sb.TableName;
        }
    }
}
