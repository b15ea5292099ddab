/*
 * Contract for a disposable unit of work exposing a settable context of type T and a Commit step.
 */
using System;

namespace VcrApp.Code.Models
{
    public interface ITransactionObject<T> : IDisposable
    {
        T Context { get; set; }
        void Commit();
    }
}
