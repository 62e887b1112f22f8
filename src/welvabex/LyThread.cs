/*
 * Lets any thread hand an Action to the Unity main thread. init must first be called from the main
 * thread: it records that thread and creates a hidden, persistent helper object. That object's
 * coroutine waits until the queue is non-empty and then runs every queued action. post runs an
 * action at once when called on the recorded thread, and otherwise appends it to the queue under a
 * mutex. Each pass swaps in a fresh list, so actions posted during a batch run on the next pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace welvabex
{
    public class LyThread
    {
        public LyThread()
        {
        }

        public static void init()
        {
            MainThreadDispatcher.init();
        }

        public static void post(Action action)
        {
            MainThreadDispatcher.sendMessage(action);
        }

        internal static class MainThreadDispatcher
        {
            public static List<Action> msgQueue = new List<Action>();

            private static Mutex queueMutex = new Mutex();

            private static MainThreadDispatchHelper dispatchHelper = null;

            private static Thread mainThread = null;

            public static void init()
            {
                // Only the first accepted call records a thread. Later calls keep that thread and
                // only recreate the helper if it is gone.
                if (mainThread == null)
                {
                    Thread thread = Thread.CurrentThread;
                    // 1. use ApartmentState for checking is STA
                    // 2. main thread ManagedThreadId is 1
                    // 3. ThreadPoolThread is worker thread
                    if (thread.GetApartmentState() == ApartmentState.STA || thread.ManagedThreadId > 1 || thread.IsThreadPoolThread)
                    {
                        // When the thread is rejected, mainThread stays null, so sendMessage
                        // queues every action, including ones sent from the main thread.
                        Debug.Log("Trying to Init a WorkerThread as the MainThread! ");
                    }
                    else
                    {
                        mainThread = thread;
                    }
                }

                // UnityEngine.Object's bool conversion is false for a destroyed component too, so
                // a helper that was destroyed is replaced here.
                if (!dispatchHelper)
                {
                    createHelperGameObject();
                }
            }

            private static void createHelperGameObject()
            {
                GameObject helperObject = new GameObject("MainThreadDispatchHelper");

                dispatchHelper = helperObject.AddComponent<MainThreadDispatchHelper>();

                // Hidden from the Hierarchy and Inspector, and kept across scene loads by the next
                // call.
                dispatchHelper.hideFlags = helperObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;

                UnityEngine.Object.DontDestroyOnLoad(helperObject);
            }

            public static void dispatchMessage()
            {
                if (msgQueue != null && msgQueue.Count > 0)
                {
                    queueMutex.WaitOne();

                    // The queue is swapped for a new list while the mutex is held, and the actions
                    // then run after it is released. This keeps the lock short, so other threads
                    // can keep posting while the batch runs.
                    List<Action> copy = msgQueue;
                    msgQueue = new List<Action>();
                    queueMutex.ReleaseMutex();

                    // An action that throws is logged, so the rest of the batch and later passes
                    // still run.
                    foreach (Action action in copy)
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }

            public static bool allowDispatch()
            {
                bool allow = false;
                queueMutex.WaitOne();

                if (msgQueue.Count > 0)
                {
                    allow = true;
                }

                queueMutex.ReleaseMutex();

                return allow;
            }

            public static void sendMessage(Action action)
            {
                // On the recorded main thread the action runs synchronously, ahead of anything
                // still queued.
                if (Thread.CurrentThread == mainThread)
                {
                    action();
                }
                else
                {
                    queueMutex.WaitOne();
                    msgQueue.Add(action);
                    queueMutex.ReleaseMutex();
                }
            }

        }

        internal class MainThreadDispatchHelper : MonoBehaviour
        {

            private Coroutine coroutine;

            void Awake()
            {
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
                coroutine = StartCoroutine(ThreadDispatch());
            }

            private IEnumerator ThreadDispatch()
            {
                while (true)
                {
                    // WaitUntil calls allowDispatch each frame. Once the queue is non-empty, the
                    // whole queue is drained in posting order.
                    yield return new WaitUntil(MainThreadDispatcher.allowDispatch);
                    MainThreadDispatcher.dispatchMessage();
                }
            }

            void OnDestroy()
            {
                // Stops the dispatch loop when the helper is destroyed. A later init call creates
                // a new helper.
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
            }

        }
    }

}
