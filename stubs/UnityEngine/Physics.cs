// Stand-in for Unity's colliders: they hold their settings; the host and the game's own code report the triggers.
namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
