// Stand-in for Android.OS: the bundle, public storage folders and the main looper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>A shared folder of the given type, at the top of the phone's storage.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Path.Combine(Android.Content.Context.StorageRoot, type));
        }
    }

    /// <summary>
    /// The main thread's message queue. The thread that started the activity owns it; work posted
    /// from any thread runs there, in order, when that thread runs what is pending.
    /// </summary>
    public class Looper
    {
        public static Looper MainLooper { get; private set; } = new Looper();

        readonly Queue<Action> queue = new Queue<Action>();
        Thread thread;
        int hostThreads;
        DateTime lastPost = DateTime.Now;

        /// <summary>Makes the calling thread the main thread, with an empty queue.</summary>
        public static void Prepare()
        {
            // The host's own pool threads: the fewest seen running over a short while.
            int host = PoolThreadsRunning();
            for (int i = 0; i < 10 && host > 0; i++)
            {
                Thread.Sleep(10);
                host = Math.Min(host, PoolThreadsRunning());
            }
            MainLooper = new Looper { thread = Thread.CurrentThread, hostThreads = host };
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
        }

        public bool IsCurrentThread
        {
            get { return thread == Thread.CurrentThread; }
        }

        public void Post(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                lastPost = DateTime.Now;
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>
        /// Runs posted work until the app is idle: nothing is queued, no work runs on the thread
        /// pool (downloads, the optimizer; they post back when done), and nothing has been posted for
        /// settleMs.
        /// </summary>
        public void RunUntilIdle(int settleMs = 300, int timeoutMs = 60000)
        {
            RunUntil(() => false, timeoutMs, settleMs);
        }

        /// <summary>Runs posted work until the condition holds, or the time is up; says which.</summary>
        public bool RunUntil(Func<bool> condition, int timeoutMs = 60000, int settleMs = -1)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                Action next = null;
                lock (queue)
                {
                    if (queue.Count > 0)
                    {
                        next = queue.Dequeue();
                    }
                    else if (condition() || DateTime.Now > end
                             || (settleMs >= 0 && (DateTime.Now - lastPost).TotalMilliseconds >= settleMs && !PoolBusy()))
                    {
                        return condition();
                    }
                    else
                    {
                        Monitor.Wait(queue, 20);
                    }
                }
                if (next != null)
                {
                    next();
                    if (condition())
                    {
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Whether the thread pool has work queued, or more running than the host program (a test
        /// runner, say) had when the app started.
        /// </summary>
        bool PoolBusy()
        {
            return ThreadPool.PendingWorkItemCount > 0 || PoolThreadsRunning() > hostThreads;
        }

        /// <summary>The pool threads running work, the caller's own left out.</summary>
        static int PoolThreadsRunning()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int available, out _);
            return max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainLooper.Post(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
