/*
 * Wraps an action in a task that is not yet started; the task times the action, records success or
 * the exception text, and writes one row to the log_api_invoke_system table through DbLog.
 * Construction schedules nothing, work begins only when Start is called, and Task.Start throws if
 * it is called twice.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;


namespace Cloud.Public.Entity
{
    public class BLThreadExecute
    {

        private Task _task;
        /// <summary>
        /// 构造
        /// </summary>
        public BLThreadExecute(string api_code,Action action)
        {
            _api_code = api_code;
            _task = new Task(() =>
            {
                var sw = new Stopwatch();
                int result_flag = 1;
                var result_info = "True";
                try
                {
                    sw.Start();
                    action.Invoke();
                }
                catch (Exception ex)
                {
                    // Exceptions from the action never escape the task; a failure is logged with
                    // result_flag 0 and the full exception text, and a success with flag 1 and
                    // 'True'.
                    result_info = ex.ToString();
                    result_flag = 0;
                }
                sw.Stop();

                try
                {
                    //增加异步日志线程
                    var obj = new {
                        api_code = _api_code,
                        in_date = DateTime.Now,
                        out_date = DateTime.Now,
                        result_flag = result_flag,
                        time_ms = sw.ElapsedMilliseconds,
                        result_info = result_info
                    };

                    // in_date and out_date are both taken after the action finishes, so the
                    // duration appears only in time_ms; any logging failure is discarded by the
                    // empty catch.
                    using (DbLog db = new DbLog(new CloudParamEntity()))
                    {
                        db.Insert("log_api_invoke_system", obj);
                    }
                }
                catch (Exception)
                {
                }
            });
        }
        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            _task.Start();
        }

        private string _api_code;
    }
}
