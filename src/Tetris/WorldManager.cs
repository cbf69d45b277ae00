using UnityEngine;

namespace Tetris
{
    /// <summary>
    /// The field game: a main block falls down the field, moves left or right, drops, lands and
    /// merges with equal blocks below it into the next power of two.
    /// </summary>
    public class WorldManager : MonoSingleton<WorldManager>
    {
        /// <summary>
        /// One cell of the field (or the main block); _value is the power of two, 0 an empty cell
        /// </summary>
        [System.Serializable]
        public class Block
        {
            public Transform _transform;
            public UISprite _sprite;
            public UILabel _label;
            public TweenScale _tweenScale;
            public int _xPos;
            public int _yPos;
            public int _value;
        }

        #region переменные

        /// <summary>
        /// Distance between cells in the field's local space
        /// </summary>
        private const float CELL_SIZE = 200f;

        /// <summary>
        /// Block prefab: UISprite and TweenScale on the root, a UILabel on child 0
        /// </summary>
        [SerializeField]
        private GameObject _blockPrefab;

        /// <summary>
        /// Parent of the cells and the main block
        /// </summary>
        [SerializeField]
        private Transform _fieldParent;

        [SerializeField]
        private int _fieldColumns = 5;

        [SerializeField]
        private int _fieldRows = 7;

        /// <summary>
        /// Rows per second at the start of a field
        /// </summary>
        [SerializeField]
        private float _speedInitial = 1f;

        /// <summary>
        /// Landed blocks before the first speed rise
        /// </summary>
        [SerializeField]
        private int _speedIncreaseStart = 10;

        /// <summary>
        /// Landed blocks between later speed rises
        /// </summary>
        [SerializeField]
        private int _speedIncreseSteps = 5;

        [SerializeField]
        private float _speedMax = 4f;

        [SerializeField]
        private float _speedAdditionValue = 0.25f;

        /// <summary>
        /// Rows per second of a drop
        /// </summary>
        [SerializeField]
        private float _dropSpeed = 30f;

        [SerializeField]
        private string _skinName;

        [SerializeField]
        private int _skinNumber;

        public bool _continueGame;

        private Block[,] _blocks = new Block[0, 0];
        private Block _mainBlock;
        private float _speed;
        private int _blocksToSpeedUp;
        private float _fallTimer;
        private bool _dropping;

        public int FieldColumns { get { return _fieldColumns; } set { _fieldColumns = value; } }
        public int FieldRows { get { return _fieldRows; } set { _fieldRows = value; } }
        public float SpeedInitial { get { return _speedInitial; } set { _speedInitial = value; } }
        public int SpeedIncreaseStart { get { return _speedIncreaseStart; } set { _speedIncreaseStart = value; } }
        public int SpeedIncreseSteps { get { return _speedIncreseSteps; } set { _speedIncreseSteps = value; } }
        public float SpeedMax { get { return _speedMax; } set { _speedMax = value; } }
        public float SpeedAdditionValue { get { return _speedAdditionValue; } set { _speedAdditionValue = value; } }
        public string SkinName { get { return _skinName; } set { _skinName = value; } }
        public int SkinNumber { get { return _skinNumber; } set { _skinNumber = value; } }
        public Block MainBlock { get { return _mainBlock; } }
        #endregion

        #region логика

        public override void Init()
        {
            base.Init();

            _mainBlock = CreateBlock(0, 0);
            _mainBlock._transform.gameObject.SetActive(false);
        }

        void Start()
        {
            // Built here so the field has the size DebugSettings loaded
            RegenerateField();
        }

        void Update()
        {
            if (!_mainBlock._transform.gameObject.activeSelf ||
                (!_dropping && GameController.Instance.GameState != EGameState.Game))
            {
                return;
            }

            float stepTime = 1f / (_dropping ? _dropSpeed : _speed);
            _fallTimer += Time.deltaTime;
            if (_fallTimer < stepTime)
            {
                return;
            }
            _fallTimer -= stepTime;

            int row = _mainBlock._yPos - 1;
            if (row < 0 || _blocks[row, _mainBlock._xPos]._value != 0)
            {
                LandMainBlock();
                return;
            }
            _mainBlock._yPos = row;
            PlaceMainBlock();
        }

        /// <summary>
        /// A new main block of 2, 4 or 8 in the middle of the top row; a taken cell ends the game
        /// </summary>
        public void GenerateMainBlock()
        {
            int column = FieldColumns / 2;
            int row = FieldRows - 1;
            if (_blocks[row, column]._value != 0)
            {
                GUIGameOver.Instance.GameOver();
                return;
            }

            _mainBlock._value = Random.Range(1, 4);
            _mainBlock._xPos = column;
            _mainBlock._yPos = row;
            ShowBlock(_mainBlock);
            PlaceMainBlock();
            _mainBlock._tweenScale.ResetToBeginning();
            _mainBlock._tweenScale.PlayForward();
            _dropping = false;
            _fallTimer = 0f;
        }

