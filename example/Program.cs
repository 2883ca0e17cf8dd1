/*
 * Builds a host rig, spawns a client from the host's network component, then runs a scripted
 * sequence of playback, bone and collider changes. After each step, Frame prints the host's clip
 * and time, the settings the client model received, and the capsule and trigger state. Frame steps
 * both rigs before Sync, so host values reach the client the same frame.
 */
using System;
using Evvavo.Types.EvvavoModel_cc40f198fdd24b7c94cac1455df48feb;
using UnityEngine;

var host = Scene.Build();
var model = host.GetComponent<EvvavoModel>();
var capsule = host.GetComponent<CapsuleCollider>();
var autoCapsuleCollider = host.GetComponent<AutoCapsuleCollider>();
var placeholders = host.GetComponent<PlaceholderColliders>();
// Index 4 is the Head bone: transforms come depth-first in parenting order (Host, Hips, Spine,
// Hand, Head).
var head = host.GetComponentsInChildren<Transform>()[4];

model.SetAnimationSpeed = 2;
// This Step pushes speed 2 into the host's network value, so the client spawns with it.
Scene.Step(host);
var client = Scene.Build(host.GetComponent<NetworkEvvavoModel>());
var clientModel = client.GetComponent<EvvavoModel>();
Frame("client spawns");
model.SetLoopOption = EvvavoModel.LoopOptions.Once;
model.SetAnimationByIndex(1);
Frame("play Wave");
head.position = new Vector3(10, 2.5f, 0);
Frame("head moves");
model.Animation["Wave"].time = 0.5f;
model.PauseAnimation();
Frame("pause at 0.5");
model.PlayAnimation();
Frame("resume");
model.StopAnimation();
Frame("stop");
autoCapsuleCollider.Toggle(false);
head.position = new Vector3(10, 3, 0);
Frame("capsule off, head moves");
placeholders.IsTrigger = true;
Frame("placeholders trigger");

void Frame(string step)
{
    Scene.Step(host);
    Scene.Step(client);
    Scene.Sync(host.GetComponent<NetworkEvvavoModel>(), client.GetComponent<NetworkEvvavoModel>());
    // The stub never advances clip time, so the printed time changes only when set by hand.
    var clip = model.Animation.isPlaying ? $"{model.Animation.clip.name} at {model.Animation[model.Animation.clip.name].time}" : "none";
    Console.WriteLine($"{step,-23} host plays {clip,-11} client {clientModel.SetPlayTypeOption} {clientModel.SetLoopOption} x{clientModel.SetAnimationSpeed}"
        + $" | capsule {capsule.center} h {capsule.height} r {capsule.radius} | IsTrigger {autoCapsuleCollider.IsTrigger}/{placeholders.IsTrigger}");
}
