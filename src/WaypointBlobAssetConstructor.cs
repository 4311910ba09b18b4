/*
 * Turns map road data into a blob asset of world positions used as waypoints. It builds one full
 * array from all roads, up to three arrays from Road01Arr and four arrays each from Fork1Arr and
 * Fork2Arr. Each map index is converted by MapManager.GetPos and raised by blockW on the y axis.
 * The finished asset is kept in a static reference with an isInited flag, and ClearMapData
 * disposes it only while that flag is set. Because of this, the reference disposed is always the
 * one from the most recent build.
 */
using Unity.Entities;
using Unity.Mathematics;
using Unity.Rendering;
using Unity.Transforms;
using Unity.Collections;
using UnityEngine;

public class WaypointBlobAssetConstructor
{
    /// <summary>
    /// Persistent blob built by InitWayPointByMapData. It remains allocated until ClearMapData
    /// disposes it.
    /// </summary>
    public static BlobAssetReference<WayPointBlobAsset> wayPointBlobAssetReference;

    /// <summary>
    /// Set after a successful build and cleared by ClearMapData, so the reference is not disposed
    /// twice.
    /// </summary>
    public static bool isInited;

    public static BlobAssetReference<WayPointBlobAsset> InitWayPointByMapData()
    {
        var roads = MapManager.GetCurMapData().Roads;
        var road01Arr = MapManager.Road01Arr;
        var fork1Arr = MapManager.Fork1Arr;
        var fork2Arr = MapManager.Fork2Arr;

        // The Temp builder only stages the data; CreateBlobAssetReference copies it into
        // persistent memory before the builder is disposed.
        var randomPointBuilder = new BlobBuilder(Allocator.Temp);
        ref var root = ref randomPointBuilder.ConstructRoot<WayPointBlobAsset>();
        // The main array has one waypoint per road entry, in the same order.
        var arrayBuilder = randomPointBuilder.Allocate(ref root.waypointArray, roads.Length);
        for (int i = 0; i < roads.Length; i++)
        {
            // If GetPos gives (3, 0, 5) and blockW is 1, the stored waypoint is (3, 1, 5).
            arrayBuilder[i] = new WayPoint { pos = (float3)MapManager.GetPos(roads[i]) + new float3(0, MapManager.blockW, 0) };
        }

        var arr = new System.Collections.Generic.List<int>();
        // Only the first three Road01Arr lists are used. Extra lists are skipped, and with fewer
        // than three, the remaining road arrays are never allocated.
        for (int i = 0; i < road01Arr.Count; i++)
        {
            if (i == 0)
            {
                arr = road01Arr[0];
                var arrayBuilder1 = randomPointBuilder.Allocate(ref root.waypointArray_road01, arr.Count);
                for (int ii = 0; ii < arr.Count; ii++)
                {
                    arrayBuilder1[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
                }
            }
            else if (i == 1)
            {
                arr = road01Arr[1];
                var arrayBuilder1 = randomPointBuilder.Allocate(ref root.waypointArray_road02, arr.Count);
                for (int ii = 0; ii < arr.Count; ii++)
                {
                    arrayBuilder1[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
                }
            }
            else if (i == 2)
            {
                arr = road01Arr[2];
                var arrayBuilder1 = randomPointBuilder.Allocate(ref root.waypointArray_road03, arr.Count);
                for (int ii = 0; ii < arr.Count; ii++)
                {
                    arrayBuilder1[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
                }
            }
        }
        // Fork1Arr is indexed 0 to 3 directly, so it must hold at least four lists or this step
        // throws before any blob is created.
        arr = fork1Arr[0];
        var arrayBuilder_fork01 = randomPointBuilder.Allocate(ref root.waypointArray_fork01, arr.Count);
        for (int ii = 0; ii < arr.Count; ii++)
        {
            arrayBuilder_fork01[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
        }

        arr = fork1Arr[1];
        var arrayBuilder_fork02 = randomPointBuilder.Allocate(ref root.waypointArray_fork02, arr.Count);
        for (int ii = 0; ii < arr.Count; ii++)
        {
            arrayBuilder_fork02[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
        }

        arr = fork1Arr[2];
        var arrayBuilder_fork03 = randomPointBuilder.Allocate(ref root.waypointArray_fork03, arr.Count);
        for (int ii = 0; ii < arr.Count; ii++)
        {
            arrayBuilder_fork03[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
        }

        arr = fork1Arr[3];
        var arrayBuilder_fork04 = randomPointBuilder.Allocate(ref root.waypointArray_fork04, arr.Count);
        for (int ii = 0; ii < arr.Count; ii++)
        {
            arrayBuilder_fork04[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
        }

        // Fork2Arr has the same four-list requirement as Fork1Arr.
        arr = fork2Arr[0];
        var arrayBuilder_fork11 = randomPointBuilder.Allocate(ref root.waypointArray_fork11, arr.Count);
        for (int ii = 0; ii < arr.Count; ii++)
        {
            arrayBuilder_fork11[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
        }

        arr = fork2Arr[1];
        var arrayBuilder_fork12 = randomPointBuilder.Allocate(ref root.waypointArray_fork12, arr.Count);
        for (int ii = 0; ii < arr.Count; ii++)
        {
            arrayBuilder_fork12[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
        }

        arr = fork2Arr[2];
        var arrayBuilder_fork13 = randomPointBuilder.Allocate(ref root.waypointArray_fork13, arr.Count);
        for (int ii = 0; ii < arr.Count; ii++)
        {
            arrayBuilder_fork13[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
        }

        arr = fork2Arr[3];
        var arrayBuilder_fork14 = randomPointBuilder.Allocate(ref root.waypointArray_fork14, arr.Count);
        for (int ii = 0; ii < arr.Count; ii++)
        {
            arrayBuilder_fork14[ii] = new WayPoint { pos = (float3)MapManager.GetPos(arr[ii]) + new float3(0, MapManager.blockW, 0) };
        }

        // The static field and the return value point to the same blob, so callers share a single
        // allocation.
        wayPointBlobAssetReference = randomPointBuilder.CreateBlobAssetReference<WayPointBlobAsset>(Allocator.Persistent);
        randomPointBuilder.Dispose();

        // The flag is set only after the persistent reference exists. An exception earlier in the
        // build leaves it false, and ClearMapData then does nothing.
        isInited = true;

        Debug.Log("创建寻路数据");

        return wayPointBlobAssetReference;
    }

    public static void ClearMapData()
    {
        if (isInited)
        {
            // After disposal, any BlobAssetReference copies still held elsewhere must no longer be
            // read.
            wayPointBlobAssetReference.Dispose();
            Debug.Log("清除寻路数据");
        }
        // Reset even when nothing was built, so repeated calls are harmless no-ops.
        isInited = false;
    }
}
