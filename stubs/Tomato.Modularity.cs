// Stand-in for the maker's module framework (Tomato.Modularity): the module attribute and the
// interface whose Initialize the framework calls when it loads a module.
using System;

namespace Tomato.Modularity
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
        public bool OnDemand { get; set; }
    }

    public interface IModule
    {
        void Initialize(object parameter);
    }
}
