// Shared by the stand-ins in stubs/Storage and stubs/Net for the XNA Begin*/End* pattern: every operation there
// finishes at once, so Begin* hands back an already completed IAsyncResult (after calling the callback, if any)
// and End* takes the result out of it.

namespace LorlaZa.Stubs
{
    using System;
    using System.Threading;

    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        private readonly object result;
        private ManualResetEvent waitHandle;

        private CompletedAsyncResult(object result, object state)
        {
            this.result = result;
            this.AsyncState = state;
        }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle
        {
            get { return LazyInitializer.EnsureInitialized(ref this.waitHandle, () => new ManualResetEvent(true)); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        /// <summary>Completes an operation with the given result and calls the callback, if any, before returning.</summary>
        internal static IAsyncResult Complete(object result, AsyncCallback callback, object state)
        {
            var asyncResult = new CompletedAsyncResult(result, state);
            if (callback != null)
            {
                callback(asyncResult);
            }

            return asyncResult;
        }

        internal static T End<T>(IAsyncResult asyncResult) where T : class
        {
            return (T)((CompletedAsyncResult)asyncResult).result;
        }
    }
}
