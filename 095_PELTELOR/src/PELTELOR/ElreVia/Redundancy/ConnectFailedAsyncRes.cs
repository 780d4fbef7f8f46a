using System;
using System.Threading;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// This is a strange implementation of an IAsyncResult to make use of the Async-Pattern,
    /// when a connect error occurs.
    /// </summary>
    class ConnectFailedAsyncRes : IAsyncResult
    {
        /// <summary>
        /// Every member reports an operation that has already finished, so a caller using the async
        /// pattern can treat a failed connect like any completed call.
        /// </summary>
        object _state;

        internal ConnectFailedAsyncRes(object state)
        {
            _state = state;
        }

        #region IAsyncResult Members

        public object AsyncState
        {
            get 
            {
                return _state;
            }
        }

        public bool CompletedSynchronously
        {
            get 
            {
                return true;
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                // A new handle is created on each read and is already signalled, so WaitOne on it
                // returns at once.
                return new ManualResetEvent(true);
            }
        }

        public bool IsCompleted
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
