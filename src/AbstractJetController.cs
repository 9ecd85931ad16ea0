using UnityEngine;

/// <summary>
/// The flight model shared by the player's and the enemies' jets. The jet flies along its forward
/// axis at currentSpeed, which follows the throttle (currentDrosselPosition, 0..1 from minSpeed to
/// maxSpeed) with aceleration and deceleration. Across its heading it moves inside a corridor round
/// anchorPoint, MaxHorDeviation and MaxVertDeviation to each side, toward its target positions
/// (0..1 across the corridor) at its current mobility speeds, in units per second.
/// </summary>
public abstract class AbstractJetController : MonoBehaviour
{
    public float minSpeed;
    public float maxSpeed;
    public float currentSpeed;
    public float aceleration;
    public float deceleration;
    [Range(0, 1)]
    public float currentDrosselPosition;

    public float verticalMobilitySpeed = 5f;
    public float horizontalMobilitySpeed = 5f;
    public float currentVerticalMobilitySpeed;
    public float currentHorizontalMobilitySpeed;

    public GameObject anchorPoint;
    public float MaxHorDeviation = 30f;
    public float MaxVertDeviation = 15f;
    [Range(0, 1)]
    public float currentHorizontalTargetPosition = 0.5f;
    [Range(0, 1)]
    public float currentVerticalTargetPosition = 0.5f;

    /// <summary>
    /// Below this gap, in units, the jet counts as standing on its target position.
    /// </summary>
    private const float positionTolerance = 0.01f;

    protected virtual void Update()
    {
        Fly(Time.deltaTime);
    }

    /// <summary>
    /// One step of flight: speed toward the throttle, forward along the heading, then across the
    /// corridor toward the target positions.
    /// </summary>
    protected void Fly(float deltaTime)
    {
        float throttleSpeed = Mathf.Lerp(minSpeed, maxSpeed, currentDrosselPosition);
        if (currentSpeed < throttleSpeed)
        {
            currentSpeed = Mathf.Min(throttleSpeed, currentSpeed + aceleration * deltaTime);
        }
        else if (currentSpeed > throttleSpeed)
        {
            currentSpeed = Mathf.Max(throttleSpeed, currentSpeed - deceleration * deltaTime);
        }

        transform.position += transform.forward * currentSpeed * deltaTime;

        if (anchorPoint != null)
        {
            float hor = GetHorizontalOffset();
            float vert = GetVerticalOffset();
            float newHor = Mathf.MoveTowards(hor, Mathf.Lerp(-MaxHorDeviation, MaxHorDeviation, currentHorizontalTargetPosition), currentHorizontalMobilitySpeed * deltaTime);
            float newVert = Mathf.MoveTowards(vert, Mathf.Lerp(-MaxVertDeviation, MaxVertDeviation, currentVerticalTargetPosition), currentVerticalMobilitySpeed * deltaTime);
            transform.position += anchorPoint.transform.right * (newHor - hor) + anchorPoint.transform.up * (newVert - vert);
        }
    }

    private float GetHorizontalOffset()
    {
        return Vector3.Dot(transform.position - anchorPoint.transform.position, anchorPoint.transform.right);
    }

    private float GetVerticalOffset()
    {
        return Vector3.Dot(transform.position - anchorPoint.transform.position, anchorPoint.transform.up);
    }

    /// <summary>
    /// 0 at the left edge of the corridor, 1 at the right edge.
    /// </summary>
    public float GetHorizontalPosition()
    {
        return anchorPoint == null ? 0.5f : Mathf.InverseLerp(-MaxHorDeviation, MaxHorDeviation, GetHorizontalOffset());
    }

    /// <summary>
    /// 0 at the bottom of the corridor, 1 at the top.
    /// </summary>
    public float GetVerticalPosition()
    {
        return anchorPoint == null ? 0.5f : Mathf.InverseLerp(-MaxVertDeviation, MaxVertDeviation, GetVerticalOffset());
    }

    /// <summary>
    /// 1 while moving right, -1 while moving left, 0 when standing.
    /// </summary>
    public int GetHorMoveDirection()
    {
        if (anchorPoint == null || currentHorizontalMobilitySpeed <= 0) return 0;
        return MoveDirection(Mathf.Lerp(-MaxHorDeviation, MaxHorDeviation, currentHorizontalTargetPosition) - GetHorizontalOffset());
    }

    /// <summary>
    /// 1 while moving up, -1 while moving down, 0 when standing.
    /// </summary>
    public int GetVertMoveDirection()
    {
        if (anchorPoint == null || currentVerticalMobilitySpeed <= 0) return 0;
        return MoveDirection(Mathf.Lerp(-MaxVertDeviation, MaxVertDeviation, currentVerticalTargetPosition) - GetVerticalOffset());
    }

    private static int MoveDirection(float gap)
    {
        if (gap > positionTolerance) return 1;
        if (gap < -positionTolerance) return -1;
        return 0;
    }

    /// <summary>
    /// Heads for a horizontal position (0..1) with a share (0..1) of the horizontal mobility.
    /// </summary>
    public void HorMove(float position, float mobility)
    {
        currentHorizontalTargetPosition = Mathf.Clamp01(position);
        currentHorizontalMobilitySpeed = horizontalMobilitySpeed * Mathf.Clamp01(mobility);
    }

    /// <summary>
    /// Heads for a vertical position (0..1) with a share (0..1) of the vertical mobility.
    /// </summary>
    public void VertMove(float position, float mobility)
    {
        currentVerticalTargetPosition = Mathf.Clamp01(position);
        currentVerticalMobilitySpeed = verticalMobilitySpeed * Mathf.Clamp01(mobility);
    }

    /// <summary>
    /// Holds the current horizontal position.
    /// </summary>
    public void StopHorMove()
    {
        currentHorizontalTargetPosition = GetHorizontalPosition();
    }

    /// <summary>
    /// Holds the current vertical position.
    /// </summary>
    public void StopVertMove()
    {
        currentVerticalTargetPosition = GetVerticalPosition();
    }

    /// <summary>
    /// Sets the throttle to hold the current speed, e.g. after a caller set currentSpeed.
    /// </summary>
    public void ReleaseDrossel()
    {
        currentDrosselPosition = Mathf.InverseLerp(minSpeed, maxSpeed, currentSpeed);
    }
}
