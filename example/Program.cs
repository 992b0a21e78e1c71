/*
 * Builds the scene of the mission numbered by the first argument, runs one frame and prints every
 * active object, then runs each non-blank line of standard input as a command. Command advances
 * frames, sets the tracked body's speed, or calls a public method of MissionAI or of the mixer's
 * Mixture by reflection. After each command, only objects that are new or whose description
 * differs from the one in Shown are printed. A failing command prints its exception and the loop
 * goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using com.ootii.Cameras;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene of mission N, runs its frames, and passes the commands typed on
/// standard input to the mission's handlers, printing each object whose state changed.
/// </summary>
public static class Program
{
    private static readonly Dictionary<GameObject, string> Shown = new Dictionary<GameObject, string>();

    public static void Main(string[] args)
    {
        MissionAI ai = Scene.Build(int.Parse(args[0]));
        // The first frame runs Awake and Start, so the opening printout already shows the state
        // after startup.
        Engine.Step();
        foreach (GameObject gameObject in Engine.Objects)
        {
            Shown[gameObject] = Describe(gameObject);
            // Inactive objects are recorded but not printed, so one shows up later only once its
            // description changes.
            if (gameObject.activeSelf)
            {
                Console.WriteLine(Shown[gameObject]);
            }
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                Command(ai, words);
            }
            catch (Exception e)
            {
                // Errors from parsing, lookup or the invoked method land here; changes made before
                // the throw are still printed below.
                Console.WriteLine($"{line}: {e.GetType().Name}: {e.Message}");
            }
            foreach (GameObject gameObject in Engine.Objects)
            {
                string now = Describe(gameObject);
                if (!Shown.TryGetValue(gameObject, out string before) || before != now)
                {
                    Console.WriteLine(now);
                    Shown[gameObject] = now;
                }
            }
        }
    }

    /// <summary>
    /// wait S, speed V, mixer On|off|Unload, or a public method of MissionAI with its argument.
    /// </summary>
    private static void Command(MissionAI ai, string[] words)
    {
        // Runs round(S / 0.02) frames, so wait 1.5 runs 75; invariant culture reads the decimal
        // point as a dot in any locale.
        if (words[0] == "wait")
        {
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        if (words[0] == "speed")
        {
            // Sets only the x velocity of the tracked body; with no body tracked this throws and
            // Main prints the error.
            RigidBodySpeedTracker.instance.RBtoTrack.velocity = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0, 0);
            return;
        }
        object target = ai;
        if (words[0] == "mixer")
        {
            target = ai.MixtureControls.GetComponent<Mixture>();
            words = words.Skip(1).ToArray();
        }
        // DeclaredOnly limits the lookup to methods declared by the target's own class, not
        // inherited ones, and the name must match case exactly.
        MethodInfo method = target.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (method == null)
        {
            Console.WriteLine("Unknown command: " + string.Join(" ", words));
            return;
        }
        // Each parameter takes the word at its position after the method name. A GameObject
        // parameter gets the first object with that name, and First throws if there is none; any
        // other type gets the word converted, so 3 becomes an int. Too few words throw, and extra
        // words are ignored.
        object[] arguments = method.GetParameters().Select((parameter, i) => parameter.ParameterType == typeof(GameObject)
            ? Engine.Objects.First(g => g.name == words[i + 1])
            : Convert.ChangeType(words[i + 1], parameter.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // DoNotWrapExceptions lets the method's own exception reach Main instead of a
        // TargetInvocationException.
        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
    }

    /// <summary>
    /// Name, on or off, local pose, and what the host shows of the object's components.
    /// </summary>
    private static string Describe(GameObject gameObject)
    {
        Transform transform = gameObject.transform;
        string text = $"{gameObject.name}: {(gameObject.activeSelf ? "on" : "off")} at {transform.localPosition} angles {transform.localEulerAngles} scale {transform.localScale}";
        Rigidbody body = gameObject.GetComponent<Rigidbody>();
        CanvasGroup fade = gameObject.GetComponent<CanvasGroup>();
        Text label = gameObject.GetComponent<Text>();
        CameraController camera = gameObject.GetComponent<CameraController>();
        ParticleSystem particles = gameObject.GetComponent<ParticleSystem>();
        // Only the first Behaviour component's enabled flag decides the disabled suffix.
        Behaviour behaviour = gameObject.GetComponent<Behaviour>();
        text += body == null ? "" : $" kinematic {body.isKinematic} velocity {body.velocity}";
        text += fade == null ? "" : FormattableString.Invariant($" alpha {fade.alpha:0.##}");
        text += label == null ? "" : $" text \"{label.text}\"";
        text += camera == null ? "" : $" anchor {(camera.Anchor == null ? "none" : camera.Anchor.name)} distance {camera.ActiveMotor.Distance}";
        text += particles == null ? "" : $" particles {particles.maxParticles}" + (particles.isPlaying ? " playing" : "");
        return text + (behaviour == null || behaviour.enabled ? "" : " disabled");
    }
}
