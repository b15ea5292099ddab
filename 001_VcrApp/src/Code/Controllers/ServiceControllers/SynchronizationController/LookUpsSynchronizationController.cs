/*
 * Runs lookup synchronization through whatever bridge the caller passes and then raises IsDone, so
 * listeners hear about it only after the bridge's Synchronize call returns.
 */
using System;
using VcrApp.Code.Models;
using VcrApp.Entities.SystemEntities;
using PRIDALOR.PRIDALOR.Helpers;

namespace VcrApp.Code.Controllers.ServiceControllers.SynchronizationController
{
    public class LookUpsSynchronizationController
    {
        /// <summary>
        /// This is a public delegate field rather than an event, so any holder can replace it or
        /// invoke it.
        /// </summary>
        public EventHandler IsDone;

        public void SyncServiceInformation(ILookUpsSynchronizationBridge bridge)
        {
            bridge.Synchronize();

            // This point is reached only if Synchronize did not throw.
            if (IsDone != null)
            {
                IsDone(this, new EventArgs());
            }
        }
    }
}
