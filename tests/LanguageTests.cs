/*
 * Checks which language the game loads at startup, first from the machine's UI culture and then
 * from a saved choice, along with native names and flags. StartWithMachineLanguage sets the UI
 * culture, builds a new scene, reads the loaded language and puts the old culture back in finally,
 * even if Build throws. The class doesn't use the scene harness, so it clears PlayerPrefs itself
 * at the start and end to keep the saved choice from reaching other tests.
 */
using System.Globalization;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class LanguageTests
{
    static string StartWithMachineLanguage(string culture)
    {
        CultureInfo previous = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            Scene.Build();
            return LanguageManager.Instance.LoadedLanguage;
        }
        finally
        {
            CultureInfo.CurrentUICulture = previous;
        }
    }

    [Fact]
    public void MachineLanguagePicksTheGameLanguageUntilAChoiceIsSaved()
    {
        PlayerPrefs.DeleteAll();
        // Ukrainian loads ru, regional variants load their base language, and an unsupported
        // culture such as ja-JP falls back to en.
        Assert.Equal("ru", StartWithMachineLanguage("uk-UA"));
        Assert.Equal("fr", StartWithMachineLanguage("fr-CA"));
        Assert.Equal("de", StartWithMachineLanguage("de-DE"));
        Assert.Equal("es", StartWithMachineLanguage("es-MX"));
        Assert.Equal("en", StartWithMachineLanguage("ja-JP"));

        // A saved choice beats the machine culture, and the game's own translations then follow it
        // too.
        LanguageHelper.SaveLanguage("de");
        Assert.Equal("de", StartWithMachineLanguage("ru-RU"));
        Assert.Equal("Tage", LanguageManager.Instance.GetTextValue("event_timer_dd"));
        Assert.NotEqual(GameConfiguration.translations["en"]["sub_gold"], GameConfiguration.GetTranslation("sub_gold"));
        Assert.Equal(GameConfiguration.translations["de"]["sub_gold"], GameConfiguration.GetTranslation("sub_gold"));
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void NativeNamesAndFlagsOfTheFiveLanguages()
    {
        Assert.Equal("Русский", LanguageHelper.GetNativeLanguageName("ru"));
        Assert.Equal("Español", LanguageHelper.GetNativeLanguageName("es"));
        Assert.Equal("Lang_Germany", LanguageHelper.GetFlagName("de"));
        Assert.Equal("Lang_USA", LanguageHelper.GetFlagName("en"));
        // A code outside the five gives empty strings for both name and flag.
        Assert.Equal(string.Empty, LanguageHelper.GetNativeLanguageName("it"));
        Assert.Equal(string.Empty, LanguageHelper.GetFlagName("it"));
    }
}
