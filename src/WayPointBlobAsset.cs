/*
 * Blob asset layout of immutable waypoint position arrays. It holds one general array, then four
 * road arrays, and each of the first three roads is followed by four fork arrays. Fork fields are
 * numbered per road, 01-04 after road01, 11-14 after road02 and 21-24 after road03, so the tens
 * digit is the road number minus one.
 */
using Unity.Entities;
using Unity.Mathematics;
public struct WayPointBlobAsset
{
    // 生命点
    public BlobArray<WayPoint> waypointArray;

    /// <summary>
    /// The first road array; the four fork arrays below belong to it.
    /// </summary>
    public BlobArray<WayPoint> waypointArray_road01;
    public BlobArray<WayPoint> waypointArray_fork01;    // 右左
    public BlobArray<WayPoint> waypointArray_fork02;    // 左右
    public BlobArray<WayPoint> waypointArray_fork03;    // 上左
    public BlobArray<WayPoint> waypointArray_fork04;    // 左上

    public BlobArray<WayPoint> waypointArray_road02;
    public BlobArray<WayPoint> waypointArray_fork11;    // 右左
    public BlobArray<WayPoint> waypointArray_fork12;    // 左右
    public BlobArray<WayPoint> waypointArray_fork13;    // 上左
    public BlobArray<WayPoint> waypointArray_fork14;    // 左上

    public BlobArray<WayPoint> waypointArray_road03;
    public BlobArray<WayPoint> waypointArray_fork21;    // 右左
    public BlobArray<WayPoint> waypointArray_fork22;    // 左右
    public BlobArray<WayPoint> waypointArray_fork23;    // 上左
    public BlobArray<WayPoint> waypointArray_fork24;    // 左上

    /// <summary>
    /// road04 has no fork arrays after it.
    /// </summary>
    public BlobArray<WayPoint> waypointArray_road04;
}
