/*
 * Keeps a bindable Password attached value and a PasswordBox's text in step, and selects all text
 * when the box gets focus or is clicked while focused. OnAttached subscribes the three handlers
 * and OnDetaching removes them. Typing flows from the box to the attached value in
 * OnPasswordChanged, and a new bound value flows back to the box through the property's change
 * callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors;

namespace TORMETO.Controls.Behaviors
{
	public class PasswordBoxBehavior : Behavior<PasswordBox>
	{
		public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached(
			nameof(Password),
			typeof(string),
			typeof(PasswordBoxBehavior),
			new FrameworkPropertyMetadata(
				default(string),
				FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				(d, e) =>
				{
					// The attached value lives on the PasswordBox itself, so d is the box; the
					// inequality check keeps the write from raising PasswordChanged again when the
					// box already holds this text, which ends the two-way loop.
					var password = e.NewValue as string;
					if (d is PasswordBox obj
						&& obj.Password != password)
					{
						obj.Password = password;
					}
				}));

		public static string GetPassword(DependencyObject obj)
		{
			return (string)obj.GetValue(PasswordProperty);
		}

		public static void SetPassword(DependencyObject obj, string value)
		{
			obj.SetValue(PasswordProperty, value);
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			if (AssociatedObject is PasswordBox obj)
			{
				obj.PasswordChanged += OnPasswordChanged;
				obj.GotFocus += OnGotFocus;
				obj.PreviewMouseDown += OnPreviewMouseDown;
			}
		}

		protected override void OnDetaching()
		{
			if (AssociatedObject is PasswordBox obj)
			{
				obj.PasswordChanged -= OnPasswordChanged;
				obj.GotFocus -= OnGotFocus;
				obj.PreviewMouseDown -= OnPreviewMouseDown;
			}

			base.OnDetaching();
		}

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			if (sender is PasswordBox obj && obj.Password != GetPassword(obj))
			{
				SetPassword(obj, obj.Password);
			}
		}

		private void OnGotFocus(object sender, RoutedEventArgs e)
		{
			if (AssociatedObject is PasswordBox obj)
			{
				obj.SelectAll();
			}
		}

		private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Acts only when the box already has keyboard focus; a click on an unfocused box is
			// handled by OnGotFocus instead.
			if (sender is PasswordBox obj && obj.IsKeyboardFocused)
			{
				obj.SelectAll();
			}
		}
	}
}
