/*
 * Checks smaller behaviours the missions depend on: the mixer's on, spin and unload cycle, the
 * Transform helpers' world and local copies, DelayedCall timing, the single MissionAI instance,
 * which missions MissionDone completes, ActivateMachineControls numbering and the speed readout.
 * Most tests start from MissionTests.Play so they reuse its scene and static instances; the
 * transform test resets the engine and builds its own objects instead.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The mixer, the transform helpers, and the rules of MissionAI that the missions rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void MixerSpinsTiltsAndTiltsBack()
    {
        MissionAI ai = MissionTests.Play(6);
        Mixture mixer = ai.MixtureControls.GetComponent<Mixture>();
        // The mixer turns on between 0.9 and 1.1 s after On; only then is the unload button shown
        // and the drum angle rising each frame.
        mixer.On();
        Engine.Run(0.9f);
        Assert.False(mixer.on || mixer.unloadbtn.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(mixer.on && mixer.unloadbtn.gameObject.activeSelf);
        float drum = mixer.body2.localEulerAngles.x;
        Engine.Step();
        Assert.True(mixer.body2.localEulerAngles.x > drum);

        // The first unload tilts the body to about 300 degrees with 101 particles; the second
        // tilts it to about 320 with 51. The ranges allow for float noise in Euler angles.
        mixer.Unload();
        Engine.Run(4);
        Assert.InRange(mixer.body.localEulerAngles.z, 299.5f, 300.5f);
        Assert.Equal(101, mixer.particle.maxParticles);
        mixer.Unload();
        Engine.Run(1);
        Assert.InRange(mixer.body.localEulerAngles.z, 319.5f, 320.5f);
        Assert.Equal(51, mixer.particle.maxParticles);

        // Switching off after a third unload keeps the 320 degree tilt and 51 particles but clears
        // the on flag and hides the button.
        mixer.Unload();
        Engine.Run(1);
        mixer.off();
        Engine.Run(1);
        Assert.InRange(mixer.body.localEulerAngles.z, 319.5f, 320.5f);
        Assert.Equal(51, mixer.particle.maxParticles);
        Assert.False(mixer.on || mixer.unloadbtn.gameObject.activeSelf);

        // Switching off halfway through spin-up keeps the mixer off after its one-second delay has
        // passed.
        mixer.On();
        Engine.Run(0.5f);
        mixer.off();
        Engine.Run(1);
        Assert.False(mixer.on || mixer.unloadbtn.gameObject.activeSelf);
    }

    [Fact]
    public void RepositionCopiesTheWorldOrTheLocalPose()
    {
        Engine.Reset();
        Transform parent = new GameObject("Parent").transform;
        parent.position = new Vector3(10, 0, 0);
        parent.localEulerAngles = new Vector3(0, 90, 0);
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(1, 2, 3);
        target.localEulerAngles = new Vector3(0, 30, 0);
        Transform moved = new GameObject("Moved").transform;
        moved.parent = parent;

        // The world copy makes the moved object match the target's world pose despite the parent's
        // offset and turn.
        moved.RepositionAndRotateWorld(target);
        Assert.Equal(target.position, moved.position);
        Assert.Equal(target.rotation.eulerAngles, moved.rotation.eulerAngles);
        moved.RepositionAndRotateLocal(target);
        // The expected values add the parent's (10,0,0) to the target's (1,2,3) and its 90 degree
        // yaw to the target's 30, giving 120.
        Assert.Equal(new Vector3(11, 2, 3), moved.position);
        Assert.Equal(120, moved.rotation.eulerAngles.y);
        moved.RepositionWorld(new Vector3(5, 5, 5));
        // The expected local value is the world point minus the parent's (10,0,0), and the local
        // copy adds that offset back, giving 15.
        Assert.Equal(new Vector3(-5, 5, 5), moved.localPosition);
        moved.RepositionLocal(new Vector3(5, 5, 5));
        Assert.Equal(new Vector3(15, 5, 5), moved.position);
    }

    [Fact]
    public void DelayedCallRunsAtOnceOnlyWithZero()
    {
        MissionAI ai = MissionTests.Play(1);
        int calls = 0;
        // With no delay the action runs before DelayedCall returns; with a one-second delay it
        // runs between 0.9 and 1.1 s later.
        ai.DelayedCall(() => calls++);
        Assert.Equal(1, calls);
        ai.DelayedCall(() => calls++, 1);
        Engine.Run(0.9f);
        Assert.Equal(1, calls);
        Engine.Run(0.2f);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void ASecondMissionAIRemovesOnlyItsOwnComponent()
    {
        MissionAI ai = MissionTests.Play(1);
        MissionAI second = new GameObject("Second").AddComponent<MissionAI>();
        Engine.Step();
        Assert.Same(ai, MissionAI.Instance);
        // A destroyed Unity object compares equal to null while the variable still holds it, so
        // its GameObject can still be found in Engine.Objects: only the component is removed.
        Assert.True(second == null);
        Assert.Contains(second.gameObject, Engine.Objects);
    }

    [Fact]
    public void MissionDoneCompletesMissions1And2And4Only()
    {
        for (int mission = 1; mission <= 10; mission++)
        {
            // Each pass rebuilds the scene for that mission, so no result carries over; only
            // missions 1, 2 and 4 complete.
            MissionTests.Play(mission).MissionDone();
            Assert.Equal(mission == 1 || mission == 2 || mission == 4, MissionTests.Complete);
        }
    }

    [Fact]
    public void ActivateMachineControlsIsOneBasedAndKeepsEntry0()
    {
        MissionAI ai = MissionTests.Play(7);
        // Mission 7 starts with entries 0 and 1 shown.
        Assert.Equal(new[] { true, true, false, false, false }, MissionTests.Shown(ai.MachineControls));
        // Number 4 shows entry 3; 6 is past the five entries and leaves the controls unchanged.
        ai.ActivateMachineControls(4);
        ai.ActivateMachineControls(6);
        Assert.Equal(new[] { true, false, false, true, false }, MissionTests.Shown(ai.MachineControls));
        // Number 1 maps to entry 0 and hides the rest; entry 0 was already shown, so it stays
        // shown.
        ai.ActivateMachineControls(1);
        Assert.Equal(new[] { true, false, false, false, false }, MissionTests.Shown(ai.MachineControls));
    }

    [Fact]
    public void SpeedTextShowsKilometresPerHourUntilTrackingStops()
    {
        MissionAI ai = MissionTests.Play(2);
        ai.Excavator.GetComponent<Rigidbody>().velocity = new Vector3(10, 0, 0);
        Engine.Step();
        // 10 m/s times 3.6 gives 36 km/h; after StopTracking the text reads 0.
        Assert.Equal("36", RigidBodySpeedTracker.instance.SpeedText.text);
        RigidBodySpeedTracker.instance.StopTracking();
        Engine.Step();
        Assert.Equal("0", RigidBodySpeedTracker.instance.SpeedText.text);
    }
}
