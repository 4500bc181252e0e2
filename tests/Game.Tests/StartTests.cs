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

        Assert.Equal(StateControllerExample.State.kWalk, sample.StateController.CurrentState);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("StateControllerExampleWalk"));

        Frames(2.1f);
        Assert.Equal(StateControllerExample.State.kStop, sample.StateController.CurrentState);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("StateControllerExampleStop"));

        Frames(2f);
        Assert.Equal(StateControllerExample.State.kWalk, sample.StateController.CurrentState);
    }
}
