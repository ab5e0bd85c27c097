/*
 * Serves a set of depot and shop picker dialogs, one per API key in ApiAttr, all built on one
 * pattern. Each method opens a DbBase through self.GetDbBase(), creates a DADialogDepot and passes
 * the database and the request's self.Params to one of its query methods. It serializes the result
 * with JsonHelper.ModelToJson into the Data of a new CloudDataEntity. The using block disposes the
 * database object before the entity is returned. The methods share no state apart from what comes
 * from self.
 */
using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;
namespace Cloud.Public.BusinessLogic.dialogs
{
    /// <summary>
    /// 仓店对话框
    /// </summary>
     [ApiAttr("仓店对话框业务处理")]
    public class BLDialogDepot : BaseBusiness
    {
         [ApiAttr( "public.dialog.depot.single","单项选择仓店")]
        public CloudDataEntity QueryDepotSingle()
        {
            CloudDataEntity data = new CloudDataEntity();

            // The using block disposes the database object even when the query throws; it is
            // disposed before the JSON-filled entity is returned.
            using (DbBase db = this.self.GetDbBase())
            {
                DADialogDepot ddepot = new DADialogDepot();

                // All filtering comes from self.Params as passed to the data-access layer; this
                // method adds no checks or defaults of its own.
                data.Data = JsonHelper.ModelToJson(ddepot.queryDepotSingle(db, self.Params));

            }
            return data;
        }
        [ApiAttr("public.dialog.setdepot.single", "单项选择发货地")]
        public CloudDataEntity QuerySetdptSingle()
        {
            CloudDataEntity data = new CloudDataEntity();

            using (DbBase db = this.self.GetDbBase())
            {
                DADialogDepot ddepot = new DADialogDepot();

                data.Data = JsonHelper.ModelToJson(ddepot.querySetdptSingle(db, self.Params));

            }
            return data;
        }
        [ApiAttr("public.dialog.setdepot.single.pda", "PDA供应商/发货地/收获地权限")]
        public CloudDataEntity QuerySetdptSinglePDA()
        {
            CloudDataEntity data = new CloudDataEntity();

            using (DbBase db = this.self.GetDbBase())
            {
                DADialogDepot ddepot = new DADialogDepot();

                // Uses the same dialog key prefix as QuerySetdptSingle, but it calls powerPDA
                // rather than querySetdptSingle, so the rows come from a different query.
                data.Data = JsonHelper.ModelToJson(ddepot.powerPDA(db, self.Params));

            }
            return data;
        }
         [ApiAttr( "public.dialog.getdepot.single","单项选择收货地")]
        public CloudDataEntity QueryGetdptSingle()
        {
            CloudDataEntity data = new CloudDataEntity();

            using (DbBase db = this.self.GetDbBase())
            {
                DADialogDepot ddepot = new DADialogDepot();

                // Shares queryGetdptSingle with QueryGetdpt10Single; the two methods differ only
                // in the third argument, -1 here and 10 there.
                data.Data = JsonHelper.ModelToJson(ddepot.queryGetdptSingle(db, self.Params, -1));

            }
            return data;
        }
         [ApiAttr("public.dialog.getdepot10.single", "单项选择分公司仓")]
         public CloudDataEntity QueryGetdpt10Single()
         {
             CloudDataEntity data = new CloudDataEntity();

             using (DbBase db = this.self.GetDbBase())
             {
                 DADialogDepot ddepot = new DADialogDepot();

                 // Same query as QueryGetdptSingle, with 10 as the third argument in place of -1.
                 data.Data = JsonHelper.ModelToJson(ddepot.queryGetdptSingle(db, self.Params, 10));

             }
             return data;
         }

         [ApiAttr("public.dialog.outdepot.single", "选择退货仓")]
         public CloudDataEntity QueryOutdepot()
         {
             CloudDataEntity data = new CloudDataEntity();

             using (DbBase db = this.self.GetDbBase())
             {
                 DADialogDepot ddepot = new DADialogDepot();

                 // Only this method calls queryOutdepot; it follows the same open, query,
                 // serialize and dispose pattern.
                 data.Data = JsonHelper.ModelToJson(ddepot.queryOutdepot(db, self.Params));

             }
             return data;
         }
         [ApiAttr("public.dialog.depotzb.single", "单项选择发货地")]
         public CloudDataEntity GetzbSingle()
         {
             CloudDataEntity data = new CloudDataEntity();

             using (DbBase db = this.self.GetDbBase())
             {
                 DADialogDepot ddepot = new DADialogDepot();

                 // Called through its own API key, though its description matches
                 // QuerySetdptSingle; the rows come from GetzbSingle.
                 data.Data = JsonHelper.ModelToJson(ddepot.GetzbSingle(db, self.Params));

             }
             return data;
         }

         [ApiAttr("public.dialog.zbshop.single", "单项选择公司店铺")]
         public CloudDataEntity GetShopSingle()
         {
             CloudDataEntity data = new CloudDataEntity();

             using (DbBase db = this.self.GetDbBase())
             {
                 DADialogDepot ddepot = new DADialogDepot();

                 // Returns whatever GetShopSingle yields for the current parameters, serialized to
                 // JSON.
                 data.Data = JsonHelper.ModelToJson(ddepot.GetShopSingle(db, self.Params));

             }
             return data;
         }

         [ApiAttr("public.dialog.zbhouse.single", "单项选择公司仓库")]
         public CloudDataEntity GetHouseSingle()
         {
             CloudDataEntity data = new CloudDataEntity();

             using (DbBase db = this.self.GetDbBase())
             {
                 DADialogDepot ddepot = new DADialogDepot();

                 // Last of the pickers; it differs from GetShopSingle only in the data-access
                 // method it calls.
                 data.Data = JsonHelper.ModelToJson(ddepot.GetHouseSingle(db, self.Params));

             }
             return data;
         }
    }
}
