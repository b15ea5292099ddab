/*
 * A BackgroundWorker whose running DoWork can be stopped by force. OnDoWork records the thread
 * that runs the handlers, and Abort raises a thread abort on that thread, which OnDoWork turns
 * into a cancelled result instead of an unhandled exception.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace VcrUtilsLib
{
    public class AbortableBackgroundWorker : BackgroundWorker
    {
        /// <summary>
        /// Holds a value only while the DoWork handlers run; it is null before the start and after
        /// they finish, so Abort does nothing then.
        /// </summary>
        private Thread workerThread;

        public string Name = Guid.NewGuid().ToString();

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            workerThread = Thread.CurrentThread;
            try
            {
                base.OnDoWork(e);
            }
            catch (ThreadAbortException)
            {
                e.Cancel = true; //We must set Cancel property to true!
                Thread.ResetAbort(); //Prevents ThreadAbortException propagation
            }
            finally
            {
                workerThread = null;
            }
        }


        public void Abort()
        {
            if (workerThread != null)
            {
                workerThread.Abort();
                workerThread = null;
            }
        }

    }
}
