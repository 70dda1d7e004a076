using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// While on, coins within _size of the ball fly to it until they are eaten.
/// </summary>
public class Magnetic : MonoBehaviour {

    private const float _pullSpeed = 60f;

    private float _size;
    private float _time;
    private List<CCoin> _coins = new List<CCoin>();

    public void SetSize(float size)
    {
        _size = size;
    }

    public void SetActive(float time)
    {
        _time = time;
    }

    /// <summary>
    /// At each launch the coins being pulled are let go.
    /// </summary>
    public void Reset()
    {
        _coins.Clear();
    }

    public void End()
    {
        _time = 0f;
        _coins.Clear();
    }

    void Update()
    {
        if (_time <= 0f)
        {
            return;
        }
        _time -= Time.deltaTime;
        if (_time <= 0f)
        {
            End();
            return;
        }

        foreach (CCoin coin in FindObjectsOfType<CCoin>())
        {
            if (!_coins.Contains(coin) && (coin._transform.position - transform.position).magnitude <= _size)
            {
                _coins.Add(coin);
            }
        }
        _coins.RemoveAll(coin => !coin.gameObject.activeSelf);
        foreach (CCoin coin in _coins)
        {
            coin._transform.position = Vector3.MoveTowards(coin._transform.position, transform.position, _pullSpeed * Time.deltaTime);
        }
    }
}
