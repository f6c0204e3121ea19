// The game's jobs, each played on a fresh copy of the example's level through its typed commands, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

// The engine's state is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new test class instance for every test, and with it a new Level and scene.
/// </summary>
public abstract class PlayedLevel
{
    protected readonly Level level = new Level();

    // Waits until the first light break has surely come, and returns the broken switch's index.
    protected int WaitForABreak()
    {
        // lightBreakMax is 5, so this runs 5.1 seconds, which is 255 frames. IndexOf gives the
        // first switch that is off, or -1 if none is.
        PlayerLoop.Run(level.globals.lightBreakMax + 0.1f);
        return System.Array.IndexOf(level.globals.switches, false);
    }
}

public class JobTests : PlayedLevel
{
    [Fact]
    public void WalkingMovesAlongTheFacingFasterWithControlSlowerWithShiftAndSprintWidensTheBob()
    {
        // With sensitivity 2, a look of 45 turns rotX to 90, which faces +x, so Walk measures
        // along x.
        Play("look 45 0");
        var walk = Walk("W");
        var sprint = Walk("LeftControl", "W");
        var slow = Walk("LeftShift", "W");
        // Fifty frames of 0.02 seconds make one second, so each distance equals a speed: 4
        // walking, 8 with LeftControl and 4/3 with LeftShift.
        Assert.Equal(level.player.speed, walk.distance, 1e-3);
        Assert.Equal(level.player.sprintSpeed, sprint.distance, 1e-3);
        Assert.Equal(level.player.speed / 3, slow.distance, 1e-3);
        // Walking keeps the camera's sideways bob within 1/45 of a unit, and sprinting takes it
        // past 1/30.
        Assert.True(walk.bob <= 1 / 45f + 1e-6);
        Assert.True(sprint.bob > 1 / 30f);
    }

    // Holds the keys for a second; returns how far the player went along +x, where rotX 90 faces it, and the widest sideways bob.
    (float distance, float bob) Walk(params string[] keys)
    {
        // Each hold runs its own frame before start is read, and each release runs after end is
        // read, so only the 50 frames in between are measured.
        Play(keys.Select(key => "hold " + key).ToArray());
        var start = level.player.transform.position;
        float bob = 0;
        for (var frame = 0; frame < 50; frame++)
        {
            PlayerLoop.RunFrame();
            bob = System.Math.Max(bob, Mathf.Abs(level.camera.transform.localPosition.x));
        }
        var end = level.player.transform.position;
        Play(keys.Select(key => "release " + key).ToArray());
        // The player stays at height 2.72 and keeps its z, so all the motion is along x.
        Assert.Equal(2.72f, end.y, 1e-4);
        Assert.Equal(start.z, end.z, 1e-3);
        return (end.x - start.x, bob);
    }

    [Fact]
    public void TheMouseTurnsThePlayerAndPitchesTheCameraWithinItsRange()
    {
        Play("look 10 20");
        // One look frame of (10, 20) with sensitivity 2 turns the body 20 degrees and pitches the
        // camera up 40 degrees.
        Assert.Equal(10 * level.globals.sensitivity, level.player.rotX, 1e-3);
        Assert.Equal(10 * level.globals.sensitivity, level.player.transform.eulerAngles.y, 1e-3);
        Assert.Equal(20 * level.globals.sensitivity, level.CameraPitch, 1e-3);
        Play("look 0 1000");
        // The pitch is held at 100 going up and at -90 going down, however far the mouse moves.
        Assert.Equal(100, level.CameraPitch, 1e-3);
        Play("look 0 -1000");
        Assert.Equal(-90, level.CameraPitch, 1e-3);
    }

