/*
 * ThreadBase wraps one background thread that runs the subclass's run method; ThreadLog uses it to
 * insert a DbObject into log_api_invoke_system off the caller's thread.
 */
using System;
using System.Threading;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 线程基类
    /// </summary>
    public abstract class ThreadBase
    {
        /// <summary>
        /// 线程启动方法
        /// </summary>
        public void start()
        { 
            if (thed==null)
            {
                thed = new Thread(run);
            }
            // A background thread does not keep the process alive; calling start a second time on
            // the same object restarts an already started Thread, which .NET rejects with
            // ThreadStateException.
            thed.IsBackground = true;
            thed.Start();
        }

        /// <summary>
        /// 线程方法
        /// </summary>
        public abstract void run();

        private Thread thed = null;

    }


    /// <summary>
    /// 日志线程
    /// </summary>
    public class ThreadLog : ThreadBase
    {
        DbObject obj;
        public ThreadLog(DbObject obj)
        {
            this.obj = obj;
        }

        public override void run()
        {
            // Exceptions are swallowed, so an unhandled one cannot end the process from this
            // thread, and a failed insert leaves no trace.
            try
            {
                using (DbLog db = new DbLog(new CloudParamEntity()))
                {
                    db.Insert("log_api_invoke_system", obj);
                    db.Dispose();
                }
            }
            catch (Exception)
            { 
                
            }
        }
    }
}
