/*
 * Lets a style give each element it styles its own behaviors and triggers. When the Behaviors or
 * Triggers attached value is set, every item is cloned and the clone is added to the element's
 * Interaction collections. Cloning matters because a behavior or trigger instance attaches to a
 * single element, while one style value is shared by many elements.
 */
using System.Windows;

using Microsoft.Xaml.Behaviors;

namespace TORMETO.Controls.Behaviors
{
	public sealed class StyleInteraction
	{
		public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
			nameof(Behaviors),
			typeof(StyleBehaviorCollection),
			typeof(StyleInteraction),
			new(
				(sender, e) =>
				{
					// The same collection again needs no copying; clones made from an earlier
					// value are not removed when the value changes.
					if (e.NewValue == e.OldValue)
					{
						return;
					}

					if (e.NewValue is StyleBehaviorCollection behaviors)
					{
						var targetBehaviors = Interaction.GetBehaviors(sender);

						foreach (var behavior in behaviors)
						{
							targetBehaviors.Add((Behavior)behavior.Clone());
						}
					}
				}));

		public static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
			"Triggers",
			typeof(StyleTriggerCollection),
			typeof(StyleInteraction),
			new(
				(sender, e) =>
				{
					if (e.NewValue == e.OldValue)
					{
						return;
					}

					if (e.NewValue is StyleTriggerCollection triggers)
					{
						var targetTriggers = Interaction.GetTriggers(sender);

						foreach (var trigger in triggers)
						{
							// The trigger is cloned, then each action of the source trigger is
							// cloned and added to the copy before the copy is handed to the
							// element.
							var t = (TriggerBase)trigger.Clone();

							foreach (var action in trigger.Actions)
							{
								t.Actions.Add((TriggerAction)action.Clone());
							}

							targetTriggers.Add(t);
						}
					}
				}));

		public static StyleBehaviorCollection GetBehaviors(DependencyObject obj)
		{
			return (StyleBehaviorCollection)obj.GetValue(BehaviorsProperty);
		}

		public static void SetBehaviors(DependencyObject obj, StyleBehaviorCollection value)
		{
			obj.SetValue(BehaviorsProperty, value);
		}

		public static StyleTriggerCollection GetTriggers(DependencyObject obj)
		{
			return (StyleTriggerCollection)obj.GetValue(TriggersProperty);
		}

		public static void SetTriggers(DependencyObject obj, StyleTriggerCollection value)
		{
			obj.SetValue(TriggersProperty, value);
		}
	}
}
