// Stand-in for the namespace LorsaZo.Utils, which src only imports.
namespace LorsaZo.Utils
{
    static class Marker
    {
    }
}
