/*
 * Static string helpers for testing and stripping a prefix or suffix, cutting a long string down
 * with a marker at either end, splitting on a delimiter, and inserting a separator every fixed
 * number of characters. RemoveStart and RemoveEnd call the single-string AdaptPrefix and
 * AdaptPostfix to decide whether to cut, and the params overloads try each candidate in turn.
 * Comparisons are ordinal and case-sensitive through ==, and a null argument fails on the first
 * Length access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace H
{
    /// <summary>
    /// 字符操作帮助类
    /// </summary>
    public class StringHelper
    {
        /// <summary>
        /// 从源字符串中删除 后缀
        /// </summary>
        /// <param name="sources"></param>
        /// <param name="postfixStr"></param>
        /// <returns></returns>
        public static string RemoveEnd(string sources, string postfixStr)
        {
            // Both lengths are read up front because the cut starts at sourceLeng -
            // postfixStrLeng, e.g. "report.txt" with ".txt" removes four characters from index 6
            // and gives "report".
            int sourceLeng = sources.Length;
            int postfixStrLeng = postfixStr.Length;

            // With two string arguments this binds to the single-suffix overload, not the params
            // one; only one trailing occurrence is removed, so "a.txt.txt" becomes "a.txt".
            if (AdaptPostfix(sources, postfixStr))
            {
                return sources.Remove(sourceLeng - postfixStrLeng, postfixStrLeng);
            }
            return sources;
            
        }

        /// <summary>
        /// 从源字符串中删除 前缀
        /// </summary>
        /// <param name="sources"></param>
        /// <param name="prefixStr"></param>
        /// <returns></returns>
        public static string RemoveStart(string sources, string prefixStr)
        {
          
           
            // An empty prefix matches and removes nothing; e.g. "tb_user" with "tb_" gives "user".
            if (AdaptPrefix(sources, prefixStr))
            {
                return sources.Remove(0, prefixStr.Length);
            }
            return sources;
            
        }

        /// <summary>
        /// 是否符合字符串的前缀
        /// </summary>
        /// <param name="sources">要判断的字符串</param>
        /// <param name="prefixStr">前缀字符串</param>
        /// <returns></returns>
        public static bool AdaptPrefix(string sources, string prefixStr)
        {
            // This length check keeps Substring from throwing when the prefix is longer than the
            // source.
            if (sources.Length < prefixStr.Length)
            {
                return false;
            }

            // An empty prefix always matches here.
            if (sources.Substring(0, prefixStr.Length) == prefixStr)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// 是否符合多个前缀的其中一个
        /// </summary>
        /// <param name="sources"></param>
        /// <param name="prefixStr">prefixStrs 组</param>
        /// <returns></returns>
        public static bool AdaptPrefix(string sources, params  string[] prefixStr)
        {
            // Candidates are tried in order and the first match returns true; an empty list
            // returns false.
            foreach (string str in prefixStr)
            {
                // The length guard is written inline here rather than calling the single-prefix
                // overload.
                if (sources.Length >= str.Length && sources.Substring(0, str.Length) == str)
                {
                    return true;
                }
            }
            return false;

        }



        /// <summary>
        /// 是否符合字符串的后缀
        /// </summary>
        /// <param name="sources">要判断的字符串</param>
        /// <param name="postfixStr">后缀字符串</param>
        /// <returns></returns>

        public static bool AdaptPostfix(string sources, string postfixStr)
        {
            if (sources.Length < postfixStr.Length)
            {
                return false;
            }

            // Compares the last postfixStr.Length characters, e.g. "data.json" against "json"
            // takes Substring(5, 4).
            if (sources.Substring(sources.Length - postfixStr.Length, postfixStr.Length) == postfixStr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否符合多个后缀的其中一个
        /// </summary>
        /// <param name="sources"></param>
        /// <param name="postfixStr">字符数组</param>
        /// <returns></returns>
        public static bool AdaptPostfix(string sources, params  string[] postfixStr)
        {
            foreach (string str in postfixStr)
            {
                // Inside this method the two-string call resolves to the single-suffix overload,
                // so it does not recurse.
                if (AdaptPostfix(sources, str))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 返回字符串 的前部分  长度大于max时使用
        /// </summary>
        /// <param name="src">源字符串</param>
        /// <param name="maxLength">最大长度</param>
        /// <param name="replaceString">替代字符</param>
        /// <returns>返回的字符串</returns>
        public static string GetFirstString(string src, int maxLength, string replaceString)
        {
            // Truncation happens once the source exceeds maxLength; e.g. "abcdefgh", 6, "..."
            // gives "abc...", and "abcde" stays as it is.
            if (src.Length > maxLength)
            {
                // When replaceString is at least maxLength long the kept part shrinks to nothing,
                // e.g. "abcdefgh", 2, "..." gives just "...".
                int keepLength = maxLength - replaceString.Length;
                if (keepLength <= 0)
                {
                    keepLength = 0;
                }
                return src.Substring(0, keepLength) + replaceString;
            }
            return src;
        }

        /// <summary>
        /// 返回字符串的尾部分 长度大于max时使用
        /// </summary>
        /// <param name="src">源字符串</param>
        /// <param name="maxLength">最大长度</param>
        /// <param name="replaceString">替代字符</param>
        /// <returns></returns>
        public static string GetLastString(string src, int maxLength, string replaceString)
        {
            if (src.Length > maxLength)
            {
                // Skips enough leading characters that the tail plus replaceString totals
                // maxLength, e.g. "abcdefgh", 6, "..." skips 8 - 6 + 3 = 5 and gives "...fgh".
                int skipLength = src.Length - maxLength + replaceString.Length;
                if (skipLength <= 0)
                {
                    skipLength = 0;
                }
                return replaceString + src.Substring(skipLength);
            }
            return src;
        }

        /// <summary>
        /// 根据字符切割 字符串 的数组
        /// </summary>
        /// <param name="str"></param>
        /// <param name="strSpli"></param>
        /// <returns></returns>
        public static List<string> SplitString(string str, string strSpli)
        {
            List<string> res = new List<string>();
            // StringSplitOptions.None keeps empty pieces, e.g. "a,,b" on "," gives "a", "" and
            // "b"; a string without the delimiter gives a one-item list.
            string[] pieces = str.Split(new string[] { strSpli }, StringSplitOptions.None);
            res.AddRange(pieces);
            return res;
        }

        /// <summary>
        /// 分片字符串
        /// </summary>
        /// <param name="spsrc">源字符串</param>
        /// <param name="opstring">分隔符</param>
        /// <param name="maxleng">最大容纳数</param>
        /// <returns></returns>
        public static string SplitStringOf(string spsrc, string opstring, int maxleng)
        {
            int len = spsrc.Length;

            // maxleng must be positive once the string is longer than it, since it is used as a
            // divisor below.
            if (len <= maxleng)
            {
                return spsrc;
            }
            else
            {
                StringBuilder res = new StringBuilder();

                // Groups are counted from the right: the leftover characters form a short first
                // group, e.g. "1234567", ",", 3 gives leftnum 1 and count 2.
                int leftnum = len % maxleng;

                int count = len / maxleng;

                for (int i = 0; i < count; i++)
                {
                    // The short group is written once, before the first full group; tracing the
                    // example gives "1", ",", "234", ",", "567", that is "1,234,567".
                    if (leftnum != 0 && i == 0)
                    {
                        res.Append(spsrc.Substring(0, leftnum))
                            .Append(opstring);
                    }
                    // The last full group gets no separator after it.
                    if (i == count - 1)
                    {
                        res.Append(spsrc.Substring(i * maxleng + leftnum, maxleng));
                    }
                    else
                    {
                        res.Append(spsrc.Substring(i * maxleng + leftnum, maxleng))
                            .Append(opstring);
                    }

                }

                return res.ToString();
            }
        }
        /// <summary>
        /// 换行
        /// </summary>
        /// <param name="spsrc">源字符串</param>
        /// <param name="opstring">换行符</param>
        /// <param name="maxleng">最大容纳数</param>
        /// <returns></returns>
        public static string SplitString(string spsrc, string opstring, int maxleng)
        {
            int len = spsrc.Length;

            if (len <= maxleng)
            {
                return spsrc;
            }
            else
            {
                StringBuilder res = new StringBuilder();

                // Unlike SplitStringOf, groups run from the left and the leftover characters
                // become a short last piece, counted as one extra iteration.
                int leftnum = len % maxleng;

                int count = len / maxleng;
                if (leftnum > 0)
                {
                    count=count+1;
                }
                // For "abcdefg" with a newline separator and 3, count becomes 3, giving "abc",
                // "def" and finally the one-character "g", each but the last followed by the
                // newline.
                for (int i = 0; i < count; i++)
                {
                    if (i == count - 1)
                    {
                        // When the length divides evenly the last piece is a full group; otherwise
                        // it holds only the leftnum remaining characters.
                        if (leftnum == 0)
                        {
                            res.Append(spsrc.Substring(i * maxleng, maxleng));
                        }
                        else
                        {
                            res.Append(spsrc.Substring(i * maxleng, leftnum));
                        }

                    }
                    else
                    {
                        res.Append(spsrc.Substring(i * maxleng, maxleng))
                            .Append(opstring);
                    }

                }

                return res.ToString();
            }
        }
    }
}
