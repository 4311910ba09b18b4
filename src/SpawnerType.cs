/*
 * Three spawn modes numbered 0 to 2 in declaration order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum SpawnerType
{
    Single,                 // 单个生成
    Team,                   // 整组生成
    Queue                   // 队列响应
}
