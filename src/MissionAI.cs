/*
 * Runs the ten construction missions from one scene component, picking the mission from the
 * `mission` field. Start points the shared camera, speed tracker and control panels at the
 * mission's first vehicle. After that, scene triggers and UI call Stage, which branches on the
 * mission and on StageCount, so each call moves the mission one step forward. Most steps fade the
 * screen out, wait with DelayedCall, swap objects and cameras while the screen is dark, and then
 * fade back in. Steps with an end condition call GameManager.LevelComplete, often after a short
 * delay.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using com.ootii.Cameras;
using Tutorial;
using ControlFreak2;

public class MissionAI : MonoBehaviour
{
    public UnityEvent OnStart;
    /// <summary>
    /// Set by the first instance to run Awake and kept for the scene's lifetime; any later instance
    /// removes itself.
    /// </summary>
    public static MissionAI Instance;
    public Mission mission;
    /// <summary>
    /// Number of dirt drops needed in mission 2. DropDirt counts it down and completes the level
    /// when it reaches zero, so the default of 3 means three drops.
    /// </summary>
    public int Level2Turns = 3;
    public CameraController OotiCam;
    public GameObject CarControls;

    [Header("Only for Mission 1")]
    public GameObject Car;
    public Transform CarPositon;
    public GameObject Labour;
    public GameObject ThirdPersonControls;
    public GameObject AnimationCameraLvl1;
    public GameObject[] ObjectsTODisable1;
    public GameObject WaterPlane;

    [Header("Only for Mission 2")]
    public GameObject Excavator;
    public GameObject Truck;
    public GameObject ExcavatorControls;
    public GameObject FakeHulObject;
    public GameObject ExcavatorArm;
    public ParticleSystem DirtParticle;
    public GameObject DirtPile;
    public GameObject Destination;
    public GameObject DirtResource;

    [Header("Only for Mission 3")]
    public GameObject TowerCrane;
    public GameObject TowerHook;
    public GameObject TowerCraneControls;
    public GameObject Trailer;
    public GameObject DetachLocation1;
    public GameObject DetachLocation2;
    public GameObject[] PillarsToPlace;

    [Header("Only for Mission 4")]
    public GameObject HandAnimation;
    public InputRig ControlFreakMainControl;
    public GameObject MixtureControls;
    public GameObject Mixture;
    public GameObject FixedMixture;
    public GameObject MixtureParticles;
    /// <summary>
    /// Index of the next steel cage to show in mission 4; it also counts the cages already placed.
    /// </summary>
    public int SteelCageNumber;
    public GameObject Level4Stage1Cam;
    public GameObject Level4Stage2Cam;
    public GameObject CementAmimatedTruck;
    public GameObject[] SteelCages;

    [Header("Only for Mission 5")]
    public int PillersCount;
    public GameObject[] DetachPositions;
    public GameObject[] SupportSlabs;
    /// <summary>
    /// Set when the excavator picks up dirt and cleared when it drops it, so each DropDirt call
    /// needs a PickDirtInsideTheTerrain call before it.
    /// </summary>
    private bool ReadyToDrop;
    [Header("Only for Mission 6")]
    public GameObject CompleteCementMesh;
    public GameObject CameraLevel6;

    //For Level 7
    [Header("Only for Mission 7")]
    public GameObject[] Machine1Cams;
    public GameObject[] Machine2Cams;
    public GameObject[] MachineControls;
    public GameObject Machine2ControlParent;
    public GameObject Machine1;
    public GameObject Machine2;
    /// <summary>
    /// In mission 7, Start overwrites this with Machine1's component, so the inspector value only
    /// matters in other missions.
    /// </summary>
    public BridgeMakingMachineControls MControls;
    public GameObject BridgeSelection;
    public GameObject[] Bridges;
    public GameObject Level7Cam;

    [Header("Only for Mission 8")]
    public GameObject Level8Cam;
    public GameObject ExcavatorBody;
    public GameObject HulParticles;
    public GameObject TruckFakeConcrete;
    /// <summary>
    /// Progress counter for the current mission. Stage advances it, and its value picks which step
    /// Stage runs next; RailingPadReached also reads it.
    /// </summary>
    public int StageCount;
    public GameObject Loader;

    [Header("Only for Mission 9")]
    public GameObject RoadRoller;

    [Header("Only for Mission 10")]
    public GameObject RoadPainter;


    void Awake()
    {
        // Only the first instance becomes the singleton. The calls made from Start and Stage
        // through Instance-based lookups elsewhere depend on this one instance.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.Log("Dual Instance");
            // Only this component is destroyed, so the GameObject and its other components stay in
            // the scene.
            Destroy(this);
        }
    }
    void Start()
    {
        // The listeners run before the mission-specific setup below, so anything they enable or
        // move can still be overridden by the switch.
        OnStart.Invoke();
        switch (mission)
        {
            case Mission.Mission1:
                Car.transform.RepositionAndRotateWorld(CarPositon);
                RigidBodySpeedTracker.instance.RBtoTrack = Car.GetComponent<Rigidbody>();
                OotiCam.Anchor = Car.transform;
                CarControls.SetActive(true);
                ArrowNavigationParent.instance.Arrow.SetActive(true);
                WaterPlane.SetActive(true);

                break;
            case Mission.Mission2:
                OotiCam.Anchor = Excavator.transform;
                OotiCam.ActiveMotor.Distance = 25;
                CarControls.SetActive(true);
                RigidBodySpeedTracker.instance.RBtoTrack = Excavator.GetComponent<Rigidbody>();
                break;
            case Mission.Mission3:
                OotiCam.Anchor = Trailer.transform;
                OotiCam.ActiveMotor.Distance = 15;
                CarControls.SetActive(true);
                RigidBodySpeedTracker.instance.RBtoTrack = Trailer.GetComponent<Rigidbody>();
                break;
            case Mission.Mission4:
                // Mission 4 starts without the follow camera or the ControlFreak input rig. Both
                // are switched back on in Stage once the last steel cage is placed.
                OotiCam.gameObject.SetActive(false);
                Level4Stage1Cam.SetActive(true);
                ControlFreakMainControl.enabled = false;
                break;
            case Mission.Mission5:
                OotiCam.Anchor = TowerHook.transform;
                OotiCam.ActiveMotor.Distance = 35;
                TowerCrane.SetActive(true);
                TowerCraneControls.SetActive(true);
                break;
            case Mission.Mission6:
                OotiCam.gameObject.SetActive(false);
                CameraLevel6.SetActive(true);
                MixtureControls.SetActive(true);
                RigidBodySpeedTracker.instance.RBtoTrack = FixedMixture.GetComponent<Rigidbody>();
                break;
            case Mission.Mission7:
                OotiCam.gameObject.SetActive(false);
                // Mission 7 needs this reference from the start, because Stage and
                // RailingPadReached call into it without checking it first.
                MControls = Machine1.GetComponent<BridgeMakingMachineControls>();
                Machine1Cams[0].SetActive(true);
                // Calling 1 and then 2 leaves entries 0 and 1 of MachineControls active and the
                // rest hidden.
                ActivateMachineControls(1);
                ActivateMachineControls(2);
                break;
            case Mission.Mission8:
                Level8Cam.SetActive(true);
                OotiCam.gameObject.SetActive(false);
                RigidBodySpeedTracker.instance.RBtoTrack = Loader.GetComponent<Rigidbody>();
                break;
            case Mission.Mission9:
                RigidBodySpeedTracker.instance.RBtoTrack = RoadRoller.GetComponent<Rigidbody>();
                OotiCam.Anchor = RoadRoller.transform;
                OotiCam.ActiveMotor.Distance = 25;
                ArrowNavigationParent.instance.Arrow.SetActive(true);
                CarControls.SetActive(true);
                break;
            case Mission.Mission10:
                RigidBodySpeedTracker.instance.RBtoTrack = RoadPainter.GetComponent<Rigidbody>();
                ArrowNavigationParent.instance.Arrow.SetActive(true);
                OotiCam.Anchor = RoadPainter.transform;
                OotiCam.ActiveMotor.Distance = 25;
                CarControls.SetActive(true);
                break;

        }
    }


    /// <summary>
    /// With a wait of zero the action runs at once, inside the caller. Any other wait defers the
    /// action to a coroutine, so code after the call runs first.
    /// </summary>
    public void DelayedCall(UnityAction a, float wait = 0)
    {
        if (wait == 0)
        {
            a();
        }
        else
        {
            // The coroutine runs on this component, so it stops, and the action is dropped, if
            // this GameObject is deactivated or the component is destroyed.
            StartCoroutine(DelayedFuntion(a, wait));
        }
    }

    IEnumerator DelayedFuntion(UnityAction a, float wait)
    {
        yield return new WaitForSeconds(wait);
        a();
        yield return null;
    }

    /// <summary>
    /// Mission 2 pick-up. It shows the fake load, arms DropDirt, rotates the arm to 90 degrees over
    /// one second and lowers the dirt source by 0.5 units per pick.
    /// </summary>
    public void PickDirtInsideTheTerrain()
    {
        FakeHulObject.SetActive(true);
        ReadyToDrop = true;
        ExcavatorArm.transform.DOLocalRotate(new Vector3(90, 0, 0), 1);
        DirtResource.transform.DOLocalMoveY(DirtResource.transform.localPosition.y - 0.5f, 1);

    }

    public void DropDirt()
    {
        // A drop without a previous pick does nothing, so repeated drop presses count only once.
        if (ReadyToDrop)
        {
            FakeHulObject.SetActive(false);
            DirtParticle.gameObject.SetActive(true);
            DirtParticle.Play();
            ReadyToDrop = false;
            ExcavatorArm.transform.DOLocalRotate(new Vector3(-60, 0, 0), 1);
            Level2Turns--;
            // The pile grows 5 units on Y per drop, measured from its current scale, so three
            // drops add 15.
            DirtPile.transform.DOScaleY(DirtPile.transform.localScale.y + 5, 1);

            // With the default of 3 turns, the third drop brings the count to 0 and completes the
            // level two seconds later.
            if (Level2Turns <= 0)
            {
                DelayedCall(() => {
                    GameManager.Instance.LevelComplete();
                }, 2);
            }
        }
    }


    /// <summary>
    /// Advances the current mission by one step. StageCount is read before it is incremented, so
    /// the first call runs the branch for 0. Missions whose steps are only counted (6, 8, 9 and 10)
    /// just increment the counter and finish at a fixed count.
    /// </summary>
    public void Stage()
    {
        switch (mission)
        {
            case Mission.Mission1:
                // Step 0 swaps the car for the on-foot labourer: it fades out for one second, then
                // switches control and camera while the screen is dark.
                if (StageCount == 0)
                {
                    GameManager.Instance.FadeOut(1);
                    DelayedCall(() => {
                        Labour.SetActive(true);
                        RigidBodySpeedTracker.instance.StopTracking();
                        ArrowNavigationParent.instance.Arrow.SetActive(false);
                        CarControls.SetActive(false);
                        Car.SetActive(false);
                        GameManager.Instance.FadeIn(1);
                        OotiCam.Anchor = Labour.transform;
                        ThirdPersonControls.SetActive(true);
                    }, 1);
                }
                else if (StageCount == 1)
                {
                    // Step 1 timeline: the animation camera appears at 3 s, the listed objects
                    // hide at 7 s, their grandparents hide at 8 s, and the water starts moving at
                    // 8 s and arrives at 12 s, which completes the level.
                    GameManager.Instance.FadeOut(1);
                    DelayedCall(() => {
                        OotiCam.gameObject.SetActive(false);
                        GameManager.Instance.FadeIn(1);
                        ThirdPersonControls.SetActive(false);
                        AnimationCameraLvl1.SetActive(true);

                        DelayedCall(() => {
                            for (int i = 0; i < ObjectsTODisable1.Length; i++)
                            {
                                ObjectsTODisable1[i].SetActive(false);
                            }
                        }, 4);

                        DelayedCall(() => {
                            for (int i = 0; i < ObjectsTODisable1.Length; i++)
                            {
                                // Each listed object needs a parent and a grandparent; without
                                // them this line throws.
                                ObjectsTODisable1[i].transform.parent.parent.gameObject.SetActive(false);
                            }
                        }, 5);

                    }, 3);
                    // This tween starts now, not inside the delayed block, so its 8-second delay
                    // is counted from this Stage call.
                    WaterPlane.transform.DOLocalMoveY(-268.1f, 4).SetDelay(8).OnComplete(() =>
                    {
                        GameManager.Instance.LevelComplete();
                    });
                }
                StageCount++;
                break;
            case Mission.Mission2:
                if (StageCount == 0)
                {
                    // Only step 0 does anything in mission 2; later calls just increment the
                    // counter. The excavator is made kinematic before it is moved so that physics
                    // does not act on it during the snap to Destination.
                    GameManager.Instance.FadeOut(0.5f);
                    CarControls.SetActive(false);
                    RigidBodySpeedTracker.instance.StopTracking();
                    Excavator.GetComponent<Rigidbody>().isKinematic = true;
                    DelayedCall(() => {
                        GameManager.Instance.FadeIn(2);
                        ExcavatorControls.SetActive(true);
                        Excavator.transform.RepositionAndRotateWorld(Destination.transform);

                    }, 1.5f);
                }
                StageCount++;
                break;
            case Mission.Mission3:
                if (StageCount == 0)
                {
                    // Step 0 leaves the trailer and hands control to the tower crane with the
                    // first two pillars. Step 1 shows the second drop spot, and step 2 completes
                    // the level one second later.
                    GameManager.Instance.FadeOut(0.5f);
                    RigidBodySpeedTracker.instance.StopTracking();
                    Trailer.GetComponent<Rigidbody>().isKinematic = true;
                    DelayedCall(() => {
                        OotiCam.Anchor = TowerHook.transform;
                        OotiCam.ActiveMotor.Distance = 35;
                        PillarsToPlace[0].SetActive(true);
                        PillarsToPlace[1].SetActive(true);
                        TowerCraneControls.SetActive(true);
                        CarControls.SetActive(false);
                        DetachLocation1.SetActive(true);
                    }, 0.5f);
                    DelayedCall(() => {
                        GameManager.Instance.FadeIn(0.5f);
                    }, 0.5f);
                }
                else if (StageCount == 1)
                {
                    DetachLocation2.SetActive(true);
                    Debug.Log("Placed one");
                }
                else if (StageCount == 2)
                {
                    DelayedCall(() => {
                        GameManager.Instance.LevelComplete();
                    }, 1);
                    Debug.Log("Placed one");
                }
                StageCount++;
                break;
            // Stage 0 places one cage per call. After the last cage, StageCount is increased
            // inside the delayed block, so calls made during that second do nothing.
            case Mission.Mission4:
                if (StageCount == 0)
                {
                    if (SteelCageNumber == SteelCages.Length)
                    {
                        break;
                    }
                    HandAnimation.SetActive(false);
                    SteelCages[SteelCageNumber].SetActive(true);
                    SteelCageNumber++;
                    if (SteelCageNumber == SteelCages.Length)
                    {
                        GameManager.Instance.FadeOut(1);
                        DelayedCall(() => {
                            GameManager.Instance.FadeIn(1);
                            ControlFreakMainControl.enabled = true;
                            RigidBodySpeedTracker.instance.RBtoTrack = Mixture.GetComponent<Rigidbody>();
                            Mixture.SetActive(true);
                            CarControls.SetActive(true);
                            Level4Stage1Cam.SetActive(false);
                            OotiCam.Anchor = Mixture.transform;
                            OotiCam.ActiveMotor.Distance = 25;
                            OotiCam.gameObject.SetActive(true);
                            StageCount++;
                        }, 1);
                    }
                }
                else if (StageCount == 1)
                {
                    // Step 1 swaps the drivable mixer for the fixed one with its pouring controls.
                    // From step 2 on, each call only increments the counter until it reaches 25,
                    // and the call after that completes the level. Counted from the first step-2
                    // call, that is 23 increments, so the 24th call completes.
                    GameManager.Instance.FadeOut(1);
                    DelayedCall(() => {
                        GameManager.Instance.FadeIn(1);
                        CementAmimatedTruck.SetActive(true);
                        Mixture.SetActive(false);
                        RigidBodySpeedTracker.instance.RBtoTrack = FixedMixture.GetComponent<Rigidbody>();
                        OotiCam.gameObject.SetActive(false);
                        Level4Stage2Cam.SetActive(true);
                        FixedMixture.SetActive(true);
                        CarControls.SetActive(false);
                        MixtureControls.SetActive(true);
                        StageCount++;
                    }, 0.9f);
                }
                else if (StageCount == 25)
                {
                    GameManager.Instance.LevelComplete();
                }
                else
                {
                    StageCount++;
                }
                break;
            case Mission.Mission5:
                // Each call records one placed pillar. The fourth shows both support slabs, and
                // the sixth completes the level. Before that, the next drop marker is shown one
                // second later.
                PillersCount++;

                if (PillersCount >= 4)
                {
                    SupportSlabs[0].SetActive(true);
                    SupportSlabs[1].SetActive(true);
                }
                if (PillersCount >= 6)
                {
                    GameManager.Instance.LevelComplete();
                }
                else
                {
                    DelayedCall(() => {
                        // The index is read when the delayed action runs, so it is the pillar
                        // count at that moment.
                        DetachPositions[PillersCount].SetActive(true);
                    }, 1);
                }
                break;
            case Mission.Mission6:
                // The 60th call shows the finished cement mesh and completes the level one second
                // later.
                StageCount++;
                if (StageCount >= 60)
                {
                    CompleteCementMesh.SetActive(true);
                    DelayedCall(() => {
                        GameManager.Instance.LevelComplete();
                    }, 1);

                }
                break;
            case Mission.Mission7:
                // Step 0 freezes Machine1 and moves to its second camera and control set 3, with
                // the switch hidden behind a one-second fade.
                if (StageCount == 0)
                {
                    GameManager.Instance.FadeOut(1);
                    Machine1.GetComponent<Rigidbody>().isKinematic = true;
                    Machine1Cams[0].SetActive(false);
                    DelayedCall(() => {
                        Machine1Cams[1].SetActive(true);
                        ActivateMachineControls(3);
                        GameManager.Instance.FadeIn(1);
                    }, 1);
                }
                else if (StageCount == 1)
                {
                    // Step 1 lowers the front jacks to -4.4 over two seconds and, once they are
                    // down, resets the railing behind a fade and shows control set 3 again.
                    MControls.RailingParentReset();
                    Machine1.GetComponent<Rigidbody>().isKinematic = true;
                    MControls.FrontJacks2.transform.DOLocalMoveY(-4.4f, 2).OnComplete(() =>
                    {
                        GameManager.Instance.FadeOut(1);
                        DelayedCall(() => {
                            MControls.RailingReset();
                            GameManager.Instance.FadeIn(1);
                            ActivateMachineControls(3);
                        }, 1);
                    });
                }
                else if (StageCount == 2 || StageCount == 4 || StageCount == 6 || StageCount == 8)
                {
                    // Even steps 2 to 8 reset the bridge piece for the next pick, return to the
                    // first camera and show control set 5.
                    GameManager.Instance.FadeOut(1);
                    Machine1.GetComponent<Rigidbody>().isKinematic = true;
                    MControls.ResetBridgePick();
                    MControls.ReEnableBridge();
                    DelayedCall(() => {
                        Machine1Cams[1].SetActive(false);
                        Machine1Cams[0].SetActive(true);
                        GameManager.Instance.FadeIn(1);
                        ActivateMachineControls(5);
                    }, 1);
                }
                else if (StageCount == 3 || StageCount == 5 || StageCount == 7 || StageCount == 9)
                {
                    // Odd steps 3, 5 and 7 fade out at 2 s, switch cameras at 4 s and then raise
                    // the jacks, whose height depends on the step. Step 9 hides the machine and
                    // opens the bridge choice.
                    if (StageCount == 9)
                    {
                        GameManager.Instance.FadeOut(1);
                        DelayedCall(() => {
                            OotiCam.gameObject.SetActive(false);
                            Machine1.SetActive(false);
                            Level7Cam.SetActive(true);
                            MControls.FrontJackRailing.SetActive(false);
                            ActivateMachineControls(1);
                            GameManager.Instance.FadeIn(1);
                            BridgeSelection.SetActive(true);
                        }, 1);
                        // This break skips the increment below, so StageCount stays at 9 and any
                        // later call repeats this step.
                        break;
                    }
                    else
                    {
                        DelayedCall(() => {
                            GameManager.Instance.FadeOut(1);
                        }, 2);

                        int stage = StageCount;
                        DelayedCall(() => {
                            Machine1Cams[1].SetActive(true);
                            Machine1Cams[0].SetActive(false);
                            float MaxHeight = -2.15f;
                            ActivateMachineControls(1);
                            GameManager.Instance.FadeIn(1);
                            // The block runs four seconds later, after the increment below, so it
                            // reads the stage as it was when Stage was called: stage 3 uses -2.15,
                            // stage 5 uses -2.4 and stage 7 uses -4.1.
                            if (stage == 5)
                            {
                                MaxHeight = -2.4f;
                            }
                            if (stage == 7)
                            {
                                MaxHeight = -4.1f;
                            }
                            MControls.FrontJacks2.transform.DOLocalMoveY(MaxHeight, 3).OnComplete(() =>
                            {
                                GameManager.Instance.FadeOut(1);
                                DelayedCall(() => {
                                    GameManager.Instance.FadeIn(1);
                                    MControls.RailingParentReset();
                                    MControls.RailingReset();
                                    ActivateMachineControls(3);
                                }, 1);
                            });
                        }, 4);
                    }

                }
                // For mission 7 this increment runs before the delayed blocks above, which is why
                // the odd-step block keeps its own copy of the stage.
                StageCount++;
                break;
            case Mission.Mission8:
                StageCount++;
                // The 27th call freezes the loader and completes the level at once. The equality
                // check means this happens only on that call.
                if (StageCount == 27)
                {
                    Loader.GetComponent<Rigidbody>().isKinematic = true;
                    GameManager.Instance.LevelComplete();
                }
                break;
            case Mission.Mission9:
                StageCount++;
                // The 15th call completes the level one second later.
                if (StageCount == 15)
                {
                    DelayedCall(() => {
                        GameManager.Instance.LevelComplete();
                    }, 1);

                }
                break;
            case Mission.Mission10:
                StageCount++;
                // The 68th call completes the level two seconds later.
                if (StageCount == 68)
                {
                    DelayedCall(() =>
                    {
                        GameManager.Instance.LevelComplete();
                    }, 2);

                }
                break;
        }
    }

    /// <summary>
    /// Hides the pressed button and starts the mixture particles; the button is passed in by the UI
    /// event.
    /// </summary>
    public void OnCementPress(GameObject Button)
    {
        Button.SetActive(false);
        MixtureParticles.SetActive(true);
    }

    /// <summary>
    /// The parameter is 1-based; values above the array length do nothing. Entry 0 is never turned
    /// off here. Every other entry except the chosen one is disabled, so with number 1 only entry 0
    /// stays on.
    /// </summary>
    public void ActivateMachineControls(int controlNumber)
    {
        // A number of 0 or less passes this check and indexes -1, which throws, so callers pass
        // numbers starting at 1.
        if (controlNumber <= MachineControls.Length)
        {
            MachineControls[controlNumber - 1].SetActive(true);
            if (controlNumber == 1)
            {
                for (int i = 1; i < MachineControls.Length; i++)
                {
                    MachineControls[i].SetActive(false);
                }
            }
            else
            {
                // Example with five entries and number 3: entry 2 is switched on, and entries 1, 3
                // and 4 are switched off.
                for (int i = 1; i < MachineControls.Length; i++)
                {
                    if (i != (controlNumber - 1))
                    {
                        MachineControls[i].SetActive(false);
                    }

                }
            }
        }
    }

    public void RailingReached()
    {
        // Called when the machine reaches the railing; it shows control set 4 with entry 0.
        ActivateMachineControls(4);
    }
    public void EnableBridgeAuto()
    {
        // Reapplies the saved bridge choice. PlayerPrefs returns 0 when nothing has been saved, so
        // the first bridge is shown by default.
        OnBridgeButtonClick(PlayerPrefs.GetInt("BridgeNumber"));
    }
    public void OnBridgeButtonClick(int bridgeNumber)
    {
        // Every bridge is hidden first, so at most one stays visible.
        for (int i = 0; i < Bridges.Length; i++)
        {
            Bridges[i].SetActive(false);
        }
        // Only 0, 1 and 2 show a bridge and are saved. Any other number leaves all bridges hidden
        // and the saved choice unchanged.
        if (bridgeNumber == 0)
        {
            Bridges[bridgeNumber].SetActive(true);
            PlayerPrefs.SetInt("BridgeNumber", bridgeNumber);
        }
        if (bridgeNumber == 1)
        {
            Bridges[bridgeNumber].SetActive(true);
            PlayerPrefs.SetInt("BridgeNumber", bridgeNumber);
        }
        if (bridgeNumber == 2)
        {
            Bridges[bridgeNumber].SetActive(true);
            PlayerPrefs.SetInt("BridgeNumber", bridgeNumber);
        }
    }

    public void OnBrigeBrigdeSelect()
    {
        // Confirms the bridge choice and ends mission 7.
        GameManager.Instance.LevelComplete();
    }

    public void RailingPadReached()
    {
        // Unparents the railing so that it stays where it is while Machine1, now under physics
        // again, moves away.
        MControls.FrontJackRailing.transform.parent = null;
        ActivateMachineControls(2);
        Machine1.GetComponent<Rigidbody>().isKinematic = false;
        // From step 2 on, the second front jack is also reset, hidden behind a short fade that
        // starts one second later.
        if (StageCount >= 2)
        {
            GameManager.Instance.FadeOut(.3f);
            DelayedCall(() => {
                MControls.ResetFrontJack2();
                GameManager.Instance.FadeIn(.3f);
            }, 1);

        }
    }


    public void AnimationEnd()
    {
        // Mission 8: after the animation, the excavator body turns to -37 degrees over five
        // seconds, and then the hull particles start.
        FakeHulObject.SetActive(true);
        ExcavatorBody.transform.DOLocalRotate(new Vector3(0, -37, 0), 5).OnComplete(() =>
        {
            HulParticles.SetActive(true);
        });
    }

    public void ReachedEndTrigger()
    {
        // Timeline from the trigger: the arm turns at 2 s and finishes at 5 s, the truck load
        // appears and the screen fades at 6 s, and at 8 s control passes back to the follow camera
        // and vehicle controls.
        DelayedCall(() =>
        {
            // DORotate sets the world rotation, not the local one, so the end pose does not depend
            // on the arm's parent.
            ExcavatorArm.transform.DORotate(new Vector3(-88f, 0, 0), 3).OnComplete(() => {
                HulParticles.SetActive(true);
                DelayedCall(() => {
                    TruckFakeConcrete.SetActive(true);
                    GameManager.Instance.FadeOut(1.5f);
                }, 1);
                DelayedCall(() =>
                {
                    GameManager.Instance.FadeIn(1);
                    Level8Cam.SetActive(false);
                    OotiCam.gameObject.SetActive(true);
                    OotiCam.ActiveMotor.Distance = 25;
                    Excavator.SetActive(false);
                    CarControls.SetActive(true);
                    ArrowNavigationParent.instance.Arrow.SetActive(true);
                }, 3);

            });
        }, 2);
    }

    /// <summary>
    /// Only missions 1, 2 and 4 finish here. Every other mission case does nothing, so those
    /// missions finish through Stage or the other callbacks.
    /// </summary>
    public void MissionDone()
    {
        Debug.Log("Mission DOne");
        switch (mission)
        {

            case Mission.Mission1:
                FindObjectOfType<GameManager>().LevelComplete();
                break;
            case Mission.Mission2:
                FindObjectOfType<GameManager>().LevelComplete();
                break;
            case Mission.Mission3:

                break;
            case Mission.Mission4:
                FindObjectOfType<GameManager>().LevelComplete();
                break;
            case Mission.Mission5:

                break;
            case Mission.Mission6:

                break;
            case Mission.Mission7:

                break;
            case Mission.Mission8:

                break;
            case Mission.Mission9:

                break;
            case Mission.Mission10:

                break;
        }
    }
}
