using System;
using System.Collections.Concurrent;
using System.Threading;

namespace GATOOL
{
    /// <summary>
    /// Runs posted analytics sends one at a time on a background thread, in the order posted
    /// (GaDelaySendingDispatcher without the delay).
    /// </summary>
    public class GaSendingDispatcher
    {
        private readonly BlockingCollection<Action> dispatchQueue = new BlockingCollection<Action>();
        private Thread dispatchThread;

        public void Start()
        {
            if (dispatchThread != null && dispatchThread.IsAlive)
                return;
            dispatchThread = new Thread(() =>
            {
                foreach (Action action in dispatchQueue.GetConsumingEnumerable())
                {
                    action();
                }
            })
            {
                IsBackground = true,
                Name = "GA"
            };
            dispatchThread.Start();
        }

        public void PostTask(Action action)
        {
            dispatchQueue.Add(action);
        }
    }
}
