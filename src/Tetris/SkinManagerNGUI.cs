using System;
using UnityEngine;

namespace Tetris
{
    /// <summary>
    /// Скины блоков: the open list, the new-skin purchase and the menu's big button
    /// </summary>
    public class SkinManagerNGUI : MonoSingleton<SkinManagerNGUI>
    {
        #region переменные

        [SerializeField]
        private Texture[] _skinTextures;
        [SerializeField]
        private string[] _skinNames;

        /// <summary>
        /// Цена нового скина в монетах
        /// </summary>
        [SerializeField]
        private int _newSkinPrice = 200;

        /// <summary>
        /// Большие кнопки меню: new skin or video reward
        /// </summary>
        [SerializeField]
        private GameObject _newSkinButton;
        [SerializeField]
        private GameObject _videoRewardButton;

        private bool[] _openSkins;

        /// <summary>
        /// Coins reach the price and a skin is still closed
        /// </summary>
        public bool NewSkinAvailable
        {
            get { return SavingData.GetData("Coins") >= _newSkinPrice && Array.IndexOf(_openSkins, false) >= 0; }
        }
        #endregion

        public override void Init()
        {
            base.Init();
            LoadOpenSkins();
            SwitshBigButtons();
        }

        /// <summary>
        /// Читаем список открытых скинов ("1,0,0,...")
        /// </summary>
        private void LoadOpenSkins()
        {
            _openSkins = Array.ConvertAll(SavingData.GetStringData("OpenSkins").Split(','), s => s == "1");
        }

        public Texture GetSkinTexture(int number)
        {
            return _skinTextures[number];
        }

        public void SwitshBigButtons()
        {
            bool available = NewSkinAvailable;
            _newSkinButton.SetActive(available);
            _videoRewardButton.SetActive(!available);
        }

        /// <summary>
        /// Открываем случайный закрытый скин за монеты и делаем его текущим
        /// </summary>
        public void OpenNewSkin()
        {
            int number;
            do
            {
                number = UnityEngine.Random.Range(0, _openSkins.Length);
            }
            while (_openSkins[number]);

            GUIController.Instance.AddCoin(-_newSkinPrice);
            _openSkins[number] = true;
            SavingData.SetData("OpenSkins", string.Join(",", Array.ConvertAll(_openSkins, open => open ? "1" : "0")));
            SetSkin(number);

            SwitshBigButtons();
            GUIGameOver.Instance.ReplaceNewSkinButton();
        }

        private void SetSkin(int number)
        {
            WorldManager.Instance.SkinNumber = number;
            WorldManager.Instance.SkinName = _skinNames[number];
        }

        public void DebugOpenAllSkin()
        {
            LoadOpenSkins();
            SwitshBigButtons();
            GUIGameOver.Instance.ReplaceNewSkinButton();
        }

        /// <summary>
        /// Back to skin 0 when the current skin is closed now
        /// </summary>
        public void DebugCloseAllSkins()
        {
            LoadOpenSkins();
            if (!_openSkins[WorldManager.Instance.SkinNumber])
            {
                SetSkin(0);
            }
            SwitshBigButtons();
            GUIGameOver.Instance.ReplaceNewSkinButton();
        }
    }
}
