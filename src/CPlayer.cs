/*
 * Drives the player's bounce, sideways drift, collisions and death. Up starts a climb, and
 * LateUpdate runs it in two phases. UP accelerates for moveTime seconds, then decelerates until
 * speed goes negative. DOWN then falls back to stand height, where the player either dies outside
 * the trampoline edges or is auto-jumped with a landing grade. Each frame the code moves a
 * separate "Position" target, drives the Rigidbody2D toward it, clamps it to the viewport and
 * moves the camera. Climbed distance is counted so that CheckModule is called every 40 units.
 * GameOver offers a continue popup when an ad can be shown; otherwise GameOverReal ends the run.
 */
using UnityEngine;
using System.Text;

public class CPlayer : MonoBehaviour {

    private const string COIN = "COIN";
    private const string HURDLE = "HURDLE";
    private const string CLOUD = "CLOUD";
    private const string ITEM = "ITEM";

    private const float _trampolineWidth = 1.8f;

    public Transform _foot;

    public bool _isDeath { get; private set; }

    private Vector3 _footPos;

    /// <summary>
    /// Rest height, set to -0.3 in Awake. Reset and the landing check measure against it.
    /// </summary>
    public float _standY { get; private set; }
    /// <summary>
    /// Movement target. Speed and drift are applied to this transform, and the Rigidbody2D is then
    /// moved by the difference between it and the body.
    /// </summary>
    private Transform _moveTransform;

    public GameObject _gameobject { get; private set; }
    public Transform _transform { get; private set; }

    private Camera _mainCamera;

    public DIRECTION _direction { get; private set; }
    private DIRECTION _preDirection;

    private float _speed;
    private float _startSpeed;

    public float _limitSpeed = 50f;
    public float _increaseFactor = 5f;
    public float _decreaseFactor;

    /// <summary>
    /// Seconds of the UP phase during which speed keeps growing before it starts to fall.
    /// </summary>
    private float _moveTime;
    /// <summary>
    /// Peak climb speed. While falling, speed is capped at 70% of it.
    /// </summary>
    private float _highSpeed;

    private TrailRenderer _trail;

    private Vector3 _viewPortPos;
    private Vector3 _viewPortPos2;

    private Vector3 _moveVector;

    /// <summary>
    /// Viewport x bounds that keep the player on screen. CheckWall also uses them to stop the
    /// drift.
    /// </summary>
    private const float _screenLeft = 0.02f;
    private const float _screenRight = 0.98f;
    /// <summary>
    /// Modules are only checked once the player is above y = 10.
    /// </summary>
    private const float _cameraDistance = 10f;

    private Vector3 _deltaPos;
    public Vector3 DeltaPos { get { return _deltaPos; } }
    /// <summary>
    /// Vertical distance since the last CheckModule: positive while climbing, negative while
    /// falling. It only accumulates above y = 40.
    /// </summary>
    private float _deltaPosY;

    private Vector3 _prePos;

    public bool _isCameraMove;

    /// <summary>
    /// Speed at which the camera stops following during the climb: 22 + (speed - 28) * 0.4. For
    /// example, a climb that peaks at 38 gives 26.
    /// </summary>
    private const float _baseSpeed = 28f;
    private const float _baseStopSpeed = 22f;
    private const float _baseAddStopSpeed = 0.4f;
    private float _stopSpeed;

    private Rigidbody2D _rigidBody;

    /// <summary>
    /// Seconds spent in the current phase. It is reset by Up and at the apex, and is used as the
    /// Lerp factor for the zoom.
    /// </summary>
    private float _fs;
    private float _deltaTime;

    private Vector2 _moveDeltaPos;

    private LEFTRIGHT _leftRight;
    private Vector3 _leftRightDir;

    private LEFTRIGHT _wallCheck;

    private const float _baseSize = 8f;
    private const float _descSize = 12f;
    /// <summary>
    /// Zoom target for a climb, set by Up to 8 + 1 + moveTime * 5. For example, moveTime 0.4 gives
    /// 11.
    /// </summary>
    private float _currentSize;

