// Job 1: boot and sign-in.
using UnityEngine;
using Xunit;

public class BootTests {
    [Fact]
    public void GuestLoginLoadsTheHomeMenuWithTheNewAccountsBalances() {
        World.New();
        string picker = World.Run("wait 6", "show");
        Assert.Contains("guestLoginBtnTxt: Guest Login", picker);
        string home = World.Run("tap AsyncSceneLoader.PlayAsGuest", "wait 3", "show");
        Assert.Contains("screen: HomeMenu", home);
        Assert.Contains("coinCont/currencyCountTxt: 1000", home);
        Assert.Equal(1, Engine.ActiveScene);
        World.Clean();
    }

    [Fact]
    public void OfflineKeepsThePickerHiddenAndSaysSo() {
        World.New(online: false);
        string shown = World.Run("wait 6", "show");
        Assert.Contains("You seem to be Offline..", shown);
        Assert.DoesNotContain("Guest Login", shown);
        Assert.Equal(0, Engine.ActiveScene);
    }
}
