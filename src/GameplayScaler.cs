/*
 * Scales this object's transform once on Awake to fit the screen against a 480x800 base layout. It
 * also publishes the camera's horizontal play bounds as wall positions on GameplayController.
 * scalePolicy chooses which axes are scaled.
 */
using UnityEngine;

public class GameplayScaler : MonoBehaviour
{

    // Transform's pointer
    private Transform m_transform;
    private static float BASE_WIDTH = 480f;
    private static float BASE_HEIGHT = 800f;
    private float baseRatio;
    private float percentScale;

    public enum ScalePolicy
    {
        WIDTH_ONLY, HEIGHT_ONLY, BOTH_SIDE
    }
    public ScalePolicy scalePolicy;
    void Awake()
    {
        
        m_transform = transform;
        setScale();

        
    }

    void setScale()
    {
        // baseRatio is the width the screen would have at the base aspect: a 720x1280 screen gives
        // 0.6*1280 = 768, so percentScale = 720/768 = 0.9375.
        baseRatio = BASE_WIDTH / BASE_HEIGHT * Screen.height;
        percentScale = Screen.width / baseRatio;
        
        float ratio = (float)Screen.width / (float)Screen.height;
        float h = Camera.main.orthographicSize;
        float w = h * ratio;

        // w is half the visible width in world units for the orthographic main camera, and each
        // wall sits 0.1 inside that edge.
        GameplayController.LeftWall = -w + 0.1f;
        GameplayController.RightWall = w - 0.1f;

        switch (scalePolicy)
        {
            case ScalePolicy.BOTH_SIDE:
                GameplayController.scaleRate = percentScale;
                m_transform.localScale = new Vector3(m_transform.localScale.x * percentScale, m_transform.localScale.y * percentScale, m_transform.localScale.z);
                break;
            case ScalePolicy.HEIGHT_ONLY:
                // For the same 720x1280 screen this is 1280/(800/480*720) = 1280/1200 ≈ 1.067;
                // only BOTH_SIDE also publishes scaleRate.
                percentScale = Screen.height / (BASE_HEIGHT / BASE_WIDTH * Screen.width);
                m_transform.localScale = new Vector3(m_transform.localScale.x, m_transform.localScale.y * percentScale, m_transform.localScale.z);
                break;
            case ScalePolicy.WIDTH_ONLY:
                percentScale = Screen.width / baseRatio;
                m_transform.localScale = new Vector3(m_transform.localScale.x * percentScale, m_transform.localScale.y, m_transform.localScale.z);
                break;
        }
    }
}
