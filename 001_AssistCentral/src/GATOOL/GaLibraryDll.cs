/*
 * Holds the process-wide analytics state, the native entry points that send it, and a delaying
 * queue. GALibrary exposes one shared header, a send dispatcher and a delay dispatcher, all
 * static, and forwards the permission check to the application's singleton.
 * GaDelaySendingDispatcher runs posted actions on one background thread. It sleeps before each
 * action and drops any action that has newer work queued behind it. Shutdown stops the loop and
 * refuses new posts until Start is called again.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Threading;
using System.Collections.Concurrent;

namespace GATOOL
{
    public class GALibrary
    {
        
        
        public static GoogleAnalyzeHeader GAHeader = new GoogleAnalyzeHeader();
        public static GaSendingDispatcher GaDispatcher = new GaSendingDispatcher();

        /// <summary>
        /// With this 500 ms wait, a burst of posts runs only the item that is still alone in the
        /// queue when its wait ends.
        /// </summary>
        public static GaDelaySendingDispatcher GaDelayDispatcher = new GaDelaySendingDispatcher() { nSleepTime = 500 };

        /// <summary>
        /// Both imports pass the header and event objects to the native library with the cdecl
        /// convention; GAControll.Send ignores the returned Int32.
        /// </summary>
        [DllImport("LibUserCollect.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SendAnalyzeEvent(GoogleAnalyzeHeader pHeaderInfo, EventTracking pEventData);

        [DllImport("LibUserCollect.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SendExceptionEvent(GoogleAnalyzeHeader pHeaderInfo, ExceptionsInfo pExceptionsSetting);

        public static Boolean bIsAccesstoUse { get { return AssistCentral.Singleton.bIsGaAllowToSend; } }

    }



    public class GaDelaySendingDispatcher
    {
        /// <summary>
        /// True while the worker loop runs; it is set false when the loop exits and again by
        /// Shutdown.
        /// </summary>
        public Boolean bisRun;
        private BlockingCollection<CustomAction> dispatchQueue;
        private Boolean isShutdown;
        private Thread dispatchThread;
        private CancellationTokenSource cts;


        public String strUserName = "GA Delay";
        /// <summary>
        /// An item runs only if fewer than this many items remain queued after its wait; the
        /// default of 1 means the queue must be empty.
        /// </summary>
        public int nLessNumber = 1;
        public int nSleepTime = 200;
        object objLock = new object();
        Boolean bCanAdd = true;
        /// <summary>
        /// bIsShutDownAction marks the item that Shutdown queues to wake a blocked take.
        /// </summary>
        public struct CustomAction
        {
            public Action oAction;
            public Boolean bIsShutDownAction;
            
        };
        public GaDelaySendingDispatcher()
        {
            dispatchQueue = new BlockingCollection<CustomAction>();
            cts = new CancellationTokenSource();
            
        }

        public void Start()
        {
            isShutdown = false;
            bCanAdd = true;
            // A Shutdown left the token canceled; the new loop gets a fresh one.
            if (cts.IsCancellationRequested)
                cts = new CancellationTokenSource();
            // Start can be called on a running dispatcher; the old thread is aborted before the
            // new one starts.
            if (dispatchThread != null && dispatchThread.IsAlive)
                dispatchThread.Abort();
            dispatchThread = null;
            dispatchThread = new Thread(() =>
                 {
                     bisRun = true;
                     try
                     {
                         while (!isShutdown)
                         {
                             CustomAction oCustom;
                             // Waits up to one second, so the loop rechecks isShutdown even with
                             // an empty queue; a canceled token throws OperationCanceledException,
                             // which is caught below.
                             if (dispatchQueue.TryTake(out oCustom, 1000, cts.Token))
                             {
                                 if(oCustom.bIsShutDownAction)
                                 {
                                     // A marker left from an earlier Shutdown does not stop a
                                     // loop that Start began again.
                                     if (isShutdown)
                                         break;
                                     continue;
                                 }
                                 Thread.Sleep(this.nSleepTime);

                                 // Example: if A, B and C are posted together, two items remain
                                 // after A's wait, so A is dropped; B is dropped with one item
                                 // left; C runs with none left.
                                 if (dispatchQueue.Count < this.nLessNumber)
                                     oCustom.oAction();
                                 else
                                     oCustom.oAction = null;

                             }


                             if (isShutdown)
                                 break;
                         }

                     }
                     catch (OperationCanceledException e)
                     {
                         Console.WriteLine("Take operation was canceled. IsCancellationRequested={0}", cts.IsCancellationRequested);
                     }
                     bisRun = false;
                 })
            {
                IsBackground = true
            };
            
            dispatchThread.Start();
            dispatchThread.Name = strUserName;
        }

        public void Shutdown()
        {
            try
            {
                isShutdown = true;
                dispatchQueue.Add(new CustomAction
                {
                    oAction = () => { isShutdown = true; },
                    bIsShutDownAction = true
                });
                bCanAdd = false;
                cts.Cancel(false);
                // The cancel or the marker ends the loop; waiting for it, instead of aborting it
                // inside TryTake, leaves the queue whole for the next Start.
                if (dispatchThread != null && dispatchThread.IsAlive)
                    dispatchThread.Join();
                dispatchThread = null;
                bisRun = false;
            }
            catch (Exception exp)
            {

            }
        }

        /// <summary>
        /// The bCanAdd check and the Add happen together under objLock; once Shutdown has cleared
        /// bCanAdd, posts are dropped without notice.
        /// </summary>
        public void PostTask(Action action)
        {
            lock (objLock)
            {
                if (bCanAdd)
                {
                    dispatchQueue.Add(new CustomAction
                    {
                        oAction = action,
                        bIsShutDownAction = false
                    });
                }

            }
        }

    }
}
