/*
 * Runs a function asynchronously and passes its result to a follow-up function on a worker thread.
 * InvokeAsync wraps both in an Awaitable. Its Invoke starts a task that begins the delegate with
 * BeginInvoke, then blocks on an AutoResetEvent until the completion callback stores the result.
 * The follow-up then receives that result, or default(T) if the function threw, and its own return
 * value is discarded.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;

namespace VcrApp.Code.Helpers
{
    static class AsyncHelper
    {
        public static void InvokeAsync<T,TResult>(this Func<T> method, Func<T, TResult> resultAntisipant)
        {
            Awaitable<T,TResult> awaitable = new Awaitable<T,TResult>(method, resultAntisipant);
            awaitable.Invoke();
        }
        private class Awaitable<T,TResult>
        {
            protected Func<T> _method;
            protected Func<T,TResult> _antisipant;
            protected AutoResetEvent _isDone = new AutoResetEvent(false);
            T _buffer;

            public Awaitable(Func<T> method, Func<T, TResult> antisipant)
            {
                _method = method;
                _antisipant = antisipant;
            }
            public void Invoke()
            {
                Task.Factory.StartNew(()=>
                    {
                        startTask(new AsyncCallback(loadingDone),new Object());
                        // Blocking here until loadingDone sets the event ensures _buffer is
                        // written before the follow-up reads it.
                        _isDone.WaitOne();
                        _antisipant(_buffer);
                    });
                
            }

            protected void startTask(AsyncCallback callback, Object state)
            {
                _method.BeginInvoke(new AsyncCallback(loadingDone),state);
            }
            void loadingDone(IAsyncResult result)
            {
                AsyncResult res = (AsyncResult)result;
                Func<T> caller = (Func<T>)res.AsyncDelegate;
                try
                {
                    // EndInvoke rethrows the function's exception, which is swallowed so the
                    // follow-up gets default(T), for example null for a reference type or 0 for
                    // int.
                    _buffer = (T)caller.EndInvoke(result);
                }
                catch (Exception)
                {
                    _buffer = default(T);
                }
                _isDone.Set();
            }
        }
    }
}
