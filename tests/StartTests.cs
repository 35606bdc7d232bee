/*
 * Checks that adding a TriggerTeleportPlayerToTarget fails with its type name in the message until
 * Host.StartMod runs. It then checks that the returned info gives the mod's type, name and
 * version, and that both components can be added.
 */
using System;
using FloorOne_Telnerex_36;
using MelonLoader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void TheLoaderFindsTheModWhoseStartRegistersBothComponents()
    {
        Engine.Reset();
        Exception unregistered = Assert.Throws<InvalidOperationException>(() => new GameObject("Zone").AddComponent<TriggerTeleportPlayerToTarget>());
        Assert.Contains(typeof(TriggerTeleportPlayerToTarget).FullName, unregistered.Message);

        MelonInfoAttribute info = Host.StartMod();

        Assert.Equal((typeof(FloorOne_Telnerex_36.FloorOne_Telnerex_36), BuildInfo.Name, BuildInfo.Version), (info.SystemType, info.Name, info.Version));
        Assert.NotNull(new GameObject("Zone").AddComponent<TriggerTeleportPlayerToTarget>());
        Assert.NotNull(new GameObject("Spawner").AddComponent<NPCScalingCMI>());
    }
}
