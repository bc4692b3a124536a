/*
 * Design-time collection editor for CommandItemCollection. When the designer commits edits, it
 * refills the existing collection in place rather than replacing it, and it offers a single
 * creatable item type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace TORMETO.Controls
{
    internal class CommandItemCollectionEditor : CollectionEditor
    {
        #region コンストラクタ

        /// <summary>CommandItemCollectionEditor クラスの新しいインスタンスを初期化します。</summary>
        public CommandItemCollectionEditor(Type type)
            : base(type)
        { }

        #endregion

        #region 設定過程のオーバーライド

        /// <summary>アイテムを設定するために呼び出されます。</summary>
        protected override object SetItems(object editValue, object[] value)
        {
            if(editValue != null)
            {
                var items = editValue as CommandItemCollection;
                if(items != null)
                {
                    // The old contents are discarded and the edited array becomes the whole
                    // collection, in the designer's order.
                    items.Clear();
                    var commandItems = new TormetoCommandItem[value.Length];
                    // Array.Copy casts each element, so a value that is not a TormetoCommandItem
                    // throws.
                    System.Array.Copy(value, commandItems, value.Length);
                    // Because items is typed CommandItemCollection, its own AddRange runs and
                    // assigns the manager to every item.
                    items.AddRange(commandItems);
                }
            }
            // The same instance always goes back; a null value or one of another type is returned
            // untouched.
            return editValue;
        }

        /// <summary>
        /// The designer may create only TormetoCommandItem entries.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return new List<Type>(new Type[] { 
                typeof(TormetoCommandItem) 
            }).ToArray();
        }

        #endregion
    }
}
