// Stand-in for the welvabex SDK's crash reporter (LyCrash): logs the app's unhandled exceptions.
using System;
using UnityEngine;

namespace welvabex
{
    public static class LyCrash
    {
        private static bool hooked;

        public static void init()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Debug.LogError("[LyCrash] unhandled exception" + (e.IsTerminating ? " (terminating)" : string.Empty) + ": " + e.ExceptionObject);
        }
    }
}
