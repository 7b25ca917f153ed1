// Stand-in for the Unity engine (UnityEngine.LayerMask): plain, only what src/ calls.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>A bit mask of layers: bit n set means layer n is included.</summary>
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }
}
