/*
 * Passes the name of each manifest resource in the assembly that contains App to
 * DebugHelper.writeline.
 */
using System;
using System.Reflection;

namespace ixtaTro.Helpers
{
    class EmbeddedResourceHelper
    {
        public static void printEmbeddableResources(){
            foreach (String resource in typeof(App).GetTypeInfo().Assembly.GetManifestResourceNames()){
                DebugHelper.writeline ("found resource: " + resource);
            }
        }

    }
}
