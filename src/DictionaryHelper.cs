using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;

namespace H
{
    /// <summary>
    /// 字典 类型的 帮助类
    /// </summary>
    public static class DictionaryHelper
    {
        /// <summary>
        /// 获取一般字典
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static IDictionary<string, object> GetDictionary(object dictionary)
        {
            if (dictionary == null)
            {
                return null;
            }
            var result = new Dictionary<string, object>();
            // Reads public properties of any object, e.g. an anonymous type new { Id = 1 } gives
            // {"Id": 1}; indexers are skipped. A type that hides a base property with new has two
            // same-named properties and Add throws.
            var pinfos = dictionary.GetType().GetProperties();
            var lens = pinfos.Length;
            for (int i = 0; i < lens; i++)
            {
                if (pinfos[i].GetIndexParameters().Length > 0) continue;
                result.Add(pinfos[i].Name, pinfos[i].GetValue(dictionary, null));
            }
            return result;
        }

        /// <summary>
        /// 获取一个 有序字典
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static IDictionary GetOrderedDictionary(object dictionary)
        { 
              if (dictionary == null)
            {
                return null;
            }
            // OrderedDictionary keeps the order GetProperties returns, which the runtime does not
            // guarantee to be declaration order. Indexers are skipped.
            var result = new OrderedDictionary();
            var pinfos = dictionary.GetType().GetProperties();
            var lens = pinfos.Length;
            for (int i = 0; i < lens; i++)
            {
                if (pinfos[i].GetIndexParameters().Length > 0) continue;
                result.Add(pinfos[i].Name, pinfos[i].GetValue(dictionary, null));
            }
            return result;
        
        }
    }
}
