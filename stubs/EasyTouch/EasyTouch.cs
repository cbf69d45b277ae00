// Stand-in for the EasyTouch gesture plug-in: turns the engine's mouse input into touch and swipe events.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 startPosition;
        public Vector2 position;
        public EasyTouch.SwipeDirection swipe;
    }

    public class EasyTouch : MonoBehaviour
    {
        public enum SwipeDirection { Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight }

        public delegate void GestureHandler(Gesture gesture);

        public static event GestureHandler On_TouchStart;
        public static event GestureHandler On_SwipeStart;
        public static event GestureHandler On_Swipe;
        public static event GestureHandler On_SwipeEnd;

        /// <summary>Directions by 45-degree sector, counter-clockwise from the right.</summary>
        private static readonly SwipeDirection[] Sectors =
        {
            SwipeDirection.Right, SwipeDirection.UpRight, SwipeDirection.Up, SwipeDirection.UpLeft,
            SwipeDirection.Left, SwipeDirection.DownLeft, SwipeDirection.Down, SwipeDirection.DownRight
        };

        private bool _touching;
        private bool _swiping;
        private Vector2 _start;
        private Vector2 _last;

        static EasyTouch()
        {
            EngineLoop.Restarting += () =>
            {
                On_TouchStart = null;
                On_SwipeStart = null;
                On_Swipe = null;
                On_SwipeEnd = null;
            };
        }

        private void Update()
        {
            // Only the left mouse button is read, as one finger, so the plug-in's two-finger
            // gestures never occur.
            Vector2 position = Input.mousePosition;
            bool held = Input.GetMouseButton(0);
            if (held && !_touching)
            {
                _touching = true;
                _swiping = false;
                _start = position;
                Raise(On_TouchStart, position);
            }
            else if (held)
            {
                float dx = position.x - _start.x;
                float dy = position.y - _start.y;
                // A swipe starts past a fixed 10 pixels from the touch's start (100 is its
                // square); a move of (6, 8) is exactly 10 and is not enough.
                if (!_swiping && dx * dx + dy * dy > 100f)
                {
                    _swiping = true;
                    Raise(On_SwipeStart, position);
                }
                if (_swiping && (position.x != _last.x || position.y != _last.y))
                {
                    Raise(On_Swipe, position);
                }
            }
            else if (_touching)
            {
                _touching = false;
                if (_swiping)
                {
                    Raise(On_SwipeEnd, position);
                }
            }
            _last = position;
        }

        private void Raise(GestureHandler handler, Vector2 position)
        {
            if (handler == null)
            {
                return;
            }
            double angle = System.Math.Atan2(position.y - _start.y, position.x - _start.x);
            int sector = (int)System.Math.Round(angle / (System.Math.PI / 4));
            handler(new Gesture { startPosition = _start, position = position, swipe = Sectors[(sector + 8) % 8] });
        }
    }
}
