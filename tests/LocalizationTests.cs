/*
 * Sets the process culture, starts the game again and checks which language column Localization
 * picks. It also checks how Data formats large numbers and durations. The cultures in place before
 * each test are restored in finally blocks.
 */
using System.Globalization;
using Scripts.Data;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void TheSystemLanguagePicksTheTextColumn()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            AssertLanguage("ru-RU", "Russian", "Уровень 5");
            // Belarusian has no column of its own here and falls back to the Russian text.
            AssertLanguage("be-BY", "Russian", "Уровень 5");
            AssertLanguage("uk-UA", "Ukrainian", "Рівень 5");
            AssertLanguage("en-US", "English", "Level 5");
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    /// <summary>
    /// The culture is set before GameHost.Start, so the newly started game sees it when choosing
    /// its language.
    /// </summary>
    static void AssertLanguage(string culture, string language, string text)
    {
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        GameHost.Start();
        Assert.Equal(language, Localization.instance.language);
        Assert.Equal(text, Localization.instance.Get("level", 5));
    }

    [Fact]
    public void NumbersAndTimesAreFormattedWithUnits()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo uiCulture = CultureInfo.CurrentUICulture;
        try
        {
            // Invariant culture fixes the decimal point, so 1234567 is written as "1.23 M" with a
            // dot.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            GameHost.Start();

            Assert.Equal("999", Data.GetValue(999));
            Assert.Equal("1.23 M", Data.GetValue(1234567));
            Assert.Equal("2m 5s", Data.GetTime(125));
            Assert.Equal("2m 5s", Data.GetTimeHM(125));
            // Below an hour GetTimeHM matches GetTime. At 3725 s, which is 1 h 2 m 5 s, it
            // switches to a spaced hour-minute form and drops the seconds.
            Assert.Equal("1 h 2 m", Data.GetTimeHM(3725));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = uiCulture;
        }
    }
}
