/*
 * Assembles a model rig without the engine, and drives it by calling Unity message methods through
 * reflection. Build creates a GameObject with Idle and Wave clips, the model and network
 * components, a bone chain Hips, Spine, Hand and Head, and the collider components. Private
 * serialized fields are filled by name through Set. Step stands in for one frame, and Sync stands
 * in for the network transport by copying three network values from host to client.
 */
using System.Linq;
using System.Reflection;
using Evvavo.Types.EvvavoModel_cc40f198fdd24b7c94cac1455df48feb;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// With no argument this builds the server; given a host's network component it builds a client
    /// preloaded with that host's values.
    /// </summary>
    public static GameObject Build(NetworkEvvavoModel host = null)
    {
        var model = new GameObject(host ? "Client" : "Host");
        // Bone positions below are absolute, placed around this root's x of 10, so their offsets
        // from the root stay near zero on x.
        model.transform.position = new Vector3(10, 0, 0);
        var animation = model.AddComponent<Animation>();
        foreach (var name in new[] { "Idle", "Wave" })
        {
            animation.AddClip(new AnimationClip { name = name }, name);
        }

        // Added after the clips so its Awake sees them; clips are indexed in AddClip order, Idle 0
        // and Wave 1.
        model.AddComponent<EvvavoModel>();
        var network = model.AddComponent<NetworkEvvavoModel>();
        var hips = Bone("Hips", model.transform, 10, 1);
        var spine = Bone("Spine", hips, 10, 1.5f);
        model.AddComponent<SkinnedMeshRenderer>().rootBone = hips;
        var autoCapsuleCollider = model.AddComponent<AutoCapsuleCollider>();
        Set(autoCapsuleCollider, "Root", model);
        Set(autoCapsuleCollider, "Capsule", model.AddComponent<CapsuleCollider>());
        var placeholders = new[] { Bone("Hand", spine, 9.5f, 1.5f), Bone("Head", spine, 10, 2) };
        // The CapsuleCollider is on the root and comes before these two plain Colliders in child
        // order.
        Set(model.AddComponent<PlaceholderColliders>(), "Colliders", placeholders.Select(bone => bone.gameObject.AddComponent<Collider>()).ToArray());
        // Awake must run before IsServer is set and before spawning, since nothing else calls it
        // here.
        Send(model, "Awake");
        network.IsServer = !host;
        if (host)
        {
            // Copied before OnNetworkSpawn so the client starts with the host's settings.
            Sync(host, network);
        }

        network.OnNetworkSpawn();
        return model;
    }

    /// <summary>
    /// Throws NullReferenceException when no private instance field has that name, because GetField
    /// then returns null.
    /// </summary>
    public static void Set(Component component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    public static void Step(GameObject model)
    {
        Send(model, "Update");
        Send(model, "FixedUpdate");
    }

    /// <summary>
    /// The stub NetworkVariable raises OnValueChanged only when a value actually differs.
    /// </summary>
    public static void Sync(NetworkEvvavoModel host, NetworkEvvavoModel client)
    {
        client.SetPlayTypeOption.Value = host.SetPlayTypeOption.Value;
        client.SetLoopOption.Value = host.SetLoopOption.Value;
        client.SetAnimationSpeed.Value = host.SetAnimationSpeed.Value;
    }

    /// <summary>
    /// Searches the object and its descendants, skips disabled behaviours, and quietly ignores any
    /// that lack the method.
    /// </summary>
    private static void Send(GameObject model, string message)
    {
        foreach (var behaviour in model.GetComponentsInChildren<MonoBehaviour>().Where(behaviour => behaviour.enabled))
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }

    private static Transform Bone(string name, Transform parent, float x, float y)
    {
        var bone = new GameObject(name).transform;
        bone.position = new Vector3(x, y, 0);
        bone.parent = parent;
        return bone;
    }
}
