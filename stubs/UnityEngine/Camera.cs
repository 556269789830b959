// Stand-in for UnityEngine.Camera: holds its settings and projects points with a full-screen perspective or orthographic view.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        private float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        // Half the view's height and width at distance z before the camera.
        private Vector2 HalfView(float z)
        {
            float halfHeight = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * Aspect, halfHeight);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView(position.z);
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
