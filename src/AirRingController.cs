using System;
using UnityEngine;

// PLACEHOLDER (issue 5)
public class AirRingController : MonoBehaviour
{
    public event Action OnAirRingDespawn = () => { };
}
