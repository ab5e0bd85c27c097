/*
 * Queues work by inserting a row into plat_u_queue. The queue enum picks an API code, and the row
 * stores that code with the JSON parameters, req_no 1, issend false and the current local time.
 */
using System;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.domain
{
    [ApiAttr("公共业务-消息队列-业务处理")]
    public class BLQueueHelper
    {
        public void Add(DbFactory db, EnumQueue qtype, string paramjson)
        {
            var code = GetApiCode(qtype);
            // Enum values other than the two mapped below yield an empty code, so Add returns
            // without inserting.
            if (string.IsNullOrWhiteSpace(code)) return;
            db.Insert("plat_u_queue",
                new
                {
                    id = CloudHelper.NewId(),
                    req_no = 1,
                    apicode = code,
                    paramjson = paramjson,
                    issend = false,
                    input_date = DateTime.Now
                });
        }
        /// <summary>
        /// The two checks are independent ifs; a value matching neither leaves code as the empty
        /// string.
        /// </summary>
        private string GetApiCode(EnumQueue qtype)
        {
            string code = "";
            if (qtype == EnumQueue.queue_retail_get)
            {
                code = "queue.retail.report.data.get";
            }
            if(qtype==EnumQueue.queue_stock_records_get)
            {
                code = "queue.stock.records.data.get";
            }
            return code;
        }
    }
}
