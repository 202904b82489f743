/*
 * Declares the shared enums and the INativeEnv interface for this namespace. The enums cover
 * account tiers, lineup analysis result codes, sort keys for lineups and players, and task
 * progress phases. INativeEnv is the platform contract for app folders, store product and
 * subscription queries, purchases, and message or confirmation dialogs.
 */
using System;
using System.Collections.Generic;
namespace IXMETO
{
    public enum AccountType
    {
        Basic,
        Premium
    }
    /// <summary>
    /// Valid is declared first, so it is the enum's default value (0), which an uninitialized code
    /// field will hold.
    /// </summary>
    public enum AnalyzeLineupCode
    {
        Valid,
        DuplicatePlayer,
        OverBudget,
        UnderBudget,
        OperatorFailed,
        UniquenessFailed,
        RequiredPlayerFailed,
        MaxLineupCountExceeded,
        StackFailed
    }
	
    public interface INativeEnv
    {
        string GetApplicationDataFolder(string app_name);
        string GetApplicationDownloadFolder(string app_name);
        /// <summary>
        /// The store methods return void and hand their product lists to the callback argument,
        /// with log text going to the separate logger.
        /// </summary>
        void GetAvailableItems(List<string> skuList, Action<List<Product> > availableItemsCallback, Action<string> logger);
        void GetAvailableSubscriptions(List<string> skuList, Action<List<Product>> availableSubscriptionsCallback, Action<string> logger);
        void RetrievePurchasedItems(Action<List<Product>> purchasedItemsCallback, Action<string> logger);
        void RetrievePurchasedSubscriptions(Action<List<Product>> purchasedSubscriptionsCallback, Action<string> logger);
        void PurchaseItem(String sku, Action<List<Product>> purchasedItemsCallback, Action<string> logger);
        void PurchaseSubscription(String sku, Action<List<Product>> purchasedItemsCallback, Action<string> logger);
        void ShowMessage(string title, string message, string url, Rating rating);
        /// <summary>
        /// Unlike ShowMessage, this takes a callback, through which the caller gets the user's
        /// confirmation.
        /// </summary>
        void ConfirmMessage(string title, string message, ConfirmCallback callback);
    };
    public enum LineupSortKey
    {
        Salary,
        Locks,
        ProjectedPoints,
        FPPG
    }
    public enum PlayerSortKey
    {
        Salary,
        Name,
        ProjectedPoints,
        FPPG,
        Team
    }
    public enum TaskStatus
    {
        START,
        UPDATE,
        FINISH
    }
}
