/*
 * Creates a screen by ID: it prefixes torrelio., resolves the type and calls its parameterless
 * constructor. An unknown ID throws TypeLoadException.
 */
using System;

namespace torrelio
{
    /// <summary>
    /// 画面IDからフォームを生成します
    /// </summary>
    public class AssemblyUtil
    {
        public static object createInstance(string id)
        {
            return Activator.CreateInstance(Type.GetType("torrelio." + id, true));
        }
    }
}
