using System.Collections.Generic;

/// <summary>
/// 캐릭터 수치 (CharacterData.json)
/// </summary>
public class CharacterData
{
    public int characterPower;
}

public class CharacterDataStorage
{
    Dictionary<int, CharacterData> m_characterDataPack;

    public CharacterDataStorage(Dictionary<int, CharacterData> pack)
    {
        m_characterDataPack = pack;
    }

    public CharacterData GetCharacterData(int id)
    {
        return m_characterDataPack[id];
    }
}
