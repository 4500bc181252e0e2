/*
 * Holds each character id's power. GetCharacterData indexes the table directly, so an id not in it
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;

/// <summary>
/// 캐릭터 수치 (CharacterData.json)
/// </summary>
public class CharacterData
{
    public int characterPower;
}

public class CharacterDataStorage : DataStorage<CharacterData>
{
    public CharacterDataStorage(Dictionary<int, CharacterData> pack) : base(pack)
    {
    }

    public CharacterData GetCharacterData(int id)
    {
        return m_dataPack[id];
    }
}
