using System.Linq;
using PelbeLor.Library.Unity;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    static SoundPlayer Playing(SoundType type)
    {
        SoundBox box = GameObject.Find("SoundBox").GetComponent<SoundBox>();
        return box.GetComponentsInChildren<SoundPlayer>().FirstOrDefault(p => p.IsPlaying() && p.GetCurrentClip() == box.BmgClip[(int)type]);
    }

    [Fact]
    public void SoundPlaysOneBgmAtATimeAndEffectsThroughThePool()
    {
        GameLoader.Boot();
        SoundManager sound = TMonoSingleton<SoundManager>.Instance;

        sound.PlaySound(SoundType.kBgmMain, true);
        sound.PlaySound(SoundType.kFxButton);
        Assert.NotNull(Playing(SoundType.kFxButton));
        Frames(1.5f);
        Assert.NotNull(Playing(SoundType.kBgmMain));
        Assert.Null(Playing(SoundType.kFxButton));

        sound.PlaySound(SoundType.kBgmInGame, true);
        Assert.Null(Playing(SoundType.kBgmMain));
        Assert.Equal(SoundType.kBgmInGame, sound.CurrentBgmType);
        sound.StopSound(SoundType.kBgmInGame);
        Assert.Null(Playing(SoundType.kBgmInGame));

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

        PlayerLoop.Reset();
        GameLoader.Boot();
        Assert.False(TMonoSingleton<OptionManager>.Instance.BGMEnable);
        Assert.True(TMonoSingleton<OptionManager>.Instance.FxEnable);
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kBgmMain, true);
        Assert.Null(Playing(SoundType.kBgmMain));
    }

    [Fact]
    public void MissionsSkipSaveAndLevelUp()
    {
        GameLoader.Boot();
        TMonoSingleton<DataManager>.Create();
        MissionManager missions = TMonoSingleton<MissionManager>.Create();
        DataManager data = TMonoSingleton<DataManager>.Instance;

        Assert.Equal(1, missions.GetMissionLevel());
        Assert.Equal("Score 1,000 points in one game", data.stringBagStorage.GetString(missions.GetMissionText(2)));
        Assert.Equal(new[] { 75, 75, 75 }, missions.GetMissionSkipCost());

        missions.MissionSkip(0);
        missions.SaveProperty();
        PlayerLoop.Reset();
        GameLoader.Boot();
        TMonoSingleton<DataManager>.Create();
        missions = TMonoSingleton<MissionManager>.Create();
        Assert.True(missions.IsMissionClear(0));
        Assert.False(missions.IsMissionAllClear());

        missions.MissionSkip(1);
        missions.MissionSkip(2);
        missions.LevelUp();
        Assert.Equal(2, missions.GetMissionLevel());
        Assert.False(missions.IsMissionClear(0));
    }

    [Fact]
    public void StringTableSwitchesLanguage()
    {
        StringBagStorage strings = TMonoSingleton<DataManager>.Create().stringBagStorage;
        Assert.Equal("Mission", strings.GetString("ui.mission"));
        Assert.Equal("LilitaOne", strings.GetFont("ui.mission").name);
        strings.SetLanguage("ko");
        Assert.Equal("미션", strings.GetString("ui.mission"));
        Assert.Equal("BMHANNA", strings.GetFont("ui.mission").name);

        PlayerLoop.Reset();
        Assert.Equal("미션", TMonoSingleton<DataManager>.Create().stringBagStorage.GetString("ui.mission"));
    }

    [Fact]
    public void AttackDamageGrowsWithUpgradesAndTheWornItem()
    {
        TMonoSingleton<DataManager>.Create();
        UserManager user = TMonoSingleton<UserManager>.Create();
        TMonoSingleton<CostumeManager>.Create();
        GameStatManager stats = TMonoSingleton<GameStatManager>.Create();
        Assert.Equal(1f, stats.AttackDamage, 3);

        user.IncreaseAttackDamage();
        user.SetCurrentItemId(21);
        Assert.Equal(1.05f * 1.1f, stats.AttackDamage, 3);
        Assert.Equal(0f, stats.FeverTime);
    }

    [Fact]
    public void BingoRowAndColumnGiveTheirRewardOnce()
    {
        UserManager user = TMonoSingleton<UserManager>.Create();
        BingoManager bingo = TMonoSingleton<BingoManager>.Create();
        foreach (int item in new[] { 1, 2, 3, 4, 5, 7, 13, 19, 25 }) user.AddGetItem(item);

        user.AddGetItem(31);
        bingo.BingoCheck(31);
        Assert.Equal(new[] { 43 }, bingo.NewRewardList);

        user.AddGetItem(6);
        bingo.BingoCheck(6);
        Assert.Equal(new[] { 37 }, bingo.NewRewardList);
        Assert.Contains(37, user.GetItemList);

        bingo.BingoCheck(1);
        Assert.Empty(bingo.NewRewardList);
    }
}
