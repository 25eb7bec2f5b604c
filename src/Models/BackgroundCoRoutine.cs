using System;
using System.ComponentModel;
using Caliburn.Micro;

namespace ZalmeVia.Models
{
    /// <summary>
    /// Class for starting background tasks asynchronously 
    /// </summary>
    public class BackgroundCoRoutine : IResult
    {
        private readonly Action action;

        public BackgroundCoRoutine(Action action)
        {
            this.action = action;
        }

        /// <summary>
        /// The empty handler means raising the event never needs a null check.
        /// </summary>
        public event EventHandler<ResultCompletionEventArgs> Completed = delegate { };

        public void Execute(CoroutineExecutionContext context)
        {
            using (var bw = new BackgroundWorker())
            {
                bw.DoWork += (s, e) => action();
                // Completed is raised even if the action threw, and then carries its error.
                bw.RunWorkerCompleted += (s, e) => Completed(this, new ResultCompletionEventArgs { Error = e.Error });
                bw.RunWorkerAsync();
            }
        }
    }
}
