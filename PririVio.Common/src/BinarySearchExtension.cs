/*
 * Binary-searches a list of strings that must already be sorted ascending in case-insensitive
 * order. Optionally, an element that contains the key also counts as a match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PririVio.Common
{
    /// <summary>
    /// 算法1：小的数字放在数组前面，大的数组放在数组后面
    /// </summary>
    public static class BinarySearchExtension
    {
        /// <summary> 
        /// 在列表中二分查找key，找到则返回其索引，否则返回-1
        /// isIncludeContains为true时，包含key的项也算找到
        /// </summary> 
        public static int BinarySearch(
            this List<string> myArray,
            string key,
            bool isIncludeContains = false)
        {
            int low = 0;
            int high = myArray.Count - 1;
            while (low <= high)
            {
                int mid = (low + high) / 2;
                // Matching uses case-sensitive Equals while the direction test below is
                // case-insensitive, so a key that differs only in case is never reported as found.
                if (myArray[mid].Equals(key))
                {
                    return mid;
                }

                if (isIncludeContains)
                {
                    if (myArray[mid].Contains(key))
                    {
                        return mid;
                    }
                }

                //不相等，则判断
                //CaseInsensitiveComparer 进行不区分大小写的字符串比较，小于则返回-1，大于则返回1，相等则返回0。 
                if (new CaseInsensitiveComparer().Compare(myArray[mid], key) > 0)
                {
                    high = mid - 1;
                }
                else
                {
                    low = mid + 1;
                }
            }
            // After the loop, low is where key would be inserted, and it gets one last check. An
            // empty list skips the loop and returns -1 here. Example: [apple, banana, cherry] with
            // key b and no contains: banana sorts after b, so high becomes 0; apple sorts before
            // b, so low becomes 1; banana != b, so the result is -1.
            if (low >= myArray.Count)
            {
                return -1;
            }
            if (key == myArray[low])
            {
                return low;
            }
            else
            {
                 if (isIncludeContains)
                {
                    if (myArray[low].Contains(key))
                    {
                        return low;
                    }
                }
                return -1;
            }
        }
    }
}
