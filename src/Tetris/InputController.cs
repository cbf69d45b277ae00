/*
 * Turns arrow keys, taps and EasyTouch swipes into block rotations and drops during play, and into
 * tutorial steps during the tutorial. The swipe handlers and LateUpdate share _isLongSwipe. A drag
 * that already rotated the block, or a swipe that ended in an action, suppresses the tap-drop on
 * release, and each new touch clears the flag. _clickOnButton is set through OnClickOnButton and
 * swallows the next release, so pressing a UI button does not also drop the block. Init must run
 * before LateUpdate, because LateUpdate reads the cached GameController.
 */
using System;
using UnityEngine;
using HedgehogTeam.EasyTouch;
using HeavyDutyInspector;
using Tetris;
using Object = UnityEngine.Object;

namespace Tetris
{
	public class InputController : MonoSingleton<InputController>
	{
		#region Unity лапки
		#region  освновные публичные свойства класса

		/// <summary>
		/// Horizontal distance a drag must travel past the current anchor before each further
		/// rotation during one swipe.
		/// </summary>
		[SerializeField]
		[Comment( "Удельное расстояние для длинного свайпа", CommentType.Info)]
		float _swipeDeltaPosition = 200f;
		public float SwipeDeltaPosition { set { _swipeDeltaPosition = value; } }

		#endregion
		#region  освновные закрытые свойства класса
		int fingerIndex = 0;
		GameController _gameController = null;

		/// <summary>
		/// Anchor x for drag rotations. It is set at swipe start and moved to the finger each time
		/// a rotation fires.
		/// </summary>
		float _swipeLastPosition = 0f;
		bool _isLongSwipe = false;
		bool _clickOnButton = false;
		#endregion

		#region события скрипта (Monobehaviur)
		public override void Init()
		{
			base.Init();
			_gameController = GameController.Instance;
		}

		void OnEnable()
		{
			EasyTouch.On_SwipeStart += On_SwipeStart;
			EasyTouch.On_Swipe += On_Swipe;
			EasyTouch.On_SwipeEnd += On_SwipeEnd;

			EasyTouch.On_TouchStart += On_TouchStart;
		}

		void OnDisable()
		{
			EasyTouch.On_SwipeStart -= On_SwipeStart;
			EasyTouch.On_Swipe -= On_Swipe;
			EasyTouch.On_SwipeEnd -= On_SwipeEnd;

			EasyTouch.On_TouchStart -= On_TouchStart;
		}

		/// <summary>
		/// Unsubscribing again after OnDisable is harmless, because removing a handler that is not
		/// attached leaves the event unchanged.
		/// </summary>
		void OnDestroy()
		{
			EasyTouch.On_SwipeStart -= On_SwipeStart;
			EasyTouch.On_Swipe -= On_Swipe;
			EasyTouch.On_SwipeEnd -= On_SwipeEnd;

			EasyTouch.On_TouchStart -= On_TouchStart;
		}

		public void OnClickOnButton()
		{
			_clickOnButton = true;
		}

		/// <summary>
		/// Left and right are exclusive within a frame, so left wins when both are pressed. Down is
		/// checked separately and can drop in the same frame.
		/// </summary>
		void LateUpdate()
		{
			if (_gameController.GameState == EGameState.Game)
			{
				if (Input.GetKeyDown(KeyCode.LeftArrow))
				{
					WorldManager.Instance.TurnMainBlock(-1);

				}
				else
				{
					if (Input.GetKeyDown(KeyCode.RightArrow))
					{
						WorldManager.Instance.TurnMainBlock(1);
					}
				}
				if (Input.GetKeyDown(KeyCode.DownArrow))
				{
					WorldManager.Instance.DropDownMainBlock();
				}

				// A release counts as a tap only if no swipe action happened since the touch
				// began. A pending button click consumes the release and returns before the drop.
				if (_isLongSwipe == false && Input.GetMouseButtonUp(0))
				{
					if (_clickOnButton == true)
					{
						_clickOnButton = false;
						return;
					}
					WorldManager.Instance.DropDownMainBlock();
				}
			}
			else if (_gameController.GameState == EGameState.Tutorial)
			{
				// In the tutorial a tap advances with step argument 0, while swipe ends pass -1 or
				// 1.
				if (_isLongSwipe == false && Input.GetMouseButtonUp(0))
				{
					Tutorial.Instance.NextStep(0);
				}
			}
		}
		#endregion

		#region закрытые методы
		#endregion

		#region события сторонних систем, событие соц сети ,плагина. GC, AssetBoundles, WWW
		#endregion

		#region обработчики событий GUI(Input,Button)
		#region    инпут от жестов easy touch

		/// <summary>
		/// Clears the flag at every touch, so each new touch can count as a tap again.
		/// </summary>
		void On_TouchStart(Gesture gesture)
		{
			_isLongSwipe = false;
		}

