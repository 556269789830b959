// Stand-in for the namespaces src only imports: P31 and P31.ServerEvents (Prime31), CrasheyeLib (Crasheye crash reporting).
namespace P31
{
    static class Marker
    {
    }
}

namespace P31.ServerEvents
{
    static class Marker
    {
    }
}

namespace CrasheyeLib
{
    static class Marker
    {
    }
}
