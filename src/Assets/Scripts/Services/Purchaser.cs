/*
 * Wraps Unity IAP for the game as a singleton store listener. InitializePurchasing registers the
 * shop's IAP items, every character except the first and every premium pack. Unity IAP then
 * answers through OnInitialized or OnInitializeFailed, which store the references and raise
 * Initialized. BuyProductId records where the purchase came from and starts it. The store answers
 * through ProcessPurchase, which grants a premium pack's helmet or the bought character, or
 * through OnPurchaseFailed; both clear the recorded source.
 */
using System;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Shop;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace Assets.Scripts.Services
{
    public class Purchaser : MonoSingleton<Purchaser>, IStoreListener
    {
        #region Api

        public static event Action<bool> Initialized;
        public static event Action<string> PurchaseStarted;
        public static event Action<Product> PurchaseSucceeded;
        public static event Action<Product, PurchaseFailureReason> PurchaseFailed;

        #endregion

        /// <summary>
        /// Static and public, so it stays set across instances, and Start skips initialization once
        /// it is set.
        /// </summary>
        public static IStoreController StoreController;
        private static IExtensionProvider _storeExtensionProvider;

        /// <summary>
        /// Where the current purchase was started. BuyProductId sets it, HandleBoughtHelmet reads
        /// it, and it is cleared after each purchase result. It is null for purchases the store
        /// delivers without BuyProductId, such as restores.
        /// </summary>
        private static string _inAppSource;

        private void Start()
        {
            if (StoreController == null)
            {
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            //If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                return;
            }

            // The standard module lets Unity IAP choose the store for the running platform.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (var shopItem in ShopItems.Data.Where(d => d.IsIAP))
            {
                // Only IsIAP items pass the filter, so each of them is registered as Consumable.
                builder.AddProduct(shopItem.ProductId, shopItem.IsIAP ? ProductType.Consumable : ProductType.NonConsumable);
            }

            // The first character in the list is skipped and never registered as a product.
            foreach (var character in GameSettings.CharactersList.Skip(1))
            {
                builder.AddProduct(character.Id, ProductType.NonConsumable);
            }

            foreach (var premium in MonoSingleton<PremiumPackManager>.Instance.PremiumPackDescriptions)
            {
                builder.AddProduct(premium.ProductId, ProductType.NonConsumable);
            }

            // Initialization is asynchronous. Until OnInitialized runs, IsInitialized stays false
            // and BuyProductId only logs.
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return StoreController != null && _storeExtensionProvider != null;
        }

        public void BuyProductId(string productId, string source = "shop")
        {
            _inAppSource = source;

            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                var product = StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null)
                {
                    if (product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                        // PurchaseStarted is raised only after the product was found and is
                        // available, just before the store takes over.
                        PurchaseStarted.SafeInvoke(productId);
                        // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                        StoreController.InitiatePurchase(product);
                    }
                    else
                    {
                        // ... report the product look-up failure situation  
                        Debug.LogError(string.Format("Unable to purchase product with id '{0}' (product is unavailable for purchase)", productId));
                    }
                }
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.LogError(string.Format("Unable to purchase product with id '{0}' (product not found)", productId));
                }
            }
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
                Debug.Log("Unable to purchase product (system isn't initialized)");
            }
        }

        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            _storeExtensionProvider = extensions;

            // Listeners get true only after both references are stored, so IsInitialized already
            // holds when they run.
            Initialized.SafeInvoke(true);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. 
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

            Initialized.SafeInvoke(false);
        }

        /// <summary>
        /// Gives the helmet at helmetIndex in the character list. Without a source, the armor is
        /// given with false as the second argument. With a source, index 1 opens the piggy purchase
        /// window instead of giving armor, and any other index gets true.
        /// </summary>
        private void HandleBoughtHelmet(int helmetIndex)
        {
            if (string.IsNullOrEmpty(_inAppSource))
            {
                GameController.Instance.ItemsManager.GiveArmor(helmetIndex, false, _inAppSource);
            }
            else
            {
                if (helmetIndex == 1)
                {
                    GameController.Instance.UIController.ShowPiggyPurchaseWindow();
                }
                else
                {
                    GameController.Instance.ItemsManager.GiveArmor(helmetIndex, true, _inAppSource);
                }
            }
        }

        /// <summary>
        /// Unity IAP calls this for new and restored purchases. PurchaseSucceeded is raised before
        /// any reward is granted. Returning Complete tells the store the purchase is finished, so
        /// it is not delivered again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            PurchaseSucceeded.SafeInvoke(args.purchasedProduct);

            //Unlock premium packs
            switch (args.purchasedProduct.definition.type)
            {
                case ProductType.Consumable:
                    //WH uses none
                    break;
                case ProductType.NonConsumable:
                    // Records whether the product matched a premium pack; a pack purchase then
                    // skips the character lookup below.
                    var isPremiumPackUnlocked = false;
                    // Packs bought from any window (each names its source) or restored (none) unlock alike.
                    {
                        // The loop does not stop at the first match, so every description sharing
                        // the product id is handled. A pack without a HelmetId grants nothing
                        // here.
                        foreach (var description in MonoSingleton<PremiumPackManager>.Instance.PremiumPackDescriptions)
                        {
                            if (args.purchasedProduct.definition.id == description.ProductId)
                            {
                                isPremiumPackUnlocked = true;
                                if (!string.IsNullOrEmpty(description.HelmetId))
                                {
                                    // The pack names its helmet by id, and the helmet's position
                                    // in CharacterList is the index HandleBoughtHelmet expects; -1
                                    // means no character has that id.
                                    var helmetId = Array.FindIndex(MonoSingleton<GameController>.Instance.CharacterList, c => c.Id == description.HelmetId);
                                    if (helmetId == -1)
                                    {
                                        Debug.LogError("Unable to find helmet with id: " + description.HelmetId);
                                    }
                                    else
                                    {
                                        HandleBoughtHelmet(helmetId);
                                    }
                                }
                            }
                        }
                    }
                    if (!isPremiumPackUnlocked)
                    {
                        // A product that is not a pack is matched against the character ids
                        // registered in InitializePurchasing, and only the first match gets its
                        // helmet.
                        for (var i = 0; i < MonoSingleton<GameController>.Instance.CharacterList.Length; i++)
                        {
                            if (args.purchasedProduct.definition.id == MonoSingleton<GameController>.Instance.CharacterList[i].Id)
                            {
                                HandleBoughtHelmet(i);
                                break;
                            }
                        }
                    }
                    break;
            }
            // Clearing the source means a later restored or store-delivered purchase is handled as
            // having no source.
            _inAppSource = null;

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format(
                "OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));

            PurchaseFailed.SafeInvoke(product, failureReason);
            _inAppSource = null;
        }
    }
}
