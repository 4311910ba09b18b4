// Stand-in for Unity.Rendering (Hybrid Renderer): the RenderMesh shared component; nothing is drawn.
using System;
using Unity.Entities;
using UnityEngine;

namespace Unity.Rendering
{
    /// <summary>
    /// Carries mesh, material, submesh and layer, with equality over those four.
    /// </summary>
    [Serializable]
    public struct RenderMesh : ISharedComponentData, IEquatable<RenderMesh>
    {
        public Mesh mesh;
        public Material material;
        public int subMesh;
        public int layer;
        public bool Equals(RenderMesh o) => mesh == o.mesh && material == o.material && subMesh == o.subMesh && layer == o.layer;
        public override bool Equals(object o) => o is RenderMesh r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(mesh, material, subMesh, layer);
    }
}
namespace UnityEngine.Rendering
{
}
