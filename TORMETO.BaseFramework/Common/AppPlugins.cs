/*
 * Finds and instantiates plugin classes for a given interface. FindTypes scans the loaded,
 * non-dynamic assemblies for public concrete classes that implement it and have a parameterless
 * constructor. Create caches that type list per interface and builds fresh instances on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// アプリケーションのプラグイン (IBCApp*Plugin を実装した公開クラス) を、読み込まれたアセンブリから探して作成します。
    /// 見つけたクラスはインターフェイスごとに覚えておきます。
    /// </summary>
    internal static class AppPlugins
    {
        /// <summary>
        /// Shared by all threads; maps each plugin interface to the classes found for it.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, List<Type>> s_Types = new System.Collections.Concurrent.ConcurrentDictionary<Type, List<Type>>();

        /// <summary>
        /// プラグインのインターフェイスを実装したクラスのインスタンスをすべて作成します。
        /// </summary>
        /// <typeparam name="T">プラグインのインターフェイス</typeparam>
        /// <returns>プラグイン</returns>
        internal static List<T> Create<T>() where T : class
        {
            List<Type> types;
            if (!s_Types.TryGetValue(typeof(T), out types))
            {
                types = FindTypes(typeof(T));
                // An empty list is not stored, so a later call scans again and can pick up classes
                // from assemblies loaded since then.
                if (types.Count > 0)
                {
                    // アプリケーションのアセンブリが読み込まれる前に探したときは覚えません。
                    s_Types[typeof(T)] = types;
                }
            }
            return types.ConvertAll(type => (T)Activator.CreateInstance(type));
        }

        private static List<Type> FindTypes(Type pluginType)
        {
            List<Type> plugins = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                plugins.AddRange(types.Where(t => t.IsClass && !t.IsAbstract && pluginType.IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null));
            }
            return plugins;
        }
    }
}
