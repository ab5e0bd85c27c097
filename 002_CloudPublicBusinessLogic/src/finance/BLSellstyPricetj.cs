/*
 * Checks a document id and hands it to the matching DASellstyPricetj method for selling-price and
 * retail-price style records. Every public method does the same two steps: it checks the id
 * through self.CheckStringParams, then makes a new DASellstyPricetj and passes on the caller's
 * DbBase and id. The add methods also pass self.UserName; the delete methods do not.
 */
using Cloud.Public;
using Cloud.Public.DataAccess.finance;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.finance
{
    public class BLSellstyPricetj : BaseBusiness
    {

        /// <summary>
        /// Stores the caller's parameter entity in Params; nothing else is set up here.
        /// </summary>
        public BLSellstyPricetj(CloudParamEntity p)
        {
            this.Params = p;
        }

        public void AddSellPricefixSty(DbBase db, string id)
        {
            // The id is checked first, and the data-access call runs only after this line returns.
            self.CheckStringParams("业务单号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            // The current user name goes along with the id, which the matching delete does not
            // send.
            da.addSellPricefixSty(db, id, self.UserName);
        }

        public void DelSellPricefixSty(DbBase db, string id)
        {
            self.CheckStringParams("业务单号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.delSellPricefixSty(db, id);
        }
        /// <summary>
        /// Follows the same pattern as the fixed-price pair, but the id is checked under a
        /// different label text.
        /// </summary>
        public void AddSellPriceChangetjsty(DbBase db, string id)
        {
            self.CheckStringParams("单据编号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.addSellPriceChangetjsty(db, id, self.UserName);
        }
        public void DelSellPriceChangetjsty(DbBase db, string id)
        {
            self.CheckStringParams("单据编号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.delSellPriceChangetjsty(db, id);
        }
        public void AddRetailPricefixSty(DbBase db, string id)
        {
            self.CheckStringParams("业务单号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.addRetailPricefixSty(db, id, self.UserName);
        }
        public void DelRetailPricefixSty(DbBase db, string id)
        {
            self.CheckStringParams("业务单号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.delRetailPricefixSty(db, id);
        }
        public void AddRetailPriceTjSty(DbBase db, string id)
        {
            self.CheckStringParams("业务单号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.addRetailPriceTjSty(db, id, self.UserName);
        }
        /// <summary>
        /// The B and JG variants differ from AddRetailPriceTjSty only in which data-access method
        /// they call; the check and the arguments are the same.
        /// </summary>
        public void AddRetailPriceTjStyB(DbBase db, string id)
        {
            self.CheckStringParams("业务单号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.addRetailPriceTjStyB(db, id, self.UserName);
        }
        public void AddRetailPriceTjStyJG(DbBase db, string id)
        {
            self.CheckStringParams("业务单号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.addRetailPriceTjStyJG(db, id, self.UserName);
        }
        /// <summary>
        /// This is the only retail adjustment delete here; like the other deletes, it passes no
        /// user name.
        /// </summary>
        public void DelRetailPriceTjSty(DbBase db, string id)
        {
            self.CheckStringParams("业务单号", id, true, 301);
            DASellstyPricetj da = new DASellstyPricetj();
            da.delRetailPriceTjSty(db, id);
        }
    }
}
