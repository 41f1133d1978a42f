/*
 * Asks the platform autofocus service to check the camera first, then reads the result from that
 * same global instance.
 */
using Xamarin.Forms;
using ixtaTro.DependecyServices;

namespace ixtaTro.Helpers
{
    class AutofocusHelper
    {
        public static bool hasAutofocus(){
            DependencyService.Get<IAutoFocus> (DependencyFetchTarget.GlobalInstance).checkAutoFocus();
            return DependencyService.Get<IAutoFocus> (DependencyFetchTarget.GlobalInstance).hasAutoFocus;
        }
    }
}
