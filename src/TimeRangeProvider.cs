/*
 * A resizable range bar on a 560-unit track, with drag handles at both ends. When either drag
 * starts, the bar records its position and size. Each drag step applies the handle's total
 * horizontal offset since the press to those recorded values, so steps don't add up.
 */
using UnityEngine;

public class TimeRangeProvider : RectMonoBehaviour {
    [SerializeField] private TimeRangeProviderHandle left;
    [SerializeField] private TimeRangeProviderHandle right;

    Vector2 m_DownPosition, m_DownSize;

    protected override void Start( ) {
        base.Start( );
        left.OnBegainDragGraphic.AddListener( StartDragLeft );
        right.OnBegainDragGraphic.AddListener( StartDragRight );
        left.OnApplyDragDetails.AddListener( ApplySizeChangeLeft );
        right.OnApplyDragDetails.AddListener( ApplySizeChangeRight );
    }

    private void ApplySizeChangeRight( float arg0 ) {
        ApplyAndClampSize( arg0 );
    }

    private void ApplyAndClampSize( float arg0 ) {
        var newSizeX = m_DownSize;
        newSizeX.x += arg0;
        // The right edge can't pass 560, e.g. position 100 and size 300 dragged by +200 gives 500,
        // clamped to 460.
        if ( newSizeX.x > 560 - m_DownPosition.x ) newSizeX.x = 560 - m_DownPosition.x;
        if ( newSizeX.x < 0 ) newSizeX.x = 0;
        Rect.sizeDelta = newSizeX;
    }

    private void ApplySizeChangeLeft( float arg0 ) {
        // The left edge can't go below 0 or past the right edge, e.g. position 50, size 100
        // dragged by -80 clamps to -50, giving position 0 and width 150.
        if ( -arg0 > m_DownPosition.x ) arg0 = -m_DownPosition.x;
        if ( arg0 > m_DownSize.x ) arg0 = m_DownSize.x;
        var newSizeX = m_DownSize;
        newSizeX.x -= arg0;
        Rect.sizeDelta = newSizeX;

        var newPositionX = m_DownPosition;
        newPositionX.x += arg0;
        Rect.anchoredPosition = newPositionX;
    }

    private void StartDragRight( ) {
        m_DownPosition = Rect.anchoredPosition;
        m_DownSize = Rect.sizeDelta;
    }

    private void StartDragLeft( ) {
        StartDragRight();
    }
}
