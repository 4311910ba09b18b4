// Stand-in for the GPU animation package (Unity.GPUAnimation): clip sets as blob assets and the per-entity play state; nothing is drawn.
using System;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

namespace Unity.GPUAnimation
{
    /// <summary>What an animation clip's trigger stands for.</summary>
    public enum AnimMark { None, Attack }
    public enum AnimLoopType { Once, Loop }

    public struct AnimationClipData
    {
        public float AnimationLength;
        public float Speed;
        public float Delay;
        public float Gap;
        /// <summary>The trigger time within the clip (0 for none).</summary>
        public float FloatParamA;
        public AnimMark Mark;
        public AnimLoopType LoopMode;
    }
    public struct BakedAnimationClipSet { public BlobArray<AnimationClipData> Clips; }

    public struct GPUAnimationState : IComponentData
    {
        public float Time;
        public int AnimationClipIndex;
        public BlobAssetReference<BakedAnimationClipSet> AnimationClipSet;
    }

    /// <summary>
    /// Stand-in authoring component for a role prefab: its clips (written in the prefab view) become
    /// the entity's GPUAnimationState clip set.
    /// </summary>
    public class GPUAnimationAuthoring : MonoBehaviour, IConvertGameObjectToEntity
    {
        [Serializable]
        public class Clip
        {
            public string name;
            public float length = 1, speed = 1, delay, gap, trigger;
            public AnimMark mark;
            public AnimLoopType loop;
        }
        public List<Clip> clips = new List<Clip>();

        public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
        {
            var builder = new BlobBuilder(Unity.Collections.Allocator.Temp);
            ref var root = ref builder.ConstructRoot<BakedAnimationClipSet>();
            var arr = builder.Allocate(ref root.Clips, clips.Count);
            for (int i = 0; i < clips.Count; i++)
                arr[i] = new AnimationClipData { AnimationLength = clips[i].length, Speed = clips[i].speed, Delay = clips[i].delay, Gap = clips[i].gap, FloatParamA = clips[i].trigger, Mark = clips[i].mark, LoopMode = clips[i].loop };
            dstManager.AddComponentData(entity, new GPUAnimationState { AnimationClipSet = builder.CreateBlobAssetReference<BakedAnimationClipSet>(Unity.Collections.Allocator.Persistent) });
            builder.Dispose();
        }
    }
}
