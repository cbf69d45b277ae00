// Stand-in for the app store plug-in: opens an app's store page.
using UnityEngine;

public class AppstoreHandler
{
    public static readonly AppstoreHandler Instance = new AppstoreHandler();

    private const string StorePage = "https://store.example/app/";

    /// <summary>Opens the store page of appId; the second id (another platform's) is not used.</summary>
    public void openAppInStore(string appId, string otherAppId)
    {
        Application.OpenURL(StorePage + appId);
    }
}
