/*
 * Drives the game's main menu through Program commands and checks the resulting screen, scroll
 * page, settings, language and account state. Each test first boots a fresh preference store into
 * the menu with Boot.ToMenu. Some tests then boot the same store a second time to prove that
 * values written in the first session are read back. UI reaches the menu's singleton, so every
 * assertion reads the live scene state that the commands left behind.
 */
using System.Globalization;
using LocalNotifications;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    static UIManager UI => UIManager.i;

    [Fact]
    public void BottomButtonsSwipesAndHomeMoveBetweenScreensAndClearTheMarkers()
    {
        Boot.ToMenu(Boot.NewPrefs());
        // Bottom button 3 opens the upgrades screen, so its button shows as selected and button 2
        // no longer does.
        Program.Command("click UIManager.MenuOnBottomButtonClicked 3");
        Assert.Contains("screen=upgrades", Program.Status());
        Assert.True(UI.menuBottomButtons[3].isVisible);
        Assert.False(UI.menuBottomButtons[2].isVisible);

        // What the scroll snap reports at the end of a page swipe.
        Program.Command("click UIManager.MenuSwipePageChanged 4");
        // Page 4 maps to the characters screen, one page to the right of upgrades.
        Assert.Contains("screen=characters", Program.Status());
        Program.Command("click UIManager.MenuReturnHome");
        Assert.Contains("screen=home", Program.Status());
        // The home screen sits on scroll page 2, between the pages reached above.
        Assert.Equal(2, UI.menuScrollMain.CurrentPage);

        // Passing six flags with the second one true lights the marker on bottom button 1, and
        // opening that screen must clear it again.
        UI.MenuUpdateCards(true, false, true, false, true, false);
        Assert.True(UI.menuBottomArtiNewStuff.isVisible);
        Program.Command("click UIManager.MenuOnBottomButtonClicked 1");
        Assert.False(UI.menuBottomArtiNewStuff.isVisible);
    }

    [Fact]
    public void SwipesInARunLeaveTheMenuPagesAlone()
    {
        Boot.ToMenu(Boot.NewPrefs());
        // Ten tutorial clicks step through every tutorial phase, so Play starts a real run rather
        // than the tutorial.
        for (int n = 0; n < 10; n++) Program.Command("click UIManager.ShowTutorialPhase");
        Program.Command("click UIManager.MenuOnPlayClicked");
        Program.Wait(1f);
        Program.Command("swipe left");
        Program.Command("swipe right");
        Program.Command("swipe right");
        Program.Wait(0.5f);
        // Swipes during a run steer the player, so the menu's active screen and scroll page must
        // both stay at 2.
        Assert.Equal(2, UI.activeScreen);
        Assert.Equal(2, UI.menuScrollMain.CurrentPage);
    }

    [Fact]
    public void SettingsReachTheAudioAndNotificationsAndAreReadBackNextStart()
    {
        string prefs = Boot.NewPrefs();
        Boot.ToMenu(prefs);
        Program.Command("click UIManager.MenuOnSettingsClicked");
        // Takes the first AutosetAudioVolume in the scene as the sound source to inspect.
        GameObject sound = SceneBuilder.FindAll(typeof(AutosetAudioVolume))[0].gameObject;
        UI.menuSettingsSoundSlider.value = 0f;
        Program.Command("click UIManager.MenuSettingsSoundVolumeChanged");
        // Switching the object off and on makes it apply the stored sound volume again, here the 0
        // just set.
        sound.SetActive(false);
        sound.SetActive(true);
        UI.menuSettingsMusicSlider.value = 0.3f;
        Program.Command("click UIManager.MenuSettingsMusicVolumeChanged");
        UI.menuSettingsSoundSlider.value = 0.4f;
        Program.Command("click UIManager.MenuSettingsSoundVolumeChanged");
        UI.menuSettingsTutorialToggle.isOn = false;
        Program.Command("click UIManager.MenuSettingsOnTutClicked");
        // One notification is scheduled first, so the empty list checked below proves that turning
        // notifications off cancelled it.
        NotificationCenter.Schedule("t", "t", System.TimeSpan.FromHours(1));
        UI.menuSettingsNotificationsToggle.isOn = false;
        Program.Command("click UIManager.MenuSettingsOnNotifClicked");
        Assert.Equal(0.3f, AudioManager.i.musicSource.volume);
        Assert.Empty(NotificationCenter.scheduled);
        sound.SetActive(false);
        sound.SetActive(true);
        // After a round trip from 0 to 0.4, the sound source must take the new volume and must not
        // stay muted from the zero.
        Assert.Equal(0.4f, sound.GetComponent<AudioSource>().volume);
        Assert.False(sound.GetComponent<AudioSource>().mute);

        // A second boot on the same prefs path must restore each slider, toggle and the music
        // volume from what was saved above.
        Boot.ToMenu(prefs);
        Assert.Equal(0.3f, UI.menuSettingsMusicSlider.value);
        Assert.Equal(0.4f, X.i.soundVolume);
        Assert.False(UI.menuSettingsTutorialToggle.isOn);
        Assert.False(UI.menuSettingsNotificationsToggle.isOn);
        Assert.Equal(0.3f, AudioManager.i.musicSource.volume);
    }

    [Fact]
    public void FirstStartTakesTheSystemLanguageAndTheChosenOneIsKept()
    {
        string prefs = Boot.NewPrefs();
        // The culture is German only while the first boot runs, and the finally resets it so later
        // tests don't inherit it.
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try { Boot.ToMenu(prefs); } finally { CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture; }
        Assert.Equal(LANG.DE, X.i.lang);
        Program.Command("click UIManager.MenuOnBottomButtonClicked 3");
        // From DE the next language is ES, so the texts that follow are checked in Spanish after
        // the half-second switch.
        Program.Command("click UIManager.MenuSettingsNextLang");
        Program.Wait(0.5f);
        Assert.Equal(LANG.ES, X.i.lang);
        Assert.Equal("Ajustes", UI.txtStaticTexts[0].GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal("Sí", UI.menuSettingsNotificationsToggleTxt.text);
        Assert.StartsWith("El ídolo", UI.menuUpgradesList[0].txtUpgradeDescription.text);

        Boot.ToMenu(prefs);
        Assert.Equal(LANG.ES, X.i.lang);
        Assert.Equal((int)LANG.ES, PlayerPrefs.GetInt("set_lang"));
    }

    [Fact]
    public void CyclingPastEitherEndOfTheLanguagesWrapsAround()
    {
        Boot.ToMenu(Boot.NewPrefs());
        // From the default EN, going back wraps to RU, the last language, and going forward from
        // RU wraps to EN.
        Program.Command("click UIManager.MenuSettingsPrevLang");
        Program.Wait(0.5f);
        Assert.Equal(LANG.RU, X.i.lang);
        Program.Command("click UIManager.MenuSettingsNextLang");
        Program.Wait(0.5f);
        Assert.Equal(LANG.EN, X.i.lang);
    }

    [Fact]
    public void SignInOutRestoreAndLinksFromTheSettingsPage()
    {
        Boot.ToMenu(Boot.NewPrefs());
        Program.Command("click UIManager.MenuOnSettingsClicked");
        Program.Command("click UIManager.MenuSettingsOnLoginClicked");
        // Signing in swaps the login button for the logout button, and the logout asserts the
        // reverse.
        Assert.True(GPServices.i.signedIn && UI.menuSettingsLoginButtons[1].activeSelf && !UI.menuSettingsLoginButtons[0].activeSelf);
        Program.Command("click UIManager.MenuSettingsOnLogoutClicked");
        Assert.True(!GPServices.i.signedIn && UI.menuSettingsLoginButtons[0].activeSelf);
        Program.Command("click UIManager.MenuSettingsOnRestoreClicked");
        // A restore on a new save leaves both currencies at 0.
        Assert.StartsWith("coins=0 gems=0", Program.Status());

        string url = null;
        System.Action<string> opened = u => url = u;
        // The handler captures the URL the terms link opens and is removed right after, because
        // the event is static and would outlive this test.
        EngineHost.UrlOpened += opened;
        Program.Command("click PrivacyPolicy.OpenTerms");
        EngineHost.UrlOpened -= opened;
        Assert.EndsWith("id=terms-of-service", url);
    }
}
