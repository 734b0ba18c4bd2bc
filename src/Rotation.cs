/*
 * Spins its transform every frame about one chosen local axis by Rate degrees and restores the
 * rotation captured in Awake whenever the component is re-enabled, so each activation starts from
 * the same angle.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rotation : MonoBehaviour
{
    public axel axelChoose = axel.none;
    public float Rate;
    Vector3 mAngle;
    void Awake()
    {
        mAngle = transform.localEulerAngles;
    }
    void OnEnable()
    {
        transform.localEulerAngles = mAngle;
    }  
    void Update()
    {
        if (axelChoose == Rotation.axel.x)
        {
            transform.localEulerAngles += Vector3.right * Rate;
        }
        if (axelChoose == axel.y)
        {
            transform.localEulerAngles += Vector3.up * Rate;
        }
        if (axelChoose == axel.z)
        {
            transform.localEulerAngles += Vector3.forward * Rate;
        }   
    }
    /// <summary>
    /// With none, Update matches no branch and the object stays still.
    /// </summary>
    public enum axel
    {
        x,
        y,
        z,
        none
    }
}
