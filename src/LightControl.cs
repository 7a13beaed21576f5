/*
 * Rotates this object around the world left axis to follow GameState.TimeOfDay, Angle degrees per
 * hour. The first Update applies the difference at once. Later time changes are queued in
 * _partAngle and played out at Speed degrees per second. Each frame, the resulting x angle drives
 * the skybox offset, the stars and both lights' shadow strength.
 */
using System;
using System.Linq;
using CatchThePhantom.Core.Game;
using UnityEngine;

public class LightControl : MonoBehaviour
{
    public Light PrimaryLight;
    public Light SecondaryLight;
    public MeshRenderer Skybox;
    public GameObject Stars;

    public float Angle = 15.0f;
    public float Speed = 10.0f;
    public float ReferenceTime = 12.0f;

    private bool _isFirst;

    private float _partAngle;
    private Quaternion _originalRotation;

    // Use this for initialization

    private void Start()
    {
        _originalRotation = transform.localRotation;
    }

    // Update is called once per frame
    private void Update()
    {
        var gameState = GameState.Instance;

        // On the first frame the gap is applied immediately. For example, TimeOfDay 18 against
        // ReferenceTime 12 at Angle 15 rotates 90 degrees.
        if (!_isFirst)
        {
            if (gameState != null && Math.Abs(gameState.TimeOfDay - ReferenceTime) > 0.01)
            {
                var angle = (gameState.TimeOfDay - ReferenceTime)*Angle;
                transform.Rotate(Vector3.left, angle, Space.World);
                ReferenceTime = gameState.TimeOfDay;
            }

            _isFirst = true;
        }

        // A rotation of 90 degrees gives offset 0, and 270 degrees gives offset 1.
        var skyboxEulerAngleY = (transform.eulerAngles.x - 90)/180;
        Skybox.materials[0].mainTextureOffset = new Vector2(skyboxEulerAngleY, 0);
        if (Stars != null)
        {
            // Stars show while the offset's fractional part lies within 0.17 of 0.5.
            if (Mathf.Abs(skyboxEulerAngleY - 0.5f - Mathf.Floor(skyboxEulerAngleY)) < 0.17f)
            {
                Stars.SetActive(true);
            }
            else
            {
                Stars.SetActive(false);
            }
        }


        PrimaryLight.shadowStrength = ShadowStrength(transform.eulerAngles.x, true);
        SecondaryLight.shadowStrength = ShadowStrength(transform.eulerAngles.x, false);

        if (_partAngle > 0.01)
        {
            // Never rotates past the queued amount.
            var angle = Mathf.Min(Speed*Time.deltaTime, _partAngle);
            transform.Rotate(Vector3.left, angle, Space.World);
            _partAngle -= angle;
        }


        if (gameState != null && Math.Abs(gameState.TimeOfDay - ReferenceTime) > 0.01)
        {
            var angleHelper = gameState.TimeOfDay - ReferenceTime;
            // A time going backwards counts as passing midnight. For example, 22 to 2 gives -20 +
            // 24 = 4 hours, which is 60 degrees at Angle 15.
            if (angleHelper < 0)
            {
                angleHelper += 24;
            }


            _partAngle += angleHelper*Angle;
            ReferenceTime = gameState.TimeOfDay;
        }
    }

    /// <summary>
    /// Shifts by 90 degrees and wraps the value to its absolute distance from 0, at most 180. Zero
    /// is returned from 70 upward. Otherwise the result is 1 - (d/70)^2, scaled by 0.7 for the
    /// secondary light; e.g. 35 gives 0.75.
    /// </summary>
    private float ShadowStrength(float degree, bool day)
    {
        if (day)
        {
            degree -= 90;
        }
        else
        {
            degree += 90;
        }

        if (degree > 360)
        {
            for (; degree > 360; degree = -360 + degree);
        }
        else
        {
            for (; degree < -360; degree = 360 + degree);
        }

        if (degree > 180)
        {
            degree = -360 + degree;
        }

        degree = Mathf.Abs(degree);

        if (degree >= 70) return 0;


        degree = degree/70;

        degree = 1 - degree*degree;


        if (!day)
            degree = degree*0.7f;

        return degree;
    }
}