    private float _minusFs;
    private float _minusFsSpeed;
    private float _minusValue;

    private const float _moduleMovePos = 40f;

    private Vector3 _rotation;
    private float _rotSpeed = 3f;

    private AudioSource _audioSource;

    private CObject _obj;
    private Magnetic _magnetic;
    private Shield _shield;
    
    private CItem _item;
    private CBird _bird;

    PLAYER_PROPERTY _property;
    public PLAYER_PROPERTY PROPERTY { get { return _property; } }

    private float _baseMagTime = 5f;
    private float _baseShieldTime = 5f;

    private float _magTime;
    private float _shieldTime;

    /// <summary>
    /// Coin multiplier that starts at 1. A COIN effect of 20 makes it 1.2.
    /// </summary>
    public float _coinPercent { get; private set; }

    private Transform _trampoline;

    /// <summary>
    /// World x of the trampoline's Left and Right children. Landing outside this range kills the
    /// player.
    /// </summary>
    private float _leftLimit;
    private float _rightLimit;

    private bool _isDouble;
    /// <summary>
    /// True when the death came from a bird. ContinuePlay then resumes the stored direction instead
    /// of dropping the player onto the trampoline.
    /// </summary>
    private bool _isFeather;

    public void Init(PLAYER_PROPERTY property)
    {
        _property = property;

        // Effect values go back to their base before the single property effect is applied, so
        // calling Init again does not stack effects. For example, MAG_TIME with 3 gives 5 + 3 = 8
        // seconds, while MAG_RANGE replaces the default size of 2.
        _transform.position = Vector3.zero;

        _magTime = _baseMagTime;
        _shieldTime = _baseShieldTime;
        _magnetic.SetSize(2f);

        _coinPercent = 1f;

        _trampoline.localScale = Vector3.one;

        switch (_property._effectKind)
        {
            case EFFECT_KIND.MAG_TIME:
                _magTime += _property._effectValue;
                break;
            case EFFECT_KIND.MAG_RANGE:
                _magnetic.SetSize(_property._effectValue);
                break;
            case EFFECT_KIND.SHIELD:
                _shieldTime += _property._effectValue;
                break;
            case EFFECT_KIND.COIN:
                _coinPercent += (_property._effectValue * 0.01f);
                break;
            case EFFECT_KIND.TRAMPOLINE_SIZE:
                _trampoline.localScale = new Vector3(_property._effectValue, _property._effectValue, 1f);
                break;
        }

        // The edges move with the trampoline's scale, so the landing limits are read again.
        _leftLimit = _trampoline.FindChild("Left").position.x;
        _rightLimit = _trampoline.FindChild("Right").position.x;
    }

    public void SetMainCamera(Camera cam)
    {
        _mainCamera = cam;
    }

    public void Reset(GAME_STATUS status)
    {
        _isDeath = false;
        _rotation = Vector3.zero;
        _transform.localRotation = Quaternion.identity;

        Vector3 pos = _transform.localPosition;
        pos.y = 0f;
        _transform.localPosition = pos;

        _leftRightDir.x = 0f;

        // In the lobby the camera eases its size back. In any other status it snaps, and the value
        // read by GameManager is incremented.
        if (GAME_STATUS.LOBBY == status)
        {
            SingletonMonoBehaviour<StageManager>.Instance._cameraMove.Reset(true);
        }
        else
        {
            SingletonMonoBehaviour<StageManager>.Instance._cameraMove.Reset(false);
            ++SingletonMonoBehaviour<GameManager>.Instance._reviewCount;
        }

        _direction = DIRECTION.PREPARE;
        _moveTransform.position = new Vector3(0f, _standY, 0f);
        _transform.position = new Vector3(0f, _standY, 0f);
        _prePos = _transform.position;
        // Restores the default deceleration, because the climb overwrites it with the current
        // speed.
        _decreaseFactor = 20f;
        // Clears the trail so no streak is drawn from the old position to the reset one.
        _trail.Clear();
    }

