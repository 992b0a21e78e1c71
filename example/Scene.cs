/*
 * Builds a mission's scene from MissionAI's own public fields. Each field of a Unity object type
 * gets a new GameObject named after it, with a component of the field's type, and each array field
 * gets the number of entries listed in Lengths. The fade, speed and arrow singletons come first;
 * after the fields come fixed poses, extra parents, and the child parts of the bridge machine and
 * the mixer. Objects are only constructed and switched on or off; their Awake and Start wait for
 * the caller's first Engine.Step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tutorial;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the objects that a mission's scene holds, as Unity's loader would from a scene file.
/// </summary>
public static class Scene
{
    /// <summary>
    /// How many entries the code indexes in each array field; the others stay empty.
    /// </summary>
    private static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
    {
        { "ObjectsTODisable1", 2 }, { "PillarsToPlace", 2 }, { "SteelCages", 4 }, { "DetachPositions", 6 },
        { "SupportSlabs", 2 }, { "Machine1Cams", 2 }, { "MachineControls", 5 }, { "Bridges", 3 }
    };

    /// <summary>
    /// Objects that the code switches on before it switches them off start off.
    /// </summary>
    private static readonly string[] StartOff =
    {
        "CarControls", "Labour", "ThirdPersonControls", "AnimationCameraLvl1", "WaterPlane", "ExcavatorControls",
        "FakeHulObject", "DirtParticle", "TowerCrane", "TowerCraneControls", "DetachLocation1", "DetachLocation2",
        "PillarsToPlace", "MixtureControls", "Mixture", "FixedMixture", "MixtureParticles", "Level4Stage1Cam",
        "Level4Stage2Cam", "CementAmimatedTruck", "SteelCages", "DetachPositions", "SupportSlabs",
        "CompleteCementMesh", "CameraLevel6", "Machine1Cams", "MachineControls", "BridgeSelection", "Level7Cam",
        "Level8Cam", "HulParticles", "TruckFakeConcrete"
    };

    /// <summary>
    /// Bodies that the code tracks or makes kinematic.
    /// </summary>
    private static readonly string[] Bodies =
    {
        "Car", "Excavator", "Trailer", "Mixture", "FixedMixture", "Machine1", "Loader", "RoadRoller", "RoadPainter"
    };

    /// <summary>
    /// Resets the engine and builds the scene of mission 1 to 10; the first Engine.Step wakes it.
    /// </summary>
    public static MissionAI Build(int mission)
    {
        // Clears objects, time, coroutines and PlayerPrefs left by any earlier build, so the new
        // scene starts at frame 0.
        Engine.Reset();
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.Fade = new GameObject("Fade").AddComponent<CanvasGroup>();
        // A new CanvasGroup starts at alpha 1, which would leave the screen faded out.
        manager.Fade.alpha = 0;
        manager.LevelCompletePanel = Make("LevelCompletePanel", null, false);
        new GameObject("SpeedTracker").AddComponent<RigidBodySpeedTracker>().SpeedText = new GameObject("SpeedText").AddComponent<Text>();
        new GameObject("ArrowNavigation").AddComponent<ArrowNavigationParent>().Arrow = Make("Arrow", null, false);

        MissionAI ai = new GameObject("MissionAI").AddComponent<MissionAI>();
        // Mission 1 becomes Mission1, the enum's first value; a number outside 1 to 10 gives an
        // unnamed value.
        ai.mission = (Mission)(mission - 1);
        ai.OnStart = new UnityEvent();
        foreach (FieldInfo field in typeof(MissionAI).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // MControls is built below as a component on Machine1; fields of other types, such as
            // mission and OnStart set above, are left alone.
            if (field.Name == "MControls" || !typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                continue;
            }
            if (!field.FieldType.IsArray)
            {
                field.SetValue(ai, Part(field.Name, field.Name, type));
                continue;
            }
            // A field missing from Lengths leaves length at 0, so its array is empty and the loop
            // adds nothing.
            Array array = Array.CreateInstance(type, Lengths.TryGetValue(field.Name, out int length) ? length : 0);
            for (int i = 0; i < length; i++)
            {
                // Entries are named by index, for example SteelCages0 to SteelCages3, and each
                // shares its field's StartOff and Bodies membership because Part gets the field
                // name.
                array.SetValue(Part(field.Name, field.Name + i, type), i);
            }
            field.SetValue(ai, array);
        }
        foreach (GameObject entry in ai.ObjectsTODisable1)
        {
            // Each entry ends up two levels deep under active objects: ObjectsTODisable10 under
            // ObjectsTODisable10Parent, under ObjectsTODisable10Root.
            entry.transform.parent = Make(entry.name + "Parent", Make(entry.name + "Root", null, true), true).transform;
        }
        ai.CarPositon.position = new Vector3(20, 0, 40);
        ai.CarPositon.localEulerAngles = new Vector3(0, 90, 0);
        ai.Destination.transform.position = new Vector3(-30, 0, 15);
        ai.Destination.transform.localEulerAngles = new Vector3(0, 180, 0);

        // Machine1 starts active, so on the first frame this component's Awake records the poses
        // set just below: railing at (0, 1, 6), bridge at (0, 3, 0), front jacks at the origin.
        ai.MControls = ai.Machine1.AddComponent<BridgeMakingMachineControls>();
        ai.MControls.FrontJacks2 = Make("FrontJacks2", ai.Machine1, true);
        ai.MControls.FrontJackRailing = Make("FrontJackRailing", ai.Machine1, true);
        ai.MControls.FrontJackRailing.transform.localPosition = new Vector3(0, 1, 6);
        ai.MControls.Bridge = Make("Bridge", ai.Machine1, true);
        ai.MControls.Bridge.transform.localPosition = new Vector3(0, 3, 0);

        // MixtureControls is in StartOff, so this Mixture is not woken until that object is
        // switched on; the on button starts active while the off and unload buttons start off.
        Mixture mixture = ai.MixtureControls.AddComponent<Mixture>();
        mixture.onbtn = Make("onbtn", ai.MixtureControls, true).AddComponent<Button>();
        mixture.offbtn = Make("offbtn", ai.MixtureControls, false).AddComponent<Button>();
        mixture.unloadbtn = Make("unloadbtn", ai.MixtureControls, false).AddComponent<Button>();
        mixture.body = Make("body", ai.FixedMixture, true).transform;
        mixture.body2 = Make("body2", ai.FixedMixture, true).transform;
        mixture.body3 = Make("body3", ai.FixedMixture, true).transform;
        mixture.particle = Make("particle", ai.FixedMixture, true).AddComponent<ParticleSystem>();
        mixture.minBody = -60;
        mixture.maxBody = 0;
        return ai;
    }

    /// <summary>
    /// An object for a field, or an entry of an array field, with a component of the field's type.
    /// </summary>
    private static object Part(string field, string name, Type type)
    {
        GameObject gameObject = Make(name, null, !StartOff.Contains(field));
        if (Bodies.Contains(field))
        {
            gameObject.AddComponent<Rigidbody>();
        }
        if (type == typeof(GameObject))
        {
            return gameObject;
        }
        // A Transform field takes the object's own transform rather than adding a second one.
        return type == typeof(Transform) ? gameObject.transform : gameObject.AddComponent(type);
    }

    private static GameObject Make(string name, GameObject parent, bool on)
    {
        GameObject gameObject = new GameObject(name);
        // A new object sits at the origin, and setting its parent keeps that world position, so
        // the child's local position is minus the parent's.
        gameObject.transform.parent = parent?.transform;
        // Switched after parenting; a child stays inactive in the hierarchy while any parent is
        // off.
        gameObject.SetActive(on);
        return gameObject;
    }
}
