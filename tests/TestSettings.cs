// The stand-in's scene and clock are shared statics, as Unity's are: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary> Runs a check under a locale whose decimal separator is a comma. </summary>
static class CommaLocale {
	public static void Run(System.Action check) {
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try {
			check();
		} finally {
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}