    void Awake() {
        _gameobject = gameObject;
        _transform = transform;
        _audioSource = _transform.GetComponent<AudioSource>();
        _wallCheck = LEFTRIGHT.NONE;
        _direction = DIRECTION.PREPARE;
        _rigidBody = _transform.GetComponent<Rigidbody2D>();

        _standY = -0.3f;
        // The movement target is a separate, never-rotated object. The player's own spin therefore
        // does not bend the Translate calls in LateUpdate.
        _moveTransform = new GameObject("Position").transform;
        _moveTransform.position = _transform.position = new Vector3(0f, _standY, 0f);
        _prePos = _transform.position;

        _magnetic = _transform.FindChild("Magnetic").GetComponent<Magnetic>();
        // The Shield component is built at runtime on a child sitting at the player's origin.
        GameObject shieldObj = new GameObject("Shield");
        shieldObj.transform.parent = _transform;
        shieldObj.transform.localPosition = Vector3.zero;
        _shield = shieldObj.AddComponent<Shield>();

        _trail = _transform.GetComponent<TrailRenderer>();

        // The trampoline edges at unit scale; Init reads them again after it scales the trampoline.
        _trampoline = GameObject.Find("Trampoline").transform;
        _leftLimit = _trampoline.FindChild("Left").position.x;
        _rightLimit = _trampoline.FindChild("Right").position.x;

        _coinPercent = 1f;
    }
    
