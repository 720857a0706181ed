/*
 * Each method maps one game event to a fixed category and action: IAP for purchases, Ads for
 * watched videos and Game for combos. The product id becomes the label, and the gem count or combo
 * multiplier becomes the value; otherwise the value is zero.
 */
using SA.Analytics.Google;
using UnityEngine.Purchasing;

/// <summary>
/// The game's events, each sent as one analytics hit.
/// </summary>
public class GameLog : Singleton<GameLog>
{
    public void LogGemBuy(string productId, int gems)
    {
        Manager.Client.SendEventHit("IAP", "GemBuy", productId, gems, false);
    }

    public void LogInAppValidPurchase(Product product)
    {
        Manager.Client.SendEventHit("IAP", "ValidPurchase", product.definition.id, 0, false);
    }

    public void VideoWatched()
    {
        Manager.Client.SendEventHit("Ads", "VideoWatched", string.Empty, 0, false);
    }

    public void LogComboMoves(int multiplier)
    {
        Manager.Client.SendEventHit("Game", "ComboMoves", string.Empty, multiplier, false);
    }
}
