/*
 * Holds process-wide control settings in static members: a calculator switch flag, a calculator
 * style that raises CalculatorStyleChanged when it changes, and a calendar style switch flag read
 * once from application settings.
 */
using System;
using System.Configuration;

namespace TORMETO.Controls
{
    public static class ControlSettings
    {
        public static bool CalculatorSwitchEnabled { get; set; }

        private static CalculatorStyle s_CalculatorStyle;

        public static CalculatorStyle CalculatorStyle
        {
            get
            {
                return s_CalculatorStyle;
            }
            set
            {
                #region Check Argument
                // Assigning the current style again returns early, so no change event fires.
                if (s_CalculatorStyle == value)
                {
                    return;
                }
                #endregion
                s_CalculatorStyle = value;
                if (CalculatorStyleChanged != null)
                {
                    // The event is static, so sender is null.
                    CalculatorStyleChanged(null, new EventArgs());
                }
            }
        }

        public static event EventHandler CalculatorStyleChanged;

        public static bool CalendarStyleSwitchEnabled { get; set; }

        static ControlSettings()
        {
            try
            {
                bool enabled;
                // A missing or unparsable setting leaves the flag false, and any exception is
                // ignored so the static constructor does not throw.
                if (bool.TryParse(ConfigurationManager.AppSettings["CalendarStyleSwitchEnabled"], out enabled))
                {
                    CalendarStyleSwitchEnabled = enabled;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
