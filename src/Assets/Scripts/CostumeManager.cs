/*
 * Tracks the selected costume item and outfit model, keeps both in PlayerPrefs, and loads the
 * sprites that show them. Initialize builds the owned-outfit flags from PlayerPrefs keys named
 * after each OutfitType value. It then restores the saved current outfit, or stores
 * OutfitType.Invaild and marks it owned when nothing is saved. Load runs a coroutine that caches
 * the character, creates the sprite lists and loads the grayscale material. After one frame it
 * applies the user's current item through ChangeCostume and then invokes the callback.
 * ChangeCostume depends on that load step, since it draws on the cached character.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class CostumeManager : TMonoSingleton<CostumeManager>, IPreloadable
{
    /// <summary>
    /// PlayerPrefs key that stores the current OutfitType as an int.
    /// </summary>
    private const string m_kCurrentOutfit = "CurrentOutfit"; // 캐릭터 의상

    public const int kModelMax = 9;
    private CostumeData m_currentItemData;
    private Character m_character;

    /// <summary>
    /// LoadItemResources appends to these lists in call order, so a position follows the order of
    /// calls, not the item id.
    /// </summary>
    private List<Sprite> m_costumeItemSpriteList;     //코스튬 리스트 관리
    private List<Sprite> m_costumeItemIconSpriteList;//코스튬 아이콘 리스트 관리

    private Material m_grayScaleMatreial;      //회색처리를 위한 머티리얼 변수

    private OutfitType m_currentOutfitType;
    /// <summary>
    /// Built by InitOutfitList with one entry per OutfitType value; SetOutfitList writes to it by
    /// the enum's int value.
    /// </summary>
    private List<bool> m_getOutfitList;     // 이미 구입한 곰 리스트

    public CostumeData CurrentCostumeData
    {
        get { return m_currentItemData;}
    }

    public OutfitType CurrentOutfitType
    {
        get { return m_currentOutfitType; }
    }
    public List<bool> GetOutfitlList
    {
        get { return m_getOutfitList; }
    }

    public override void Initialize()
    {
        // This must run before SetOutfitList below, which writes into the list created here.
        InitOutfitList();

        //의상 정보를 불러올 수 있는지 체크
        if (PlayerPrefs.HasKey(m_kCurrentOutfit))
        {
            m_currentOutfitType = (OutfitType)PlayerPrefs.GetInt(m_kCurrentOutfit);
        }
        else
        {
            // Storing Invaild in PlayerPrefs too means the next Initialize takes the HasKey branch
            // instead of coming back here.
            m_currentOutfitType = OutfitType.Invaild;
            PlayerPrefs.SetInt(m_kCurrentOutfit, (int)OutfitType.Invaild);

            SetOutfitList(OutfitType.Invaild);
        }
    }

    public void Load(Action callback)
    {
        StartCoroutine(load(callback));
    }

    IEnumerator load(Action callback)
    {       
        // The character comes from GameManager's world, so that world must exist before Load runs.
        m_character = GameManager.Instance.gameWorld.character;
        m_costumeItemSpriteList = new List<Sprite>();
        m_costumeItemIconSpriteList = new List<Sprite>();

        m_grayScaleMatreial = ResourceManager.Instance.Load<Material>("Material/GrayScale");
       
        yield return null;
        
        ChangeCostume(UserManager.Instance.GetCurrentItemId);

        // The callback is invoked directly, so callers must pass a non-null action.
        callback();
    }

    public void LoadItemResources(int itemId)
    {
        string spriteName = DataManager.Instance.costumeDataStorage.CostumeDataPack[itemId].itemFileName;
        m_costumeItemSpriteList.Add(ResourceManager.Instance.Load<Sprite>("item/" + spriteName)); // 아이템 이미지
        // The icon name uses the last two characters of itemFileName: a name ending in "07" loads
        // "item_icon/item_icon07". Names shorter than two characters make Substring throw.
        m_costumeItemIconSpriteList.Add(ResourceManager.Instance.Load<Sprite>("item_icon/item_icon" + spriteName.Substring(spriteName.Length - 2, 2)));
    }

    public void ChangeCostume(int costumeNumber)
    {
        // costumeNumber indexes CostumeDataPack directly, so it must be a key that exists there.
        m_currentItemData = DataManager.Instance.costumeDataStorage.CostumeDataPack[costumeNumber];
        m_character.SetCharacterItem(GetItemSprite(costumeNumber));
        // The id is written back to UserManager, and load reads it from there on the next start.
        UserManager.Instance.SetCurrentItemId(costumeNumber);
    }

    public Sprite GetItemSprite(int itemId)
    {
        string spriteName = DataManager.Instance.costumeDataStorage.CostumeDataPack[itemId].itemFileName;
        return ResourceManager.Instance.Load<Sprite>("item/" + spriteName);
    }

    public Sprite GetItemIconSprite(int itemId)
    {
        string spriteName = DataManager.Instance.costumeDataStorage.CostumeDataPack[itemId].itemFileName;
        return ResourceManager.Instance.Load<Sprite>("item_icon/item_icon" + spriteName.Substring(spriteName.Length - 2, 2));
    }

    public Material GetGreyScaleMaterial()
    {
        return m_grayScaleMatreial;
    }

    public void ChangeCurrentOutfit(OutfitType oType)
    {
        m_currentOutfitType = oType;
        // The character reads the type back through the singleton, which holds the value just
        // assigned.
        GameManager.Instance.gameWorld.character.SetCharacterModel(CostumeManager.Instance.CurrentOutfitType);
        PlayerPrefs.SetInt(m_kCurrentOutfit, (int)oType);
    }

    public void SetOutfitList(OutfitType oType)
    {
        // Ownership is kept as the mere presence of a key named after the type; the stored 0 is
        // never read, because InitOutfitList only checks HasKey.
        m_getOutfitList[(int)oType] = true;
        PlayerPrefs.SetInt(oType.ToString(), 0);
    }

    public void InitOutfitList()
    {
        m_getOutfitList = new List<bool>();

        // Adds one flag per enum value, in the order Enum.GetValues returns them.
        foreach(OutfitType type in Enum.GetValues(typeof(OutfitType)))
        {
            m_getOutfitList.Add(PlayerPrefs.HasKey(type.ToString()));
        }
    }

    public int GetBearCount()
    {
        int count = 0;

        // Counts every true flag, so the entry marked in Initialize's first-run branch is counted
        // too.
        foreach (var type in m_getOutfitList)
        {
            if (type)
                ++count;
        }
        return count;
    }
}
