/*
 * Defines numbered theme keys for the print preview's templates and styles, with
 * missing-documentation warnings switched off around the public enum.
 */
#pragma warning disable 1591

namespace DevExpress.Wpf.Printing {
	public enum PrintPreviewThemeKey {
		PrintPreviewTemplate = 0,
		ScrollViewerTemplate = 1,
		/// <summary>
		/// Every key from here on carries BlendVisibility(false); only the two template keys above
		/// lack it.
		/// </summary>
		[DevExpress.Wpf.Utils.Themes.BlendVisibility(false)]
		ScrollViewerStyle = 2,
		[DevExpress.Wpf.Utils.Themes.BlendVisibility(false)]
		PrintPreviewBorderStyle = 3,
		[DevExpress.Wpf.Utils.Themes.BlendVisibility(false)]
		ScrollContentPresenterStyle = 4,
		[DevExpress.Wpf.Utils.Themes.BlendVisibility(false)]
		VerticalScrollBarStyle = 5,
		[DevExpress.Wpf.Utils.Themes.BlendVisibility(false)]
		HorizontalScrollBarStyle = 6,
	}
}

#pragma warning restore 1591
