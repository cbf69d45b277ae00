// Stand-in for the Ketchapp promo plug-in: a fetched promo square shown at a place on screen.
using UnityEngine;

public static class KetchappPromo
{
    private static bool _fetched;
    private static bool _shown;

    static KetchappPromo()
    {
        EngineLoop.Restarting += () => _fetched = _shown = false;
    }

    public static void FetchKetchappSquare()
    {
        _fetched = true;
    }

    public static void ShowKetchappSquare(float x, float y)
    {
        if (!_fetched)
        {
            return;
        }
        _fetched = false;
        _shown = true;
        Debug.Log("[Ketchapp] promo square shown at (" + x + ", " + y + ")");
    }

    public static void RemoveKetchappSquare()
    {
        if (_shown)
        {
            _shown = false;
            Debug.Log("[Ketchapp] promo square removed");
        }
    }
}
