/*
 * Static helpers that build new arrays from existing ones. They shuffle through RandomHelper,
 * resize to a fixed length by truncating or padding with a default, drop elements by position, by
 * equality with given values or for being null, and join elements into one string. The filter
 * methods only read their input and return a fresh array. Each ref-taking Remove method calls the
 * matching filter and replaces the caller's variable with the result. The typed resizing overloads
 * differ only in element type and padding default, and the generic versions perform the same copy.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace H
{
    /// <summary>
    /// 数组帮助类.
    /// 数组过滤方法: 
    ///               根据下标删除元素 
    /// </summary>
    public class ArrayHelper
    {
        /// <summary>
        /// Hands the array by reference to RandomHelper.RandomSort and returns whatever that call
        /// leaves in the local, which is either the caller's array or one it assigned. The caller's
        /// own variable is never reassigned here, so use the return value.
        /// </summary>
        public static T[] RandomSort<T>(T[] array, int selectIndex, int newIndex)
        {
            RandomHelper.RandomSort<T>(ref array, selectIndex, newIndex);
            return array;
        }

        /// <summary>
        /// Same as the overload above without the two index arguments; the result again comes from
        /// the ref local after RandomHelper.RandomSort returns.
        /// </summary>
        public static T[] RandomSort<T>(T[] array)
        {
            RandomHelper.RandomSort<T>(ref array);
            return array;
        }

        /// <summary>
        /// 调整数组的大小
        /// </summary>
        /// <param name="array"></param>
        /// <param name="leng"></param>
        /// <returns></returns>
        public static int[] RegulateArrayLeng(int[] array, int leng)
        {
            // Pads with 0 when leng exceeds the source length.
            return RegulateArrayLeng(array, leng, 0);
        }

        /// <summary>
        /// Returns a new array of exactly leng elements: the first min(array.Length, leng) values
        /// are copied and every remaining slot gets defaultValue. Example: {5, 6, 7} with leng 5
        /// and default 9 gives {5, 6, 7, 9, 9}, and with leng 2 gives {5, 6}. A null array throws
        /// at array.Length, and a negative leng throws when the new array is created.
        /// </summary>
        public static int[] RegulateArrayLeng(int[] array, int leng,int defaultValue)
        {
            int[] newArray = new int[leng];
            if (array.Length > leng)
            {
                for (int i = 0; i < leng; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else
            {
                // i is declared outside the loops so the padding loop resumes exactly where the
                // copy stopped.
                int i = 0;
                for (; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
                for (; i < leng; i++)
                {
                    newArray[i] = defaultValue;
                }
            }
            return newArray;
        }

        public static int?[] RegulateArrayLeng(int?[] array, int leng)
        {
            // Pads with null, unlike the decimal? overload below, which pads with zero.
            return RegulateArrayLeng(array, leng, null);
        }

        public static int?[] RegulateArrayLeng(int?[] array, int leng, int? defaultValue)
        {
            int?[] newArray = new int?[leng];
            if (array.Length > leng)
            {
                for (int i = 0; i < leng; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else
            {
                int i = 0;
                for (; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
                for (; i < leng; i++)
                {
                    newArray[i] = defaultValue;
                }
            }
            return newArray;
        }

        public static decimal?[] RegulateArrayLeng(decimal?[] array, int leng)
        {
            // Pads with 0.00M rather than null, so the added slots hold a value.
            return RegulateArrayLeng(array, leng, 0.00M);
        }

        public static decimal?[] RegulateArrayLeng(decimal?[] array, int leng, decimal? defaultValue)
        {
            decimal?[] newArray = new decimal?[leng];
            if (array.Length > leng)
            {
                for (int i = 0; i < leng; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else
            {
                int i = 0;
                for (; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
                for (; i < leng; i++)
                {
                    newArray[i] = defaultValue;
                }
            }
            return newArray;
        }

        public static decimal[] RegulateArrayLeng(decimal[] array, int leng)
        {
            return RegulateArrayLeng(array, leng, 0.00M);
        }

        public static decimal[] RegulateArrayLeng(decimal[] array, int leng, decimal defaultValue)
        {
            decimal[] newArray = new decimal[leng];
            // Only this overload accepts a null source: it is treated as empty, so the result is
            // leng copies of defaultValue.
            if (array == null)
            {
                array = new decimal[0];
            }
            if (array.Length > leng)
            {
                for (int i = 0; i < leng; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else
            {
                int i = 0;
                for (; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
                for (; i < leng; i++)
                {
                    newArray[i] = defaultValue;
                }
            }
            return newArray;
        }

        public static string[] RegulateArrayLeng(string[] array, int leng)
        {
            // Pads with string.Empty, so added slots are non-null even though copied slots may
            // still be null.
            return RegulateArrayLeng(array, leng, string.Empty);
        }

        public static string[] RegulateArrayLeng(string[] array, int leng, string defaultValue)
        {
            string[] newArray = new string[leng];
            if (array.Length > leng)
            {
                for (int i = 0; i < leng; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else
            {
                int i = 0;
                for (; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
                for (; i < leng; i++)
                {
                    newArray[i] = defaultValue;
                }
            }
            return newArray;
        }

        public static object[] RegulateObjectArrayLeng(object[] array, int leng)
        {
            return RegulateObjectArrayLeng(array, leng, null);
        }

        /// <summary>
        /// Same truncate-or-pad copy as the typed overloads, under its own name, padding with
        /// defaultValue (null through the two-argument form).
        /// </summary>
        public static object[] RegulateObjectArrayLeng(object[] array, int leng, object defaultValue)
        {
            object[] newArray = new object[leng];
            if (array.Length > leng)
            {
                for (int i = 0; i < leng; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else
            {
                int i = 0;
                for (; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
                for (; i < leng; i++)
                {
                    newArray[i] = defaultValue;
                }
            }
            return newArray;
        }

        /// <summary>
        /// Generic form of the same copy, with the padding value chosen by the caller.
        /// </summary>
        public static T[] RegulateArrayLeng<T>(T[] array, int leng, T defaultValue)
        {
            T[] newArray = new T[leng];
            if (array.Length > leng)
            {
                for (int i = 0; i < leng; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else
            {
                int i = 0;
                for (; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
                for (; i < leng; i++)
                {
                    newArray[i] = defaultValue;
                }
            }

            return newArray;
        }

        /// <summary>
        /// Pads with default(T): null for reference and nullable types, zero for numeric value
        /// types.
        /// </summary>
        public static T[] RegulateArrayLeng<T>(T[] array, int leng)
        {
            T[] newArray = new T[leng];
            if (array.Length > leng)
            {
                for (int i = 0; i < leng; i++)
                {
                    newArray[i] = array[i];
                }
            }
            else
            {
                int i = 0;
                for (; i < array.Length; i++)
                {
                    newArray[i] = array[i];
                }
                for (; i < leng; i++)
                {
                    newArray[i] = default(T);  
                }
            }

            return newArray;
        }

        /// <summary>
        /// 指定索引后直接赋值删除
        /// </summary>
        /// <param name="array"></param>
        /// <param name="indexs"></param>
        public static void ForIndexRemove(ref object[] array,params int[] indexs) 
        {
            // Replaces the caller's variable with the filtered copy. The same requirements on
            // indexs apply as in ForIndexFilter, and other references to the old array still see
            // all its elements.
            array = ForIndexFilter(array, indexs);

        }

        /// <summary>
        /// 指定索引后直接赋值删除
        /// </summary>
        /// <param name="array"></param>
        /// <param name="indexs"></param>
        public static void ForIndexRemove<T>(ref T[] array, params int[] indexs)
        {
            array = ForIndexFilter<T>(array, indexs);

        }

        /// <summary>
        /// 指定对象后直接赋值删除
        /// </summary>
        /// <param name="array"></param>
        /// <param name="removeObjects"></param>
        public static void ForObjectRemove(ref object[] array, params object[] removeObjects)
        {
            // Replaces the caller's variable with a copy lacking every element equal to any of
            // removeObjects.
            array = ForObjectFilter(array, removeObjects);

        }

        /// <summary>
        /// 指定对象后直接赋值删除
        /// </summary>
        /// <param name="array"></param>
        /// <param name="removeObjects"></param>
        public static void ForObjectRemove<T>(ref T[] array, params T[] removeObjects)
        {
            array = ForObjectFilter<T>(array, removeObjects);
        }

        /// <summary>
        /// 将为空的对象移除
        /// </summary>
        /// <param name="array"></param>
        public static void RemoveIsNullObject(ref object[] array)
        {
            // Replaces the caller's variable with a copy holding only the non-null elements, in
            // their original order.
            array = FilterIsNullObject(array);

        }

        /// <summary>
        /// 将为空的对象移除
        /// </summary>
        /// <param name="array"></param>
        public static void RemoveIsNullObject<T>(ref T[] array)
        {

            array = FilterIsNullObject<T>(array);
        }


        #region 数组过滤

        #region 指定索引过滤

        /// <summary>
        /// 过滤掉指定索引的数据_1.14
        /// </summary>
        /// <param name="array"></param>
        /// <param name="indexs"></param>
        /// <returns></returns>
        public static object[] ForIndexFilter(object[] array, int[] indexs) 
        {
            // indexs must be distinct, ascending and inside the array, because the result is sized
            // array.Length - indexs.Length and each gap between consecutive indexes is copied as
            // one block. Example: six elements a..f with indexs {1, 3}. The head copy takes a, the
            // pass with i = 0 copies c from 2 to 1, and the last pass copies e and f from 4 to 2,
            // giving {a, c, e, f}. With an empty indexs the whole array is copied.
            object[] newArray = new object[array.Length - indexs.Length];
            Array.Copy(array, 0, newArray, 0, indexs.Length > 0 ? indexs[0] : array.Length);
            for (int i = 0; i < indexs.Length; i++)
            {
                if (i < indexs.Length - 1)
                {
                    // Copies the run strictly between this removed index and the next; it lands i
                    // places earlier because i elements before it have already been skipped.
                    Array.Copy(array, indexs[i] + 1, newArray, indexs[i] - i, indexs[i + 1] - indexs[i] -1);
                }
                else
                {
                    // After the last removed index, copies everything up to the end of the array.
                    Array.Copy(array, indexs[i] +1,newArray, indexs[i] - i,array.Length - indexs[i] -1);                
                }
            }

            return newArray;
        
        }

        /// <summary>
        /// 过滤掉指定索引的数据_1.14
        /// </summary>
        /// <param name="array"></param>
        /// <param name="indexs"></param>
        /// <returns></returns>
        public static T[] ForIndexFilter<T>(T[] array, int[] indexs)
        {
            // Generic form of the index filter above, with the same ordering and range
            // requirements on indexs.
            T[] newArray = new T[array.Length - indexs.Length];
            Array.Copy(array, 0, newArray, 0, indexs.Length > 0 ? indexs[0] : array.Length);
            for (int i = 0; i < indexs.Length; i++)
            {
                if (i < indexs.Length - 1)
                {
                    Array.Copy(array, indexs[i] + 1, newArray, indexs[i] - i, indexs[i + 1] - indexs[i] - 1);
                }
                else
                {
                    Array.Copy(array, indexs[i] + 1, newArray, indexs[i] - i, array.Length - indexs[i] - 1);
                }
            }

            return newArray;

        }

        #endregion

        #region 指定对象过滤

        /// <summary>
        /// 要对象过滤掉指定的数据_1.14
        /// </summary>
        /// <param name="array"></param>
        /// <param name="filterObjects"></param>
        /// <returns></returns>
        public static object[] ForObjectFilter(object[] array, object[] filterObjects) 
        {
            // Keeps, in order, each element that matches none of filterObjects, so every
            // occurrence of a matched value is dropped, not just the first. Example: {1, null, 2,
            // 1} filtered by {1, null} gives {2}.
            bool can = true;
            List<object> newList = new List<object>();
            for (int i = 0; i < array.Length; i++)
            {
                can = true;
                for (int j = 0; j < filterObjects.Length; j++)
                {
                    // Equals is called on the array element, so a null element takes the separate
                    // branch below, where it matches only a null filter entry.
                    if (array[i] != null)
                    {
                        if (array[i].Equals(filterObjects[j]))
                        {
                            can = false;
                            break;
                        }
                    }
                    else
                    {
                        if (filterObjects[j] == null)
                        {
                            can = false;
                            break;
                        }
                    }                   
                }
                if (can)
                {
                    newList.Add(array[i]);
                }             
            }

            return newList.ToArray();
        }

        /// <summary>
        /// 要对象过滤掉指定的数据_1.14
        /// </summary>
        /// <param name="array"></param>
        /// <param name="filterObjects"></param>
        /// <returns></returns>
        public static T[] ForObjectFilter<T>(T[] array, T[] filterObjects)
        {
            // Generic form of the filter above; for a non-nullable value type T the null branch is
            // never taken and each comparison goes through the element's Equals.
            bool can = true;
            List<T> newList = new List<T>();
            for (int i = 0; i < array.Length; i++)
            {
                can = true;
                for (int j = 0; j < filterObjects.Length; j++)
                {
                    if (array[i] != null)
                    {
                        if (array[i].Equals(filterObjects[j]))
                        {
                            can = false;
                            break;
                        }
                    }
                    else
                    {
                        if (filterObjects[j] == null)
                        {
                            can = false;
                            break;
                        }
                    }
                }
                if (can)
                {
                    newList.Add(array[i]);
                }
            }

            return newList.ToArray();
        }

        #endregion


        #region 为空过滤

        /// <summary>
        /// 把为空的数据过滤掉_1.14
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static object[] FilterIsNullObject(object[] array) 
        {
            // Copies only non-null elements, keeping their order; an array with no nulls yields an
            // equal-length copy.
            List<object> newList = new List<object>();
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] != null)
                {
                    newList.Add(array[i]);
                }
            }
            return newList.ToArray();
        }

        /// <summary>
        /// 把为空的数据过滤掉_1.14
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>

        public static T[] FilterIsNullObject<T>(T[] array)
        {
            // For a non-nullable value type T every element passes the null check, so the result
            // is a full copy.
            List<T> newList = new List<T>();
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] != null)
                {
                    newList.Add(array[i]);
                }
            }
            return newList.ToArray();
        }

        #endregion

        #endregion

        /// <summary>
        /// 多个对象用指定的符号连成一个字符串.
        /// </summary>
        /// <param name="objects"></param>
        /// <param name="split"></param>
        /// <returns></returns>
        public static string LinkString(Array objects, string split)
        {
            // A null separator is treated as empty, so the elements are concatenated directly.
            if (split == null)
            {
                split = string.Empty;
            }
            StringBuilder builder = new StringBuilder();

            // The separator follows every element except the last: {1, 2, 3} with ", " gives "1,
            // 2, 3", and an empty array gives an empty string. Elements are read through
            // Array.GetValue, so any element type works, and a null element contributes no text.
            for (int i = 0; i < objects.Length; i++)
            {
                if (i != objects.Length - 1)
                {
                    builder.Append(objects.GetValue(i)).Append(split);
                }
                else
                {
                    builder.Append(objects.GetValue(i));
                }
            }
            return builder.ToString();
        }
    }
}
