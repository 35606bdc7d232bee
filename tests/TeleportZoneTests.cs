/*
 * Drives a teleport zone through simulated frames and checks where the player's rig ends up. Each
 * test builds a fresh level with Level, which starts the mod and sets the zone's fields from a
 * string of saved values. Objects are moved with MoveTo, whose frame advance is what lets a move
 * count as entering or leaving. Positions are checked against the three fixed points, and Logged
 * captures console output to check the zone's messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StressLevelZero;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TeleportZoneTests
{
    private static readonly Vector3 Outside = new Vector3(0f, 0f, -5f);
    private static readonly Vector3 Inside = new Vector3(0f, 0f, 0f);
    private static readonly Vector3 Destination = new Vector3(10f, 0f, 0f);

    /// <summary>
    /// A started game with a zone on that layer, saved values written "field=value ...", its target at
    /// Destination, and the player's rig outside it after the zone's Start.
    /// </summary>
    private static (GameObject rig, GameObject target) Level(string layer, string saved, string activator = null)
    {
        Host.StartMod();
        GameObject target = new GameObject("Destination") { transform = { position = Destination } };
        // The string is split on spaces and then each token on '=', so "triggerDelay=1
        // cancelTriggerDelayedActionOnExit=true" gives two string entries. An empty string gives
        // an empty dictionary, a token without '=' throws on p[1], and a repeated field throws in
        // ToDictionary.
        Dictionary<string, string> values = saved.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
        // A null activator name passes null instead of creating an activator object.
        Host.Zone(layer, values, target, activator == null ? null : new GameObject(activator));
        GameObject rig = Host.Rig(Outside);
        // One 0.1 s frame runs with the rig outside, so no test starts with the zone already
        // occupied.
        Engine.Frame(0.1f);
        return (rig, target);
    }

    private static void MoveTo(GameObject gameObject, Vector3 position, float seconds = 0.1f)
    {
        gameObject.transform.position = position;
        // Each move is followed by a frame of the given length, so times add up: two default moves
        // advance 0.2 s.
        Engine.Frame(seconds);
    }

    private static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        action();
        // The previous writer is put back before returning, so later output goes to the usual
        // console.
        Console.SetOut(console);
        return log.ToString();
    }

    [Fact]
    public void FeetEnteringTheZoneTeleportTheRigToTheSlotZeroTarget()
    {
        GameObject rig = Level("FeetOnly", "").rig;
        MoveTo(rig, Inside);
        Assert.Equal(Destination, rig.transform.position);
    }

    [Fact]
    public void TheZonesLayerKeepsOutTheOtherKindOfActivator()
    {
        GameObject rig = Level("FeetOnly", "").rig;
        // A plain collider entering a feet-only zone leaves the rig where it was, and the rig in
        // turn is ignored by an enemy-collider zone.
        MoveTo(new GameObject("Crate").AddComponent<BoxCollider>().gameObject, Inside);
        Assert.Equal(Outside, rig.transform.position);

        rig = Level("EnemyColliders", "").rig;
        MoveTo(rig, Inside);
        Assert.Equal(Inside, rig.transform.position);
    }

    [Fact]
    public void AChanceOfZeroNeverTeleports()
    {
        GameObject rig = Level("FeetOnly", "percentChanceToTrigger=0 triggerRepeatDelay=0").rig;
        // With no repeat delay, fifty entries give the zero chance fifty tries, none of which may
        // fire.
        for (int i = 0; i < 50; i++)
        {
            MoveTo(rig, Inside);
            Assert.Equal(Inside, rig.transform.position);
            MoveTo(rig, Outside);
        }
    }

    [Fact]
    public void ADelayedTeleportComesAfterTheDelayLeavingBeforeItCancelsAndRearmsAndLeavingAfterItKeepsTheRepeat()
    {
        GameObject rig = Level("FeetOnly", "triggerDelay=1 cancelTriggerDelayedActionOnExit=true").rig;
        MoveTo(rig, Inside);
        // Leaving at 0.1 s, before the 1 s delay ends, cancels the pending teleport, and a full
        // second later nothing has happened.
        MoveTo(rig, Outside, 0.5f);
        Engine.Frame(1f);
        Assert.Equal(Outside, rig.transform.position);

        MoveTo(rig, Inside);
        // Time inside reaches 0.6 s, still short of the delay; the next 0.6 s takes it to 1.2 s
        // and the teleport lands.
        Engine.Frame(0.5f);
        Assert.Equal(Inside, rig.transform.position);
        Engine.Frame(0.6f);
        Assert.Equal(Destination, rig.transform.position);

        // A second entry after a second away teleports again once its own delay passes.
        MoveTo(rig, Outside, 1f);
        MoveTo(rig, Inside);
        Engine.Frame(1f);
        Assert.Equal(Destination, rig.transform.position);

        rig = Level("FeetOnly", "triggerDelay=1 cancelTriggerDelayedActionOnExit=true triggerRepeatDelay=0").rig;
        MoveTo(rig, Inside);
        Engine.Frame(1f);
        // After the first teleport, entering and then leaving one frame later cancels the new
        // delayed action, and the next full entry fires again.
        MoveTo(rig, Inside);
        MoveTo(rig, Outside);
        Engine.Frame(1f);
        Assert.Equal(Outside, rig.transform.position);
        MoveTo(rig, Inside);
        Engine.Frame(1f);
        Assert.Equal(Destination, rig.transform.position);
    }

    [Fact]
    public void NeverIgnoresASecondEntryUntilAPlayerDeathWithResetOnPlayerDeath()
    {
        GameObject rig = Level("FeetOnly", "triggerRepeat=Never resetOnPlayerDeath=true").rig;
        MoveTo(rig, Inside);
        // Five seconds away does not rearm a Never zone; only the death event does.
        MoveTo(rig, Outside, 5f);
        MoveTo(rig, Inside);
        Assert.Equal(Inside, rig.transform.position);

        Player_Health.OnPlayerDeath.Invoke();
        MoveTo(rig, Outside);
        MoveTo(rig, Inside);
        Assert.Equal(Destination, rig.transform.position);
    }

    [Fact]
    public void AlwaysRearmsAfterTheRepeatDelayAndCyclingCollidersFiresForAPlayerStillInside()
    {
        GameObject rig = Level("FeetOnly", "triggerRepeatDelay=1").rig;
        MoveTo(rig, Inside);
        MoveTo(rig, Outside);
        // Re-entering 0.2 s after the first teleport falls within the 1 s repeat delay and is
        // ignored. Staying inside past the delay still fires nothing without another entry.
        MoveTo(rig, Inside);
        Assert.Equal(Inside, rig.transform.position);
        Engine.Frame(1f);
        Assert.Equal(Inside, rig.transform.position);
        MoveTo(rig, Outside);
        MoveTo(rig, Inside);
        Assert.Equal(Destination, rig.transform.position);

        // Cycling colliders lets the same stay-inside sequence fire once the repeat delay ends.
        rig = Level("FeetOnly", "triggerRepeatDelay=1 cycleCollidersOnRepeat=true").rig;
        MoveTo(rig, Inside);
        MoveTo(rig, Outside);
        MoveTo(rig, Inside);
        Engine.Frame(1f);
        Assert.Equal(Destination, rig.transform.position);
    }

    [Fact]
    public void AZoneWhoseTargetIsGoneLogsIt()
    {
        (GameObject rig, GameObject target) = Level("FeetOnly", "");
        Object.Destroy(target);
        // The missing target is reported in the log, and the rig stays where it entered.
        Assert.Contains("Couldn't find teleportTarget for TeleportZone", Logged(() => MoveTo(rig, Inside)));
        Assert.Equal(Inside, rig.transform.position);
    }

    [Fact]
    public void WithAUniqueActivatorOnlyItFiresTheZoneAndAnotherObjectLeavingIsLoggedAndCancelsNothing()
    {
        // The rig is not the Key, so its entry and a full second inside change nothing.
        GameObject rig = Level("Default", "uniqueActivatorOnly=true triggerDelay=1 cancelTriggerDelayedActionOnExit=true", "Key").rig;
        MoveTo(rig, Inside);
        Engine.Frame(1f);
        Assert.Equal(Inside, rig.transform.position);

        GameObject crate = new GameObject("Crate");
        crate.AddComponent<BoxCollider>();
        GameObject key = new GameObject("Key") { transform = { position = Outside } };
        key.AddComponent<BoxCollider>();
        MoveTo(crate, Inside);
        MoveTo(key, Inside);
        // The crate leaving is logged as a rejected activator, yet the Key's pending delayed
        // teleport survives it and moves the rig a second later.
        string log = Logged(() => MoveTo(crate, Outside));
        Assert.Contains("An object: Crate attempted to activate a unique-activator-only trigger: TeleportZone", log);
        Engine.Frame(1f);
        Assert.Equal(Destination, rig.transform.position);
    }
}
