// Stands in for Netcode for GameObjects (Unity.Netcode). No transport: the host sets IsServer and
// copies NetworkVariable values to clients, and a ClientRpc runs where it is called, as Netcode
// runs it for a host's own client.
using System;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool IsServer { get; set; }
        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
    }

    public class NetworkVariable<T>(T value)
    {
        public Action<T, T> OnValueChanged;

        public T Value
        {
            get;
            set
            {
                if (!Equals(field, value))
                {
                    var previousValue = field;
                    field = value;
                    OnValueChanged?.Invoke(previousValue, value);
                }
            }
        } = value;
    }

    public class ClientRpcAttribute : Attribute
    {
    }
}
