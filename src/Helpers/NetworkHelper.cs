/*
 * Offers two connectivity checks. The PCL one requests a fixed public URL and counts any response
 * as connected. The DS one asks the platform network service to re-check, then reads its flag.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using ixtaTro.DependecyServices;

namespace ixtaTro.Helpers
{
    class NetworkHelper
    {
        public static async Task<Boolean> checkInternetConnectionPCL(){
            var url = "http://google.com";
            try{
                (await WebRequest.Create(url).GetResponseAsync()).Dispose();
                return true;
            }catch(WebException e){
                DebugHelper.writeline (".....no connection... " + e);
                return false;
            }
        }

        public static Boolean checkInternetConnectionDS(){
            INetworkConnection networkConnection = DependencyService.Get<INetworkConnection>();
            networkConnection.CheckNetworkConnection();
            return networkConnection.IsConnected;
        }
    }
}
