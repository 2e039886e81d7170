/*
 * Imitates Prism's payload event, calling each subscriber inline, on a task, or through the UI
 * context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    /// <summary>
    /// Thread a subscriber is called on.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// Event with a payload; subscribers are held by strong reference.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<KeyValuePair<Action<TPayload>, ThreadOption>> mSubscribers = new List<KeyValuePair<Action<TPayload>, ThreadOption>>();

        public void Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// keepSubscriberReferenceAlive is ignored and every action is held strongly, whereas Prism
        /// keeps only a weak reference when it is false.
        /// </summary>
        public void Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            lock (mSubscribers)
            {
                mSubscribers.Add(new KeyValuePair<Action<TPayload>, ThreadOption>(action, threadOption));
            }
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (mSubscribers)
            {
                mSubscribers.RemoveAll(s => s.Key == action);
            }
        }

        public void Publish(TPayload payload)
        {
            KeyValuePair<Action<TPayload>, ThreadOption>[] subscribers;
            lock (mSubscribers)
            {
                subscribers = mSubscribers.ToArray();
            }
            foreach (KeyValuePair<Action<TPayload>, ThreadOption> s in subscribers)
            {
                Action<TPayload> action = s.Key;
                if (s.Value == ThreadOption.BackgroundThread)
                {
                    Task.Run(() => action(payload));
                }
                else if (s.Value == ThreadOption.UIThread && UiContext != null)
                {
                    UiContext.Post(_ => action(payload), null);
                }
                else
                {
                    action(payload);
                }
            }
        }
    }
}
