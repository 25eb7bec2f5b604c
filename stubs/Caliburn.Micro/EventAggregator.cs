// Stand-in for Caliburn.Micro 3's event aggregator (the package is not served): the members
// ZalmeVia calls, written from their use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Caliburn.Micro
{
    public interface IHandle<TMessage>
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);

        /// <summary>
        /// Hands the message to every subscriber that handles its type, each call through marshal.
        /// </summary>
        void Publish(object message, Action<Action> marshal);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<object> subscribers = new List<object>();

        /// <summary>
        /// The aggregator is made on the UI thread, so that thread is where PublishOnUIThread delivers.
        /// </summary>
        public EventAggregator()
        {
            UIThread.Capture();
        }

        public void Subscribe(object subscriber)
        {
            if (!subscribers.Contains(subscriber))
                subscribers.Add(subscriber);
        }

        public void Publish(object message, Action<Action> marshal)
        {
            foreach (object subscriber in subscribers.ToList())
            {
                foreach (Type handler in subscriber.GetType().GetInterfaces())
                {
                    if (handler.IsGenericType && handler.GetGenericTypeDefinition() == typeof(IHandle<>) && handler.GetGenericArguments()[0].IsInstanceOfType(message))
                        marshal(() => handler.GetMethod("Handle").Invoke(subscriber, new[] { message }));
                }
            }
        }
    }

    public static class EventAggregatorExtensions
    {
        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, UIThread.Run);
        }
    }

    internal static class UIThread
    {
        private static SynchronizationContext context;
        private static Thread thread;

        internal static void Capture()
        {
            if (thread == null)
            {
                context = SynchronizationContext.Current;
                thread = Thread.CurrentThread;
            }
        }

        /// <summary>
        /// Runs the action directly on the UI thread or where there is no UI context, else sends it there.
        /// </summary>
        internal static void Run(Action action)
        {
            if (context == null || Thread.CurrentThread == thread)
                action();
            else
                context.Send(_ => action(), null);
        }
    }
}
