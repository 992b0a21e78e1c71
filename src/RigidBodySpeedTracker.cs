using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the speed of the body that the mission hands it, in whole km/h.
/// </summary>
public class RigidBodySpeedTracker : MonoBehaviour
{
    public static RigidBodySpeedTracker instance;
    public Rigidbody RBtoTrack;
    public Text SpeedText;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (RBtoTrack != null)
        {
            SpeedText.text = Math.Round(RBtoTrack.velocity.magnitude * 3.6f).ToString();
        }
    }

    public void StopTracking()
    {
        RBtoTrack = null;
        SpeedText.text = "0";
    }
}
