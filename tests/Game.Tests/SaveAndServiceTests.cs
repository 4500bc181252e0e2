/*
 * Builds single singletons directly and checks three services: a corrupt save rebuilds default
 * user data, Facebook score posting keeps the highest score, and a timed buff ends when its time
 * runs out.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;
using Xunit;

public class SaveAndServiceTests : Play
{
    [Fact]
    public void CorruptSaveRebuildsTheDefaults()
    {
        // Stores base64 of text that is not a save. Loading must fall back to 0 coins, an item
        // list of just 0 and 36 item probabilities.
        ObscuredPrefs.SetString("UserProperty", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("not a save")));
        UserManager user = TMonoSingleton<UserManager>.Create();
        Assert.Equal(0, user.GetCoin);
        Assert.Equal(new List<int> { 0 }, user.GetItemList);
        Assert.Equal(36, user.GetItemProbList.Count);
    }

    [Fact]
    public void FacebookKeepsTheBestPostedScore()
    {
        DRABEROFaceBookManager facebook = TMonoSingleton<DRABEROFaceBookManager>.Create();
        bool loggedIn = false;
        // The login callback sets the flag, so the test can check both it and IsLogin.
        facebook.Login(() => loggedIn = true);
        Assert.True(loggedIn && facebook.IsLogin);

        facebook.UpdateMyScore(500);
        // A lower post leaves 500 in place. A higher one replaces it, and the list keeps a single
        // entry.
        facebook.UpdateMyScore(300);
        Assert.Equal(500, facebook.GetScoreInfo(0).Score);
        Assert.Equal(facebook.MyUserId, facebook.GetScoreInfo(0).UserId);

        facebook.UpdateMyScore(800);
        Assert.Single(facebook.ScoreList);
        Assert.Equal(800, facebook.GetScoreInfo(0).Score);
    }

    [Fact]
    public void DoubleScoreBuffLastsUntilItsTimerRunsOut()
    {
        BuffManager buffs = TMonoSingleton<BuffManager>.Create();
        // A 1-second buff is still present at 0.9 seconds and gone at 1.1.
        buffs.AddBuff(new BuffDouble(1f));

        Frames(0.9f);
        Assert.True(buffs.isBuffExist(BuffType.kDouble));
        Frames(0.2f);
        Assert.False(buffs.isBuffExist(BuffType.kDouble));
    }
}