		void On_SwipeStart(Gesture gesture)
		{
			_swipeLastPosition = gesture.startPosition.x;
			_isLongSwipe = false;
		}

		/// <summary>
		/// Rotates once per _swipeDeltaPosition of travel while the finger moves, so one long drag
		/// can rotate several times. Example with delta 200, starting at x 500 and moving left: a
		/// turn fires at x 299, the anchor moves to 299, and the next turn needs x below 99.
		/// </summary>
		void On_Swipe(Gesture gesture)
		{
			if (_gameController.GameState == EGameState.Game)
			{
				// No rotation while UIButton.current is set, so dragging on a button does not turn
				// the block.
				if (UIButton.current != null) return;

				switch (gesture.swipe)
				{
					case EasyTouch.SwipeDirection.UpLeft:
					case EasyTouch.SwipeDirection.DownLeft:
					case EasyTouch.SwipeDirection.Left:
						if (gesture.position.x < _swipeLastPosition - _swipeDeltaPosition)
						{
							_swipeLastPosition = gesture.position.x;
							WorldManager.Instance.TurnMainBlock(-1);
							_isLongSwipe = true;
						}
						break;

					case EasyTouch.SwipeDirection.UpRight:
					case EasyTouch.SwipeDirection.DownRight:
					case EasyTouch.SwipeDirection.Right:
						if (gesture.position.x > _swipeLastPosition + _swipeDeltaPosition)
						{
							_swipeLastPosition = gesture.position.x;
							WorldManager.Instance.TurnMainBlock(1);
							_isLongSwipe = true;
						}
						break;
				}
			}
			else if (_gameController.GameState == EGameState.Tutorial)
			{
				// Tutorial rotations wait until the current step has finished.
				if (Tutorial.Instance._stepInProgress == true) return;
				if (UIButton.current != null) return;

				switch (gesture.swipe)
				{
					case EasyTouch.SwipeDirection.UpLeft:
					case EasyTouch.SwipeDirection.DownLeft:
					case EasyTouch.SwipeDirection.Left:
						if (gesture.position.x < _swipeLastPosition - _swipeDeltaPosition)
						{
							_swipeLastPosition = gesture.position.x;
							Tutorial.Instance.TurnMainBlock(-1);
							_isLongSwipe = true;
						}
						break;

					case EasyTouch.SwipeDirection.UpRight:
					case EasyTouch.SwipeDirection.DownRight:
					case EasyTouch.SwipeDirection.Right:
						if (gesture.position.x > _swipeLastPosition + _swipeDeltaPosition)
						{
							_swipeLastPosition = gesture.position.x;
							Tutorial.Instance.TurnMainBlock(1);
							_isLongSwipe = true;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Short swipes act only at their end, and only if the drag has not already rotated the
		/// block. Each action sets _isLongSwipe, so the release check in LateUpdate does not also
		/// drop the block.
		/// </summary>
		void On_SwipeEnd(Gesture gesture)
		{
			if (_gameController.GameState == EGameState.Game)
			{
				// Если был длинный свайп, то выходим
				if (_isLongSwipe == false)
				{
					if (_clickOnButton == true)
					{
						_clickOnButton = false;
						return;
					}

					switch (gesture.swipe)
					{
						case EasyTouch.SwipeDirection.UpLeft:
						case EasyTouch.SwipeDirection.DownLeft:
						case EasyTouch.SwipeDirection.Left:
							WorldManager.Instance.TurnMainBlock(-1);
							_isLongSwipe = true;
							break;

						case EasyTouch.SwipeDirection.UpRight:
						case EasyTouch.SwipeDirection.DownRight:
						case EasyTouch.SwipeDirection.Right:
							WorldManager.Instance.TurnMainBlock(1);
							_isLongSwipe = true;
							break;

						// Only a straight down swipe drops the block. Diagonal down swipes fall
						// into the rotation cases above.
						case EasyTouch.SwipeDirection.Down:
							WorldManager.Instance.DropDownMainBlock();
							_isLongSwipe = true;
							break;
					}
				}
			}
			else if (_gameController.GameState == EGameState.Tutorial)
			{
				// Tutorial swipe ends do not check _isLongSwipe, so a drag that already turned the
				// block also advances the step.
				if (Tutorial.Instance._stepInProgress == true) return;
				switch (gesture.swipe)
				{
					case EasyTouch.SwipeDirection.UpLeft:
					case EasyTouch.SwipeDirection.DownLeft:
					case EasyTouch.SwipeDirection.Left:
						Tutorial.Instance.NextStep(-1);
						_isLongSwipe = true;
						break;

					case EasyTouch.SwipeDirection.UpRight:
					case EasyTouch.SwipeDirection.DownRight:
					case EasyTouch.SwipeDirection.Right:
						Tutorial.Instance.NextStep(1);
						_isLongSwipe = true;
						break;
				}
			}
		}
		#endregion
		#endregion
		#endregion
	}
}
