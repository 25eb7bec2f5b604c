// Stand-in for Caliburn.Micro 3's coroutine types (the package is not served): the members
// ZalmeVia's BackgroundCoRoutine uses, written from their use.
using System;

namespace Caliburn.Micro
{
    public interface IResult
    {
        void Execute(CoroutineExecutionContext context);

        event EventHandler<ResultCompletionEventArgs> Completed;
    }

    public class CoroutineExecutionContext
    {
    }

    public class ResultCompletionEventArgs : EventArgs
    {
        /// <summary>
        /// The exception the result failed with; null when it succeeded.
        /// </summary>
        public Exception Error;
    }
}
