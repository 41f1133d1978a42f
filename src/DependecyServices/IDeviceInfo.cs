/*
 * Platform interface with getDeviceInfo and read-only int width and height.
 */
namespace ixtaTro.DependecyServices
{
    public interface IDeviceInfo
    {
        void getDeviceInfo();
        int width { get; }
        int height { get; }
    }
}
