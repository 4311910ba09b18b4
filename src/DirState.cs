/*
 * Lists four directions clockwise from Right, with Null as a fifth value.
 */
using Unity.Entities;
using UnityEngine;

public enum DirState
{
    Right,
    Down,
    Left,
    Up,
    Null,
}
