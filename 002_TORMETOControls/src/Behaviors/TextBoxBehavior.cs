/*
 * Gives a TextBox select-all on focus, trimming when focus leaves, and an optional digits-only
 * mode. With IsNumericOnly set, OnPreviewTextInput cancels typed input that is not all digits, and
 * OnTextChanged catches other edits, such as pasted text, by restoring the last accepted text kept
 * in prevText.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors;

namespace TORMETO.Controls.Behaviors
{
	public class TextBoxBehavior : Behavior<TextBox>
	{
		public static readonly DependencyProperty IsNumericOnlyProperty = DependencyProperty.Register(
			nameof(IsNumericOnly),
			typeof(bool),
			typeof(TextBoxBehavior),
			new FrameworkPropertyMetadata(false));

		public static readonly DependencyProperty TrimProperty = DependencyProperty.Register(
			nameof(Trim),
			typeof(bool),
			typeof(TextBoxBehavior),
			new FrameworkPropertyMetadata(true));

		/// <summary>
		/// Matches one or more ASCII digits; the empty string does not match.
		/// </summary>
		private static readonly Regex rxNumber = new("^[0-9]+$", RegexOptions.Compiled);

		/// <summary>
		/// Last text accepted by OnTextChanged; null until the first change.
		/// </summary>
		private string? prevText;
		public bool IsNumericOnly
		{
			get => (bool)GetValue(IsNumericOnlyProperty);
			set => SetValue(IsNumericOnlyProperty, value);
		}

		public bool Trim
		{
			get => (bool)GetValue(TrimProperty);
			set => SetValue(TrimProperty, value);
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			if (AssociatedObject is TextBox obj)
			{
				obj.GotFocus += OnGotFocus;
				obj.LostFocus += OnLostFocus;
				obj.PreviewMouseDown += OnPreviewMouseDown;
				obj.PreviewTextInput += OnPreviewTextInput;
				obj.TextChanged += OnTextChanged;
			}
		}

		protected override void OnDetaching()
		{
			if (AssociatedObject is TextBox obj)
			{
				obj.GotFocus -= OnGotFocus;
				obj.LostFocus -= OnLostFocus;
				obj.PreviewMouseDown -= OnPreviewMouseDown;
				obj.PreviewTextInput -= OnPreviewTextInput;
				obj.TextChanged -= OnTextChanged;
			}

			base.OnDetaching();
		}

		private void OnGotFocus(object sender, RoutedEventArgs e)
		{
			if (AssociatedObject is TextBox obj)
			{
				obj.SelectAll();
			}
		}

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			if (AssociatedObject is TextBox obj && Trim)
			{
				// Setting Text raises TextChanged, so in numeric-only mode the trimmed text is
				// checked by OnTextChanged as well.
				obj.Text = obj.Text?.Trim();
			}
		}

		private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is TextBox obj && obj.IsKeyboardFocused)
			{
				obj.SelectAll();
			}
		}

		private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			if (IsNumericOnly)
			{
				e.Handled = !rxNumber.IsMatch(e.Text);
			}
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			if (AssociatedObject is TextBox obj)
			{
				// Example: prevText is "12" and a paste makes "12a", which fails the pattern, so
				// Text returns to "12"; that re-enters this handler, where the equality check lets
				// "12" pass instead of looping. Deleting the only digit of "1" leaves "", which
				// also fails and is restored to "1".
				if (IsNumericOnly && !rxNumber.IsMatch(obj.Text) && !string.Equals(prevText, obj.Text))
				{
					obj.Text = prevText;
					e.Handled = true;

					return;
				}

				prevText = obj.Text;
			}
		}
	}
}
