// Stand-in for the ootii camera controller (com.ootii.Cameras): a plain holder of the anchor and the
// active motor's distance that the missions set; it moves no camera.
using UnityEngine;

namespace com.ootii.Cameras
{
    public class CameraMotor
    {
        public float Distance;
    }

    public class CameraController : MonoBehaviour
    {
        public Transform Anchor;
        public CameraMotor ActiveMotor = new CameraMotor();
    }
}
