using UnityEngine;

/// <summary>
/// Helpers shared by the menus and the game: rects scaled from the design screen height to the
/// real one, touch hit tests, random picks, mesh sizes and the GUIText font setter.
/// </summary>
public static class Tools
{
    /// <summary>
    /// Screen height, in pixels, that the layouts are written for.
    /// </summary>
    private const float DesignHeight = 960f;

    public static float ScreenHeightCoefficient
    {
        get { return Screen.height / DesignHeight; }
    }

    public static bool RandomBool
    {
        get { return Random.Range(0, 2) == 1; }
    }

    public static float ScaleScalar(float value)
    {
        return value * ScreenHeightCoefficient;
    }

    /// <summary>
    /// Scales every value by the screen coefficient; a true flag measures that axis from the screen
    /// centre and centres the rect on it. Example: on a 640 wide screen, x 0 and width 200 with
    /// centerX give x 220.
    /// </summary>
    public static Rect ScaledRect(float x, float y, float width, float height, bool centerX = false, bool centerY = false)
    {
        var rect = new Rect(ScaleScalar(x), ScaleScalar(y), ScaleScalar(width), ScaleScalar(height));

        if (centerX)
            rect.x += (Screen.width - rect.width) / 2;
        if (centerY)
            rect.y += (Screen.height - rect.height) / 2;

        return rect;
    }

    public static Rect ScaleRect(Rect rect, bool centerX = false, bool centerY = false)
    {
        return ScaledRect(rect.x, rect.y, rect.width, rect.height, centerX, centerY);
    }

    /// <summary>
    /// Touch y grows upwards from the bottom of the screen, GUI y downwards from the top.
    /// </summary>
    public static bool IsInsideRect(Vector2 touch, Rect guiRect)
    {
        return guiRect.Contains(new Vector2(touch.x, Screen.height - touch.y));
    }

    public static Vector3 GetScaledMeshSize(GameObject obj)
    {
        return Vector3.Scale(obj.GetComponent<MeshFilter>().mesh.bounds.size, obj.transform.localScale);
    }

    public static void SetFont(this GUIText text, Font font)
    {
        text.font = font;
    }
}
