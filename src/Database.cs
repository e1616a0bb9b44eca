using System;

namespace Lannera.Afx.Services
{
    /// <summary>
    /// Base of the data access classes: owns the context and disposes it with itself.
    /// </summary>
    public abstract class Database<TContext> : IDisposable where TContext : IDisposable
    {

        #region Constructors

        protected Database(TContext context)
        {
            Context = context;
        }

        #endregion

        #region Public Properties

        public TContext Context { get; private set; }

        #endregion

        #region Public Methods

        public void Dispose()
        {
            Context.Dispose();
        }

        #endregion

    }
}
