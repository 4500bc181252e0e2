/*
 * Writes a 40×30 PNG with one red pixel at (3, 4) into the persistent data path and names it in
 * the GAME_PICK_IMAGE environment variable. The test then follows that image through the bear
 * editor: loading, zooming, picking a bear type and saving. The saved bear becomes the first boss
 * of the next run, and beating it shows the die texture on the result screen. The finally block
 * clears the variable even when an assertion fails.
 */
using System;
using System.IO;
using PelbeLor.Library.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendBearTests : Play
{
    [Fact]
    public void APickedPhotoBecomesTheBossFoughtAndItsDeathIsSharedOnTheResult()
    {
        Texture2D photo = new Texture2D(40, 30);
        // The marked pixel lets the face be matched to this exact file, by its width of 40 and its
        // colour at (3, 4).
        photo.SetPixel(3, 4, new Color(1, 0, 0, 1));
        string file = Path.Combine(Application.persistentDataPath, "photo.png");
        File.WriteAllBytes(file, photo.EncodeToPNG());
        Environment.SetEnvironmentVariable("GAME_PICK_IMAGE", file);
        try
        {
            GameWorld world = StartRun();
            // StartRun leaves a run going; it is stopped before the ready screen opens the editor.
            GameManager.Instance.StopGame();
            UIManager ui = UIManager.Instance;
            ui.UiReady.Open();
            ui.UiReady.OnClickBossEdit();
            UIFriendBear bear = ui.UIFriendBear;
            Assert.True(bear.gameObject.activeSelf);

            bear.OnClickLoadPhoto();
            RawImage face = GameObject.Find("PopUp UI/UIFriendBear/BearModelPanel/BearBearSet/MaskHead/PivotObject/RawImage").GetComponent<RawImage>();
            Assert.Equal(40, face.texture.width);
            Assert.Equal(new Color(1, 0, 0, 1), ((Texture2D)face.texture).GetPixel(3, 4));

            Transform pivot = face.transform.parent;
            // Holds button 0 for half a second; the pivot's scale must then be above 1.
            bear.OnDownButton(0);
            Frames(0.5f);
            bear.OnUpButton();
            Assert.True(pivot.localScale.x > 1f);

            // A scroll of one third is the position the assertions below tie to EditBossType.Ninja
            // and the first costume bear name string.
            bear.OnScrollValueChanged(new Vector2(1f / 3f, 0));
            bear.OnClickSavePhoto();
            Until(() => ui.UiPopUpMessage.gameObject.activeSelf);
            ui.UiPopUpMessage.OnClickOk();
            Assert.Equal(EditBossType.Ninja, UserBossManager.Instance.CurrentUserBossType);
            Assert.Equal(DataManager.Instance.stringBagStorage.GetString("ui.costombear.name.01"), UserBossManager.Instance.GetUserBossName());
            // The saved face is kept as two halves.
            Assert.Equal(2, UserBossManager.Instance.GetUserBossHalfFace().Length);

            // in the next run the first boss is that bear, with its face halves
            bear.OnClickExit();
            ui.UiReady.OnClickStart();
            ui.UiBoost.OnClickStart();
            Until(() => world.IsGaming);
            // Data entry 1000 gets 1 HP, so the one swipe below clears the user boss.
            DataManager.Instance.bossDataStorage.GetBossData(1000).bossHP = 1;
            world.SetFishCount = DataManager.Instance.gameStageDataStorage.GetStageData(1).bossSpawnFishCount - 1;
            SliceFish(SpawnType.kRed);
            Assert.True(GameManager.Instance.IsCurrentUserBoss);
            Boss boss = GameManager.Instance.GetCurrentBoss();
            // The first face half is the sprite on the boss's face dummy.
            Assert.Equal(UserBossManager.Instance.GetUserBossHalfFace()[0],
                boss.transform.FindChild("Boss101/Head/myboss_facedummy00/faceSprite").GetComponent<SpriteRenderer>().sprite);

            Until(() => boss.StateController.CurrentState == BossState.kIdle);
            Vector3 b = Camera.main.WorldToScreenPoint(boss.GetHitObj.transform.GetChild(0).position);
            GameHost.Swipe(b.x - 150, b.y, b.x + 150, b.y);
            Until(() => GameManager.Instance.IsClearUserBoss);
            GameManager.Instance.FinishGame();
            // The die texture is checked only once the result animator reaches
            // ResultUserBoss_play.
            Until(() => ui.uiResult.transform.FindChild("UserScreen").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ResultUserBoss_play"));
            Assert.Same(UserBossManager.Instance.DieTexture, ui.uiResult.transform.FindChild("UserScreen/UserBossImage").GetComponent<RawImage>().texture);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_PICK_IMAGE", null);
        }
    }
}
