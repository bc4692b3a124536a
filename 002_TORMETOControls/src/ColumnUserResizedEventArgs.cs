/*
 * Carries the details of a user resize to event handlers: which named target changed, whether it
 * is a column or another ResizedTarget kind, and how much its width increased. All three values
 * stay settable after construction.
 */
using System;

namespace TORMETO.Controls
{
    public class ColumnUserResizedEventArgs : EventArgs
    {
        float m_IncreasedWidth;
        /// <summary>
        /// Defaults to Column, but the only constructor always overwrites it with the given target
        /// type.
        /// </summary>
        ResizedTarget m_ResizedTarget = ResizedTarget.Column;
        string m_TargetName = string.Empty;

        public ColumnUserResizedEventArgs(string targetName, ResizedTarget targetType, float increasedWidth)
        {
            this.m_TargetName = targetName;
            this.m_ResizedTarget = targetType;
            this.m_IncreasedWidth = increasedWidth;
        }

        public ResizedTarget ResizedTarget
        {
            get { return m_ResizedTarget; }
            set { m_ResizedTarget = value; }
        }

        public string TargetName
        {
            get { return m_TargetName; }
            set { m_TargetName = value; }
        }

        public float IncreasedWidth
        {
            get { return m_IncreasedWidth; }
            set { m_IncreasedWidth = value; }
        }
    }
}