        /// <summary>
        /// Moves the main block one column when that cell is free
        /// </summary>
        public void TurnMainBlock(int direction)
        {
            int column = _mainBlock._xPos + direction;
            if (GameController.Instance.GameState != EGameState.Game || _dropping ||
                column < 0 || column >= FieldColumns || _blocks[_mainBlock._yPos, column]._value != 0)
            {
                return;
            }

            _mainBlock._xPos = column;
            PlaceMainBlock();
            SoundController.Instance.PlayClip(SoundController.ESoundClipID.EBlockPlace);
        }

        public void DropDownMainBlock()
        {
            _dropping = true;
        }

        /// <summary>
        /// A new empty field of the current size
        /// </summary>
        public void RegenerateField()
        {
            LoadField(new int[FieldRows, FieldColumns]);
        }

        /// <summary>
        /// A new field of the current size with the given values; in the game, a new main block
        /// </summary>
        public void LoadField(int[,] values)
        {
            foreach (Block block in _blocks)
            {
                Destroy(block._transform.gameObject);
            }

            _blocks = new Block[FieldRows, FieldColumns];
            for (int row = 0; row < FieldRows; row++)
            {
                for (int column = 0; column < FieldColumns; column++)
                {
                    _blocks[row, column] = CreateBlock(row, column);
                    _blocks[row, column]._value = values[row, column];
                    ShowBlock(_blocks[row, column]);
                }
            }

            _mainBlock._transform.gameObject.SetActive(false);
            _dropping = false;
            _speed = SpeedInitial;
            _blocksToSpeedUp = SpeedIncreaseStart;

            if (GameController.Instance.GameState == EGameState.Game)
            {
                GenerateMainBlock();
            }
        }

        /// <summary>
        /// Clears the tutorial's blocks; play goes on
        /// </summary>
        public void EndTutorial()
        {
            RegenerateField();
        }

        /// <summary>
        /// Fills the bottom row with 8192
        /// </summary>
        public void DebugSetValueBlockOnField()
        {
            for (int column = 0; column < FieldColumns; column++)
            {
                _blocks[0, column]._value = 13;
                ShowBlock(_blocks[0, column]);
            }
        }

        /// <summary>
        /// The main block's value goes to its cell, equal blocks below merge, then the next block
        /// </summary>
        private void LandMainBlock()
        {
            int row = _mainBlock._yPos;
            int column = _mainBlock._xPos;
            _dropping = false;
            _mainBlock._transform.gameObject.SetActive(false);
            _blocks[row, column]._value = _mainBlock._value;

            while (row > 0 && _blocks[row - 1, column]._value == _blocks[row, column]._value)
            {
                _blocks[row - 1, column]._value++;
                _blocks[row, column]._value = 0;
                ShowBlock(_blocks[row, column]);
                row--;
                GUIController.Instance.Score += 1 << _blocks[row, column]._value;
                GUIController.Instance.UpdateScore();
            }
            ShowBlock(_blocks[row, column]);
            SoundController.Instance.PlayClip(SoundController.ESoundClipID.EBlockPlace);

            // Speed rises after SpeedIncreaseStart landings, then every SpeedIncreseSteps
            if (--_blocksToSpeedUp <= 0)
            {
                _speed = Mathf.Min(_speed + SpeedAdditionValue, SpeedMax);
                _blocksToSpeedUp = SpeedIncreseSteps;
            }

            if (GameController.Instance.GameState == EGameState.Game)
            {
                SaveGameProcess.Instance.SaveGame(_blocks);
                GenerateMainBlock();
            }
        }

        private Block CreateBlock(int row, int column)
        {
            GameObject cell = Instantiate(_blockPrefab, _fieldParent);
            Block block = new Block();
            block._transform = cell.transform;
            block._sprite = cell.GetComponent<UISprite>();
            block._tweenScale = cell.GetComponent<TweenScale>();
            block._label = cell.transform.GetChild(0).GetComponent<UILabel>();
            block._xPos = column;
            block._yPos = row;
            block._transform.localPosition = new Vector3(column * CELL_SIZE, row * CELL_SIZE, 0f);
            return block;
        }

        private void PlaceMainBlock()
        {
            _mainBlock._transform.localPosition = new Vector3(_mainBlock._xPos * CELL_SIZE, _mainBlock._yPos * CELL_SIZE, 0f);
        }

        /// <summary>
        /// Shows a block's value (colour, skin, number); an empty one is hidden
        /// </summary>
        private void ShowBlock(Block block)
        {
            block._transform.gameObject.SetActive(block._value != 0);
            if (block._value == 0)
            {
                return;
            }

            Color[] colors = ColorManager.Instance._blockColors;
            block._sprite.color = colors[Mathf.Min(block._value, colors.Length) - 1];
            block._sprite.mainTexture = SkinManagerNGUI.Instance.GetSkinTexture(SkinNumber);
            block._label.text = (1 << block._value).ToString();
            // Label colours as the tutorial sets them: _guiColors[1] on "2", white on "8"
            block._label.color = block._value < 3 ? ColorManager.Instance._guiColors[1] : Color.white;
        }
        #endregion
    }
}
