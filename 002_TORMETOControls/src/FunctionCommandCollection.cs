/*
 * Holds the function commands and relays their changes. Add and AddRange subscribe each command's
 * CommandChanged to one shared handler that re-raises it as the collection's CommandChanged, then
 * raise CommandAdded for each command. Find resolves a key and modifier combination to a single
 * command even when several are registered, and PerformClick runs that command only if it is
 * visible and enabled.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;

namespace TORMETO.Controls
{
    [ListBindable(false)]
    public class FunctionCommandCollection : List<TormetoFunctionCommand>
    {
        /// <summary>
        /// Created once, so every command is subscribed with the same delegate instance.
        /// </summary>
        private EventHandler m_CommandChangedEventHandler;

        internal FunctionCommandCollection()
            : base()
        {
            m_CommandChangedEventHandler = new EventHandler(OnCommandChanged);
        }

        #region public member field

        /// <summary>
        /// This hides List.Add rather than overriding it, so adding through a
        /// List&lt;TormetoFunctionCommand&gt; reference skips the subscription and the CommandAdded
        /// event.
        /// </summary>
        public void Add(TormetoFunctionCommand command)
        {
            command.CommandChanged += m_CommandChangedEventHandler;
            base.Add(command);

            if (CommandAdded != null)
            {
                CommandAdded(this, new ComponentEventArgs(command));
            }
        }

        public void AddRange(TormetoFunctionCommand[] collection)
        {
            foreach (TormetoFunctionCommand command in collection)
            {
                command.CommandChanged += m_CommandChangedEventHandler;
            }

            // All commands are subscribed and stored before any CommandAdded handler runs, so each
            // handler sees the whole range already in the list.
            base.AddRange(collection);

            if (CommandAdded != null)
            {
                foreach (TormetoFunctionCommand command in collection)
                {
                    CommandAdded(this, new ComponentEventArgs(command));
                }
            }
        }

        #endregion

        #region internal member field

        internal event ComponentEventHandler CommandAdded;
        internal event EventHandler CommandChanged;

        #endregion

        #region private member field

        private void OnCommandChanged(object sender, EventArgs args)
        {
            if (CommandChanged != null)
            {
                // The command that changed, not the collection, is passed on as the sender.
                CommandChanged(sender, args);
            }
        }

        #endregion

        public TormetoFunctionCommand Find(FunctionKey key, FunctionModifierKeys modifierKeys)
        {
            List<TormetoFunctionCommand> listCommand = new List<TormetoFunctionCommand>();
            foreach (TormetoFunctionCommand command in this)
            {
                if ((command.FunctionKey == key) && (command.ModifierKeys == modifierKeys))
                {
                    listCommand.Add(command);
                }
            }
            TormetoFunctionCommand ret = null;
            // Zero matches return null; a single match wins outright whatever its visibility or
            // enabled state.
            if (listCommand.Count == 1)
            {
                ret = listCommand[0]; // １つの時はそれを返す
            }
            else if (1 < listCommand.Count)
            {
                // 配置
                List<TormetoFunctionCommand> listCommand2 = listCommand.FindAll(
                    delegate(TormetoFunctionCommand command)
                    {
                        return command.Visible;
                    }
                );
                // One visible match wins. With several, Enabled is then tested across all matches,
                // not only the visible ones: for A visible and enabled, B visible and disabled,
                // and C hidden and enabled, two are visible and two are enabled, so the ZOrder
                // fallback decides.
                if (listCommand2.Count == 1)
                {
                    ret = listCommand2[0];
                }
                else if (1 < listCommand2.Count)
                {
                    // バインド
                    List<TormetoFunctionCommand> listCommand3 = listCommand.FindAll(
                        delegate(TormetoFunctionCommand command)
                        {
                            return command.Enabled;
                        }
                    );
                    if (listCommand3.Count == 1)
                    {
                        ret = listCommand3[0];
                    }
                }
                // When no filter narrows the matches to exactly one, the lowest ZOrder among all
                // matches wins; the sort reorders only the local match list.
                if (ret == null)
                {
                    // 避難
                    listCommand.Sort(
                        delegate(TormetoFunctionCommand command1, TormetoFunctionCommand command2)
                        {
                            return command1.ZOrder - command2.ZOrder;
                        }
                    );
                    ret = listCommand[0];

                }
            }
            return ret;
        }

        public void PerformClick(FunctionKey key, FunctionModifierKeys modifierKeys)
        {
            TormetoFunctionCommand command = Find(key, modifierKeys);
            // A missing, hidden or disabled command is skipped without any error.
            if (command != null && command.Visible && command.Enabled)
            {
                command.PerformClick();
            }
        }
    }
}
