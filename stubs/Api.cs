// Stand-in for the host's plug-in API, which no package source serves here; the stand-in host is its log and operations.
using System;
using Stubs;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable { }

    public sealed class Terminal { public Guid Id; public string Name; }

    public sealed class Restaurant { public string Name, DepartmentCode; }

    public static class PluginContext
    {
        public static Host Log, Operations;
    }
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute { public PluginLicenseModuleIdAttribute(int id) { } }
}

namespace Resto.Front.Api.Attributes.JetBrains
{
    public sealed class UsedImplicitlyAttribute : Attribute { }
}
