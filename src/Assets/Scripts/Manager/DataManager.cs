/*
 * Reads every data table once, in Initialize, from JSON text assets under Resources, and wraps
 * each in its storage class. The rest of the game reaches them through the read-only properties.
 * Each table is a dictionary keyed by integer id, except StringBag, which has its own shape.
 * Nothing loads lazily, so every property stays null until Initialize runs. A missing asset or bad
 * JSON stops Initialize at that table, and the tables after it stay null.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using PelbeLor.Library.Unity;
using UnityEngine;

/// <summary>
/// 게임 데이터 테이블 관리.
/// 테이블은 Resources/Data/<이름>.json 이며 Initialize 에서 모두 읽는다.
/// </summary>
public class DataManager : TMonoSingleton<DataManager>
{
    const string m_kDataPath = "Data/";

    // 필드를 그대로 읽고, enum 은 이름으로 저장한다.
    static readonly JsonSerializerOptions m_kJsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        Converters = { new JsonStringEnumConverter() }
    };

    StringBagStorage m_stringBagStorage;
    GameDataStorage m_gameDataStorage;
    BossDataStorage m_bossDataStorage;
    BossModelDataStorage m_bossModelDataStorage;
    CharacterDataStorage m_characterDataStorage;
    GameStageDataStorage m_gameStageDataStorage;
    UpgradeDataStorage m_upgradeDataStorage;
    CostumeDataStorage m_costumeDataStorage;
    OutfitDataStorage m_outfitDataStorage;
    PurchaseDataStorage m_purchaseDataStorage;
    LevelDataStorage m_levelDataStorage;
    MissionDataStorage m_missionDataStorage;

    /// <summary>
    /// The property names differ in casing, so callers must use each one exactly as spelled.
    /// </summary>
    public StringBagStorage stringBagStorage { get { return m_stringBagStorage; } }
    public GameDataStorage gameDataStorage { get { return m_gameDataStorage; } }
    public BossDataStorage bossDataStorage { get { return m_bossDataStorage; } }
    public BossModelDataStorage BossModelDataStorage { get { return m_bossModelDataStorage; } }
    public CharacterDataStorage characterDataStorage { get { return m_characterDataStorage; } }
    public GameStageDataStorage gameStageDataStorage { get { return m_gameStageDataStorage; } }
    public UpgradeDataStorage UpgradeDataStorage { get { return m_upgradeDataStorage; } }
    public CostumeDataStorage costumeDataStorage { get { return m_costumeDataStorage; } }
    public OutfitDataStorage OutfitDataStorage { get { return m_outfitDataStorage; } }
    public PurchaseDataStorage purchaseDataStorage { get { return m_purchaseDataStorage; } }
    public LevelDataStorage levelDataStorage { get { return m_levelDataStorage; } }
    public MissionDataStorage missionDataStorage { get { return m_missionDataStorage; } }

    /// <summary>
    /// Tables load in this fixed order. StringBag comes first, and because StringBagStorage's
    /// constructor reads PlayerPrefs, that step also picks the current language.
    /// </summary>
    public override void Initialize()
    {
        m_stringBagStorage = new StringBagStorage(loadTable<StringBag>("StringBag"));
        m_gameDataStorage = new GameDataStorage(loadTable<Dictionary<int, GameData>>("GameData"));
        m_bossDataStorage = new BossDataStorage(loadTable<Dictionary<int, BossData>>("BossData"));
        m_bossModelDataStorage = new BossModelDataStorage(loadTable<Dictionary<int, BossModelData>>("BossModelData"));
        m_characterDataStorage = new CharacterDataStorage(loadTable<Dictionary<int, CharacterData>>("CharacterData"));
        m_gameStageDataStorage = new GameStageDataStorage(loadTable<Dictionary<int, StageData>>("StageData"));
        m_upgradeDataStorage = new UpgradeDataStorage(loadTable<Dictionary<int, UpgradeData>>("UpgradeData"));
        m_costumeDataStorage = new CostumeDataStorage(loadTable<Dictionary<int, CostumeData>>("CostumeData"));
        m_outfitDataStorage = new OutfitDataStorage(loadTable<Dictionary<int, OutfitData>>("OutfitData"));
        m_purchaseDataStorage = new PurchaseDataStorage(loadTable<Dictionary<int, PurchaseData>>("PurchaseData"));
        m_levelDataStorage = new LevelDataStorage(loadTable<Dictionary<int, LevelData>>("LevelData"));
        m_missionDataStorage = new MissionDataStorage(loadTable<Dictionary<int, MissionData>>("MissionData"));
    }

    /// <summary>
    /// Resources/Data/name 의 json 을 읽는다
    /// </summary>
    static T loadTable<T>(string name)
    {
        // Resources.Load takes the path without its extension, so "GameData" finds
        // Data/GameData.json. A missing asset gives null, and reading its text then throws.
        TextAsset asset = Resources.Load<TextAsset>(m_kDataPath + name);
        // The shared options bind public fields by name and read enum values such as kScoreBonus
        // from their names in the JSON.
        return JsonSerializer.Deserialize<T>(asset.text, m_kJsonOptions);
    }
}
