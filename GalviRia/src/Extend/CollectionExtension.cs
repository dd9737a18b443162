using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GalviRia
{
    /// <summary>
    /// 传输列表用的集合扩展与字符串扩展
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// 不在列表中才加入
        /// </summary>
        public static bool TryAdd<T>(this List<T> list, T item)
        {
            if (list.Contains(item))
            {
                return false;
            }
            list.Add(item);
            return true;
        }

        public static void TryAddRange<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (T item in items.ToList())
            {
                list.TryAdd(item);
            }
        }

        /// <summary>
        /// 取出（并移除）第一个满足条件的元素，没有返回默认值
        /// </summary>
        public static T TakeOut<T>(this List<T> list, Predicate<T> match)
        {
            int index = list.FindIndex(match);
            if (index < 0)
            {
                return default(T);
            }
            T item = list[index];
            list.RemoveAt(index);
            return item;
        }

        /// <summary>
        /// 按 size 个一组拆分
        /// </summary>
        public static List<List<T>> SpiltList<T>(this List<T> list, int size)
        {
            List<List<T>> result = new List<List<T>>();
            for (int i = 0; i < list.Count; i += size)
            {
                result.Add(list.GetRange(i, Math.Min(size, list.Count - i)));
            }
            return result;
        }

        /// <summary>
        /// 以 UTF-8 重新编码（无效的代理字符替换为 U+FFFD）
        /// </summary>
        public static string ToUtf8(this string text)
        {
            return Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(text));
        }
    }
}
