/*
 * Scrolls a UI line image upward while its transparency pulses, then wraps it below the screen
 * with freshly rolled speeds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class Line : MonoBehaviour
{
    private Image m_img;

    private float theta;
    private float alphaSpeed;
    private float scrollSpeed;

    private float halfScreenHeight;

    // Use this for initialization
    void Start()
    {
        SetParams();

        m_img = GetComponent<Image>();

        StartCoroutine("ScrollLine");
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void SetParams()
    {
        float scaler = 1.6f;

        // With an aspect of 0.5625 the scaler is about 1.78, so the half height is about 1422.
        if( Camera.main.aspect != 0f )
            scaler = 1f / Camera.main.aspect;

        halfScreenHeight = 1600f * scaler * 0.5f;

        theta = 270f * Mathf.Deg2Rad; // 1.5 * PI (i.e. 270 degrees)
        alphaSpeed = UnityEngine.Random.Range( 0.5f, 2f );
        scrollSpeed = UnityEngine.Random.Range( 40f, 50f );
    }

    private IEnumerator ScrollLine()
    {
        while( true ){
            Color color = m_img.color;
            // Alpha swings between 0 and 0.1, and because theta starts at 270 degrees, where the
            // sine is -1, each pass begins fully transparent.
            color.a = 0.05f + 0.05f * Mathf.Sin(theta);
            m_img.color = color;

            theta += alphaSpeed * Time.deltaTime;

            RectTransform rect = GetComponent<RectTransform>();
            rect.anchoredPosition += new Vector2(0f, scrollSpeed * Time.deltaTime);

            if( rect.anchoredPosition.y > halfScreenHeight ){
                // Starts 10 units below the bottom edge, and rerolling the parameters resets the
                // phase so the line fades in again.
                rect.anchoredPosition = new Vector2( 0f, -(halfScreenHeight + 10f) );
                SetParams();
            }

            yield return null;
        }
    }
}
