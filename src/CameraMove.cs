/*
 * Moves the camera rig after the player, sets its zoom and shakes the inner camera. Init must come
 * before the other calls, because they use the camera and the player it stores. MoveCam adds the
 * player's vertical delta each frame while the player is alive and followed. It keeps the rig from
 * dropping below y = 0 unless the player is climbing. Reset returns the rig to its Awake position
 * and either eases the size to 10 or snaps it to 8. Shaking offsets the camera's local position
 * around the value recorded in Init.
 */
using UnityEngine;
using System.Collections;

public class CameraMove : MonoBehaviour {

    public Transform _transform { get; private set; }
    private CPlayer _target;

    public Camera _camera { get; private set; }

    private Vector3 _pos;

    private Vector3 _initPos;

    private Vector3 _originalMainCamPos;
    private IEnumerator _camShaking;

    /// <summary>
    /// GetWidthRandom returns the truncated value of size * 0.625 * 0.5. A size of 8 gives 2.5,
    /// truncated to 2.
    /// </summary>
    private const float _widthSize = 0.625f;

    void Awake()
    {
        _transform = transform;
        _initPos = _transform.position;
    }

    public void Init(Camera cam, CPlayer target)
    {
        _camera = cam;
        _target = target;

        _originalMainCamPos = _camera.transform.localPosition;
    }

    public void Reset(bool isLinear = true)
    {
        _transform.position = _initPos;

        if (isLinear)
        {
            StartCoroutine("ResetProc");
        }
        else
        {
            _camera.orthographicSize = 8f;
        }
    }

    private IEnumerator ResetProc()
    {
        // fs grows by 3 per second, so the ease takes about a third of a second. Lerp clamps, so
        // the last step lands exactly on 10.
        float fs = 0f;
        float size = _camera.orthographicSize;
        while (fs < 1f)
        {
            fs += Time.deltaTime * 3f;
            _camera.orthographicSize = Mathf.Lerp(size, 10f, fs);
            yield return null;
        }
    }

    public void SetCameraSize(float size)
    {
        // After death the zoom is frozen at its current size.
        if(_target._isDeath)
        {
            return;
        }
        _camera.orthographicSize = size;
    }

    public int GetWidthRandom()
    {
        return (int)System.Math.Truncate(_camera.orthographicSize * _widthSize * 0.5f);
    }

    public void MoveCam()
    {
        switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
        {
            case GAME_STATUS.PAUSE:
                return;
        }
        if (_target._isDeath)
        {
            return;
        }
        if(false == _target._isCameraMove)
        {
            return;
        }
        if(null != _target)
        {
            _transform.position += _target.DeltaPos;
        }

        // Below y = 0 the rig is pulled back to 0 unless the player is climbing.
        if(_transform.position.y < 0f && _target._direction != DIRECTION.UP)
        {
            _pos = _transform.position;
            _pos.y = 0f;
            _transform.position = _pos;
        }
    }

    public void MainCameraShaking(float time, float shakeAmount, float decreaseFactor, bool dontStop = false)
    {
        // A shake started with dontStop blocks every later shake until it finishes. Ordinary
        // shakes restart the coroutine instead.
        if (_isDontStop)
        {
            return;
        }
        if (dontStop)
        {
            _isDontStop = true;
        }

        if (null != _camShaking)
        {
            StopCoroutine(_camShaking);
        }
        _camShaking = CamShake(time, shakeAmount, decreaseFactor);
        StartCoroutine(_camShaking);
    }

    private bool _isDontStop;
    

    private IEnumerator CamShake(float time, float shakeAmount, float decreaseFactor)
    {
        Transform camTr = _camera.transform;

        while(time > 0)
        {
            camTr.localPosition = _originalMainCamPos + Random.insideUnitSphere * shakeAmount;

            // Unscaled time is used, so the shake still runs while timeScale is 0. The time falls
            // by decreaseFactor per second, so 0.4 at factor 1 lasts 0.4 seconds.
            time -= Time.unscaledDeltaTime * decreaseFactor;

            yield return null;
        }

        camTr.localPosition = _originalMainCamPos;

        _camShaking = null;

        _isDontStop = false;
    }
}
