// Stand-in for the CAD host's macro runtime (SolidWorks.OuterDispProxy and its companions) and for
// two contract types that the runtime takes from .NET Framework assemblies Mono lacks. It does no
// more than the host's part of a macro's start: it hands in the application and runs the hooks.
using System;

namespace System.AddIn.Contract.Collections
{
    /// <summary>The init arguments that the host hands to a macro's constructor.</summary>
    public interface IRemoteArgumentArrayContract
    {
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Contract
{
    /// <summary>Marks the class that the host creates when it loads the macro assembly.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EntryPointAttribute : Attribute
    {
        public EntryPointAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }
}

namespace SolidWorks
{
    public enum RunMacroResult
    {
        RunMacroCompleted = 0
    }

    /// <summary>The init arguments of the stand-in host: the application, or null when none is handed in.</summary>
    public sealed class InitArguments : System.AddIn.Contract.Collections.IRemoteArgumentArrayContract
    {
        public InitArguments(object application)
        {
            Application = application;
        }

        public object Application { get; private set; }
    }

    public abstract class OuterDispProxy
    {
        private readonly InitArguments initArgs;

        protected OuterDispProxy(System.AddIn.Contract.Collections.IRemoteArgumentArrayContract initArgs)
        {
            this.initArgs = initArgs as InitArguments;
        }

        protected abstract string PrimaryCookie { get; }

        protected virtual void OnStartup()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnShutdown()
        {
        }

        /// <summary>Throws when the host handed in no application, as the real runtime does.</summary>
        public object SolidWorksApplication
        {
            get
            {
                if (initArgs == null || initArgs.Application == null)
                    throw new InvalidOperationException("The host handed in no application");
                return initArgs.Application;
            }
        }

        public RunMacroResult RunMacro()
        {
            return RunMacroResult.RunMacroCompleted;
        }

        public void SwMacroSetup()
        {
        }

        public void SwMacroCleanup()
        {
        }

        /// <summary>The host's start of a loaded macro.</summary>
        internal void RunStartup()
        {
            OnStartup();
            FinishInitialization();
        }

        internal void RunShutdown()
        {
            OnShutdown();
        }
    }
}