    // Update is called once per frame
    void LateUpdate () {

        // Movement freezes in these statuses. Any other status keeps running, including RESULT, so
        // a dead player can still fall and reach STOP.
        switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
        {
            case GAME_STATUS.PREPLAY:
            case GAME_STATUS.LOBBY:
            case GAME_STATUS.SHOP:
            case GAME_STATUS.PAUSE:
            case GAME_STATUS.CHARACTER:
                return;
        }

        _deltaTime = Time.smoothDeltaTime;
        switch (_direction)
        {
            case DIRECTION.UP:
                // The spin started by ChangeLeftRight slows by 1 per second, down to a floor of
                // 0.1.
                _rotSpeed -= _deltaTime;
                _rotSpeed = Mathf.Max(_rotSpeed, 0.1f);

                // Zooms out from 8 toward _currentSize as _fs goes from 0 to 1. Lerp clamps the
                // factor, so the zoom holds at _currentSize after one second.
                SingletonMonoBehaviour<StageManager>.Instance._cameraMove.SetCameraSize(Mathf.Lerp(_baseSize, _currentSize, _fs));

                if (_fs < _moveTime)
                {
                    _speed += _increaseFactor * _deltaTime;
                    _highSpeed = _speed;
                    // _decreaseFactor follows the speed during the push. Deceleration therefore
                    // starts at the climb speed: a climb at 30 first loses 30 per second.
                    _decreaseFactor = _speed;
                    _stopSpeed = _baseStopSpeed + (_speed - _baseSpeed) * _baseAddStopSpeed;
                }
                else
                {
                    _minusFs += _deltaTime;
                    // After the push, _minusValue springs from 1 toward 9 and is taken off
                    // _decreaseFactor each second, floored at 0.1. Speed is therefore lost more
                    // and more slowly as the player nears the top.
                    _minusValue = NGUIMath.SpringLerp(1f, 9f, 8f, _minusFs);
                    
                    _speed -= _decreaseFactor * _deltaTime;
                    _decreaseFactor -= _deltaTime * _minusValue;
                    _decreaseFactor = Mathf.Max(_decreaseFactor, 0.1f);

                    if (_isCameraMove)
                    {
                        // The camera stops following once the climb slows below _stopSpeed.
                        // MoveCam reads this flag.
                        if (_speed < _stopSpeed)
                        {
                            _isCameraMove = false;
                        }
                    }
                }
                

                // Every 40 units climbed above y = 10, one module step is consumed and CheckModule
                // is called. Once the camera has stopped following, no step is consumed and
                // _isDouble is cleared instead.
                if (_transform.position.y >= _cameraDistance && _deltaPosY >= _moduleMovePos && !_isDeath)
                {
                    if (_isCameraMove)
                    {
                        _deltaPosY -= _moduleMovePos;
                        SingletonMonoBehaviour<ModuleManager>.Instance.CheckModule(_direction);
                    }
                    else
                    {
                        _isDouble = false;
                    }
                }

                _moveTransform.Translate(Vector3.up * _deltaTime * _speed);
                _moveTransform.position += _leftRightDir * _deltaTime;

                // The body is driven toward the target through MovePosition rather than
                // teleported, using the offset between the two.
                _moveDeltaPos.x = _moveTransform.position.x - _rigidBody.position.x;
                _moveDeltaPos.y = _moveTransform.position.y - _rigidBody.position.y;

                _transform.Rotate(_rotation * _deltaTime * _rotSpeed);

                _rigidBody.MovePosition(_rigidBody.position + _moveDeltaPos);

                // Apex reached. The player switches to DOWN at speed 0, timers and the distance
                // counter are reset, the camera follows again, and CheckModule(DOWN) is called
                // once. A dead player never switches here.
                if (_speed < 0f && !_isDeath)
                {
                    _minusFs = 0f;
                    _fs = 0f;
                    _deltaPosY = 0f;
                    _direction = DIRECTION.DOWN;
                    _speed = 0f;
                    _isCameraMove = true;
                    _prePos = _transform.position;
                    SingletonMonoBehaviour<ModuleManager>.Instance.CheckModule(DIRECTION.DOWN);
                }
                else
                {
                    // The wall check reads the viewport position stored by the previous frame's
                    // CheckViewPort.
                    CheckWall();
                }

                _fs += _deltaTime;
                break;

            case DIRECTION.DOWN:
                _fs += _deltaTime;
                _rotSpeed -= _deltaTime;
                _rotSpeed = Mathf.Max(_rotSpeed, 0.1f);

                // The falling mirror of the climb check: every 40 units fallen above y = 10, one
                // CheckModule call.
                if (_transform.position.y >= _cameraDistance && _deltaPosY <= -_moduleMovePos && !_isDeath)
                {
                    _deltaPosY += _moduleMovePos;
                    SingletonMonoBehaviour<ModuleManager>.Instance.CheckModule(_direction);
                }

                _moveTransform.Translate(Vector3.down * _deltaTime * _speed);
                _moveTransform.position += _leftRightDir * _deltaTime;

                _moveDeltaPos.x = _moveTransform.position.x - _rigidBody.position.x;
                _moveDeltaPos.y = _moveTransform.position.y - _rigidBody.position.y;

                _rigidBody.MovePosition(_rigidBody.position + _moveDeltaPos);

                _transform.Rotate(_rotation * _deltaTime * _rotSpeed);

                // Falling speed grows by _decreaseFactor per second, and that factor itself rises
                // by 2 per second while below the peak. Speed is capped at 70% of the peak, so a
                // peak of 40 limits the fall to 28.
                if (_speed < _highSpeed * 0.7f)
                {
                    if (_highSpeed > _decreaseFactor)
                    {
                        _decreaseFactor += _deltaTime * 2f;
                    }
                    _speed += _decreaseFactor * _deltaTime;
                    _speed = Mathf.Min(_speed, _highSpeed * 0.7f);
                }

                // Once the remaining height divided by the speed is at most 1, roughly a second
                // from y = 0, the zoom eases back from _currentSize to 8.
                if (_transform.position.y / _speed <= 1f)
                {
                    _minusFs += Time.deltaTime;
                    SingletonMonoBehaviour<StageManager>.Instance._cameraMove.SetCameraSize(Mathf.Lerp(_currentSize, _baseSize, _minusFs));
                }

                // Within 1.5 units above the rest height, drift stops, so the landing x is fixed
                // before the edge test.
                if (_transform.position.y <= 1.5f + _standY)
                {
                    if(_transform.position.y > _standY)
                    {
                        _leftRight = LEFTRIGHT.NONE;
                        _leftRightDir.x = 0f;
                    }
                }

                // At rest height a dead player stops. A living one dies outside the trampoline
                // edges. Otherwise the player is snapped to y = 0 on the transform, the target,
                // _prePos and the body, then auto-jumped with the landing grade.
                if (_transform.position.y <= _standY)
                {
                    if(_isDeath)
                    {
                        _direction = DIRECTION.STOP;
                    }

                    if(_transform.position.x < _leftLimit || _transform.position.x > _rightLimit)
                    {
                        GameOver(false);
                    }
                    else
                    {
                        Vector3 v = _transform.position;
                        v.y = 0f;
                        _transform.position = _moveTransform.position = _prePos = v;

                        Vector2 v2 = _rigidBody.position;
                        v2.y = 0f;
                        _rigidBody.position = v2;

                        SingletonMonoBehaviour<TouchManager>.Instance.AutoJump(GetCheckCenter());
                    }
                }
                else
                {
                    CheckWall();
                }
                break;
        }

        // CheckViewPort returns 0 while the target is inside the bounds; otherwise it returns the
        // clamped world x that Move applies.
        Move(CheckViewPort());

        // Only y is written, so the camera follows vertically and never horizontally.
        _deltaPos.y = _transform.position.y - _prePos.y;
        if (_transform.position.y >= _moduleMovePos)
        {
            _deltaPosY += (_transform.position.y - _prePos.y);
        }

        // Updated last so that the next frame's delta is measured from this frame's final
        // position.
        _prePos = _transform.position;

        // The camera moves after the player, so it uses this frame's DeltaPos.
        SingletonMonoBehaviour<StageManager>.Instance._cameraMove.MoveCam();
    }

