// Stand-in for Control Freak 2's touch input rig (ControlFreak2): a plain behaviour that the
// missions switch on and off; it reads no touches.
using UnityEngine;

namespace ControlFreak2
{
    public class InputRig : MonoBehaviour
    {
    }
}
