using UnityEngine;

/// <summary>
/// The bridge-making machine of mission 7: puts its railing, front jacks and carried bridge segment
/// back to the poses they had when the scene woke.
/// </summary>
public class BridgeMakingMachineControls : MonoBehaviour
{
    public GameObject FrontJacks2;
    public GameObject FrontJackRailing;
    /// <summary>
    /// The bridge segment that the machine carries.
    /// </summary>
    public GameObject Bridge;
    private Transform railingParent;
    private Vector3 railingPosition;
    private Quaternion railingRotation;
    private Vector3 frontJacksPosition;
    private Transform bridgeParent;
    private Vector3 bridgePosition;
    private Quaternion bridgeRotation;

    void Awake()
    {
        railingParent = FrontJackRailing.transform.parent;
        railingPosition = FrontJackRailing.transform.localPosition;
        railingRotation = FrontJackRailing.transform.localRotation;
        frontJacksPosition = FrontJacks2.transform.localPosition;
        bridgeParent = Bridge.transform.parent;
        bridgePosition = Bridge.transform.localPosition;
        bridgeRotation = Bridge.transform.localRotation;
    }

    /// <summary>
    /// Puts the railing back under the parent that it had at the start.
    /// </summary>
    public void RailingParentReset()
    {
        FrontJackRailing.transform.parent = railingParent;
    }

    public void RailingReset()
    {
        FrontJackRailing.transform.localPosition = railingPosition;
        FrontJackRailing.transform.localRotation = railingRotation;
    }

    public void ResetFrontJack2()
    {
        FrontJacks2.transform.localPosition = frontJacksPosition;
    }

    /// <summary>
    /// Puts the bridge segment back where it is picked up, under its first parent.
    /// </summary>
    public void ResetBridgePick()
    {
        Bridge.transform.parent = bridgeParent;
        Bridge.transform.localPosition = bridgePosition;
        Bridge.transform.localRotation = bridgeRotation;
    }

    public void ReEnableBridge()
    {
        Bridge.SetActive(true);
    }
}
