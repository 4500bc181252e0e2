/*
 * Runs loading steps one after another, each in its own frame. Callers wrap each step in a Process
 * and add the steps to a BatchProcessFrameDelaySet in the order wanted. They then pass the set to
 * ProcessManager.StartProcess. Its coroutine calls Run on a step, waits until that step's finish
 * callback fires, waits one more frame, and then starts the next step; it calls onDone after the
 * last. Resource steps go through ResourceManager, which caches loaded assets by type and path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelbeLor.Library.Unity;

/// <summary>
/// 로딩 과정 하나. 끝나면 onFinish 를 부른다 (비동기 가능)
/// </summary>
public abstract class Process
{
    public abstract void Run(Action onFinish);
}

/// <summary>
/// 과정을 순서대로 한 프레임씩 띄워 실행하는 묶음
/// </summary>
public class BatchProcessFrameDelaySet
{
    List<Process> m_processList = new List<Process>();

    public List<Process> ProcessList { get { return m_processList; } }

    public void AddProcess(Process process)
    {
        m_processList.Add(process);
    }
}

public class ResourceLoadProcess : Process
{
    string m_path;

    public ResourceLoadProcess(string path)
    {
        m_path = path;
    }

    public override void Run(Action onFinish)
    {
        // The asset is only put into the cache here, and the loaded object is discarded.
        ResourceManager.Instance.Load<UnityEngine.Object>(m_path);
        onFinish();
    }
}

public class InstantiateProcess : Process
{
    string m_path;
    bool m_isKeepName;

    public InstantiateProcess(string path, bool isKeepName)
    {
        m_path = path;
        m_isKeepName = isKeepName;
    }

    public override void Run(Action onFinish)
    {
        UnityEngine.Object prefab = ResourceManager.Instance.Load<UnityEngine.Object>(m_path);
        UnityEngine.Object instance = UnityEngine.Object.Instantiate(prefab);
        // Instantiate names the copy with a "(Clone)" suffix; keeping the name gives it the
        // prefab's exact name so it can be found by that name.
        if (m_isKeepName)
            instance.name = prefab.name;
        onFinish();
    }
}

/// <summary>
/// 이름으로 찾은 오브젝트의 IPreloadable.Load 가 끝나기를 기다린다
/// </summary>
public class PreloadProcess : Process
{
    string m_objectName;

    public PreloadProcess(string objectName)
    {
        m_objectName = objectName;
    }

    public override void Run(Action onFinish)
    {
        GameObject.Find(m_objectName).GetComponent<IPreloadable>().Load(onFinish);
    }
}

public class ProcessManager : TMonoSingleton<ProcessManager>
{
    public override void Initialize()
    {
    }

    public void StartProcess(BatchProcessFrameDelaySet processSet, Action onDone)
    {
        StartCoroutine(run(processSet, onDone));
    }

    IEnumerator run(BatchProcessFrameDelaySet processSet, Action onDone)
    {
        foreach (Process process in processSet.ProcessList)
        {
            // The flag is local to each iteration, so every step gets its own. A step that calls
            // onFinish inside Run sets the flag before the while check, so the loop does not wait.
            bool isFinish = false;
            process.Run(() => isFinish = true);

            while (!isFinish)
                yield return null;

            // This extra frame spaces the steps out even when they finish at once: three instant
            // steps still take three frames before onDone.
            yield return null;
        }

        onDone();
    }
}

public class ResourceManager : TMonoSingleton<ResourceManager>
{
    Dictionary<string, UnityEngine.Object> m_resourceDict;

    public override void Initialize()
    {
        m_resourceDict = new Dictionary<string, UnityEngine.Object>();
    }

    /// <summary>
    /// 한 번 읽은 리소스는 RemoveResource 전까지 보관한다. 없는 리소스는 null
    /// </summary>
    public T Load<T>(string path) where T : UnityEngine.Object
    {
        // The key joins the type name and the path, e.g. Load<Texture2D>("UI/Logo") uses
        // "Texture2D:UI/Logo", so one path loaded as two types is cached twice.
        string key = typeof(T).Name + ":" + path;
        UnityEngine.Object resource;
        // Unity's overloaded null check also catches a cached object that has since been
        // destroyed, so that entry is loaded again.
        if (!m_resourceDict.TryGetValue(key, out resource) || resource == null)
        {
            resource = Resources.Load<T>(path);
            if (resource != null)
                m_resourceDict[key] = resource;
        }
        return resource as T;
    }

    public void RemoveResource(string path)
    {
        // The keys are copied first because removing entries from the dictionary while enumerating
        // it would throw.
        List<string> keys = new List<string>(m_resourceDict.Keys);
        foreach (string key in keys)
        {
            // Matching the ":path" suffix drops the path under every type it was cached as.
            if (key.EndsWith(":" + path))
                m_resourceDict.Remove(key);
        }
    }
}
