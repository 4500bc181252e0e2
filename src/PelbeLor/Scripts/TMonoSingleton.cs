using UnityEngine;
namespace PelbeLor.Library.Unity
{
    /// <summary>
    /// Monobehavior를 싱글턴으로 구성 PunBehavior 클래스를 상속하지 않기 위해 구분
    /// </summary>
    /// <typeparam name="T">자신</typeparam>
    public abstract class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
    {
        protected static T m_instance;

        /// <summary>
        /// override 처들을 이용하여 초기화하고 Awake와 Destory를 이용하여 생존 시점을 결정
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// 기존객체 존재시 기존객체 반환
        /// </summary>
        public static T Create()
        {
            if (null != m_instance)
            {
                return m_instance;
            }
            // 타입 이름으로 gameobject를 생성
            m_instance = new GameObject().AddComponent<T>();
            m_instance.gameObject.name = m_instance.GetType().Name;
           
            return m_instance;
        }

        /// <summary>
        /// 사용하는 곳에서 Instance를 호출하여 시점체크
        /// </summary>
        public static T Instance
        {
            get
            {
                //비어있으면 찾아본다.
                if (null == m_instance)
                {
                    m_instance = FindObjectOfType(typeof(T)) as T;
                }
                return m_instance;
            }
        }

        /// <summary>
        /// 게임오브젝트 생성시점에 자신의 캐스팅 객체 작성
        /// </summary>
        private void Awake()
        {
            if (null == m_instance)
                m_instance = this as T;
            else if (m_instance != (this as T))
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(this);
            Initialize();
        }

        public virtual void Destroy()
        {

        }
    }

}
