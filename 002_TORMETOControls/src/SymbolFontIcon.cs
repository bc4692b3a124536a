/*
 * Sets a FontIcon's font and glyph from a SymbolType value whenever Symbol changes. The installed
 * system fonts are searched on each change, preferring Segoe MDL2 Assets and falling back to Segoe
 * UI Symbol, each with its own glyph table.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using ModernWpf.Controls;

namespace TORMETO.Controls
{
	public enum SymbolType
	{
		None,
		More,
		Upload,
		Setting,
		Antenna
	}

	public class SymbolFontIcon : FontIcon
	{
		/// <summary>
		/// The default None raises no change callback, so a glyph is set only once Symbol is given
		/// another value.
		/// </summary>
		public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register(
			nameof(Symbol),
			typeof(SymbolType),
			typeof(SymbolFontIcon),
			new FrameworkPropertyMetadata(SymbolType.None, OnSymbolChanged));

		public SymbolType Symbol
		{
			get => (SymbolType)GetValue(SymbolProperty);
			set => SetValue(SymbolProperty, value);
		}

		public static void OnSymbolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not SymbolFontIcon obj)
			{
				return;
			}

			var value = e.NewValue;
			// FirstOrDefault returns null when a font is not installed, which decides the branch
			// below.
			var segoeMDLFamily = Fonts.SystemFontFamilies.FirstOrDefault(f => f.Source == "Segoe MDL2 Assets");
			var segoeUIFamily = Fonts.SystemFontFamilies.FirstOrDefault(f => f.Source == "Segoe UI Symbol");

			string glyph;
			FontFamily family;
			if (segoeMDLFamily is not null)
			{
				family = segoeMDLFamily;
				// None maps to an empty glyph; a value outside the enum throws
				// NotSupportedException.
				glyph = value is SymbolType symbol
					? symbol switch
					{
						SymbolType.None => "",
						SymbolType.More => "\uE10C",
						SymbolType.Upload => "\uE11C",
						SymbolType.Setting => "\uE115",
						SymbolType.Antenna => "\uE1E7",
						_ => throw new NotSupportedException(),
					}
					: throw new NotSupportedException();
			}
			else if (segoeUIFamily is not null)
			{
				family = segoeUIFamily;
				glyph = value is SymbolType symbol
					? symbol switch
					{
						SymbolType.None => "",
						SymbolType.More => "…",
						SymbolType.Upload => "↥",
						SymbolType.Setting => "⛭",
						SymbolType.Antenna => "📶",
						_ => throw new NotSupportedException(),
					}
					: throw new NotSupportedException();
			}
			else
			{
				// With neither font installed, FontFamily and Glyph keep their previous values.
				return;
			}

			obj.FontFamily = family;
			obj.Glyph = glyph;
		}
	}
}
