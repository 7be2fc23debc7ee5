/// <summary>
/// The language of the subtitles; every language but English shows the Danish lines.
/// </summary>
public static class LanguageController
{
	public static Language language = Language.English;
}
