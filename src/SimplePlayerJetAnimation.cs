/*
 * Visual layer for the player jet. Each frame it reads PlayerJetController's movement directions
 * and mobility speeds, banks (roll, z) and pitches (tangage, x) the model toward limits scaled by
 * mobility, and eases it back to its rest angles when input stops. It also ties exhaust lifetime
 * to throttle, trail alpha to speed and flare velocity to speed. Controller events start aerobatic
 * coroutines that take over the rotation through stopRollTangage and stopTangage until
 * EndAerobatic releases them, and death swaps the model for the dead effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Контроллер Анимации самолета
/// </summary>
[RequireComponent(typeof(PlayerJetController))]
public class SimplePlayerJetAnimation : MonoBehaviour {

    /// <summary>
    /// Модель самолета
    /// </summary>
    public Transform jet;

    /// <summary>
    /// На сколько градусов самолет будет наклоняться при соединении
    /// </summary>
    public float maxRoll = 30;
    /// <summary>
    /// На сколько градусов самолет будет наклоняться "вверх" при соединении
    /// </summary>
    public float maxTangage = 10;

    /// <summary>
    /// Скорость поворота
    /// </summary>
    public float rollSpeed = 100;
    /// <summary>
    /// Скорость набора/потери высоты
    /// </summary>
    public float tangageSpeed = 50;

    /// <summary>
    /// Текущая модель с эффектом взрыва как только самолет погибнет
    /// </summary>
    public GameObject deadEffect;

    /// <summary>
    /// Последняя скорость поворота
    /// </summary>
    float lastRollSpeed;
    /// <summary>
    /// Последняя скорость набора/потери высоты
    /// </summary>
    float lastTangageSpeed;

    /// <summary>
    /// Первоначальный угол наклона "соеинения"
    /// </summary>
    float startEulerRoll;
    /// <summary>
    /// Первоначальный угол "в воздух"
    /// </summary>
    float startEulerTangage;

    public List<ParticleSystem> jetBursts;

    public float burstLifetimeMin = 0.1f;
    public float burstLifetimeMax = 0.75f;

    /// <summary>
    /// Shared material whose _Color alpha UpdateTrails rewrites every frame, so every renderer
    /// using it changes too.
    /// </summary>
    public Material trailMaterial;

    public float minTrailAlpha;

    public float maxTrailAlpha = 0.12f;

    public List<ParticleSystem> flares;

    PlayerJetController jetController;

    /// <summary>
    /// Suspends both RollAnimation and TangageAnimation during a barrel roll and during the later
    /// part of a loop.
    /// </summary>
    bool stopRollTangage;

    /// <summary>
    /// Suspends only TangageAnimation during a loop, so roll keeps running until stopRollTangage is
    /// also set.
    /// </summary>
    bool stopTangage;

    bool updateFlares;

    /// <summary>
    /// While this is non-null, StartAerobatic ignores new requests; only EndAerobatic clears it.
    /// </summary>
    Coroutine aerobaticCoroutine;

    /// <summary>
    /// Flips which input direction counts as positive for roll and pitch, and also flips the loop's
    /// rotation axis and drift.
    /// </summary>
    public bool inverse;

    /// <summary>
    /// The model's local position before a loop, restored by EndAerobatic because LoopCoroutine
    /// moves the model.
    /// </summary>
    Vector3 startLocalPosition;

    void Awake()
    {
        // RequireComponent guarantees the controller exists, so this lookup is not null-checked.
        jetController = GetComponent<PlayerJetController>();
        jetController.OnPlayerDead += OnPlayerDead;
        jetController.OnStartAerobatic += StartAerobatic;
        jetController.OnEndAerobatic += EndAerobatic;
        jetController.OnStartFlares += () => 
        {
            updateFlares = true;
            foreach(ParticleSystem flare in flares)
            {
                var velocity = flare.velocityOverLifetime;
                // Flares start with a z velocity equal to the jet's speed; Update then keeps them
                // at speed minus 2.
                velocity.z = jetController.currentSpeed;
                flare.Play();
            }
        };

        jetController.OnEndFlares += () =>
        {
            updateFlares = false;
            foreach (ParticleSystem flare in flares)
            {
                flare.Stop();
            }
        };
    }
    // Use this for initialization
    void Start () {

        if (jet != null)
        {
            // Rest angles come from the model's world rotation at start and are passed through
            // Angle360ToSigned180, the same conversion every later angle comparison uses.
            startEulerTangage = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x);
            startEulerRoll = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z);
        }
        if(deadEffect != null)
        {
            deadEffect.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
        if(jet != null)
        {
            // Pitch is skipped during a loop while roll continues until a third of the loop has
            // elapsed; both are skipped during a barrel roll.
            if (!stopRollTangage)
            {
                RollAnimation();

                if (!stopTangage)
                {
                    TangageAnimation();
                }
            }

            // Effects keep updating during aerobatics, as long as a model is assigned.
            UpdateJetBursts();

            UpdateTrails();

            if (updateFlares)
            {
                foreach(ParticleSystem flare in flares)
                {
                    var velocity = flare.velocityOverLifetime;
                    velocity.z = jetController.currentSpeed - 2;
                    flare.Play();
                }
            }
        }

    }

    /// <summary>
    /// While there is horizontal input, rotates at rollSpeed scaled by the fraction of horizontal
    /// mobility in use, toward a bank limit of maxRoll times that fraction. With no input, it
    /// returns to startEulerRoll at the last rate without overshooting.
    /// </summary>
    void RollAnimation()
    {
        //вращение
        if (jetController.GetHorMoveDirection() != 0)
        {
            // With rollSpeed 100 and a mobility of 5 out of 10, the rate is 50 degrees per second
            // and the limit is 30 * 0.5 = 15 degrees from rest.
            lastRollSpeed = rollSpeed * jetController.currentHorizontalMobilitySpeed / jetController.horizontalMobilitySpeed;
            // With inverse set, direction -1 banks positive instead of 1; && binds tighter than
            // ||.
            if (jetController.GetHorMoveDirection() == 1 && !inverse || jetController.GetHorMoveDirection() == -1 && inverse)
            {
                //разворачиваем
                float z = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) + Time.deltaTime * lastRollSpeed;

                //если превысили положенный угол, то докручиваем до конца
                if (z > startEulerRoll + maxRoll * jetController.currentHorizontalMobilitySpeed  / jetController.horizontalMobilitySpeed)
                {
                    // Past the limit, the model steps back at full rollSpeed and snaps to the
                    // limit if that step crosses it. With a limit of 15, a step of 2 takes 16 to
                    // 14, so z becomes 15, while 20 becomes 18 and keeps easing. This also pulls
                    // the bank in when mobility drops.
                    float z1 = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) - Time.deltaTime * rollSpeed;

                    if (z1 < startEulerRoll + maxRoll * jetController.currentHorizontalMobilitySpeed / jetController.horizontalMobilitySpeed)
                    {
                        z = startEulerRoll + maxRoll * jetController.currentHorizontalMobilitySpeed / jetController.horizontalMobilitySpeed;
                    }
                    else
                    {
                        z = z1;
                    }
                }

                // Only z is replaced; x and y keep their current world euler values.
                jet.rotation = Quaternion.Euler(jet.rotation.eulerAngles.x, jet.rotation.eulerAngles.y, z);
            }
            else
            {
                //развоварачиваем в противоположную сторону

                float z = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) - Time.deltaTime * lastRollSpeed;

                //если превысили положенный угол, то докручиваем до конца
                if (z < startEulerRoll - maxRoll * jetController.currentHorizontalMobilitySpeed / jetController.horizontalMobilitySpeed)
                {
                    // Mirror of the positive branch: below the negative limit, the model eases up
                    // at full rollSpeed or snaps to the limit.
                    float z1 = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) + Time.deltaTime * rollSpeed;

                    if (z1 > startEulerRoll - maxRoll * jetController.currentHorizontalMobilitySpeed / jetController.horizontalMobilitySpeed)
                    {
                        z = startEulerRoll - maxRoll * jetController.currentHorizontalMobilitySpeed / jetController.horizontalMobilitySpeed;
                    }
                    else
                    {
                        z = z1;
                    }
                }

                jet.rotation = Quaternion.Euler(jet.rotation.eulerAngles.x, jet.rotation.eulerAngles.y, z);

            }
        }
        else
        {
            //если мы уже не крутимся, проверяем, осталось ли до конца кручения
            if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) != startEulerRoll)
            {
                // Returns toward rest at lastRollSpeed, the rate from the last frame with input,
                // and clamps so it stops exactly at startEulerRoll. At 10 degrees with rest 0 and
                // a rate of 50, a 0.02 s frame gives 9.
                if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) > startEulerRoll)
                {
                    float z = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) - Time.deltaTime * lastRollSpeed;
                    //докручиваем колесико
                 
                    if (z < startEulerRoll)
                    {
                        z = startEulerRoll;
                    }

                    jet.rotation = Quaternion.Euler(jet.rotation.eulerAngles.x, jet.rotation.eulerAngles.y, z);
                }
                else if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) < startEulerRoll)
                {
                    float z = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) + Time.deltaTime * lastRollSpeed;
                    //докручиваем колесико

                    if (z > startEulerRoll)
                    {
                        z = startEulerRoll;
                    }

                    jet.rotation = Quaternion.Euler(jet.rotation.eulerAngles.x, jet.rotation.eulerAngles.y, z);
                }

            }
        }
    }

    /// <summary>
    /// Same scheme as RollAnimation on the x axis, using the vertical direction, tangageSpeed,
    /// maxTangage and the vertical mobility fraction.
    /// </summary>
    void TangageAnimation()
    {
        //подъемы вверх/вниз
        if (jetController.GetVertMoveDirection() != 0)
        {
            // At full vertical mobility the model pitches at 50 degrees per second toward a 10
            // degree limit; at a quarter of it the rate is 12.5 and the limit 2.5.
            lastTangageSpeed = tangageSpeed * jetController.currentVerticalMobilitySpeed / jetController.verticalMobilitySpeed;
            if (jetController.GetVertMoveDirection() == 1 && !inverse || jetController.GetVertMoveDirection() == -1 && inverse)
            {
                //разворачиваем
                float x = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) + Time.deltaTime * lastTangageSpeed;
                
                //если превысили положенный угол, то докручиваем до конца
                if (x > startEulerTangage + maxTangage * jetController.currentVerticalMobilitySpeed / jetController.verticalMobilitySpeed)
                {
                    float x1 = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) - Time.deltaTime * tangageSpeed;

                    if (x1 < startEulerTangage + maxTangage * jetController.currentVerticalMobilitySpeed / jetController.verticalMobilitySpeed)
                    {
                        x = startEulerTangage + maxTangage * jetController.currentVerticalMobilitySpeed / jetController.verticalMobilitySpeed;
                    }
                    else
                    {
                        x = x1;
                    }
                }

                // Only x is replaced; y and z keep their current values, including the bank
                // RollAnimation set this frame.
                jet.rotation = Quaternion.Euler(x, jet.rotation.eulerAngles.y, jet.rotation.eulerAngles.z);
            }
            else
            {
                //вниз
                float x = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) - Time.deltaTime * lastTangageSpeed;

                //если превысили положенный угол, то докручиваем до конца
                if (x < startEulerTangage - maxTangage * jetController.currentVerticalMobilitySpeed / jetController.verticalMobilitySpeed)
                {
                    float x1 = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) + Time.deltaTime * tangageSpeed;

                    if (x1 > startEulerTangage - maxTangage * jetController.currentVerticalMobilitySpeed / jetController.verticalMobilitySpeed)
                    {
                        x = startEulerTangage - maxTangage * jetController.currentVerticalMobilitySpeed / jetController.verticalMobilitySpeed;
                    }
                    else
                    {
                        x = x1;
                    }
                }

                jet.rotation = Quaternion.Euler(x, jet.rotation.eulerAngles.y, jet.rotation.eulerAngles.z);

            }
        }
        else
        {
            // With no vertical input, the model eases back to startEulerTangage at
            // lastTangageSpeed and is clamped so it lands exactly there.
            if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) != startEulerTangage)
            {
                //если мы уже не крутимся, проверяем, осталось ли до конца кручения
                if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) > startEulerTangage)
                {
                    float x = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) - Time.deltaTime * lastTangageSpeed;

                    //докручиваем колесико

                    if (x < startEulerTangage)
                    {
                        x = startEulerTangage;
                    }

                    jet.rotation = Quaternion.Euler(x, jet.rotation.eulerAngles.y, jet.rotation.eulerAngles.z);
                }
                else if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) < startEulerTangage)
                {
                    float x = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) + Time.deltaTime * lastTangageSpeed;

                    //докручиваем колесико

                    if (x > startEulerTangage)
                    {
                        x = startEulerTangage;
                    }

                    jet.rotation = Quaternion.Euler(x, jet.rotation.eulerAngles.y, jet.rotation.eulerAngles.z);
                }

            }
        }
    }

    void UpdateJetBursts()
    {
        if (jetBursts != null && jetBursts.Count > 0)
        {
            // Throttle is the lerp factor, clamped to 0..1 by Mathf.Lerp; with the defaults, 0.5
            // gives 0.1 + 0.5 * 0.65 = 0.425 s.
            float lifetime = Mathf.Lerp(burstLifetimeMin, burstLifetimeMax, jetController.currentDrosselPosition);

            foreach (ParticleSystem ps in jetBursts)
            {
                var main = ps.main;
                main.startLifetime = lifetime;
            }

        }

    }

    void UpdateTrails()
    {
        // Alpha follows speed from minSpeed to maxSpeed. With min 20, max 60 and speed 40, the
        // factor is 0.5 and alpha lands halfway to maxTrailAlpha; speeds beyond maxSpeed clamp at
        // maxTrailAlpha.
        float speedAboveMin = jetController.currentSpeed - jetController.minSpeed;
        if(speedAboveMin > 0)
        {
            float alpha = Mathf.Lerp(minTrailAlpha, maxTrailAlpha, speedAboveMin / (jetController.maxSpeed - jetController.minSpeed));
            Color col = trailMaterial.GetColor("_Color");
            col.a = alpha;
            trailMaterial.SetColor("_Color", col);
        }
        else
        {
            // At or below minSpeed, alpha is pinned to minTrailAlpha.
            Color col = trailMaterial.GetColor("_Color");
            col.a = minTrailAlpha;
            trailMaterial.SetColor("_Color", col);
        }

    }

    public void OnPlayerDead()
    {
        if (jet != null) jet.gameObject.SetActive(false);
        if (deadEffect != null) deadEffect.SetActive(true);
    }


    /// <summary>
    /// A barrel roll keeps the current horizontal direction, or picks one at random when there is
    /// none, and freezes roll and pitch. A loop saves the model's local position and freezes only
    /// pitch.
    /// </summary>
    void StartAerobatic(AerobaticDescription aeroDesc)
    {
        if (aerobaticCoroutine == null)
        {
            if (aeroDesc.aerobatic == Aerobatics.BarrelRoll)
            {
                int dir = jetController.GetHorMoveDirection();
                if(dir == 0)
                {
                    // With float arguments the result lies in [-1, 1], so either side is about
                    // equally likely.
                    if (Random.Range(-1f, 1) > 0)
                    {
                        dir = 1;
                    }
                    else
                    {
                        dir = -1;
                    }
                }

                stopRollTangage = true;
                // This coroutine has no time limit of its own; it spins until EndAerobatic stops
                // it.
                aerobaticCoroutine = StartCoroutine(BarrelRollCoroutine(aeroDesc.time, dir));
            }
            if (aeroDesc.aerobatic == Aerobatics.Loop)
            {
                startLocalPosition = jet.localPosition;
                stopTangage = true;
                aerobaticCoroutine = StartCoroutine(LoopCoroutine(aeroDesc.time));
            }
        }
    }

    /// <summary>
    /// Rotation is not reset here; RollAnimation and TangageAnimation ease it back from wherever
    /// the aerobatic left it. Only the loop's position offset is undone.
    /// </summary>
    void EndAerobatic(AerobaticDescription aeroDesc)
    {
        if(aerobaticCoroutine != null)
        {
            StopCoroutine(aerobaticCoroutine);
            aerobaticCoroutine = null;
        }

        if(aeroDesc.aerobatic == Aerobatics.BarrelRoll)
        {
            stopRollTangage = false;
        }

        if(aeroDesc.aerobatic == Aerobatics.Loop)
        {
            stopTangage = false;
            stopRollTangage = false;
            jet.transform.localPosition = startLocalPosition;
        }
    }


    /// <summary>
    /// Spins around the model's local z at 360/time degrees per second in direction dir; a time of
    /// 2 gives 180 degrees per second.
    /// </summary>
    IEnumerator BarrelRollCoroutine(float time, int dir)
    {
        while(jet != null)
        {
            jet.rotation *= Quaternion.Euler(dir * Vector3.forward * 360 / time * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Rotates the model about the root's right axis at 360/time degrees per second for about time
    /// seconds, about one revolution, while drifting along its forward axis. Once finished,
    /// aerobaticCoroutine stays set until EndAerobatic clears it.
    /// </summary>
    IEnumerator LoopCoroutine(float time)
    {
        float curTimer = 0;
        float angleSpeed = 360 / time;
        while (curTimer <= time)
        {
            // Yielding first means the first turn uses the next frame's deltaTime.
            yield return null;
            curTimer += Time.deltaTime;
            if(curTimer > time/3)
            {
                stopRollTangage = true;
            }
            // The pivot is the model's own position, so this only rotates; inverse flips the axis.
            jet.RotateAround(jet.transform.position, (inverse ? 1 : -1) * this.transform.right, angleSpeed * Time.deltaTime);
            // The offset along the rotating forward axis builds up over the loop, and EndAerobatic
            // undoes it.
            jet.Translate((inverse ? 1 : -1) * jet.forward * jetController.currentSpeed * Time.deltaTime, Space.World);
            

        }
    }

}
