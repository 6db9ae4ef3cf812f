using System;
using UnityEngine;
using UnityEngine.UI;



public class ScrollViewHelpers : MonoBehaviour
{
    /// <summary>
    /// Lerp time grows by deltaTime times this factor each frame, so a scroll takes 1/factor
    /// seconds; a factor of 2 finishes in half a second.
    /// </summary>
    [SerializeField]
    private float  m_scrollToSpeedFactor = 1;

    [SerializeField]
    private ScrollRect m_scrollView;
    private float      m_borderSize;
    private float      m_scrollToStartPos;
    private float      m_scrollToEndPos;
    private float      m_scrollToLerpTime;
    private bool       m_scrollingToPos;
    private Action     m_scrollViewScrolledCallback;



	// Update is called once per frame
	protected void Update()
	{
        if (m_scrollingToPos)
        {
            // The interpolation is linear from the stored start to the stored end, driven only by
            // this accumulated time.
            m_scrollToLerpTime += Time.deltaTime * m_scrollToSpeedFactor;
            // Clamping to 1 and clearing the flag in the same frame puts the last position exactly
            // on the target.
            if (m_scrollToLerpTime >= 1.0f)
            {
                m_scrollToLerpTime =     1.0f;
                m_scrollingToPos   = false;
            }
            float x = Mathf.Lerp
            (
                m_scrollToStartPos, 
                m_scrollToEndPos, 
                m_scrollToLerpTime
            );
            m_scrollView.verticalNormalizedPosition = Mathf.Clamp01(x);
            // The callback fires once, on the frame the animation completes; StopScrolling and
            // snapping never trigger it.
            if( (m_scrollViewScrolledCallback != null)
            &&  (m_scrollingToPos == false) )
            {
                m_scrollViewScrolledCallback();
            }
        }
    }


    public void ScrollToSiblingIndex
    (
        int index, 
        int totalCells, 
        float scrollCenterOffset, 
        bool inverse, 
        float thresehold = 0
    ){
        // Index 3 of 10 cells with offset 0.05 gives 0.35, or 0.65 when inverse.
        float normalizedPosition = index;
        normalizedPosition /= totalCells;
        normalizedPosition += scrollCenterOffset;
		m_scrollToStartPos = m_scrollView.verticalNormalizedPosition;
		m_scrollToEndPos   = Mathf.Clamp01(normalizedPosition);
        if(inverse)
        {
            m_scrollToEndPos = 1.0f - m_scrollToEndPos;
        }
        // Scrolling starts only when inverse is set and the target lies below the threshold;
        // otherwise only the positions are stored.
        if( inverse                == true 
        &&  m_scrollToEndPos < thresehold)
        {
            m_scrollingToPos    = true;
            m_scrollToLerpTime  = 0.0f;
            // Zeroing velocity keeps the ScrollRect's inertia from moving the content during the
            // animation.
            m_scrollView.velocity = Vector2.zero;
        }
    }


    public void StopScrolling()
    {
        m_scrollingToPos = false;
    }


    public void Config(Action scrollingCallback, float borderSize)
    {
        m_borderSize  = borderSize;
        m_scrollViewScrolledCallback = scrollingCallback;
    }


    public void SnapToSiblingIndex(int index, int totalCells, float scrollCenterOffset = 0)
    {
        float normalizedPosition = index;
        normalizedPosition /= totalCells;

        normalizedPosition += scrollCenterOffset;
        m_scrollToEndPos = Mathf.Clamp01(normalizedPosition);

        // Cancelling first keeps Update from overwriting the snapped position on the next frame.
        StopScrolling();
        m_scrollView.verticalNormalizedPosition = m_scrollToEndPos;
    }
}
