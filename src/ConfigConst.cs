/*
 * Defines the shared string constants "Key" and "Value" for configuration code.
 */
using System;

namespace H
{
    /// <summary>
    /// 配置常量定义
    /// </summary>
    public static class ConfigConst
    {
        public const String Key = "Key";
        public const String Value = "Value";

    }
}