    [Fact]
    public void AClickFliesTheItemIntoTheHandEDropsItAndAPlainClickThrowsIt()
    {
        var item = level.item.transform;
        var renderer = item.GetComponent<MeshRenderer>();
        // Half a second lets the item reach ItemPlace.
        Play("click Item", "wait 0.5");
        Assert.True(level.globals.handItem);
        Assert.Same(level.handMaterial, renderer.material);
        Assert.Same(item, level.camera.item);
        Assert.Equal(level.itemPlace.position.z, item.position.z, 1e-3);
        Play("press E");
        Assert.False(level.globals.handItem);
        Assert.Same(level.usualMaterial, renderer.material);
        // After the item is picked up again, a click on nothing throws it, and since the player
        // faces +z its velocity is 20 along z.
        Play("click Item", "wait 0.5", "click", "wait 0.2");
        Assert.False(level.globals.handItem);
        Assert.Equal(20, item.GetComponent<Rigidbody>().velocity.z, 1e-3);
        var z = item.position.z;
        Play("wait 0.5");
        // The loop moves a Rigidbody by its velocity each frame with no gravity or drag, so 25
        // frames carry the item 20 × 0.5 = 10.
        Assert.Equal(z + 10, item.position.z, 1e-2);
    }

    [Fact]
    public void AClickSlidesTheShelfOutAndASecondClickSlidesItBack()
    {
        var z = level.shelf.transform.position.z;
        // 0.6 seconds lets the slide finish, and the shelf moves 2 toward -z.
        Play("click Shelf", "wait 0.6");
        Assert.Equal(z - 2, level.shelf.transform.position.z, 1e-3);
        Play("click Shelf", "wait 0.6");
        Assert.Equal(z, level.shelf.transform.position.z, 1e-3);
    }

    [Fact]
    public void ASwitchBreaksWithinLightBreakMaxAndAClickRestoresIt()
    {
        // The broken switch's button turns red and the light goes off, and a click from the start
        // position restores both.
        var broken = WaitForABreak();
        var button = level.switches[broken].switchTr.GetComponent<MeshRenderer>();
        Assert.Same(level.redMaterial, button.material);
        Assert.False(level.globals.isLightOn);
        Play("click Switch" + (broken + 1));
        Assert.Same(level.greenMaterial, button.material);
        Assert.True(level.globals.switches[broken]);
        Assert.True(level.globals.isLightOn);
    }

    [Fact]
    public void FearGrowsInTheDarkTheFlashlightBrightensAndAberrationRisesPastHalf()
    {
        WaitForABreak();
        var fear = level.globals.fear;
        PlayerLoop.Run(10);
        // In the dark, fear grows by 1/200 a second, which is 0.05 over these 10 seconds, and the
        // bar shows the same value.
        Assert.Equal(fear + 10 / 200f, level.globals.fear, 1e-3);
        Assert.Equal(level.globals.fear, level.fearBar.fillAmount);
        // The flashlight stands at 0.4 here, and aberration stays 0 while fear is under half.
        Assert.Equal(0.4f, level.player.flashLight.intensity, 1e-4);
        Assert.Equal(0, level.aberration.intensity.value);
        PlayerLoop.Run(95);
        Assert.True(level.globals.fear > 0.5f);
        // No switch is clicked, so the dark lasts all 105 seconds. Past half, aberration is 2 ×
        // (fear - 0.5), so a fear of 0.55 would give 0.1.
        Assert.Equal((level.globals.fear - 0.5f) * 2, level.aberration.intensity.value, 1e-3);
    }

    [Fact]
    public void F3ShowsTheFpsReadoutAndASecondF3HidesIt()
    {
        Play("press F3");
        // One frame lasts 0.02 seconds, hence FPS 50.
        Assert.Equal("FPS 50", level.widget.text);
        Play("press F3");
        Assert.Equal("", level.widget.text);
    }

