/*
 * Builds and owns one enemy pool per SpawnType and a single boss, loading them in a coroutine that
 * yields a frame after each pool and calls the caller's callback only at the end. Each pool's
 * factory instantiates a prefab from ResourceManager, hides it and parents it under the spawner,
 * and its setup lambda reactivates and initializes the object. Spawn pops pooled enemies by type,
 * and SpawnBoss reuses the one boss made during loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class Spawner : MonoBehaviour, IPreloadable 
{
    /// <summary>
    /// Null until load runs, so Spawn before loading has finished throws.
    /// </summary>
    Dictionary<SpawnType, PelbeLor.Library.ObjectPool<EnemyBase>> m_objectPool;

    Boss m_bossBase;

    void Awake ()
    {
    }

    /// <summary>
    /// Returns at once; the callback runs later, after at least eleven frame boundaries, when every
    /// pool and the boss exist.
    /// </summary>
    public void Load(System.Action callback)
    {
        StartCoroutine(load(callback));
    }

    IEnumerator load(System.Action callback)
    {       
        // A new dictionary on each run, so calling Load again replaces the pools rather than
        // hitting Add's duplicate-key exception.
        m_objectPool = new Dictionary<SpawnType, PelbeLor.Library.ObjectPool<EnemyBase>>();

        // Salmon pools pass 10 as the pool's first argument, against 1 for the special, bomb and
        // bottle pools below; Salmon must convert to EnemyBase for this factory to compile.
        m_objectPool.Add(SpawnType.kRed, new ObjectPool<EnemyBase>(
            10,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Salmon00")) as GameObject;
                // Created inactive so the object stays hidden until the setup lambda turns it on.
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Salmon>();
            },
            x =>
            {
                // Activates before Initialize so the enemy's setup runs on an active object;
                // Unagi's Initialize, for one, resets its particles and plays a sound here.
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        m_objectPool.Add(SpawnType.kPurple, new ObjectPool<EnemyBase>(
            10,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Salmon01")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Salmon>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));


        yield return null;

        m_objectPool.Add(SpawnType.kBlue, new ObjectPool<EnemyBase>(
            10,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Salmon02")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Salmon>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        m_objectPool.Add(SpawnType.kYellow, new ObjectPool<EnemyBase>(
            10,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Salmon03")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Salmon>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        m_objectPool.Add(SpawnType.kGreen, new ObjectPool<EnemyBase>(
            10,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Salmon04")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Salmon>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        // The four special types use the GoldSalmon, Turtle, CatFish and Unagi components,
        // matching SpawnHelper's special list.
        m_objectPool.Add(SpawnType.kFever, new ObjectPool<EnemyBase>(
            1,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("GoldSalmon")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<GoldSalmon>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        m_objectPool.Add(SpawnType.kSlow, new ObjectPool<EnemyBase>(
            1,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Turtle")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Turtle>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        m_objectPool.Add(SpawnType.kDouble, new ObjectPool<EnemyBase>(
            1,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("CatFish")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<CatFish>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        m_objectPool.Add(SpawnType.kTime, new ObjectPool<EnemyBase>(
            1,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Unagi")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Unagi>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        // Bomb and bottle are pooled like the rest but are not special: SpawnHelper.IsSpecialType
        // returns false for them.
        m_objectPool.Add(SpawnType.kBomb, new ObjectPool<EnemyBase>(
            1,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Bomb")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Bomb>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        m_objectPool.Add(SpawnType.kBottle, new ObjectPool<EnemyBase>(
            1,
            () =>
            {
                var gameObject = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Bottle")) as GameObject;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(transform);

                return gameObject.GetComponent<Bottle>();
            },
            x =>
            {
                x.gameObject.SetActive(true);

                x.Initialize();
            }));

        yield return null;

        m_bossBase = ((GameObject)Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<UnityEngine.Object>("Boss/BossBase"))).GetComponent<Boss>();
        // FirstInit runs only here, once; later appearances go through Initialize in SpawnBoss.
        m_bossBase.FirstInit();
        m_bossBase.gameObject.SetActive(false);
        // All five model children start hidden; FindChild returns null for a missing name, so each
        // must exist in the prefab.
        m_bossBase.transform.FindChild("Boss00").gameObject.SetActive(false);
        m_bossBase.transform.FindChild("Boss01").gameObject.SetActive(false);
        m_bossBase.transform.FindChild("Boss02").gameObject.SetActive(false);
        m_bossBase.transform.FindChild("Boss03").gameObject.SetActive(false);
        m_bossBase.transform.FindChild("Boss04").gameObject.SetActive(false);


        callback();
    }

    public List<EnemyBase> Spawn(SpawnType type, int count)
    {        
        // A type with no pool throws KeyNotFoundException.
        return m_objectPool[type].PopObject(count);
    }

    public void SetMdoelBoss(int model)
    {
        m_bossBase.SetModel(model);
    }

    public Boss SpawnBoss(int model)
    {
        // The same instance is reset and shown on every call, so only one boss can be active at a
        // time.
        m_bossBase.Initialize();
        m_bossBase.gameObject.SetActive(true);

        return m_bossBase;
    }
}
