/*
 * Markup extension that turns the Source string into an embedded-resource image; an unset Source
 * yields null.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
	[ContentProperty ("Source")]
	public class ImageResourceExt : IMarkupExtension{
		public string Source { get; set; }

		public object ProvideValue (IServiceProvider serviceProvider)
		{
			if (Source == null) {
				return null;
			}

			return ImageSource.FromResource (Source);
		}
	}
}
