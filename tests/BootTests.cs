// Job 1: boot and sign-in.
using UnityEngine;
using Xunit;

/// <summary>
/// Boot and sign-in tests drive a scripted world through the launcher's login picker and into the
/// home menu. World.New starts on a fresh device folder and World.Boot starts with a guest already
/// signed in; commands such as tap, wait and show then run frames and return the rendered screen
/// text. World.Restart relaunches on the same device folder, so a stored login has to sign in
/// without the picker. Checks read the active scene, PFMgr's cached login values and the
/// PlayFab.Backend accounts.
/// </summary>
public class BootTests {
    [Fact]
    public void GuestLoginLoadsTheHomeMenuWithTheNewAccountsBalances() {
        World.New();
        // Six seconds of scripted time pass before the picker's buttons are read; each test below
        // that starts at the picker waits the same.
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

    [Fact]
    public void AStoredDeviceLoginSignsInAtOnceOnTheNextStart() {
        World.Boot();
        string id = PlayFab.Backend.Current.PlayFabId;
        World.Restart();
        Assert.DoesNotContain("Guest Login", World.Run("wait 6", "show"));
        World.Run("wait 1");
        Assert.Equal(1, Engine.ActiveScene);
        // A single account shows that the restart signed in with the stored login rather than
        // creating another, and the cached ID matches the first start's.
        Assert.Single(PlayFab.Backend.Accounts);
        Assert.Equal(id, (string)PFMgr.PF_playFabID);
        World.Clean();
    }

    [Fact]
    public void TheBackEndKeepsTheAccountInTheDeviceFolderAcrossStarts() {
        World.Boot();
        World.Run("tap HomeMenu.OnMistryGiftBtn", "tap HomeMenu.OnStoreBtn", "tap coin_bundle_small.PurchaseProduct");
        World.Restart();
        string home = World.Run("wait 6", "wait 3", "show");
        Assert.Contains("coinCont/currencyCountTxt: 1600", home);
        Assert.Contains("gemCont/currencyCountTxt: 5", home);
        World.Clean();
    }

    [Fact]
    public void AnotherDeviceFolderIsAnotherPlayer() {
        World.New();
        World.Run("wait 6", "tap AsyncSceneLoader.LognWithFB", "wait 3");
        PlayFab.Account first = PlayFab.Backend.Current;
        // A second World.New gives a new device folder, so the Facebook login there must yield a
        // different token and a different PlayFab ID.
        World.New();
        World.Run("wait 6", "tap AsyncSceneLoader.LognWithFB", "wait 3");
        Assert.NotEqual(first.FacebookToken, PlayFab.Backend.Current.FacebookToken);
        Assert.NotEqual(first.PlayFabId, (string)PFMgr.PF_playFabID);
        World.Clean();
    }

    [Fact]
    public void FacebookLoginSignsInAndTheStoredTokenSignsInAtOnceOnTheNextStart() {
        World.New();
        World.Run("wait 6", "tap AsyncSceneLoader.LognWithFB", "wait 3");
        Assert.Equal(1, Engine.ActiveScene);
        string token = PlayFab.Backend.Current.FacebookToken;
        Assert.False(string.IsNullOrEmpty(token));
        Assert.Equal(PFMgr.AUTH_TYPE.LOGIN_FACEBOOK, PFMgr.PF_AuthType);
        Assert.False(string.IsNullOrEmpty(PFMgr.PF_FB_ID));
        World.Restart();
        Assert.DoesNotContain("Login with Facebook", World.Run("wait 6", "show"));
        World.Run("wait 1");
        Assert.Equal(1, Engine.ActiveScene);
        Assert.Single(PlayFab.Backend.Accounts);
        Assert.Equal(token, PlayFab.Backend.Current.FacebookToken);
        World.Clean();
    }
}
