/*
 * Plays each mission through its scripted stages against the scene that Scene.Build makes,
 * advancing a simulated clock with Engine.Step and Engine.Run, then checks the level-complete
 * panel and the objects each mission leaves shown or hidden. Play builds the scene and advances
 * one frame, so start-up code has run before any assertion. Complete reads the panel's active
 * flag. Shown turns an object array into active flags so whole arrays can be compared. The tests
 * read static instances (GameManager, RigidBodySpeedTracker, ArrowNavigationParent) and shared
 * engine state, so the assembly attribute runs them one at a time.
 */
using System.Linq;
using Tutorial;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each mission played from its Start to the level-complete panel, in the scene that the start
/// program builds.
/// </summary>
public class MissionTests
{
    internal static MissionAI Play(int mission)
    {
        MissionAI ai = Scene.Build(mission);
        // One frame lets the built scene's start-up run, so the first assertions see the mission's
        // opening state.
        Engine.Step();
        return ai;
    }

    internal static bool Complete
    {
        get { return GameManager.Instance.LevelCompletePanel.activeSelf; }
    }

    /// <summary>
    /// Returns one flag per object in array order, so Assert.Equal on the result checks every entry
    /// and the length together.
    /// </summary>
    internal static bool[] Shown(GameObject[] objects)
    {
        return objects.Select(o => o.activeSelf).ToArray();
    }

    [Fact]
    public void Mission1DrivesThenWalksThenLowersTheWater()
    {
        MissionAI ai = Play(1);
        // Before any stage, the car sits at CarPositon, its rigidbody drives the speed readout,
        // and the arrow and water are shown.
        Assert.Equal(ai.CarPositon.position, ai.Car.transform.position);
        Assert.Same(ai.Car.GetComponent<Rigidbody>(), RigidBodySpeedTracker.instance.RBtoTrack);
        Assert.True(ArrowNavigationParent.instance.Arrow.activeSelf && ai.WaterPlane.activeSelf);
        ai.Stage();
        // One second after the first stage the car and arrow are gone and the labour object is
        // shown.
        Engine.Run(1);
        Assert.True(ai.Labour.activeSelf);
        Assert.False(ai.Car.activeSelf || ArrowNavigationParent.instance.Arrow.activeSelf);
        ai.Stage();
        // Run calls add up rather than restart, so these two bracket completion: not done after 11
        // s, done by 12.5 s after the second stage.
        Engine.Run(11);
        Assert.False(Complete);
        Engine.Run(1.5f);
        Assert.True(Complete);
        Assert.Equal(-268.1f, ai.WaterPlane.transform.localPosition.y);
        // The grandparent of the second object in ObjectsTODisable1 ends hidden, not just the
        // object itself.
        Assert.False(ai.ObjectsTODisable1[1].transform.parent.parent.gameObject.activeSelf);
    }

