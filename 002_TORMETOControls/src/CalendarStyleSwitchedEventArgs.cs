/*
 * Event data holding one read-write Size value.
 */
using System;
using System.Drawing;

namespace TORMETO.Controls
{
	class CalendarStyleSwitchedEventArgs : EventArgs
	{
		public Size SizeCache { get; set; }
	}
}
