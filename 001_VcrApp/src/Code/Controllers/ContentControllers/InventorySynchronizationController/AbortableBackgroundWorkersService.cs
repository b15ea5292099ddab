/*
 * Tracks a group of AbortableBackgroundWorker instances so they can be aborted together and waited
 * on. Workers join through Add and leave through Remove. Cancel aborts them without removing them,
 * so WaitForBackgroundWorkers, which polls until the list is empty, returns only once each worker
 * has been removed. A worker that is never removed keeps that wait looping forever.
 */
using System.Collections.Generic;
using System.Threading;
using VcrUtilsLib;

namespace VcrApp.Code.Controllers.ContentControllers.InventorySynchronizationController
{
    public class AbortableBackgroundWorkersService
    {
        public List<AbortableBackgroundWorker> Workers;
        public int Sleep { get; set; }
        
        /// <summary>
        /// Sleep is the polling interval in milliseconds that Thread.Sleep uses in
        /// WaitForBackgroundWorkers.
        /// </summary>
        public static AbortableBackgroundWorkersService CreateService(int sleep)
        {
            return new AbortableBackgroundWorkersService()
            {
                Workers = new List<AbortableBackgroundWorker>(),
                Sleep = sleep
            };
        }
        
        public void Cancel()
        {
            // Aborted workers stay in the list, so the count does not drop here.
            if (Workers != null && Workers.Count > 0)
            {
                foreach (var worker in Workers)
                {
                    System.Console.WriteLine("cancel bgw" + worker.Name);
                    worker.Abort();
                }
            }
            System.Console.WriteLine("all bgw are cancelled");
        }
        
        public void Add(AbortableBackgroundWorker bgw)
        {
            if(Workers != null)
                Workers.Add(bgw);
        }
        
        public void Remove(AbortableBackgroundWorker bgw)
        {
            if (Workers != null && Workers.Count > 0)
            {
                System.Console.WriteLine("remove bgw");
                Workers.Remove(bgw);
            }
            else
            {
                System.Console.WriteLine("cant remove bgw");
            }
        }
        
        public void WaitForBackgroundWorkers()
        {
            // Unlike Add and Remove, this does not check Workers for null; it busy-polls every
            // Sleep milliseconds.
            while (Workers.Count > 0)
            {
                System.Console.WriteLine("wait for bgw");
                Thread.Sleep(Sleep);
            }
        }
    }
}
