/*
 * Wraps an Entity Framework DbContext as a unit of work: callers work through Context, call Commit
 * to persist it, then Dispose to close and release the connection and the context. The semaphored
 * variant starts a database transaction as soon as it is built. Its Commit saves, then commits
 * that transaction, behind a one-slot semaphore, so commits on the same instance run one after
 * another. Both Dispose methods close and dispose the connection before disposing the context
 * itself.
 */
using System;
using System.Data.Entity;
using VcrApp.Entities.ServiceEntities;
using System.Threading;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Models
{
    public class TransactionObject<T> : ITransactionObject<T>, IDisposable where T : DbContext
    {
		#region Members

        public T Context { get; set; }

	    #endregion

	    #region Constructor

        public TransactionObject(T context)
        {
            Context = context;
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Saves pending changes of the context.
        /// </summary>
        public void Commit()
        {
            Context.SaveChanges();
        }

        public virtual void Dispose()
        {
            Context.Database.Connection.Close();
            Context.Database.Connection.Dispose();
            Context.Dispose();
        }

        #endregion
    }

    public class SemaphoredTransactionObject<T> : TransactionObject<T> where T : DbContext
    {
		#region Members

        /// <summary>
        /// Hides the base Context rather than overriding it, and the constructor assigns both to
        /// the same context.
        /// </summary>
        public new T Context { get; set; }
        /// <summary>
        /// Initial and maximum count are both 1, so at most one thread is inside Commit for this
        /// instance; each instance has its own semaphore.
        /// </summary>
        private Semaphore _semaphore = new Semaphore(1, 1);
        private DbContextTransaction _transaction;

	    #endregion

        #region Constructor

        public SemaphoredTransactionObject(T context) : base(context)
        {
            Context = context;
            // The transaction starts at construction, so all work done through Context up to
            // Commit belongs to it.
            _transaction = Context.Database.BeginTransaction();
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Saves pending changes and commits the transaction, one caller at a time.
        /// </summary>
        public new void Commit()
        {
            try
            {
                Console.WriteLine("semaphore waiting");
                _semaphore.WaitOne();
                Console.WriteLine("saving");
                Context.SaveChanges();
                Console.WriteLine("commiting");
                _transaction.Commit();
                Console.WriteLine("done");
            }
            catch (Exception e)
            {
          		LogsController.Write(GetType(), e);
                throw;
            }
            finally
            {
                Console.WriteLine("semaphore release");
                // Released in finally, so a failing save or commit, which is logged and rethrown,
                // still frees the slot for the next caller.
                _semaphore.Release();
            }
        }

        public override void Dispose()
        {
            // The transaction is disposed before its connection is closed, since it is bound to
            // that connection.
            _transaction.Dispose();
            _semaphore.Dispose();
            Context.Database.Connection.Close();
            Context.Database.Connection.Dispose();
            Context.Dispose();
        }

        #endregion
    }
}
