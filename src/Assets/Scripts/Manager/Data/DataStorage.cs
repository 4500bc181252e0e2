using System.Collections.Generic;

/// <summary>
/// id 로 행을 찾는 표 하나 (json 의 키가 id)
/// </summary>
public class DataStorage<T>
{
    protected Dictionary<int, T> m_dataPack;

    public DataStorage(Dictionary<int, T> pack)
    {
        m_dataPack = pack;
    }

    /// <summary>
    /// 표에 없는 id 는 마지막 행을 쓴다 (스테이지와 레벨은 끝없이 이어진다).
    /// </summary>
    protected T getDataOrLast(int id)
    {
        T data;
        if (m_dataPack.TryGetValue(id, out data))
            return data;

        int lastId = 0;
        foreach (int key in m_dataPack.Keys)
        {
            if (key > lastId)
                lastId = key;
        }
        return m_dataPack[lastId];
    }
}