    [Fact]
    public void AClickHidesThePlayerInTheCupboardAndASecondBringsThemOut()
    {
        var body = level.player.transform;
        var start = body.position;
        // Once the player is hidden, holding W and looking move nothing: z stays put and
        // canPlayerMove is false.
        Play("click Cupboard", "hold W", "look 30 0", "release W");
        Assert.True(level.cupboard.playerInCupboard);
        Assert.False(level.globals.canPlayerMove);
        Assert.Equal(start.z, body.position.z);
        Play("wait 0.5");
        // After half a second the player stands at the cupboard's x, one unit toward -z from its
        // centre (z 1), turned to rotX -180.
        Assert.Equal(level.cupboard.transform.position.x, body.position.x, 1e-3);
        Assert.Equal(level.cupboard.transform.position.z - 1, body.position.z, 1e-3);
        Assert.Equal(-180, level.player.rotX, 1e-3);
        // Door1 stands 30 degrees ajar about its hinge, 0.55 beside it, wherever the cupboard is.
        var hinge = level.cupboard.transform.position + new Vector3(1.05f, 1, -1);
        var ajar = hinge + Quaternion.AngleAxis(30, Vector3.down) * new Vector3(-0.55f, 0, 0);
        Assert.Equal(ajar.x, level.cupboard.door1.position.x, 1e-3);
        Assert.Equal(ajar.z, level.cupboard.door1.position.z, 1e-3);
        Play("click Cupboard", "wait 0.5");
        Assert.False(level.cupboard.playerInCupboard);
        Assert.True(level.globals.canPlayerMove);
        // Leaving puts the player 4 toward -z from the cupboard, at z -2.
        Assert.Equal(level.cupboard.transform.position.z - 4, body.position.z, 1e-3);
    }

    [Fact]
    public void TheMonsterPatrolsWhileTheWallCutsItsEyeLinesAndChasesOnceTheyAreClear()
    {
        var x = level.monster.transform.position.x;
        var waypoints = level.monster.destinations.Select(waypoint => waypoint.position).ToArray();
        Play("wait 1");
        // The patrol runs at speed 3 toward one of the waypoints, so one second carries the
        // monster 3 along x, to about 23.
        Assert.Equal(3, level.agent.speed);
        Assert.Contains(level.agent.destination, level.monster.destinations.Select(waypoint => waypoint.position));
        Assert.Equal(x + 3, level.monster.transform.position.x, 0.1);
        Play("wait 3");
        // Three seconds later the monster chases at speed 15, with the player's position as its
        // destination.
        Assert.Equal(15, level.agent.speed);
        Assert.Equal(level.player.transform.position, level.agent.destination);
        // The chase and the arrival at the player leave the waypoints where they were.
        Play("wait 2");
        Assert.Equal(waypoints, level.monster.destinations.Select(waypoint => waypoint.position));
    }
}

public class RuleTests : PlayedLevel
{
    [Fact]
    public void ClicksOutOfReachDoNothing()
    {
        // Holding D for three seconds carries the player out of reach of the item, the shelf and
        // the broken switch, so none of the clicks has an effect.
        var broken = WaitForABreak();
        Play("hold D", "wait 3", "release D", "click Item", "click Shelf", "click Switch" + (broken + 1), "wait 0.6");
        Assert.False(level.globals.handItem);
        // -4 is the shelf's starting z.
        Assert.Equal(-4, level.shelf.transform.position.z, 1e-3);
        Assert.False(level.globals.switches[broken]);
    }

    [Fact]
    public void ClicksOnASwitchThatIsOnOrWhileTheShelfOrTheCupboardDoorsMoveAreIgnored()
    {
        Play("click Switch1");
        Assert.False(level.globals.isMouseOnShelf);
        // The second click comes while the shelf is still sliding out, so it is ignored and the
        // shelf ends at -6 rather than back at -4.
        Play("click Shelf", "click Shelf", "wait 0.6");
        Assert.Equal(-6, level.shelf.transform.position.z, 1e-3);
        // In the same way, the second cupboard click comes while the doors are still moving, so
        // the player stays hidden.
        Play("click Cupboard", "click Cupboard", "wait 0.5");
        Assert.True(level.cupboard.playerInCupboard);
    }

    [Fact]
    public void AClickOnTheShelfWithAnItemInTheHandDoesNotThrowIt()
    {
        // A shelf click while the item is held neither throws the item nor lets it go.
        Play("click Item", "wait 0.5", "click Shelf", "wait 0.5");
        Assert.True(level.globals.handItem);
        Assert.Same(level.item.transform, level.camera.item);
    }
}
