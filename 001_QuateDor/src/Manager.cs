/*
 * Holds one manager per concrete type and creates each on first request, calling Initialize before
 * storing it. Release shuts down every manager and empties the registry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 管理器
/// </summary>
public class Manager
{
    Dictionary<Type, IManager> mgrDir;
    public Manager()
    {
        mgrDir = new Dictionary<Type, IManager>();
    }
    /// <summary>
    /// 释放
    /// </summary>
    public void Release()
    {
        foreach (var item in mgrDir)
        {
            item.Value.Release();
        }
        mgrDir.Clear();
    }

    /// <summary>
    /// 获取
    /// </summary>
    /// <typeparam name="U"></typeparam>
    /// <returns></returns>
    public U Get<U>() where U : IManager
    {
        // Any exception while creating or casting is logged, and default(U), which is null for
        // reference types, is returned.
        try
        {
            Type type = typeof(U);
            if (!mgrDir.ContainsKey(type))
            {
                Create<U>();
            }
            if (mgrDir.ContainsKey(type))
            {
                return (U)mgrDir[type];
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
        return default(U);
    }
    /// <summary>
    /// 释放
    /// </summary>
    /// <typeparam name="U"></typeparam>
    public void Release<U>() where U : IManager
    {
        // If no manager of type U exists yet, Get creates and initializes one just before it is
        // released and removed.
        Get<U>().Release();
        mgrDir.Remove(typeof(U));
    }



    /// <summary>
    /// 泛型创建
    /// </summary>
    /// <typeparam name="U"></typeparam>
    protected void Create<U>() where U : IManager
    {
        Create(typeof(U));
    }
    private void Create(Type type)
    {
        if (type != null)
        {
            // Activator needs a public parameterless constructor, or it throws and Get logs the
            // error.
            IManager manger = (IManager)Activator.CreateInstance(type);
            if (manger != null)
            {
                manger.Initialize();
                mgrDir.Add(type, manger);
            }
        }
    }
}
