/*
 * Holds the command items and tells subscribers when a command runs or an item's state changes.
 * Execute raises CommandExecuted only for enabled items. ReflectItemState raises ItemStateChanged
 * for one item. For batched changes, call BeginUpdate, change the items, then call EndUpdate.
 * BeginUpdate calls StartCapture on every item present. EndUpdate asks each item IsDirty, calls
 * StopCapture, and raises ItemStateChanged once for each item that reported dirty.
 */
using System;
using System.ComponentModel;

namespace TORMETO.Controls
{
    /// <summary>
    /// コマンド項目（TormetoCommandItem）をまとめ、実行と状態の変化を通知するコンポーネントです。
    /// </summary>
    public class TormetoCommandManager : Component
    {
        #region フィールド

        private readonly CommandItemCollection m_CommandItems;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// TormetoCommandManager クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoCommandManager()
        {
            // The collection is given this manager as its owner when it is created.
            m_CommandItems = new CommandItemCollection(this);
        }

        /// <summary>
        /// コンテナを指定して初期化します。
        /// </summary>
        public TormetoCommandManager(IContainer container)
            : this()
        {
            // Registering with the container lets the container dispose this component along with
            // its other components.
            container.Add(this);
        }

        #endregion

        #region イベント

        /// <summary>
        /// コマンドが実行されたときに発生します。
        /// </summary>
        public event EventHandler<CommandItemEventArgs> CommandExecuted;

        /// <summary>
        /// コマンドの有効・チェック・表示の状態が変わったときに発生します。
        /// </summary>
        public event EventHandler<CommandItemEventArgs> ItemStateChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// 管理しているコマンド項目。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CommandItemCollection CommandItems
        {
            get { return m_CommandItems; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コマンドを実行します（CommandExecuted を発生させます）。
        /// </summary>
        public void Execute(TormetoCommandItem commandItem)
        {
            // 無効なコマンドは実行しない
            if (commandItem.Enabled == false)
            {
                return;
            }
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke. A null commandItem throws on the
            // Enabled check above.
            EventHandler<CommandItemEventArgs> handler = CommandExecuted;
            if (handler != null)
            {
                handler(this, new CommandItemEventArgs(commandItem));
            }
        }

        /// <summary>
        /// コマンドの状態の変化を通知します（ItemStateChanged を発生させます）。
        /// </summary>
        public void ReflectItemState(TormetoCommandItem commandItem)
        {
            EventHandler<CommandItemEventArgs> handler = ItemStateChanged;
            if (handler != null)
            {
                handler(this, new CommandItemEventArgs(commandItem));
            }
        }

        /// <summary>
        /// 状態の変更をまとめて行う間、通知を止めます。
        /// </summary>
        public void BeginUpdate()
        {
            foreach (TormetoCommandItem item in m_CommandItems)
            {
                // Only items in the collection at this moment start capturing.
                item.StartCapture();
            }
        }

        /// <summary>
        /// BeginUpdate 以降に状態が変わった項目だけを通知します。
        /// </summary>
        public void EndUpdate()
        {
            foreach (TormetoCommandItem item in m_CommandItems)
            {
                // IsDirty is read before StopCapture, and that earlier result decides whether the
                // item is reported.
                bool dirty = item.IsDirty();
                item.StopCapture();
                if (dirty)
                {
                    ReflectItemState(item);
                }
            }
        }

        #endregion
    }
}
