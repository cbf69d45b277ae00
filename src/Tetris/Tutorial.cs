/*
 * Runs a scripted first-run tutorial as a step machine driven by NextStep and TurnMainBlock input
 * calls. Each step places the main and ghost blocks, animates a hint finger with tweens and shows
 * a localized hint. The timed steps then tick a check sprite and advance _currentStep, while
 * _stepInProgress makes NextStep ignore input. The player first moves a block left to column 0 and
 * drops it, then moves another right to column 4 and drops it. After that the game state switches
 * to play, and Step8 stores 0 under FirstRun. Init defers Initialize by half a second, and
 * StartTutorial needs the check sprites that Initialize collects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using HeavyDutyInspector;

namespace Tetris {
	public class Tutorial : MonoSingleton<Tutorial> {

		[SerializeField]
		[Comment("Главный блок",CommentType.Info)]
		private WorldManager.Block _mainBlock;

		[Comment("Прозрачный блок",CommentType.Info)]
		[SerializeField]
		private WorldManager.Block _ghostBlock;

		[SerializeField]
		[Comment("Контейнер галочек",CommentType.Info)]
		private Transform _checksParent;
		/// <summary>
		/// Filled by Initialize from the children of _checksParent in sibling order. Steps 2, 3, 5
		/// and 6 tick indices 0 to 3, so at least four children are needed.
		/// </summary>
		private UISprite[] _checkSprites;

		[Comment("Контейнер пальца",CommentType.Info)]
		[SerializeField]
		private UIWidget _fingerContainer;
		/// <summary>
		/// Taken from the finger container itself. The scale tween comes from its first child and
		/// the alpha tween from its second, so that child order matters.
		/// </summary>
		private TweenPosition _fingerTweenPosition;
		private TweenScale _fingerTweenScale;
		private TweenAlpha _fingerTweenAlpha;

		[SerializeField]
		[Comment("лоейбл подсказки",CommentType.Info)]
		private UILabel _descriptionLabel;

		[Comment("Ключи локализации для подсказки",CommentType.Info)]
		[SerializeField]
		private string _localizeStep1;
		[SerializeField]
		private string _localizeStep2;
		[SerializeField]
		private string _localizeStep3;

		[ComplexHeader("Настройки первого шага",Style.Box,Alignment.Center,ColorEnum.White, ColorEnum.Magenta)]
		[Comment("Позиция движения пальца от и до",CommentType.Info)]
		[SerializeField]
		private Vector3 _step1From;
		[SerializeField]
		private Vector3 _step1To;

		[ComplexHeader("Настройки четвёртого шага",Style.Box,Alignment.Center,ColorEnum.White, ColorEnum.Magenta)]
		[Comment("Позиция движения пальца от и до",CommentType.Info)]
		[SerializeField]
		private Vector3 _step4From;
		[SerializeField]
		private Vector3 _step4To;

		/// <summary>
		/// Selects the case in NextStep, running from 0 to 7. Most steps raise it by one. Step3 and
		/// Step6 raise it and then chain into Step4 and Step7, and Step8 leaves it unchanged.
		/// </summary>
		[SerializeField]
		private int _currentStep;
		private int _subStep;

		/// <summary>
		/// Set by Steps 2, 3, 5 and 6 and cleared at the end of Steps 2, 4, 5 and 7. As a result,
		/// the chained Step4 and Step7 run with input still blocked.
		/// </summary>
		public bool _stepInProgress{ get; private set; }

		public override void Init() {
			base.Init ();

			// Invoke finds the method by name, so this string must match Initialize. _mainBlock
			// and the tween fields are unset until the delay passes.
			Invoke ("Initialize", 0.5f);
		}

		void Initialize() {
			_checkSprites = new UISprite[_checksParent.childCount];
			for (int i = 0; i < _checksParent.childCount; i++) {
				_checkSprites [i] = _checksParent.GetChild (i).GetComponent<UISprite> ();
			}

			_fingerTweenPosition = _fingerContainer.GetComponent<TweenPosition> ();
			_fingerTweenScale = _fingerContainer.transform.GetChild (0).GetComponent<TweenScale> ();
			_fingerTweenAlpha = _fingerContainer.transform.GetChild (1).GetComponent<TweenAlpha> ();

			// Replaces any block assigned in the inspector with WorldManager's main block.
			_mainBlock = WorldManager.Instance.MainBlock;
		}

		public void StartTutorial() {
			foreach (UISprite uiSprite in _checkSprites) {
				uiSprite.color = ColorManager.Instance._TutorialColors [0];
			}

			_stepInProgress = false;
			_currentStep = 0;
		}

		public void NextStep(int direction) {
			if (_stepInProgress) {
				return;
			}

			switch (_currentStep) {
			case 0:
				Step1 ();
				break;
			case 1:
				// Step2 starts only after a left input arrives while the block sits in column 0.
				// Every other input at this step is ignored.
				if (direction == -1 && _mainBlock._xPos == 0) {
					StartCoroutine (Step2 ());
				}
				break;
			case 2:
				if (direction == 0) {
					StartCoroutine (Step3 ());
				}
				break;
			case 3:
				StartCoroutine (Step4 ());
				break;
			case 4:
				// Column 4 is the rightmost column that TurnMainBlock allows.
				if (direction == 1 && _mainBlock._xPos == 4) {
					StartCoroutine (Step5 ());
				}
				break;
			case 5:
				if (direction == 0) {
					StartCoroutine (Step6 ());
				}
				break;
			case 6:
				StartCoroutine (Step7 ());
				break;
			case 7:
				Step8 ();
				break;
			}
		}

		private void Step1() {
			WorldManager.Instance.GenerateMainBlock ();

			_fingerContainer.alpha = 1f;
			_fingerTweenPosition.from = _step1From;
			_fingerTweenPosition.to = _step1To;

			_ghostBlock._transform.localPosition = new Vector3 (-400, 440, 0f);
			_ghostBlock._sprite.color = ColorManager.Instance._blockColors [0];
			_ghostBlock._sprite.mainTexture = SkinManagerNGUI.Instance.GetSkinTexture (WorldManager.Instance.SkinNumber);
			_ghostBlock._sprite.alpha = 0.5f;
			_ghostBlock._value = 1;
			_ghostBlock._label.text = "2";
			_ghostBlock._transform.GetComponent<TutorialGhostBlock> ().StartMoveLeft ();

			_mainBlock._sprite.color = ColorManager.Instance._blockColors [0];
			_mainBlock._value = 1;
			_mainBlock._label.text = "2";
			_mainBlock._label.color = ColorManager.Instance._guiColors [1];
			_mainBlock._xPos = 2;
			_mainBlock._yPos = 6;

			_descriptionLabel.text = ScriptLocalization.Get(_localizeStep1);
			_descriptionLabel.alpha = 1f;

			_subStep = 2;
			_currentStep++;
		}

		IEnumerator Step2() {
			_stepInProgress = true;

			_ghostBlock._sprite.color = Color.clear;
			_ghostBlock._transform.GetComponent<TutorialGhostBlock> ().StopMove ();
			_fingerContainer.alpha = 0f;
			_fingerTweenPosition.enabled = false;
			_descriptionLabel.alpha = 0f;
			yield return new WaitForSeconds (0.25f);
			 
			SoundController.Instance.PlayClip (SoundController.ESoundClipID.EUI);
			_checkSprites [0].color = ColorManager.Instance._TutorialColors [1];
			yield return new WaitForSeconds (0.25f);
			// Column 0 × 200 = 0 and row 6 × 200 = 1200, the same placement formula that
			// TurnMainBlock uses.
			_mainBlock._transform.localPosition = new Vector3 (0f, 1200f, 0f);
			yield return new WaitForSeconds (0.25f);
			_fingerContainer.transform.localPosition = new Vector3(150f,-255f,0f);
			_fingerContainer.alpha = 1f;
			// Starts the tap hint on the finger's children. Step3 disables these tweens again and
			// zeroes the alpha.
			_fingerTweenScale.Toggle ();
			_fingerTweenAlpha.Toggle ();
			_descriptionLabel.text = ScriptLocalization.Get(_localizeStep2);
			_descriptionLabel.alpha = 1f;
			_currentStep++;
			_stepInProgress = false;
		}

		IEnumerator Step3() {
			_stepInProgress = true;
			_fingerTweenScale.enabled = false;
			_fingerTweenAlpha.enabled = false;
			_fingerTweenAlpha.value = 0f;
			_fingerContainer.alpha = 0f;
			_descriptionLabel.alpha = 0f;
			WorldManager.Instance.DropDownMainBlock ();
			// The second check is ticked 1.25 seconds after the drop.
			yield return new WaitForSeconds (1.25f);
			SoundController.Instance.PlayClip (SoundController.ESoundClipID.EUI);
			_checkSprites [1].color = ColorManager.Instance._TutorialColors [1];
			yield return new WaitForSeconds (0.25f);
			_currentStep++;
			// Chains directly into Step4 without clearing _stepInProgress, so input stays blocked
			// until Step4 finishes.
			StartCoroutine (Step4 ());
		}

		IEnumerator Step4() {
			yield return new WaitForSeconds (0.25f);
			_fingerContainer.alpha = 1f;
			_fingerTweenPosition.from = _step4From;
			_fingerTweenPosition.to = _step4To;

			_ghostBlock._transform.localPosition = new Vector3 (400, 440, 0f);
			_ghostBlock._sprite.color = ColorManager.Instance._blockColors [2];
			_ghostBlock._sprite.alpha = 0.5f;
			_ghostBlock._value = 3;
			_ghostBlock._label.color = Color.white;
			_ghostBlock._label.text = "8";
			_ghostBlock._transform.GetComponent<TutorialGhostBlock> ().StartMoveRight ();

			WorldManager.Instance.GenerateMainBlock ();

			_mainBlock._tweenScale.ResetToBeginning ();
			_mainBlock._tweenScale.PlayForward ();
			_mainBlock._sprite.color = ColorManager.Instance._blockColors [2];
			_mainBlock._value = 3;
			_mainBlock._label.text = "8";
			_mainBlock._label.color = Color.white;
			_mainBlock._xPos = 2;
			_mainBlock._yPos = 6;

			// The second move reuses the first step's hint text.
			_descriptionLabel.text = ScriptLocalization.Get(_localizeStep1);
			_descriptionLabel.alpha = 1f;
			_subStep = 2;
			yield return new WaitForSeconds (0.50f);
			_currentStep++;
			_stepInProgress = false;
		}

		IEnumerator Step5() {
			_stepInProgress = true;

			_ghostBlock._sprite.color = Color.clear;
			_ghostBlock._transform.GetComponent<TutorialGhostBlock> ().StopMove ();
			_fingerTweenPosition.enabled = false;
			_fingerContainer.alpha = 0f;
			_descriptionLabel.alpha = 0f;
			yield return new WaitForSeconds (0.25f);
 
			SoundController.Instance.PlayClip (SoundController.ESoundClipID.EUI);
			_checkSprites [2].color = ColorManager.Instance._TutorialColors [1];
			yield return new WaitForSeconds (0.25f);
			// Column 4 × 200 = 800 and row 6 × 200 = 1200.
			_mainBlock._transform.localPosition = new Vector3 (800f, 1200f, 0f);
			yield return new WaitForSeconds (0.25f);
			_fingerContainer.transform.localPosition = new Vector3(150f,-255f,0f);
			_fingerContainer.alpha = 1f;
			_fingerTweenScale.Toggle ();
			_fingerTweenAlpha.Toggle ();
			_descriptionLabel.text = ScriptLocalization.Get(_localizeStep2);
			_descriptionLabel.alpha = 1f;
			_currentStep++;
			_stepInProgress = false;
		}

		IEnumerator Step6() {
			_stepInProgress = true;
			_fingerTweenScale.enabled = false;
			_fingerTweenAlpha.enabled = false;
			_fingerTweenAlpha.value = 0f;
			_fingerContainer.alpha = 0f;
			_descriptionLabel.alpha = 0f;
			WorldManager.Instance.DropDownMainBlock ();
			yield return new WaitForSeconds (1.25f);
			SoundController.Instance.PlayClip (SoundController.ESoundClipID.EUI);
			_checkSprites [3].color = ColorManager.Instance._TutorialColors [1];
			_currentStep++;
			// Like Step3, this chains into Step7 with input still blocked.
			StartCoroutine (Step7 ());
		}

		IEnumerator Step7() {
			yield return new WaitForSeconds (0.25f);
			_descriptionLabel.alpha = 1f;
			_descriptionLabel.text = ScriptLocalization.Get(_localizeStep3);
			yield return new WaitForSeconds (0.25f);
			// Switches to normal play before WorldManager and GUIAnimator end the tutorial.
			GameController.Instance.GameState  = EGameState.Game;
			WorldManager.Instance.EndTutorial ();
			GUIAnimator.Instance.EndTutorial ();
			_currentStep++;
			_stepInProgress = false;
		}

		void Step8() {
			SavingData.SetData("FirstRun", 0);
			_descriptionLabel.alpha = 0f;
		}

		public void TurnMainBlock(int direction) {
			// The block moves only during steps 1 and 4. With directions of -1 or 1, left is
			// allowed from column 1 and right up to column 3, which keeps xPos within 0..4.
			// Example: xPos 3 with direction 1 gives 4, placed at x 800 and y 1200 for yPos 6.
			if ((_currentStep == 1 || _currentStep == 4) && 
				((direction < 0 && _mainBlock._xPos > 0) || (direction > 0 && _mainBlock._xPos <= 3))) {
				_mainBlock._xPos += direction;
				_mainBlock._transform.localPosition = new Vector3 (_mainBlock._xPos * 200, _mainBlock._yPos * 200, 0);
				SoundController.Instance.PlayClip (SoundController.ESoundClipID.EBlockPlace);
			}
		}
	}
}
