/*
 * Reports screen width and height from the platform device-info service. Each getter first calls
 * getDeviceInfo on the global instance to refresh its values, then reads width or height from that
 * same instance, so the number reflects the moment of the call.
 */
using Xamarin.Forms;
using ixtaTro.DependecyServices;

namespace ixtaTro.Helpers
{
    class DeviceInfoHelper
    {
        public static int getScreenWidth(){
            DependencyService.Get<IDeviceInfo> (DependencyFetchTarget.GlobalInstance).getDeviceInfo();
            return DependencyService.Get<IDeviceInfo> (DependencyFetchTarget.GlobalInstance).width;
        }

        public static int getScreenHeight(){
            DependencyService.Get<IDeviceInfo> (DependencyFetchTarget.GlobalInstance).getDeviceInfo();
            return DependencyService.Get<IDeviceInfo> (DependencyFetchTarget.GlobalInstance).height;
        }
    }
}
