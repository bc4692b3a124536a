/*
 * Attached property that scrolls a TreeViewItem into view each time the property changes to true.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Xaml.Behaviors;

namespace TORMETO.Controls.Behaviors
{
	public class TreeViewItemHelper
	{
		public static readonly DependencyProperty BringIntoViewWhenSelectedProperty = DependencyProperty.RegisterAttached(
			nameof(BringIntoViewWhenSelected),
			typeof(bool),
			typeof(TreeViewItemHelper),
			new UIPropertyMetadata(false, (d, e) =>
			{
				if (d is TreeViewItem item &&
					e.NewValue is bool b &&
					b is true)
				{
					// Asks for Rect(x 40, y 100, width 40, height 100) in the item's own
					// coordinates to be shown; a change to false does nothing.
					item.BringIntoView(new(40, 100, 40, 100));
				}
			}));

		public static bool GetBringIntoViewWhenSelected(DependencyObject obj)
		{
			return (bool)obj.GetValue(BringIntoViewWhenSelectedProperty);
		}

		public static void SetBringIntoViewWhenSelected(DependencyObject obj, bool value)
		{
			obj.SetValue(BringIntoViewWhenSelectedProperty, value);
		}
	}
}
