using UnityEngine;

/// <summary>
/// Steers the player's jet in its corridor while enabled (the game modes enable it when the player
/// gets control). The input follows the platform and the control type of the settings: on mobile
/// the on-screen joystick or the device tilt from the angles saved by SaveStartAngles, on other
/// platforms the keyboard/joystick axes or the mouse. The fire key holds the machine gun.
/// </summary>
public class PlayerJetInputController : MonoBehaviour
{
    [SerializeField] private KeyCode fireKey = KeyCode.Space;

    /// <summary>
    /// A device tilt of this many degrees from the start angles gives a full axis.
    /// </summary>
    [SerializeField] private float maxTiltAngle = 30f;

    private PlayerJetController jet;
    private MachineGun machineGun;
    private AbstractSimpleVirtualInput input;
    private bool useTilt;
    private Quaternion startAttitude = Quaternion.identity;

    void Awake()
    {
        jet = GetComponent<PlayerJetController>();
        machineGun = GetComponentInChildren<MachineGun>(true);
    }

    /// <summary>
    /// Control begins: the input chosen by platform and settings (the game UI's throttle goes to full).
    /// </summary>
    void OnEnable()
    {
        bool gyroscope = Managers.settingsManager.jetControlType == JetControlType.Gyroscope;
        if (Application.isMobilePlatform)
        {
            input = new MobileSimpleVirtualInput();
            useTilt = gyroscope;
            Input.gyro.enabled = gyroscope;
        }
        else
        {
            input = gyroscope ? (AbstractSimpleVirtualInput)new StandaloneSimpleMouseVirtualInput() : new StandaloneSimpleVirtualInput();
            useTilt = false;
        }
    }

    void OnDisable()
    {
        if (machineGun != null && machineGun.IsFire) machineGun.EndShooting();
    }

    /// <summary>
    /// The device's present attitude becomes the neutral tilt.
    /// </summary>
    public void SaveStartAngles()
    {
        if (input != null) startAttitude = input.gyroAttitude;
    }

    void Update()
    {
        float horizontal, vertical;
        if (useTilt)
        {
            // Tilting right (clockwise) banks right; tilting the top toward the player climbs.
            Vector3 tilt = (Quaternion.Inverse(startAttitude) * input.gyroAttitude).eulerAngles;
            horizontal = -GeometryUtils.Angle360ToSigned180(tilt.z) / maxTiltAngle;
            vertical = -GeometryUtils.Angle360ToSigned180(tilt.x) / maxTiltAngle;
        }
        else
        {
            horizontal = input.Horizontal;
            vertical = input.Vertical;
        }
        horizontal = Mathf.Clamp(horizontal, -1, 1);
        vertical = Mathf.Clamp(vertical, -1, 1);

        if (horizontal != 0) jet.HorMove(horizontal > 0 ? 1 : 0, Mathf.Abs(horizontal));
        else jet.StopHorMove();
        if (vertical != 0) jet.VertMove(vertical > 0 ? 1 : 0, Mathf.Abs(vertical));
        else jet.StopVertMove();

        if (machineGun != null)
        {
            bool fire = Input.GetKey(fireKey);
            if (fire && !machineGun.IsFire && jet.curAerobatic == null) machineGun.StartShooting();
            else if (!fire && machineGun.IsFire) machineGun.EndShooting();
        }
    }
}
