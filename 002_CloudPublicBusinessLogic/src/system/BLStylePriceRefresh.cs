/*
 * Two endpoints refresh data on a single bill, named by the "id" and "menuid" request values. Both
 * check those values with error code 301 and run BLFormCheckPublic.CheckBillStates before writing
 * anything. RefreshPrice hands the price work to BLStylePriceRefreshPublic.RefreshPricePublic.
 * RefreshLogistics works inside one transaction: it clears the bill's depot logistics rows, maps
 * the menu id to the bill's main table, and has AddLogistics insert one new logistics row built
 * from the bill's sending and receiving depots.
 */
using Cloud.Public.BusinessLogic.form;
using Cloud.Public.DataAccess.system;
using System.Text;

namespace Cloud.Public.BusinessLogic.system
{
    [ApiAttr("单据款式价格刷新公共业务处理")]
    public class BLStylePriceRefresh : Entity.BaseBusiness
    {
        [ApiAttr("public.system.refreshprice.edit", "刷新单据价格信息")]
        public void RefreshPrice()
        {
            using (DbBase db = self.GetDbBase())
            {
                //单据ID、单据类型
                string id = self.Params.Get("id").Value;
                // id is read from Params, while menuid comes from self.Get and is converted with
                // ToInt32.
                var menuid = self.Get("menuid").ToInt32();

                this.self.CheckStringParams("单据编号", id, true, 301);

                this.self.CheckIntParams("单据类型", menuid, true, 301);

                BLFormCheckPublic _publicCheck = new BLFormCheckPublic(this.self.Params);
                // The state check runs before the refresh, so no price write happens until it has
                // been called for this bill.
                _publicCheck.CheckBillStates(db, id);

                BLStylePriceRefreshPublic _public = new BLStylePriceRefreshPublic(this.self.Params);
                // The bill id and menu id are passed on unchanged; the helper chooses tables and
                // prices from them.
                _public.RefreshPricePublic(db, id, menuid);
            }
        }

        [ApiAttr("public.system.refresh.logistics.edit", "刷新单据物流信息")]
        public void RefreshLogistics()
        {
            using (DbBase db = self.GetDbBase())
            {
                //单据ID、单据类型
                string id = self.Params.Get("id").Value;
                var menuid = self.Get("menuid").ToInt32();

                this.self.CheckStringParams("单据编号", id, true, 301);

                this.self.CheckIntParams("单据类型", menuid, true, 301);

                // This DA instance is used only for the clear; AddLogistics creates its own.
                DAStylePriceRefresh da = new DAStylePriceRefresh();

                BLFormCheckPublic _publicCheck = new BLFormCheckPublic(this.self.Params);
                _publicCheck.CheckBillStates(db, id);

                string table_main = "";

                //刷新同一个事务开新链接处理，会产生锁表
                db.BeginTransaction();

                // The clear runs for every menu id, including ones that match no case below. Such
                // a call commits the clear and adds no new row.
                da.ClearDepotLogistics(db, id);
                // Each case group only picks the main table that holds the bill header. For
                // example, 3001009 selects "u_sell", and 2001006 selects "u_move".
                switch (menuid)
                {
                    case 1020101:
                    case 1020102:
                    case 1020103:
                    case 1020104:
                    case 1020105:
                    case 2001004:
                    case 2001005:
                    case 3001001:
                    case 3001002:
                    case 3001005:
                    case 3001006:
                    case 3001007:
                        table_main = "u_indent";
                        AddLogistics(db, table_main, id);
                        break;
                    case 1021001:
                    case 3001008:
                        table_main = "u_quota";
                        AddLogistics(db, table_main, id);
                        break;
                    case 1021002:
                    case 3001009:
                        table_main = "u_sell";
                        AddLogistics(db, table_main, id);
                        break;
                    case 1022001:
                    case 3001017:
                        table_main = "u_moveplan";
                        AddLogistics(db, table_main, id);
                        break;
                    // These ids read the same "u_moveplan" table as 1022001 and 3001017.
                    case 1022002:
                    case 3001038:
                        table_main = "u_moveplan";
                        AddLogistics(db, table_main, id);
                        break;
                    case 1022003:
                    case 2001006:
                    case 3001018:
                        table_main = "u_move";
                        AddLogistics(db, table_main, id);
                        break;
                    case 1022005:
                    case 2001008:
                    case 3001036:
                    case 3001039:
                        table_main = "u_msell";
                        AddLogistics(db, table_main, id);
                        break;
                }

                // The clear and the insert are committed together on the same connection.
                db.Commit();
            }
        }

        /// <summary>
        /// The method reads the bill header row from table_main by id. It loads the sending depot
        /// from setdepot_id and the receiving depot from depot_id, then stores one logistics row
        /// with the depot names, contacts, regions, phones and addresses.
        /// </summary>
        private void AddLogistics(DbBase db, string table_main, string id)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            DbObject row = da.GetTableInfo(db, table_main, id);

            // The same depot id is passed in both argument positions of getDepot.
            var setdepot = da.getDepot(db, row.GetString("setdepot_id"), row.GetString("setdepot_id"));
            var depot = da.getDepot(db, row.GetString("depot_id"), row.GetString("depot_id"));

            // For each side, the name is f_name unless that is null or whitespace, in which case
            // s_name is used. For example, f_name " " with s_name "A" gives "A". bill_date and
            // create_date both take self.GetDate.
            da.addItem(db, new
            {
                id = self.NewId,
                bill_id = id,
                bill_date = self.GetDate,
                send_name = string.IsNullOrWhiteSpace(setdepot.GetString("f_name")) ? setdepot.GetString("s_name") : setdepot.GetString("f_name"),
                send_contact = setdepot.GetString("st_lx_name"),
                send_province = setdepot.GetString("st_province"),
                send_city = setdepot.GetString("st_city"),
                send_district = setdepot.GetString("st_district"),
                send_phone = setdepot.GetString("st_phone"),
                send_address = setdepot.GetString("st_add"),
                receive_name = string.IsNullOrWhiteSpace(depot.GetString("f_name")) ? depot.GetString("s_name") : depot.GetString("f_name"),
                receive_contact = depot.GetString("st_lx_name"),
                receive_province = depot.GetString("st_province"),
                receive_city = depot.GetString("st_city"),
                receive_district = depot.GetString("st_district"),
                receive_phone = depot.GetString("st_phone"),
                receive_address = depot.GetString("st_add"),
                create_date = self.GetDate,
                create_user = self.UserName
            });
        }
    }
}
