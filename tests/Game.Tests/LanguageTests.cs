/*
 * Checks language switching: picking German in the language menu changes lookups and texts already
 * on screen at once, including the friends info built from two keys joined by a line break, and
 * the start language follows the system language, with English for unsupported languages and
 * unknown names. The system language hook is static, so it is put back in a finally block.
 */
using Assets.Scripts.Main;
using Assets.Scripts.World.Menus;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LanguageTests
    {
        /// <summary>Issue 4, job 7: German from the language menu changes the texts at once, joined keys line by line.</summary>
        [Fact]
        public void GermanFromTheLanguageMenuChangesTextsAtOnce()
        {
            using (var game = CoreSteps.Ready(new TestGame().Start()))
            {
                game.Click("Settings");
                game.Click("Language");
                // Opening the language menu closes the settings menu.
                Assert.Null(TestGame.Active<SettingMenu>("SettingMenu"));
                game.Click("German");
                Assert.Null(TestGame.Active<LanguageMenu>("LanguageMenu"));
                Assert.Equal("Laden", LanguageController.Instance.GetLocalizedValue("t_loading"));
                // A text that was already shown changes too, not only new lookups.
                Assert.Equal("Subtraktion", TestGame.TextOf("SubtractionSign"));

                game.Click("UserInfoButton");
                game.Click("OpenFriends");
                // No server runs in this test, so the friends list fails and shows the connection
                // error in German.
                game.Until(() => TestGame.TextOf("FriendsInfo") != null);
                Assert.Equal("Deine Freunde konnten nicht geladen werden.\nBitte prüfe deine Internetverbindung.", TestGame.TextOf("FriendsInfo"));
                LanguageController.Instance.LoadLanguage(SystemLanguage.English);
                // Loading English redraws the text already on screen without the menu being opened
                // again.
                Assert.Equal("Your friends could not be loaded.\nPlease check your internet connection.", TestGame.TextOf("FriendsInfo"));
            }
        }

        /// <summary>Issue 4: the start follows a supported system language; unknown names fall back to English, names match in any case; a key with no text is empty.</summary>
        [Theory]
        [InlineData(SystemLanguage.French, "Chargement", "Klingon", "Loading")]
        [InlineData(SystemLanguage.Japanese, "Loading", "gErMaN", "Laden")]
        public void LanguageNamesFallBackToEnglish(SystemLanguage system, string atStart, string chosen, string expected)
        {
            var before = EngineHost.SystemLanguage;
            // The start language is read when the game starts, so it is set before Start.
            EngineHost.SystemLanguage = system;
            try
            {
                using (var game = new TestGame().Start())
                {
                    var language = LanguageController.Instance;
                    // French is supported and is used at the start; Japanese is not, so English is
                    // used.
                    Assert.Equal(atStart, language.GetLocalizedValue("t_loading"));
                    // "Klingon" is unknown and gives English; "gErMaN" matches German whatever its
                    // case.
                    TestGame.Find<LanguageMenu>().SelectLanguage(chosen);
                    Assert.Equal(expected, language.GetLocalizedValue("t_loading"));
                    // A key with no text gives an empty string.
                    Assert.Equal("", language.GetLocalizedValue("t_no_such_key"));
                }
            }
            finally
            {
                EngineHost.SystemLanguage = before;
            }
        }
    }
}
