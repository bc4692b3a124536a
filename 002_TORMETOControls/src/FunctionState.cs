/*
 * Holds the caption, tooltip, enabled flag, tag and emphasis for one modifier combination, and
 * raises change events only when a value actually changes. NullFanctionState is a single shared
 * instance that stands for no state: its Text is always null and ignores writes.
 */
using System;

namespace TORMETO.Controls
{
    public class FunctionState
    {
        private string m_Text = string.Empty;
        private bool m_Enabled;
        private object m_Tag;
        private string m_ToolTipText = string.Empty;
        private bool m_EmphasisVisible;

        /// <summary>
        /// A default state is disabled with empty text and tooltip, while the text overload makes
        /// the state enabled.
        /// </summary>
        public FunctionState()
        {

        }

        public FunctionState(string text)
        {
            m_Text = text;
            m_Enabled = true;
        }

        public virtual string Text
        {
            get { return m_Text; }
            set
            {
                // Null is stored as empty, so setting null on an empty text raises nothing.
                string text = value != null ? value : string.Empty;
                if (m_Text != text)
                {
                    m_Text = text;
                    if (TextChanged != null)
                    {
                        TextChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public virtual bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    if (EnabledChanged != null)
                    {
                        EnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public virtual object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public virtual string ToolTipText
        {
            get { return m_ToolTipText; } 
            set {
                string text = value != null ? value : string.Empty;
                if (m_ToolTipText != text)
                {
                    m_ToolTipText = text;
                    // Tooltip changes raise TextChanged as well; there is no separate tooltip
                    // event.
                    if (TextChanged != null)
                    {
                        TextChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        internal virtual bool EmphasisVisible
        {
            get { return m_EmphasisVisible; }
            set
            {
                if(m_EmphasisVisible != value)
                {
                    m_EmphasisVisible = value;

                    if( EmphasisVisibleChanged !=null )
                    {
                        EmphasisVisibleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        internal event EventHandler TextChanged;
        internal event EventHandler EnabledChanged;
        internal event EventHandler EmphasisVisibleChanged;
    }

    /// <summary>
    /// Enabled and the other setters are not overridden, so writing to this shared instance would
    /// change the fallback seen by every lookup; it is disabled by default.
    /// </summary>
    class NullFanctionState : FunctionState
    {
        private static NullFanctionState m_Singleton = new NullFanctionState();

        private NullFanctionState()
            : base()
        {
        }

        public static FunctionState Value
        {
            get { return m_Singleton; }
        }

        public override string Text
        {
            get
            {
                // Returns null rather than empty, so callers get null text for an unassigned
                // combination.
                return null;
            }
            set
            {
            }
        }

    }
}
