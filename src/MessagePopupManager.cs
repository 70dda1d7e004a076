using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The back key closes the newest open popup by calling its close function.
/// </summary>
public class MessagePopupManager : SingletonMonoBehaviour<MessagePopupManager>
{
    private Stack<Action<bool>> _closeFuncs = new Stack<Action<bool>>();

    public void AddCloseFunc(Action<bool> func)
    {
        _closeFuncs.Push(func);
    }

    public void DeleteCloseFunc()
    {
        _closeFuncs.Pop();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && _closeFuncs.Count > 0)
        {
            _closeFuncs.Pop()(true);
        }
    }
}
