/*
 * Returns a shuffled copy of a list by drawing random remaining elements one at a time, leaving
 * the input list unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListEx
{
    public static List<T> GetRandomList<T>(this List<T> inputList)
    {
        T[] tCopyList = new T[inputList.Count];
        inputList.CopyTo(tCopyList);//复制一份，防止打乱原来的数组
        List<T> copyList = new List<T>();
        copyList.AddRange(tCopyList);

        List<T> newList = new List<T>();
        System.Random ran = new System.Random(Random.Range(0, int.MaxValue));
        while (copyList.Count > 0)
        {
            int randomIndex = ran.Next(0, copyList.Count);//在原来的List中产生随机数
            T temp = copyList[randomIndex];//临时保存 以便判断是否有重复
            // Remove drops the first equal item, so duplicates still come out the right number of
            // times.
            copyList.Remove(temp);//将已经产生的移除 下次就不会再产生这个了
            newList.Add(temp);//将原数组中的数据顺序存入新数组
        }
        return newList;
    }
}
