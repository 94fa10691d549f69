/*
 * Flies the player sprite to a target position, playing the flap animation and sound while it
 * moves. FlapToPosition works on the one stored instance: it sets the target, derives a speed from
 * the distance, sets a reached callback, and then sets Move. While Move is true, each Update calls
 * Flap. Flap steps toward the target and, once within 0.01 units, stops, restores the scale and
 * idle state, and raises PositionReached. The target, the animator and Move are static, so a
 * second player instance would overwrite them.
 */
using System;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public SpriteSheetAnimator SpriteSheet;
    private static PlayerController playerController;
    private static Vector3 _NewPos;
    private static Animator _Animator;
    /// <summary>
    /// The Animator's State parameter is 1 while flapping and 0 when idle.
    /// </summary>
    private static readonly int _AnimFlap = Animator.StringToHash("State");
    private float _Speed;
    public static bool Move = false;
    private Vector3 _PlayerScale;
    private Vector3 _PlayerScaleBig;
    private float _Distance;
    private enum PlayerState
    {
        Flapping,
        Idle,
    }

    private PlayerState _CurrentPlayerState;


    void Awake()
    {
        playerController = this;
        _Animator = GetComponent<Animator>();
        _Animator.SetInteger(_AnimFlap, 0);
        _CurrentPlayerState = PlayerState.Idle;
        _PlayerScale = transform.localScale;
        // The enlarged scale is used only during flight; the scale captured above is restored on
        // arrival.
        _PlayerScaleBig = new Vector3(0.7f, 0.7f, 1f);
        AvatarChanged();
    }

    void OnDestroy()
    {
        if (playerController != null)
        {
            playerController = null;
        }
    }

    void OnApplicationQuit()
    {
    }

    void OnDisable()
    {
    }

    void OnEnable()
    {
    }

    void Start()
    {
    }

    void Update()
    {
        if (Move)
        {
            Flap();
        }
    }

    void FixedUpdate()
    {
    }

    private static readonly Quaternion _RotationZero = Quaternion.Euler(0, 0, 0);
    private static readonly Quaternion _RotationOneEighty = Quaternion.Euler(0, 180, 0);

    private void Flap()
    {

        // Only the first moving frame switches the animation and starts the repeating flap sound;
        // later frames skip this block.
        if (_CurrentPlayerState == PlayerState.Idle)
        {
            _Animator.SetInteger(_AnimFlap, 1);
            _CurrentPlayerState = PlayerState.Flapping;
            SoundController.instance.PlayRepeat(Assets.Scripts.World.Sounds.Flap);
        }

        // _Speed is in units per second, so step is the distance covered in this frame.
        float step = _Speed * Time.deltaTime;

        transform.position = Vector3.MoveTowards(transform.position, _NewPos, step);
        float distanceLeft = Vector3.Distance(transform.position, _NewPos);



        // Arrival tolerance; the callback fires after Move is cleared, so a handler calling
        // FlapToPosition starts its flight.
        if (distanceLeft < 0.01f)
        {
            Move = false;
            _Animator.SetInteger(_AnimFlap, 0);
            transform.localScale = _PlayerScale;
            _CurrentPlayerState = PlayerState.Idle;
            SoundController.instance.StopRepeat();
            OnPositionReached(null);
        }
        else
        {
            transform.localScale = _PlayerScaleBig;
            // Faces right when the target lies further right; otherwise the sprite is turned 180
            // degrees about Y to face left.
            if (_NewPos.x > gameObject.transform.position.x)
            {
                transform.rotation = _RotationZero;
            }
            else
            {
                transform.rotation = _RotationOneEighty;
            }
        }


    }

    void LateUpdate()
    {
        SpriteSheet.SetSpriteAuto();
    }

    public event EventHandler PositionReached;


    protected virtual void OnPositionReached(EventArgs e)
    {
        EventHandler handler = PositionReached;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    public static void FlapToPosition(Vector3 position, Action<bool> reached)
    {
        _NewPos = position;

        Vector3 playerPos = playerController.transform.position;

        playerController._Distance = Vector3.Distance(playerPos, _NewPos);

        // Assigning rather than adding replaces every earlier handler, including handlers attached
        // from outside, so only the latest call's callback fires. That callback always passes
        // true.
        playerController.PositionReached = delegate(object sender, EventArgs args)
                                            {
                                                if (reached != null)
                                                {
                                                    reached(true);
                                                }
                                            };

        // Speed grows with the square root of the distance. A distance of 4 gives 10 units per
        // second, or 0.4 seconds; a distance of 16 gives 20, or 0.8 seconds. A distance of 0 gives
        // speed 0, and arrival is detected on the first frame.
        playerController._Speed = (float)Math.Sqrt(playerController._Distance)*5f;

        Move = true;
    }

    public static Vector3 GetPosition()
    {
        // Throws when no player instance is stored.
        return playerController.transform.position;
    }

    public static bool IsInMovement()
    {
        return Move;
    }

    /// <summary>
    /// Does nothing while no player exists; Awake calls this itself, so the current avatar's skin
    /// is applied once a player wakes.
    /// </summary>
    public static void AvatarChanged()
    {
        if (playerController != null)
        {
            playerController.SpriteSheet.SetSkin(UserController.Avatar);
        }
    }

    /// <summary>
    /// The Vector2 becomes a position with z set to 0, and the camera is then moved to the new
    /// player position.
    /// </summary>
    public static void SetPosition(Vector2 position)
    {
        playerController.transform.position = position;
        CameraDragMove.MoveToPlayerPosition();
    }
}
