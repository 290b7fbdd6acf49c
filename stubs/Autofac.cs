// Stand-in for the maker's dependency injection set-up (Autofac.DependencyInjection, not the Autofac
// package): the camera stand-in needs nothing injected.
namespace Autofac
{
    public static class DependencyInjection
    {
        public static void Init()
        {
        }
    }
}
