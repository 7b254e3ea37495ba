using System;
using System.Linq;
using System.Text;

namespace H
{
    /// <summary>
    /// 随机值 帮助类
    /// </summary>
    public class RandomHelper
    {
        /// <summary>
        /// 随机工具类
        /// </summary>
        private static Random random;
        
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static RandomHelper()
        {
            // One shared Random for the process; System.Random is not thread-safe, so concurrent
            // callers can corrupt its state.
            random = new Random();
        }


        /// <summary>
        /// 打乱数组顺序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        public static void DotNotSort<T>(ref T[] array)
        {
            int i = 0;
            T temp = default(T);
            for (int n = 0; n < array.Length; n++)
            {
                // Swaps each position with any random index, not a Fisher-Yates range, so
                // orderings are not equally likely.
                i = RandomHelper.Next(array.Length);
                temp = array[i];
                array[i] = array[n];
                array[n] = temp;
            }
        }

        /// <summary>
        /// 随机排序，只是更换了 两者的值
        /// </summary>
        /// <param name="array"></param>
        /// <param name="selectIndex"></param>
        /// <param name="newIndex"></param>
        public static void RandomSort<T>(ref T[] array, int selectIndex, int newIndex)
        {
            if (selectIndex == newIndex)
            {
                return;
            }
            if (selectIndex < 0)
            {
                return;
            }
            if (newIndex < 0)
            {
                return;
            }
            if (selectIndex >= array.Length)
            {
                return;
            }
            if (newIndex >= array.Length)
            {
                return;
            }
            T temp = array[selectIndex];
            array[selectIndex] = array[newIndex];
            array[newIndex] = temp;

        }

        /// <summary>
        /// 随机排序，一般用于 列表 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        public static void RandomSort<T>(ref T[] array)
        {

            int len = array.Length;
            if (len <= 1)
            {
                return;
            }


            // Each position from the end swaps with a random one at or before it, so every
            // order is equally likely.
            for (int i = len - 1; i > 0; i--)
            {
                int j = RandomHelper.Next(0, i + 1);


                T tmp = array[i];
                array[i] = array[j];
                array[j] = tmp;
            }
        }

        /// <summary>
        /// 包含0 ,
        /// </summary>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static int Next(int maxValue)
        {
            return random.Next(maxValue);
        }

        /// <summary>
        /// 包含0, 不包含 Int32.MaxValue
        /// </summary>
        /// <returns></returns>
        public static int Next()
        {
            return random.Next();
        }

        /// <summary>
        /// 返回 0到1直接的随机小数
        /// </summary>
        /// <returns></returns>
        public static double NextDouble()
        {
            return random.NextDouble();
        }

