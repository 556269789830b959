// Stand-in for the HOTween tween library's namespaces Holoville.HOTween and Holoville.HOTween.Core, which src only imports.
namespace Holoville.HOTween
{
    static class Marker
    {
    }
}

namespace Holoville.HOTween.Core
{
    static class Marker
    {
    }
}
