/*
 * Platform service fetched through DependencyService, with checkAutoFocus and a read-only
 * hasAutoFocus.
 */
namespace ixtaTro.DependecyServices
{
    public interface IAutoFocus
    {
        void checkAutoFocus();
        bool hasAutoFocus { get; }
    }
}
