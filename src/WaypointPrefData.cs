/*
 * Component holding a reference to the waypoint blob asset, which several entities can share.
 */
using Unity.Entities;

public struct WaypointPrefData : IComponentData
{
    public BlobAssetReference<WayPointBlobAsset> waypointBlobAssetRef;
}
