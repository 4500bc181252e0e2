/*
 * Checks three rules outside a run: sound plays one BGM at a time with effects on top, the sound
 * switches persist across a restart, and bingo rewards are paid once per line.
 */
using PelbeLor.Library.Unity;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    [Fact]
    public void SoundPlaysOneBgmAtATimeAndEffectsThroughThePool()
    {
        GameLoader.Boot();
        SoundManager sound = TMonoSingleton<SoundManager>.Instance;

        sound.PlaySound(SoundType.kBgmMain, true);
        sound.PlaySound(SoundType.kFxButton);
        Assert.NotNull(Playing(SoundType.kFxButton));
        // After 1.5 seconds the one-shot effect has ended, but the looped main BGM is still
        // playing.
        Frames(1.5f);
        Assert.NotNull(Playing(SoundType.kBgmMain));
        Assert.Null(Playing(SoundType.kFxButton));

        sound.PlaySound(SoundType.kBgmInGame, true);
        // Starting a second BGM stops the first one.
        Assert.Null(Playing(SoundType.kBgmMain));
        Assert.Equal(SoundType.kBgmInGame, sound.CurrentBgmType);
        sound.StopSound(SoundType.kBgmInGame);
        Assert.Null(Playing(SoundType.kBgmInGame));

        // With a switch off, play calls for that kind stay silent.
        sound.SetFxActive(false);
        sound.PlaySound(SoundType.kFxButton);
        Assert.Null(Playing(SoundType.kFxButton));
        sound.SetBgmActive(false);
        sound.PlaySound(SoundType.kBgmInGame, true);
        Assert.Null(Playing(SoundType.kBgmInGame));
    }

    [Fact]
    public void SoundSwitchesSurviveARestart()
    {
        GameLoader.Boot();
        TMonoSingleton<SoundManager>.Instance.SetBgmActive(false);

        // Resetting the player loop and booting again acts as a restart. OptionManager must then
        // report BGM off and effects still on.
        PlayerLoop.Reset();
        GameLoader.Boot();
        Assert.False(TMonoSingleton<OptionManager>.Instance.BGMEnable);
        Assert.True(TMonoSingleton<OptionManager>.Instance.FxEnable);
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kBgmMain, true);
        Assert.Null(Playing(SoundType.kBgmMain));
    }

    [Fact]
    public void BingoRowAndColumnGiveTheirRewardOnce()
    {
        UserManager user = TMonoSingleton<UserManager>.Create();
        BingoManager bingo = TMonoSingleton<BingoManager>.Create();
        // These items are collected first, so each of the checks below completes a line.
        foreach (int item in new[] { 1, 2, 3, 4, 5, 7, 13, 19, 25 }) user.AddGetItem(item);

        user.AddGetItem(31);
        bingo.BingoCheck(31);
        // Item 31 must yield only reward 43, and item 6 only reward 37, which is added to the
        // user's items.
        Assert.Equal(new[] { 43 }, bingo.NewRewardList);

        user.AddGetItem(6);
        bingo.BingoCheck(6);
        Assert.Equal(new[] { 37 }, bingo.NewRewardList);
        Assert.Contains(37, user.GetItemList);

        // Checking an item whose lines were already rewarded gives nothing new.
        bingo.BingoCheck(1);
        Assert.Empty(bingo.NewRewardList);
    }
}
