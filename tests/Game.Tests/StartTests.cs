/*
 * Tests startup: the logo's fade and its hand-off to the intro, the walk and stop cycle of the
 * state controller sample, reaching the menu, and the back key opening and closing the exit popup.
 */
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void LogoFadesThenHandsOverToTheIntro()
    {
        GameHost.Start();
        GUITexture logo = Root("LogoScene").GetComponent<GUITexture>();
        float alpha = logo.color.a;

        // After 1.9 s the logo has faded but is still present; by 2.2 s it is gone and the intro's
        // opening object is active.
        Frames(1.9f);
        Assert.True(logo.color.a < alpha);
        Assert.NotNull(Root("LogoScene"));

        Frames(0.3f);
        Assert.Null(Root("LogoScene"));
        Assert.True(Root("IntroScene").transform.FindChild("opening").gameObject.activeInHierarchy);
    }

    [Fact]
    public void StateControllerSampleWalksThenStops()
    {
        GameObject walker = new GameObject("Walker");
        walker.AddComponent<Animator>();
        StateControllerExample sample = walker.AddComponent<StateControllerExample>();
        Animator animator = walker.GetComponent<Animator>();

        // The sample starts walking, is stopped after 2.1 s, and walks again by 4.1 s.
        Assert.Equal(StateControllerExample.State.kWalk, sample.StateController.CurrentState);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("StateControllerExampleWalk"));

        Frames(2.1f);
        Assert.Equal(StateControllerExample.State.kStop, sample.StateController.CurrentState);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("StateControllerExampleStop"));

        Frames(2f);
        Assert.Equal(StateControllerExample.State.kWalk, sample.StateController.CurrentState);
    }

    [Fact]
    public void StartReachesTheMenuWithTheNoticeBar()
    {
        UIManager ui = StartToMenu();
        Assert.Null(Root("IntroScene"));
        Assert.False(GameObject.Find("LoadingScene").transform.FindChild("LoadingSet").gameObject.activeSelf);
        Assert.True(ui.uiNotice.gameObject.activeSelf);
        // Before the sorry message is dismissed, the notice bar shows 0 coins and a best score of
        // 0.
        Assert.Equal("0", TextAt("PopUp UI/UINotice/Coin/LbCoin"));
        Assert.Equal("0", TextAt("PopUp UI/UINotice/ImgBest/TextScore"));
        Assert.True(ui.UiSorryMessage.gameObject.activeSelf);
        Assert.False(GameObject.Find("UIEffect").transform.FindChild("ReadyGo").gameObject.activeSelf);
    }

    [Fact]
    public void BackKeyOnTheMenuOpensTheExitPopupAndNoClosesIt()
    {
        UIManager ui = StartToMenu();
        ui.UiSorryMessage.OnClickOk();
        // Dismissing the message brings the balance to 3000; the test also waits until touch is
        // enabled again before pressing the key.
        Until(() => TextAt("PopUp UI/UINotice/Coin/LbCoin") == "3000" && !GameObject.Find("PopUp UI").transform.FindChild("TouchDisabled").gameObject.activeSelf);

        Input.PressKey(KeyCode.Escape);
        // One frame is run so the Escape press can reach the menu.
        GameHost.Frame();
        Assert.True(ui.uiPopUpExit.gameObject.activeSelf);

        ui.uiPopUpExit.OnClickNo();
        Assert.False(ui.uiPopUpExit.gameObject.activeSelf);
        Assert.True(ui.uiMenu.gameObject.activeSelf);
    }
}
