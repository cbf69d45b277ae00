/*
 * Manages one Google Play in-app product that turns off ads: it picks the live or test product id,
 * connects to billing and records ownership in saved data. Start registers the product, subscribes
 * three billing callbacks and connects. A successful connection requests product details, and that
 * result, like a purchase result, can mark the product as owned. Ownership is stored as the value
 * 1234 under the "CounterSteps" key, which NoAdsPurchased reads back. Every path that stores it
 * also calls UpdateNoadsState, which hides the purchase buttons and notifies the ads controller.
 */
using System;
using Tetris;
using UnityEngine;

namespace Tetris
{
    public class IAPController : MonoSingleton<IAPController>
    {

        #region Unity лапки
		#region IAP google
		#region  освновные публичные свойства класса

        //Public key
        [SerializeField]
        string ANDROID_BASE64_KEY;
        string _productID;
        /// <summary>
        /// True only when the stored "CounterSteps" value equals 1234, the value that each handler
        /// below writes once ownership is confirmed.
        /// </summary>
        public static bool NoAdsPurchased
        {
            get { return (SavingData.GetData("CounterSteps") == 1234) ? true : false; }
        }

		#endregion
		#region события скрипта (Monobehaviur)

        void Start()
        {
            // The test-build flag selects which id is registered and purchased. The same
            // _productID is later compared with purchase SKUs, so it is set before anything else.
            if (GameController.Instance._testBuild == false)
            {
                _productID = URLS.Instance.IAP_NO_ADS_PRODUCT_ID_GOOGLE;
            }
            else
            {
                _productID = URLS.Instance.IAP_NO_ADS_PRODUCT_ID_GOOGLE_TEST;
            }

            AndroidNativeSettings.Instance.base64EncodedPublicKey = ANDROID_BASE64_KEY;

			GoogleProductTemplate p = new GoogleProductTemplate();

            p.SKU = _productID;

			AndroidInAppPurchaseManager.Client.AddProduct( p );

			// Handlers are attached before Connect, so a setup result raised during Connect still
			// reaches OnBillingConnected.
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;

            AndroidInAppPurchaseManager.Client.Connect();

            // Ads are turned off at start from saved state alone, without waiting for billing to
            // answer.
            if (NoAdsPurchased)
            {
                UpdateNoadsState();
            }
                
        }

        /// <summary>
        /// Detaches the static plugin events so they no longer call into a destroyed instance.
        /// </summary>
        void OnDestroy()
        {
            AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
            AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        }

		#endregion
		#endregion
		#endregion

		#region IAP google
		#region открытые методы


        #endregion


		#region операции управления

        public void NoAds()
        {
        AndroidInAppPurchaseManager.Client.Purchase( _productID );
        }

        /// <summary>
        /// Sends the same purchase request for _productID as NoAds does.
        /// </summary>
        public void RestoreTransactions()
        {
            AndroidInAppPurchaseManager.Client.Purchase( _productID );
        }
        #endregion

        #region закрытые методы

        private void UpdateNoadsState()
        {
            GUIController.Instance.HideIAPButtons();
            MonoSingleton<AdsController>.Instance.OnNoAds();
        }

        #endregion

        #region события сторонних систем, событие соц сети ,плагина. GC, AssetBoundles, WWW

        /// <summary>
        /// Product details are requested only after a successful connection. A failed setup changes
        /// nothing until the next Start.
        /// </summary>
        void OnBillingConnected(BillingResult result)
        {
            if (result.IsSuccess)
            {
                AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            }
        }
        void OnProductPurchased(BillingResult result)
        {
            Debug.Log("[OnProductPurchased] result.IsSuccess = " + result.IsSuccess);
            if (result.IsSuccess)
            {
                OnProcessingPurchasedProduct(result.Purchase);
            }
            else
            {
                // A failed purchase with response code 7 is still treated as ownership: ads are
                // disabled and the 1234 marker is saved.
                if(result.Response == 7)
                {
                    UpdateNoadsState();
                    SavingData.SetData("CounterSteps", 1234);
                }
                Debug.Log("[OnProductPurchased] result.Message = " + result.Message);
            }
        }

        /// <summary>
        /// Marks ownership only when the SKU matches this product and the state is Purchased. Other
        /// SKUs or states are only logged.
        /// </summary>
        void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
        {
            Debug.Log(string.Format("[OnProcessingPurchasedProduct] prpduct'{0}' state '{1}'", _productID, purchase.State));
            if (purchase.SKU == _productID )
            {
                if (purchase.State == GooglePurchaseState.Purchased)
                {
                    UpdateNoadsState();
                    SavingData.SetData("CounterSteps", 1234);
                }
            }
        }

        /// <summary>
        /// Checks the purchase bundled with the details result and applies ownership when it
        /// matches the product and is Purchased. A failed query with response 7 is handled the same
        /// way as ownership.
        /// </summary>
        void OnRetrieveProductsFinised(BillingResult result)
        {
            Debug.Log("[OnRetrieveProductsFinised] " + result.IsSuccess);

            if (result.IsSuccess)
            {
                if (result.Purchase != null)
                {
                    if (result.Purchase.SKU == _productID )
                    {
                        if (result.Purchase.State == GooglePurchaseState.Purchased)
                        {
                            Debug.Log("[OnRetrieveProductsFinised] result.Purchase.SKU = " + result.Purchase.SKU);
                            Debug.Log("[OnRetrieveProductsFinised] result.Purchase.PackageName = " + result.Purchase.PackageName);
                            Debug.Log("[OnRetrieveProductsFinised] result.Purchase.OriginalJson = " + result.Purchase.OriginalJson);
                            UpdateNoadsState();
                            SavingData.SetData("CounterSteps", 1234);
                        }
                    }
                }
                
                Debug.Log(string.Format("[OnRetrieveProductsFinised] prpduct'{0}' state '{1}'",_productID, 
                          AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased( _productID )));
            }
            else
            {
				if (result.Response == 7)
				{
                    UpdateNoadsState();
                    SavingData.SetData("CounterSteps", 1234);
                }
                Debug.Log("[OnRetrieveProductsFinised] result.Message = " + result.Message + " response " + result.Response);
            }
        }

        #endregion

        #region обработчики событий GUI(Input,Button)


        #endregion
        #endregion
    }
}
