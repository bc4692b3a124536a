/*
 * Holds command items for one manager and stamps that manager onto each item added through Add or
 * AddRange, so items can report state changes and execution back to it. Both methods hide List
 * members with new, so calls made through a List<TormetoCommandItem> reference, or through Insert,
 * skip the assignment.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace TORMETO.Controls
{
    /// <summary>TormetoCommandItemのコレクションを扱うコレクションです。</summary>
    [ListBindable(false)]
    public class CommandItemCollection : List<TormetoCommandItem>
    {
        private TormetoCommandManager m_CommandManager;

        #region コンストラクタ

        /// <summary>CommandItemCollection クラスの新しいインスタンスを初期化します。</summary>
        internal CommandItemCollection(TormetoCommandManager commandManager)
            : base()
        {
            m_CommandManager = commandManager;
        }

        #endregion

        #region 公開メソッド

        /// <summary>項目を CommandItemCollection の末尾に追加します。</summary>
        public new void Add(TormetoCommandItem commandItem)
        {
            commandItem.CommandManager = m_CommandManager;
            base.Add(commandItem);
        }

        /// <summary> 指定された配列から、CommandItemCollection の末尾に要素を追加します。</summary>
        public new void AddRange(TormetoCommandItem[] collection)
        {
            // Every item gets the manager before any is added; a null array throws in the foreach
            // before the list changes.
            foreach(TormetoCommandItem commandItem in collection)
            {
                commandItem.CommandManager = m_CommandManager;
            }
            base.AddRange(collection);
        }

        #endregion
    }
}
