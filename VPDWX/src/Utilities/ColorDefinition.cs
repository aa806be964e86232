/*
 * Maps enum values from ColorDefinitions to fixed WPF colors through overloaded static Get
 * methods, one per enum type, so the overload is chosen by the enum type passed in. The global
 * alias lets every file in the project use the ColorDefinitions name without its own using
 * directive.
 */
global using ColorDefinitions = VPDWX.Utilities.ColorDefinitions;
using System.Windows.Media;
using VPDWX.Utilities;

namespace VPDWX.Utilities
{
	public class ColorDefinition
	{
		public static Color Get(ColorDefinitions.MaterialBackColors color)
		{
			// NOT_EXIST gets the same light grey that the border overload uses for NOT_EXIST, and
			// every other value falls back to white.
			if (color == ColorDefinitions.MaterialBackColors.NOT_EXIST)
			{
				return Color.FromRgb(221, 221, 222);
			}

			return Colors.White;
		}

		public static Color Get(ColorDefinitions.MaterialBorderColors color)
		{
			if (color == ColorDefinitions.MaterialBorderColors.NOT_EXIST)
			{
				return Color.FromRgb(221, 221, 222);
			}

			return Color.FromRgb(181, 182, 182);
		}

		public static Color Get(ColorDefinitions.MaterialIDTextColors color)
		{
			switch (color)
			{

				// The default label comes first, but that does not change matching: only values
				// not listed below, including casts of unnamed numbers, get the dark grey.
				default:
					return Color.FromRgb(85, 85, 85);
				case ColorDefinitions.MaterialIDTextColors.MILLING:
					return Color.FromRgb(0, 160, 233);
				case ColorDefinitions.MaterialIDTextColors.NO_USE:
					return Color.FromRgb(221, 221, 222);
				case ColorDefinitions.MaterialIDTextColors.CLEANING:
					return Color.FromRgb(109, 176, 48);
			}
		}

		public static Color Get(ColorDefinitions.WorkTimeBackgroundColor color)
		{
			switch (color)
			{
				// Any value other than NEAR or OVER draws no background at all.
				default:
					return Colors.Transparent;
				case ColorDefinitions.WorkTimeBackgroundColor.NEAR:
					return Color.FromRgb(252, 212, 117);
				case ColorDefinitions.WorkTimeBackgroundColor.OVER:
					return Color.FromRgb(244, 180, 208);
			}
		}

	}
}
