/*
 * Platform service fetched through DependencyService, with CheckNetworkConnection and a read-only
 * IsConnected.
 */
namespace ixtaTro.DependecyServices
{
    public interface INetworkConnection
    {
        void CheckNetworkConnection();
        bool IsConnected { get; }
    }
}