        /// <summary>
        /// 用随机数填充字节数组
        /// </summary>
        /// <param name="buffer"></param>
        public static void NextBytes(byte[] buffer)
        {
            random.NextBytes(buffer);
        }
        /// <summary>
        /// 获取指定长度的随机数字字符串，只包含数字
        /// </summary>
        /// <param name="leng"></param>
        /// <returns></returns>
        public static string GetRandomValues(int leng)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < leng; i++)
            {
                // Each digit is 0-9, so leading zeros are possible and the result should be kept
                // as text.
                sb.Append(RandomHelper.Next(10));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 取包含 minValue、不包含 maxValue 的 值
        /// </summary>
        /// <param name="minValue">minValue</param>
        /// <param name="maxValue">maxValue</param>
        /// <returns></returns>
        public static int Next(int minValue, int maxValue)
        {
            return random.Next(minValue, maxValue);
        }
        /// <summary>
        /// 返回 不重复的值 组
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="resultArrayLeng"></param>
        /// <returns></returns>
        public static int[] GetNotEquesArray(int minValue, int maxValue, int resultArrayLeng)
        {
            if (resultArrayLeng <= 1)
            {
                // A length of 1, zero or negative always returns one value.
                return new int[] { Next(minValue, maxValue) };
            }
            int[] result = new int[resultArrayLeng];
            for (int i = 0; i < resultArrayLeng; i++)
            {
                int temp = 0;
                //第一个元素
                if (i == 0)
                {
                    temp = Next(minValue, maxValue);
                }
                else
                {
                    //产生随机数
                    temp = Next(minValue, maxValue);
                    //比较值
                    for (int j = 0; j < i; j++)
                    {
                        int value = result[j];
                        // On a clash it scans up or down for a value not yet among the first i
                        // values; the unused slots past them are not looked at.
                        if (value == temp)
                        {
                            //如果是重复的，产生另一个随即数
                            bool markerIsMax = false;
                            //标志是否是最大值，如果是最大值则只能向下找
                            if (Next(0, 10) >= 5)
                            {
                                //向上寻找
                                for (int k = temp; k < maxValue; k++)
                                {
                                    if (Array.IndexOf<int>(result, k, 0, i) == -1)
                                    {
                                        temp = k;
                                        markerIsMax = true;
                                        break;
                                    }
                                }
                                //到达最大值也没寻找到；向下寻找 
                                if (markerIsMax == false)
                                {
                                    // The downward scan goes down to minValue itself.
                                    for (int l = temp; l >= minValue; l--)
                                    {
                                        if (Array.IndexOf<int>(result, l, 0, i) == -1)
                                        {
                                            temp = l;
                                            markerIsMax = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //向下寻找
                                for (int l = temp; l >= minValue; l--)
                                {
                                    if (Array.IndexOf<int>(result, l, 0, i) == -1)
                                    {
                                        temp = l;
                                        markerIsMax = true;
                                        break;
                                    }
                                }
                                if (!markerIsMax)
                                {
                                    for (int k = temp; k < maxValue; k++)
                                    {
                                        if (Array.IndexOf<int>(result, k, 0, i) == -1)
                                        {
                                            temp = k;
                                            markerIsMax = true;
                                            break;
                                        }
                                    }

                                }

                            }

                        }

                    }
                }

                //赋值
                result[i] = temp;

            }
            return result;
        }

        /// <summary>
        /// 产生随机数 不的范围内出现指定值数字
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="resultArrayLeng"></param>
        /// <param name="notNums"></param>
        /// <returns></returns>
        public static int[] Next(int minValue, int maxValue, int resultArrayLeng, params int[] notNums)
        {
            int[] result = new int[resultArrayLeng];
            // Sorts the caller's array in place; the order of notNums changes after the call.
            Array.Sort(notNums);
            int[] inRange = notNums.Where(n => n >= minValue && n < maxValue).Distinct().ToArray();
            for (int j = 0; j < resultArrayLeng; j++)
            {
                // The value is drawn from the range less the excluded numbers in it, then moved up
                // past each excluded number at or below it, so every other number is equally likely.
                result[j] = Next(minValue, maxValue - inRange.Length);
                foreach (int notNum in inRange)
                {
                    if (notNum <= result[j])
                    {
                        result[j]++;
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// 产生一个字母（ASCII）,metho1
        /// </summary>
        /// <param name="startChar"></param>
        /// <param name="endChar"></param>
        /// <returns></returns>
        public static char NextChar(char startChar, char endChar)
        {
            ASCIIEncoding ascii = new ASCIIEncoding();
            char[] letter1 = new char[] { startChar };
            char[] letter2 = new char[] { endChar };
            // Non-ASCII characters encode as '?', so only the ASCII range gives meaningful bounds.
            byte[] ascii1 = ascii.GetBytes(letter1);
            byte[] ascii2 = ascii.GetBytes(letter2);
            byte f = ascii1[0];
            byte b = ascii2[0];
            //如果b小于f，则交换f,b的值
            if (f < b)
            {
                // Random.Next's upper bound is exclusive, so +1 makes endChar reachable; argument
                // order does not matter.
                ascii1[0] = Convert.ToByte(RandomHelper.Next(f, b + 1));
            }
            else
            {
                ascii1[0] = Convert.ToByte(RandomHelper.Next(b, f + 1));
            }
            letter1 = ascii.GetChars(ascii1);
            return letter1[0];
        }

        /// <summary>
        /// 产生一个字母字符串
        /// </summary>
        /// <param name="startChar"></param>
        /// <param name="endChar"></param>
        /// <param name="leng"></param>
        /// <returns></returns>
        public static string NextLetterString(char startChar, char endChar, int leng)
        {
            StringBuilder res = new StringBuilder();
            for (int i = 0; i < leng; i++)
            {
                res.Append(NextChar(startChar, endChar));

            }
            return res.ToString();
        }
    }
}
