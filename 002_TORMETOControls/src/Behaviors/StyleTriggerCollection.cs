/*
 * Freezable collection of triggers for use in styles; CreateInstanceCore keeps clones of this
 * type.
 */
using System.Windows;

using Microsoft.Xaml.Behaviors;

namespace TORMETO.Controls.Behaviors
{
	public sealed class StyleTriggerCollection : FreezableCollection<TriggerBase>
	{
		protected override Freezable CreateInstanceCore()
		{
			return new StyleTriggerCollection();
		}
	}
}
