/*
 * Checks for and adds seat rows for a code through DAStyleSeat. AddSeatItem does nothing when
 * seat_id is null, empty or whitespace. Otherwise it inserts a row with a new id, nums 0 and the
 * current date and user, without consulting ExistsSeat, so avoiding duplicates means calling
 * ExistsSeat first.
 */
using Cloud.DataService.DataAccess;
using Cloud.Public.Entity;

namespace Cloud.DataService.BusinessLogic
{
    public class DSStyleSeat : Cloud.Public.Entity.BaseBusiness
    {
        public DSStyleSeat(Cloud.Public.CloudParamEntity p)
        {
            this.Params = p;
        }

        /// <summary>
        /// 检查是否存在
        /// </summary>
        public bool ExistsSeat(Cloud.Public.DbFactory db, string code, string seat_id)
        {
            DAStyleSeat d = new DAStyleSeat();
            return d.exists(db, code, seat_id);
        }

        /// <summary>
        /// 增加座位条码
        /// </summary>
        public void AddSeatItem(Cloud.Public.DbBase db, string code, string seat_id)
        {
            if (!string.IsNullOrWhiteSpace(seat_id))
            {
                DAStyleSeat d = new DAStyleSeat();
                d.addItem(db, new
                {
                    id = Cloud.Public.CloudHelper.NewId(),
                    code = code,
                    seat_id = seat_id,
                    nums = 0,
                    make_date = this.self.GetDate,
                    make_user_id = this.self.UserName
                });
            }
        }


    }
}
