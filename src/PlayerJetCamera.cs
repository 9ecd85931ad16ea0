/*
 * Drives the chase camera of the player jet. LateUpdate keeps the rig a fixed distance behind the
 * jet along its forward axis and aims the main camera at it, while Update widens the field of view
 * and adds motion blur as the jet nears its top speed. Events from the target switch following off
 * on death, with a shake, and during a loop, when AerobaticView animates the camera pitch instead.
 * The blur toggle follows the settings manager, which is subscribed in Awake and released in
 * OnDestroy.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PlayerJetCamera : MonoBehaviour
{
    public Camera jetRenderCamera;
    public Camera mainCamera;

    [SerializeField] private bool motionBlurEnabled;
    
    private MotionBlur motionBlur;

    public PlayerJetController target;

    public float minFieldOfView = 60f;
    public float maxFieldOfView = 90f;
    public float viewFieldChangingEnableSpeedOfMaxSpeed = 0.2f;

    public float forwardOffset = -12f;
    [SerializeField] private float maxAngle = 25;
    
    public float maxBlur = 0.5f;
    public float blurEnableSpeedOfMaxSpeed  = 0.8f;

    private CameraShake shake;

    /// <summary>
    /// While false, LateUpdate leaves the rig in place and the field of view shrinks toward
    /// minFieldOfView.
    /// </summary>
    private bool follow;

    private Coroutine aerobaticCoroutine;

    private void Awake()
    {
        motionBlur = mainCamera.GetComponent<MotionBlur>();
        motionBlur.blurAmount = 0;
        
        motionBlurEnabled = Managers.settingsManager.enableEffects;
        Managers.settingsManager.OnEffectsEnabled += OnEffectsSettingsChanged;

        shake = mainCamera.GetComponent<CameraShake>();
        follow = true;
    }

    void Start()
    {
        if (target != null)
        {
            target.OnPlayerDead += () =>
            {
                follow = false;
                shake.Shake(1f, 3f);
            };
            target.OnStartAerobatic += (desc) =>
            {
                if (desc.aerobatic == Aerobatics.Loop)
                {
                    follow = false;
                    if (aerobaticCoroutine != null)
                    {
                        StopCoroutine(aerobaticCoroutine);
                    }
                    // Any earlier loop animation is stopped first so two coroutines never write
                    // the pitch at once.
                    aerobaticCoroutine = StartCoroutine(AerobaticView(desc.time));
                }
                
            };
            target.OnEndAerobatic += (desc) =>
            {
                if (desc.aerobatic == Aerobatics.Loop)
                {
                    follow = true;
                }
                
            };
        }
        motionBlur.enabled = motionBlurEnabled;
    }

    void Update()
    {
        if (motionBlurEnabled)
        {
            UpdateMotionBlur();
        }

        UpdateCameraFieldOfView();

    }

    void LateUpdate()
    {
        if (follow)
        {
            // dist is the signed distance of the rig from the plane through the jet facing its
            // forward axis. Moving by forwardOffset - dist puts the rig exactly forwardOffset
            // along that axis; for example, dist -10 with offset -12 moves it 2 units back.
            Plane playerPlane = new Plane(target.gameObject.transform.forward, target.gameObject.transform.position);
            float dist = playerPlane.GetDistanceToPoint(transform.position);
            
            transform.position += target.gameObject.transform.forward * (forwardOffset - dist);
            mainCamera.transform.LookAt(target.gameObject.transform);
            // Only the pitch is kept, clamped to ±maxAngle after
            // GeometryUtils.Angle360ToSigned180; local yaw and roll are zeroed.
            mainCamera.transform.localEulerAngles = new Vector3(Mathf.Clamp(GeometryUtils.Angle360ToSigned180(mainCamera.transform.localEulerAngles.x), -maxAngle, maxAngle), 0, 0);
        }
    }

    private void UpdateMotionBlur()
    {
        if (target.currentSpeed / target.maxSpeed > blurEnableSpeedOfMaxSpeed)
        {
            // Blur ramps linearly from 0 at blurEnableSpeedOfMaxSpeed of top speed to maxBlur at
            // top speed. With maxSpeed 250 and factor 0.8, speed 237.5 gives t 0.75 and blur 0.375
            // for maxBlur 0.5.
            motionBlur.blurAmount = Mathf.Lerp(0, maxBlur, 
                (target.currentSpeed - target.maxSpeed*blurEnableSpeedOfMaxSpeed) / (target.maxSpeed - target.maxSpeed*blurEnableSpeedOfMaxSpeed));

        }
        else
        {
            motionBlur.blurAmount = 0;
        }
    }

    private void UpdateCameraFieldOfView()
    {
        if (follow)
        {
            if (target.currentSpeed / target.maxSpeed > viewFieldChangingEnableSpeedOfMaxSpeed)
            {
                // The same ramp sets the target view: with maxSpeed 250 and factor 0.2, speed 150
                // gives t 0.5 and 75 degrees between 60 and 90. The camera then moves toward the
                // target at 15 degrees per second, and the clamps stop it overshooting.
                float needFOV = Mathf.Lerp(minFieldOfView, maxFieldOfView, 
                    (target.currentSpeed - target.maxSpeed*viewFieldChangingEnableSpeedOfMaxSpeed) / (target.maxSpeed - target.maxSpeed*viewFieldChangingEnableSpeedOfMaxSpeed));
                if (jetRenderCamera.fieldOfView < needFOV)
                {
                    jetRenderCamera.fieldOfView += 15f * Time.deltaTime;
                    jetRenderCamera.fieldOfView = Mathf.Clamp(jetRenderCamera.fieldOfView, minFieldOfView, needFOV);
                }
                else if (jetRenderCamera.fieldOfView > needFOV)
                {
                    jetRenderCamera.fieldOfView -= 15f * Time.deltaTime;
                    jetRenderCamera.fieldOfView = Mathf.Clamp(jetRenderCamera.fieldOfView, needFOV, maxFieldOfView);
                }

                // The main camera copies the jet render camera so both views share one field of
                // view.
                mainCamera.fieldOfView = jetRenderCamera.fieldOfView;
            }
            else
            {
                jetRenderCamera.fieldOfView = minFieldOfView;
                mainCamera.fieldOfView = jetRenderCamera.fieldOfView;
            }
        }
        else
        {
            jetRenderCamera.fieldOfView = jetRenderCamera.fieldOfView - 15f * Time.deltaTime;
            jetRenderCamera.fieldOfView = Mathf.Clamp(jetRenderCamera.fieldOfView, minFieldOfView, maxFieldOfView);
            mainCamera.fieldOfView = jetRenderCamera.fieldOfView;
        }
        
    }

    private System.Collections.IEnumerator AerobaticView(float time)
    {
        float timer = 0;

        float startX = GeometryUtils.Angle360ToSigned180(mainCamera.transform.localEulerAngles.x);
        
        // Pitch goes from startX to -maxAngle in the first 30% of time, holds through the middle
        // 40%, and returns to startX in the last 30%. For a time of 2, that is 0-0.6 s, 0.6-1.4 s
        // and 1.4-2 s.
        while (timer <= time)
        {
            if (timer > 0.7f * time)
            {
                mainCamera.transform.localEulerAngles = new Vector3(Mathf.Lerp(-maxAngle, startX, (timer - 0.7f*time) / (0.3f*time)), 0, 0);
                
            }
            else if (timer < 0.3f * time)
            {
                mainCamera.transform.localEulerAngles = new Vector3(Mathf.Lerp(startX, -maxAngle, (timer) / (0.3f*time)), 0, 0);
            }

            yield return null;
            timer += Time.deltaTime;
        }
    }

    private void OnEffectsSettingsChanged(bool isEnable)
    {
        // When disabled, Update stops touching blurAmount and the component itself is switched
        // off.
        motionBlurEnabled = isEnable;
        motionBlur.enabled = motionBlurEnabled;
    }

    private void OnDestroy()
    {
        if (Managers.settingsManager != null)
        {
            Managers.settingsManager.OnEffectsEnabled -= OnEffectsSettingsChanged;
        }
    }
}
