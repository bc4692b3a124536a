/*
 * Freezable collection of behaviors for use in styles; CreateInstanceCore keeps clones of this
 * type.
 */
using System.Windows;

using Microsoft.Xaml.Behaviors;

namespace TORMETO.Controls.Behaviors
{
	public sealed class StyleBehaviorCollection : FreezableCollection<Behavior>
	{
		protected override Freezable CreateInstanceCore()
		{
			return new StyleBehaviorCollection();
		}
	}
}
