/*
 * Hands out reusable objects: PopObject takes the first listed object whose isReusable() is true,
 * or makes one with the create delegate and keeps it, then runs the initialize delegate on it
 * either way. Objects made up front are not initialized until popped, and none are ever removed,
 * so the list only grows.
 */
using System;
using System.Collections.Generic;

namespace PelbeLor.Library
{
    /// <summary>
    /// 재사용 가능한 객체를 꺼내 주고, 없으면 새로 만들어 늘어난다
    /// </summary>
    public class ObjectPool<T> where T : IObjectPool
    {
        public List<T> m_objectPoolList;

        Func<T> m_create;
        Action<T> m_initialize;

        public ObjectPool(int initialCount, Func<T> create, Action<T> initialize)
        {
            m_create = create;
            m_initialize = initialize;
            m_objectPoolList = new List<T>();

            for (int i = 0; i < initialCount; ++i)
            {
                m_objectPoolList.Add(m_create());
            }
        }

        public T PopObject()
        {
            // Find gives default(T) when nothing is reusable, which is null for a class type and
            // leads to a new object.
            T obj = m_objectPoolList.Find(x => x.isReusable());
            if (obj == null)
            {
                obj = m_create();
                m_objectPoolList.Add(obj);
            }

            m_initialize(obj);
            return obj;
        }

        public List<T> PopObject(int count)
        {
            List<T> list = new List<T>();
            for (int i = 0; i < count; ++i)
            {
                list.Add(PopObject());
            }
            return list;
        }
    }
}