    [Fact]
    public void Mission2DigsThreeTimes()
    {
        MissionAI ai = Play(2);
        ai.Stage();
        // After 1.5 s the excavator is kinematic and sits exactly on Destination.
        Engine.Run(1.5f);
        Assert.True(ai.Excavator.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(ai.Destination.transform.position, ai.Excavator.transform.position);
        ai.DropDirt();
        // After the first drop the counter reads 3, and the loop then does three pick-and-drop
        // rounds of one second each.
        Assert.Equal(3, ai.Level2Turns);
        for (int turn = 0; turn < 3; turn++)
        {
            ai.PickDirtInsideTheTerrain();
            Engine.Run(1);
            ai.DropDirt();
        }
        // Completion must land between 1.9 and 2.1 s after the last drop; the dirt pile ends 16
        // units tall.
        Engine.Run(1.9f);
        Assert.False(Complete);
        Engine.Run(0.2f);
        Assert.True(Complete);
        Assert.Equal(16, ai.DirtPile.transform.localScale.y);
    }

    [Fact]
    public void Mission3PlacesTwoPillars()
    {
        MissionAI ai = Play(3);
        ai.Stage();
        Engine.Run(0.5f);
        Assert.Equal(new[] { true, true }, Shown(ai.PillarsToPlace));
        // Only the first detach location is shown at first; the second stage shows the second one
        // at once, with no time passing.
        Assert.True(ai.DetachLocation1.activeSelf && !ai.DetachLocation2.activeSelf);
        ai.Stage();
        Assert.True(ai.DetachLocation2.activeSelf);
        ai.Stage();
        // The third stage finishes the mission between 0.9 and 1.1 s later.
        Engine.Run(0.9f);
        Assert.False(Complete);
        Engine.Run(0.2f);
        Assert.True(Complete);
    }

    [Fact]
    public void Mission4PlacesCagesThenPours()
    {
        MissionAI ai = Play(4);
        Assert.False(ai.ControlFreakMainControl.enabled);
        // Each of the first four stages shows the steel cage with the same index, with no time
        // passing between them.
        for (int cage = 0; cage < 4; cage++)
        {
            ai.Stage();
            Assert.True(ai.SteelCages[cage].activeSelf);
        }
        Engine.Run(1);
        // One second on, the main control is enabled and the speed readout follows the mixture's
        // rigidbody.
        Assert.True(ai.ControlFreakMainControl.enabled);
        Assert.Same(ai.Mixture.GetComponent<Rigidbody>(), RigidBodySpeedTracker.instance.RBtoTrack);
        ai.Stage();
        Engine.Run(0.9f);
        Assert.True(ai.FixedMixture.activeSelf && ai.MixtureControls.activeSelf);
        // The loop runs 23 stages, from count 2 to 24, and the next one completes the mission at
        // once: 29 stages in all.
        for (int count = 2; count < 25; count++)
        {
            ai.Stage();
        }
        Assert.False(Complete);
        ai.Stage();
        Assert.True(Complete);
        GameObject button = ai.MixtureControls.GetComponent<Mixture>().onbtn.gameObject;
        // The cement button still works after completion; pressing it hides the button and shows
        // the particles.
        ai.OnCementPress(button);
        Assert.True(!button.activeSelf && ai.MixtureParticles.activeSelf);
    }

    [Fact]
    public void Mission5PlacesSixPillars()
    {
        MissionAI ai = Play(5);
        for (int pillar = 1; pillar < 6; pillar++)
        {
            ai.Stage();
            // Both support slabs are shown only from the fourth pillar on, and each stage hides
            // its detach position for one second.
            Assert.Equal(pillar >= 4, ai.SupportSlabs[0].activeSelf && ai.SupportSlabs[1].activeSelf);
            Assert.False(ai.DetachPositions[pillar].activeSelf);
            Engine.Run(1);
            Assert.True(ai.DetachPositions[pillar].activeSelf);
        }
        Assert.False(Complete);
        ai.Stage();
        Assert.True(Complete);
    }

    [Fact]
    public void Mission7BuildsTheBridgeThenSelectsOne()
    {
        MissionAI ai = Play(7);
        Transform jacks = ai.MControls.FrontJacks2.transform;
        Transform railing = ai.MControls.FrontJackRailing.transform;
        // Even stages leave the front jacks at 0; odd stages lower them, e.g. stage 1 to -4.4, and
        // leave the railing under Machine1.
        float[] heights = { 0, -4.4f, 0, -2.15f, 0, -2.4f, 0, -4.1f, 0 };
        for (int stage = 0; stage < 9; stage++)
        {
            // Each round begins with the railing unparented; the jacks stay at 0 until the stage,
            // and 8 s later reach the height for that round.
            ai.RailingPadReached();
            Assert.Null(railing.parent);
            Engine.Run(1.5f);
            Assert.Equal(0, jacks.localPosition.y);
            ai.Stage();
            Engine.Run(8);
            Assert.Equal(heights[stage], jacks.localPosition.y);
            Assert.Equal(stage % 2 == 1, railing.parent == ai.Machine1.transform);
            ai.RailingReached();
        }
        ai.Stage();
        Engine.Run(1);
        Assert.True(ai.BridgeSelection.activeSelf && !ai.Machine1.activeSelf);
        // The first bridge is shown until buttons 2 and 3 are clicked; after that, enabling shows
        // only the third.
        ai.EnableBridgeAuto();
        Assert.Equal(new[] { true, false, false }, Shown(ai.Bridges));
        ai.OnBridgeButtonClick(2);
        ai.OnBridgeButtonClick(3);
        Assert.Equal(new[] { false, false, false }, Shown(ai.Bridges));
        ai.EnableBridgeAuto();
        Assert.Equal(new[] { false, false, true }, Shown(ai.Bridges));
        ai.OnBrigeBrigdeSelect();
        Assert.True(Complete);
    }

    [Fact]
    public void Mission8LoadsTheTruckThenDrivesTheLoader()
    {
        MissionAI ai = Play(8);
        ai.AnimationEnd();
        Engine.Run(5);
        // The last argument makes these compare to two decimal places, which absorbs float noise
        // in Euler angles.
        Assert.Equal(323, ai.ExcavatorBody.transform.localEulerAngles.y, 2);
        Assert.True(ai.HulParticles.activeSelf);
        ai.ReachedEndTrigger();
        Engine.Run(6.1f);
        Assert.Equal(272, ai.ExcavatorArm.transform.rotation.eulerAngles.x, 2);
        Assert.True(ai.TruckFakeConcrete.activeSelf && ai.Excavator.activeSelf);
        // The excavator stays shown for 2 s after the truck is filled, then the driving camera,
        // car controls and arrow take over.
        Engine.Run(2);
        Assert.False(ai.Excavator.activeSelf);
        Assert.True(ai.OotiCam.gameObject.activeSelf && ai.CarControls.activeSelf && ArrowNavigationParent.instance.Arrow.activeSelf);
        // 26 stages leave the mission open; the 27th completes it and makes the loader kinematic.
        for (int stage = 1; stage < 27; stage++)
        {
            ai.Stage();
        }
        Assert.False(Complete);
        ai.Stage();
        Assert.True(Complete && ai.Loader.GetComponent<Rigidbody>().isKinematic);
    }

    /// <summary>
    /// Each row gives the mission, its stage count and its completion delay; e.g. mission 10 runs
    /// 67 stages, waits 3 s without completing, then completes between 1.9 and 2.1 s after its 68th
    /// stage.
    /// </summary>
    [Theory]
    [InlineData(6, 60, 1)]
    [InlineData(9, 15, 1)]
    [InlineData(10, 68, 2)]
    public void CountedMissionsCompleteAfterTheirLastStage(int mission, int stages, float delay)
    {
        MissionAI ai = Play(mission);
        for (int stage = 1; stage < stages; stage++)
        {
            ai.Stage();
        }
        // Waiting longer than the delay before the last stage shows that the countdown starts only
        // with that stage.
        Engine.Run(delay + 1);
        Assert.False(Complete);
        ai.Stage();
        Engine.Run(delay - 0.1f);
        Assert.False(Complete);
        Engine.Run(0.2f);
        Assert.True(Complete);
        // Only mission 6 shows the finished cement mesh.
        Assert.Equal(mission == 6, ai.CompleteCementMesh.activeSelf);
    }
}
