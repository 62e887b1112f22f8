/*
 * Starts the welvabex native library. init sets up the main-thread dispatcher first, registers a
 * callback that native code can invoke from any thread, and then initialises the native SDK and
 * LyCrash. When native code calls back, the callback posts Welvabex_SdkLoader_dispatchAppThread
 * through LyThread, so that native call runs on the Unity main thread.
 */
using AOT;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

namespace welvabex
{
    public class SdkLoader
    {
        private delegate void RequestAppThreadFunc();

        // The native side keeps this callback, so the delegate passed to it must stay alive.
        private static readonly RequestAppThreadFunc requestAppThreadFunc = CRequestAppThreadFunc;

        [DllImport(LyUtils.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_init")]
        private static extern void Welvabex_SdkLoader_init();

        [DllImport(LyUtils.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_setRequestAppThreadFunc")]
        static extern void Welvabex_SdkLoader_setRequestAppThreadFunc(RequestAppThreadFunc requestAppThreadFunc);

        [DllImport(LyUtils.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_dispatchAppThread")]
        static extern void Welvabex_SdkLoader_dispatchAppThread();

        [DllImport(LyUtils.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_addSearchPath")]
        static extern void Welvabex_SdkLoader_addSearchPath(string path);

        /// <summary>
        /// MonoPInvokeCallback marks this static method so it can be called from native code under
        /// ahead-of-time compilation such as IL2CPP.
        /// </summary>
        [MonoPInvokeCallback(typeof(RequestAppThreadFunc))]
        private static void CRequestAppThreadFunc()
        {
            LyThread.post(Welvabex_SdkLoader_dispatchAppThread);
        }

        public static void init()
        {
            LyThread.init();

            Welvabex_SdkLoader_setRequestAppThreadFunc(requestAppThreadFunc);

            Welvabex_SdkLoader_init();

            LyCrash.init();
        }
    }
}
