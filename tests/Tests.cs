/*
 * Four xUnit facts build rigs through Scene and check clip playback and its events, capsule
 * fitting, placeholder trigger flags, and the transfer of settings from a host's model through its
 * network values to a client's model.
 */
using System.Collections.Generic;
using System.Linq;
using Evvavo.Types.EvvavoModel_cc40f198fdd24b7c94cac1455df48feb;
using UnityEngine;
using Xunit;

public class Tests
{
    [Fact]
    public void HostPlaysClipByIndexPausesResumesAndStops()
    {
        var host = Scene.Build();
        var model = host.GetComponent<EvvavoModel>();
        var events = new List<string>();
        model.OnPaused += index => events.Add($"paused {index}");
        model.OnStopped += index => events.Add($"stopped {index}");
        model.SetAnimationSpeed = 2;
        model.SetLoopOption = EvvavoModel.LoopOptions.Once;
        // Index 1 is Wave; speed and loop settings are applied when it plays and again on each
        // Update.
        model.SetAnimationByIndex(1);
        Scene.Step(host);
        var wave = model.Animation["Wave"];
        Assert.Equal((true, "Wave", 2f, WrapMode.Once), (model.Animation.isPlaying, model.Animation.clip.name, wave.speed, wave.wrapMode));

        // Time never advances in the stub, so it is set by hand; Pause stores 0.5 and Play
        // restores it.
        wave.time = 0.5f;
        model.PauseAnimation();
        Scene.Step(host);
        Assert.False(model.Animation.isPlaying);
        model.PlayAnimation();
        Assert.Equal((true, 0.5f), (model.Animation.isPlaying, wave.time));

        // A second pause logs again; Stop then fires although nothing plays, because a paused time
        // was stored. The following Play starts at 0, since Stop cleared that time and rewound
        // every state.
        model.PauseAnimation();
        model.StopAnimation();
        model.PlayAnimation();
        Assert.Equal(0f, wave.time);
        Assert.Equal(new[] { "paused 1", "paused 1", "stopped 1" }, events);
    }

    [Fact]
    public void CapsuleFitsBonesInRootSpaceUntilToggledOffAndCollapsesWithoutRoot()
    {
        var host = Scene.Build();
        var capsule = host.GetComponent<CapsuleCollider>();
        var autoCapsuleCollider = host.GetComponent<AutoCapsuleCollider>();
        var head = host.GetComponentsInChildren<Transform>()[4];
        Scene.Step(host);
        // Bones start between x 9.5 and 10 and y 1 and 2, with the root at (10, 0, 0).
        Assert.Equal((new Vector3(-0.25f, 1.75f, 0), 0.5f, 0.25f), (capsule.center, capsule.height, capsule.radius));

        // Raising the head lifts the center and grows the height from 0.5 to 2.
        head.position = new Vector3(10, 3.5f, 0);
        Scene.Step(host);
        Assert.Equal((new Vector3(-0.25f, 2.5f, 0), 2f), (capsule.center, capsule.height));

        // While toggled off, the capsule is disabled and ignores bone moves (height stays 2), yet
        // IsTrigger still reaches it.
        autoCapsuleCollider.IsTrigger = true;
        autoCapsuleCollider.Toggle(false);
        head.position = new Vector3(10, 2, 0);
        Scene.Step(host);
        Assert.Equal((false, true, 2f), (capsule.enabled, capsule.isTrigger, capsule.height));

        autoCapsuleCollider.Toggle(true);
        // A half turn about y leaves the radius unchanged.
        host.transform.eulerAngles = new Vector3(0, 180, 0);
        Scene.Step(host);
        Assert.Equal(0.25f, capsule.radius);

        // Without a root, all three values fall to zero.
        Scene.Set(autoCapsuleCollider, "Root", null);
        Scene.Step(host);
        Assert.Equal((Vector3.zero, 0f, 0f), (capsule.center, capsule.height, capsule.radius));
    }

    [Fact]
    public void PlaceholdersSetEveryColliderAndReadTheFirst()
    {
        var host = Scene.Build();
        var placeholders = host.GetComponent<PlaceholderColliders>();
        // Skip(1) drops the root's CapsuleCollider, leaving the Hand and Head colliders.
        var colliders = host.GetComponentsInChildren<Collider>().Skip(1).ToArray();
        placeholders.IsTrigger = true;
        Assert.True(colliders.All(collider => collider.isTrigger));
        // The getter reads only the first collider, and reports true when there are none.
        colliders[0].isTrigger = false;
        Assert.False(placeholders.IsTrigger);
        Assert.True(new GameObject("Empty").AddComponent<PlaceholderColliders>().IsTrigger);
    }

    [Fact]
    public void NetworkCarriesSettingsFromHostModelToClientModelUntilDespawned()
    {
        var host = Scene.Build();
        var hostNetwork = host.GetComponent<NetworkEvvavoModel>();
        Assert.Equal(1f, hostNetwork.SetAnimationSpeed.Value);
        host.GetComponent<EvvavoModel>().SetAnimationSpeed = 2;
        Scene.Step(host);
        // After one Step, the network value follows the host model's speed.
        Assert.Equal(2f, hostNetwork.SetAnimationSpeed.Value);

        var client = Scene.Build(hostNetwork);
        var network = client.GetComponent<NetworkEvvavoModel>();
        var model = client.GetComponent<EvvavoModel>();
        // Built after that Step, the client spawns with speed 2.
        Assert.Equal(2f, model.SetAnimationSpeed);
        network.SetLoopOption.Value = EvvavoModel.LoopOptions.Once;
        Assert.Equal(EvvavoModel.LoopOptions.Once, model.SetLoopOption);
        // After despawn, changes to the network value no longer reach the model.
        network.OnNetworkDespawn();
        network.SetLoopOption.Value = EvvavoModel.LoopOptions.Looped;
        Assert.Equal(EvvavoModel.LoopOptions.Once, model.SetLoopOption);
    }
}
