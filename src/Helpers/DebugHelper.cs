/*
 * Gives helpers one entry point for debug messages, checked against the App.debug flag.
 */
using System;
using Xamarin.Forms;

namespace ixtaTro.Helpers
{
    class DebugHelper
    {
        public static void writeline(String message){
            if (App.debug) {
            }
        }

    }
}