    /// <summary>
    /// Grades the landing x: 0 inside (-0.018, 0.18), 1 inside (-0.54, 0.54), otherwise 2. The best
    /// band is lopsided, so x = 0.1 grades 0, x = -0.1 grades 1 and x = 0.6 grades 2.
    /// </summary>
    private int GetCheckCenter()
    {
        float x = _transform.position.x;

        float perfectWidth = 0.18f;
        float excellentWidth = 0.27f * 2f;

        if (x > -(perfectWidth * 0.1f) && x < perfectWidth)
        {
            return 0;
        }

        if (x > -excellentWidth && x < excellentWidth)
        {
            return 1;
        }

        return 2;
    }

    private void Move(float x)
    {
        // 0 means "inside the viewport", so no clamp is applied.
        if (x == 0f)
        {
            return;
        }
        _moveVector = _moveTransform.position;
        _moveVector.x = x;
        _moveTransform.position = _moveVector;

        _moveDeltaPos.x = _moveTransform.position.x - _rigidBody.position.x;
        _moveDeltaPos.y = _moveTransform.position.y - _rigidBody.position.y;

        _rigidBody.MovePosition(_rigidBody.position + _moveDeltaPos);
    }

    public void GameOver(bool isFeather)
    {
        // Ignored once dead. During the continue popup _isDeath is still false, so collisions are
        // not blocked by this check.
        if (_isDeath)
        {
            return;
        }

        // The direction is stored so that a bird death can resume mid-air after a continue.
        _preDirection = _direction;

        _isFeather = isFeather;
        SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.HIT).SetPosition(_transform.position, _isFeather);
        SingletonMonoBehaviour<StageManager>.Instance._cameraMove.MainCameraShaking(0.4f, 0.5f, 1f, true);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.DEATH);

        // The run ends at once when a continue has already been used or no ad is ready. Otherwise
        // the player stops and the popup decides what happens next.
        if (SingletonMonoBehaviour<IngameUIController>.Instance._isContinueAd || SingletonMonoBehaviour<AdsManager>.Instance.GetAdReady() == false)
        {
            GameOverReal();
        }
        else
        {
            SetDirection(DIRECTION.STOP);
            SingletonMonoBehaviour<IngameUIController>.Instance.OpenContinuePopup();
        }
    }

    public void ContinuePlay()
    {
        // The callback runs when the countdown finishes. A bird death resumes where it stopped; a
        // missed landing is handled as a fresh landing at y = 0 with an auto-jump.
        SingletonMonoBehaviour<IngameUIController>.Instance.StartContinueCount((value) => {
            if (_isFeather)
            {
                _direction = _preDirection;
            }
            else
            {
                Vector3 v = _transform.position;
                v.y = 0f;
                _transform.position = _moveTransform.position = _prePos = v;

                Vector2 v2 = _rigidBody.position;
                v2.y = 0f;
                _rigidBody.position = v2;

                SingletonMonoBehaviour<TouchManager>.Instance.AutoJump(GetCheckCenter());
            }
        });
    }

    public void GameOverReal()
    {
        if (_isDeath)
        {
            return;
        }
        // Unlike PauseGameOver, this path clears bird warnings and moves to RESULT instead of
        // LOBBY.
        SingletonMonoBehaviour<ModuleManager>.Instance.ClearWarningObjs();
        _magnetic.End();
        _shield.End();
        _isDeath = true;
        _footPos = _foot.position;
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.RESULT);
    }

    public void PauseGameOver()
    {
        if (_isDeath)
        {
            return;
        }
        _magnetic.End();
        _shield.End();
        _isDeath = true;
        _footPos = _foot.position;

        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.LOBBY);
    }

    private float CheckViewPort()
    {
        // The raw viewport position is kept in _viewPortPos for CheckWall on the next frame. The
        // copy is clamped and mapped back to world x.
        _viewPortPos2 = _viewPortPos = _mainCamera.WorldToViewportPoint(_moveTransform.position);
        if(_viewPortPos.x <= _screenLeft)
        {
            _viewPortPos2.x = _screenLeft;
            return _mainCamera.ViewportToWorldPoint(_viewPortPos2).x;
        }
        else if(_viewPortPos.x >= _screenRight)
        {
            _viewPortPos2.x = _screenRight;
            return _mainCamera.ViewportToWorldPoint(_viewPortPos2).x;
        }
        return 0f;
    }

    /// <summary>
    /// When the drift reaches the edge it was heading for, it stops and _wallCheck records that
    /// side. ChangeLeftRight() uses it to bounce away.
    /// </summary>
    private void CheckWall()
    {
        switch(_leftRight)
        {
            case LEFTRIGHT.LEFT:
                if(_viewPortPos.x <= _screenLeft)
                {
                    _wallCheck = _leftRight;
                    _leftRight = LEFTRIGHT.NONE;
                    _leftRightDir.x = 0f;
                }
                break;
            case LEFTRIGHT.RIGHT:
                if(_viewPortPos.x >= _screenRight)
                {
                    _wallCheck = _leftRight;
                    _leftRight = LEFTRIGHT.NONE;
                    _leftRightDir.x = 0f;
                }
                break;
        }
    }

    public void ChangeLeftRight(LEFTRIGHT dir)
    {
        if (_isDeath)
        {
            return;
        }
        // LEFT and RIGHT set a drift of 7 units per second and a 360-degree spin scaled by
        // _rotSpeed. NONE only slows the spin and leaves the drift running.
        switch(dir)
        {
            case LEFTRIGHT.NONE:
                _rotSpeed = 0.1f;
                break;
            case LEFTRIGHT.LEFT:
                _wallCheck = LEFTRIGHT.NONE;
                _leftRight = LEFTRIGHT.LEFT;
                _leftRightDir.x = -7f;
                _rotation.z = 360f;
                _rotSpeed = 1f;
                break;
            case LEFTRIGHT.RIGHT:
                _wallCheck = LEFTRIGHT.NONE;
                _leftRight = LEFTRIGHT.RIGHT;
                _leftRightDir.x = 7f;
                _rotation.z = -360f;
                _rotSpeed = 1f;
                break;
        }
    }

    public void ChangeLeftRight()
    {
        // Toggles the drift between sides. From NONE a side is chosen (random, or the wall side),
        // then the recursive call flips it, so after touching the left wall the drift goes right.
        // The spin is not changed here.
        switch(_leftRight)
        {
            case LEFTRIGHT.NONE:
                switch(_wallCheck)
                {
                    case LEFTRIGHT.NONE:
                        _leftRight = (Random.Range(0, 2) == 0) ? LEFTRIGHT.LEFT : LEFTRIGHT.RIGHT;
                        break;
                    case LEFTRIGHT.LEFT:
                        _leftRight = LEFTRIGHT.LEFT;
                        break;
                    case LEFTRIGHT.RIGHT:
                        _leftRight = LEFTRIGHT.RIGHT;
                        break;
                }
                ChangeLeftRight();
                break;
            case LEFTRIGHT.RIGHT:
                _wallCheck = LEFTRIGHT.NONE;
                _leftRight = LEFTRIGHT.LEFT;
                _leftRightDir.x = -7f;
                break;
            case LEFTRIGHT.LEFT:
                _wallCheck = LEFTRIGHT.NONE;
                _leftRight = LEFTRIGHT.RIGHT;
                _leftRightDir.x = 7f;
                break;
        }
    }

    public void SetDirection(DIRECTION dir)
    {
        _direction = dir;
    }

    public void Up(float accelator, float moveTime)
    {
        if (_isDeath)
        {
            return;
        }

        // Up resets the drift, timers, zoom target and distance counter, so each launch starts
        // clean.
        _isDouble = true;

        _magnetic.Reset();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.SPRING);
        _minusFs = 0f;
        _currentSize = _baseSize + (1f + moveTime * 5f);
        
        _footPos = _foot.position;
        _leftRight = LEFTRIGHT.NONE;
        _wallCheck = LEFTRIGHT.NONE;
        _leftRightDir.x = 0f;
        _fs = 0f;
        _direction = DIRECTION.UP;
        _startSpeed = _speed = accelator;
        _moveTime = moveTime;

        _isCameraMove = true;

        _deltaPosY = 0f;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (_isDeath)
        {
            return;
        }
        // The collider tag is copied into a reused StringBuilder and switched on as a string.
        _sb.Length = 0;
        _sb.Append(col.tag);
        switch(_sb.ToString()) {
            case COIN:
                SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.COINPARTICLE).SetPosition(_transform.position);
                col.GetComponent<CCoin>().Eat();
                SingletonMonoBehaviour<StageManager>.Instance.CoinCount(1);
                break;
            case HURDLE:
                _bird = col.GetComponent<CBird>();

                // Each bird counts at most one hit per direction. A second contact on the same
                // pass returns early. In other directions the flags are not checked.
                switch(_direction)
                {
                    case DIRECTION.UP:
                        if(_bird._upCollision)
                        {
                            return;
                        }
                        _bird.UpCollision();
                        break;
                    case DIRECTION.DOWN:
                        if (_bird._downCollision)
                        {
                            return;
                        }
                        _bird.DownCollision();
                        break;
                }

                // An active shield absorbs the hit and is switched off; otherwise the player dies
                // as a bird death.
                if(_shield._isActive)
                {
                    _shield.OffActive();
                }
                else
                {
                    GameOver(true);
                }
                break;
            case CLOUD:
                _obj = col.GetComponent<CObject>().Eat();
                break;
            case ITEM:
                _item = col.GetComponent<CItem>();
                _item.Eat();
                // Magnet and shield items start for the durations set up in Init.
                switch(_item._poolName)
                {
                    case POOL_NAME.MAGNETIC:
                        _magnetic.SetActive(_magTime);
                        break;
                    case POOL_NAME.SHIELD:
                        _shield.SetActive(_shieldTime);
                        break;
                }
                break;
        }
    }

    private StringBuilder _sb = new StringBuilder();
}
