/*
 * Carries the function key and modifier combination of a function click to ButtonClicked handlers.
 */
using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// Both values are fixed at construction and exposed read-only.
    /// </summary>
    public class FunctionEventArgs : EventArgs
    {
        private FunctionKey m_FunctionKey;
        private FunctionModifierKeys m_ModifierKeys;

        public FunctionEventArgs(FunctionKey functionKey, FunctionModifierKeys modifierKeys)
        {
            m_FunctionKey = functionKey;
            m_ModifierKeys = modifierKeys;
        }

        public FunctionKey FunctionKey
        {
            get { return m_FunctionKey; }
        }

        public FunctionModifierKeys ModifierKeys
        {
            get { return m_ModifierKeys; }
        }
    }
}
